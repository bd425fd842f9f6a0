// Stand-in for NGUI's UIAnchor (NGUI not available here).
using UnityEngine;

/// <summary>
/// Keeps the anchoring values the game sets; nothing is moved by them here.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	// Not serialized fields: a scene leaves these empty, so they get no blank placeholder.
	Camera _UICamera;
	GameObject _Container;

	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;

	public Camera uiCamera { get { return _UICamera; } set { _UICamera = value; } }
	public GameObject container { get { return _Container; } set { _Container = value; } }
}
