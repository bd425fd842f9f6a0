/*
 * Stores the title, description, icon, up to three button captions with their callbacks, and
 * display flags for a simple popup. setParams only copies these values into protected fields and
 * draws nothing, so subclasses read them to build their view.
 */
using UnityEngine;

public abstract class GenericPopupBase : PopupBase {
	
	public delegate void popupCallback(PopupBase p);

	protected popupCallback _LeftCall;
	protected popupCallback _RightCall;
	protected popupCallback _MiddleCall;

	protected bool _ShowX;
	protected string _TitleText;
	protected string _DescText;
	protected string _IconSpriteName;
	protected string _IconAtlasName;
	protected string _LeftButtonText;
	protected string _RightButtonText;
	protected string _MiddleButtonText;
	protected string[] _AdditionalValues;
	protected bool _ShowTopBar;
	
	/// <summary>
	/// The fields keep their defaults until this runs. The middle caption and callback default to
	/// null, so a two-button popup can leave them out. Each caption passes through
	/// PopupBase.Capitalize before it is stored.
	/// </summary>
	public virtual void setParams(string titleText, string descText, string iconSpriteName, string leftButtonText, string rightButtonText, popupCallback leftCallback, popupCallback rightCallback, string middleButtonText = null, popupCallback middleCallback = null, bool showX = false, string[] additionalValues = null, bool showTopBar = true, string atlasName=null)
	{
		_TitleText = titleText;
		_DescText = descText;
		_IconSpriteName =  iconSpriteName;
		_LeftButtonText =  PopupBase.Capitalize(leftButtonText);
		_RightButtonText = PopupBase.Capitalize(rightButtonText);
		_MiddleButtonText = PopupBase.Capitalize(middleButtonText);
		_AdditionalValues = additionalValues;
		_ShowTopBar = showTopBar;
		_LeftCall = leftCallback;
		_RightCall = rightCallback;
		_MiddleCall = middleCallback;
		_IconAtlasName = atlasName;
		_ShowX = showX;
	}
}
