// Stand-in for NGUI's UIScrollView (NGUI not available here).
using UnityEngine;

/// <summary>
/// A draggable list area; nothing is dragged here, so resetting and setting the amount do nothing.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
	}

	public void ResetPosition()
	{
	}
}
