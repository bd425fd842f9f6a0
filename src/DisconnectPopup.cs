/*
 * Confirms disconnecting from Facebook with yes and no buttons built in start. Yes runs the
 * callback set through addOkCallback, disconnects and closes the popup, while no just closes it.
 */
using UnityEngine;

public class DisconnectPopup : PopupBase
{
	public UILabel _DescText;

	protected TextButton _OkButton;
	protected TextButton _CancelButton;
	
	protected Callback _OkCallback;
	protected Callback _CancelCallback;
	
	protected override void start()
	{
		base.start();
		
		_TitleLabel.text = TextManager.Instance.getText("TID_CONFIRM_DISCONNECT_TITLE");
		_DescText.text = TextManager.Instance.getText("TID_CONFIRM_DISCONNECT_DESC");

		_OkButton = new TextButton("DisconnectPopup.LeftButton", "TID_DISCONNECT_YES", true);
		_OkButton.interactiveObject.removeAllEventListeners();
		_OkButton.interactiveObject.addEventListener("OnClick", okClickedCallback);
		
		_CancelButton = new TextButton("DisconnectPopup.RightButton", "TID_DISCONNECT_NO", true);
		_CancelButton.interactiveObject.removeAllEventListeners();
		_CancelButton.interactiveObject.addEventListener("OnClick", cancelClickedCallback);
	}
	
	public void addOkCallback(Callback callback)
	{
	   _OkCallback = callback;
	}
	
	public override void clean()
	{
		// Listeners are removed before each button is cleaned and each field is then nulled, so a
		// repeated clean skips both buttons.
		if(_CancelButton != null)
		{
			_CancelButton.interactiveObject.removeAllEventListeners();
			_CancelButton.clean();
			_CancelButton = null;
		}
		
		if(_OkButton != null)
		{
			_OkButton.interactiveObject.removeAllEventListeners();
			_OkButton.clean();
			_OkButton = null;
		}
		
		base.clean();
	}
	
	public delegate void Callback();

	private void okClickedCallback(IBaseEvent baseEvent = null)
	{
		// Without a registered callback the yes button does nothing and the popup stays open.
		if (_OkCallback != null)
		{
			_OkCallback();
			ProgressionView.DisconnectFacebook();
			closePressed();
		}
	}

	private void cancelClickedCallback(IBaseEvent baseEvent = null)
	{
	   closePressed();
	}
}
