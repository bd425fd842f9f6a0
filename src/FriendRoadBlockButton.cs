/*
 * A friend button with an InteractiveObject for input and a Frame child widget drawn beneath its
 * picture.
 */
using UnityEngine;

public class FriendRoadBlockButton : FriendButton
{
	private UIWidget _FrameWidget;
	protected InteractiveObject _InteractiveObject;
	
	public void clean()
	{
		// Listeners are removed before the reference is dropped.
		_InteractiveObject.removeAllEventListeners();
		_InteractiveObject = null;
		base.clean();
		_FrameWidget = null;
	}

	public void setDepth(int depth)
	{
		// The picture sits one depth above the frame, so NGUI draws it on top.
		_FrameWidget.depth = depth + 2;
		_DynamicImage.setDepth(depth + 3);
	}
	
	protected override void Awake()
	{
		_InteractiveObject = GetComponent<InteractiveObject>();
		base.Awake();
		_FrameWidget = transform.Find("Frame").GetComponent<UIWidget>();
	}
	
	public InteractiveObject interactiveObject
	{
		get
		{
			return _InteractiveObject;
		}
	}
}
