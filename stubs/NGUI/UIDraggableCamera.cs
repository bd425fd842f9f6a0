// Stand-in for NGUI's UIDraggableCamera, with the project's own pos1/pos2 (NGUI not available here).
using UnityEngine;

/// <summary>
/// A camera that the map's drags move; keeps the drag scale and the project's two y limits.
/// </summary>
public class UIDraggableCamera : MonoBehaviour
{
	public Vector2 scale = Vector2.one;

	/// <summary>The project's own additions: the y of a world's first level and of the level after it.</summary>
	public float pos1;
	public float pos2;
}
