// Stand-in for NGUI's NGUITools (NGUI not available here).
using UnityEngine;

/// <summary>
/// The helper calls the game makes: activate, destroy children, set layers, camera corners.
/// </summary>
public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>Detaches every child and destroys it (at the end of the frame).</summary>
	public static void DestroyChildren(Transform t)
	{
		while (t.childCount != 0)
		{
			Transform child = t.GetChild(0);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>Sets the layer of every object below t (not of t itself).</summary>
	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	/// <summary>
	/// World corners of an orthographic camera's view: bottom left, top left, top right, bottom right.
	/// </summary>
	public static Vector3[] GetWorldCorners(Camera cam)
	{
		Vector3 centre = cam.transform.position;
		float halfHeight = cam.orthographicSize;
		float halfWidth = halfHeight * Screen.width / Screen.height;
		return new Vector3[]
		{
			new Vector3(centre.x - halfWidth, centre.y - halfHeight, centre.z),
			new Vector3(centre.x - halfWidth, centre.y + halfHeight, centre.z),
			new Vector3(centre.x + halfWidth, centre.y + halfHeight, centre.z),
			new Vector3(centre.x + halfWidth, centre.y - halfHeight, centre.z),
		};
	}
}
