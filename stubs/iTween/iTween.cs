// Stand-in for the iTween animation library: the tweens do nothing, PointOnPath computes the point on a path.
using System.Collections;
using UnityEngine;

/// <summary>
/// MoveTo, ScaleTo, ValueTo and StopByName are accepted and do nothing (the objects stay where they
/// are). PointOnPath gives the point at a fraction of a path, on a Catmull-Rom curve through its
/// points (a straight line for two points).
/// </summary>
public class iTween
{
	public enum EaseType
	{
		linear
	}

	/// <summary>Name/value pairs into a table.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
	}

	public static void StopByName(string name)
	{
	}

	/// <summary>
	/// The point at <paramref name="percent"/> (0..1, clamped) along the path; each segment between
	/// two points takes an equal share. The curve is extended past the ends by mirroring the
	/// neighbouring point.
	/// </summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path == null || path.Length == 0)
			return Vector3.zero;
		int n = path.Length;
		if (n == 1)
			return path[0];

		float t = Mathf.Clamp01(percent) * (n - 1);
		int seg = Mathf.Min((int)t, n - 2);
		float u = t - seg;

		Vector3 p1 = path[seg];
		Vector3 p2 = path[seg + 1];
		Vector3 p0 = seg > 0 ? path[seg - 1] : p1 + (p1 - p2);
		Vector3 p3 = seg + 2 < n ? path[seg + 2] : p2 + (p2 - p1);

		float u2 = u * u;
		float u3 = u2 * u;
		return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
	}
}
