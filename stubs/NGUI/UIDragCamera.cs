// Stand-in for NGUI's UIDragCamera (NGUI not available here).
using UnityEngine;

/// <summary>
/// Forwards drags on its object to a draggable camera; here it only keeps the camera.
/// </summary>
public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}
