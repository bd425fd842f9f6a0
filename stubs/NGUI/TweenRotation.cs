// Stand-in for NGUI's TweenRotation (NGUI not available here).
using UnityEngine;

/// <summary>
/// Turns its object from the Euler angles from to to (e.g. 0 to 360 for a spin).
/// </summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
	}
}
