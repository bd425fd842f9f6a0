/*
 * Shows the heart-sending popup when hearts cannot be sent yet. A label shows if the device is
 * offline, and a Facebook holder shows if it is online without a session. While offline, OK only
 * closes the popup; while online, it starts a Facebook login. A successful login reloads the scene
 * when the current level is "Map".
 */
using System;
using UnityEngine;

public class HeartSendingNoConnectionPopup : PopupBase
{
	public UILabel _NoConnectionLabel;

	public GameObject FBHolder;

	public UILabel _NotLoggedInLabel;

	private TextButton _OKButton;

	private TextButton _CancelButton;

	protected override void initBG()
	{
		base.initBG();
		_TitleLabel.text = TextManager.Instance.getText("TID_POPUP_SEND_HEARTS_TITLE");
		_NoConnectionLabel.text = TextManager.Instance.getText("TID_DESC_CONNECTION_LOST");
		// The no-connection label is shown only when there is no network access.
		_NoConnectionLabel.enabled = !HandleServerRequestsHTTP.NetworkAccess;
		_NotLoggedInLabel.text = TextManager.Instance.getText("TID_FB_NOT_LOGGED_IN");
		// The Facebook prompt shows only when online and not logged in, so it never appears
		// together with the no-connection label.
		FBHolder.SetActive(HandleServerRequestsHTTP.NetworkAccess && !FacebookConnectHandler.hasActiveSession);
		_CancelButton = new TextButton(name + ".ButtonCancel", "TID_CANCEL", true);
		// Existing listeners are cleared before one is added, so each button has exactly one click
		// handler.
		_CancelButton.interactiveObject.removeAllEventListeners();
		_CancelButton.interactiveObject.addEventListener("OnClick", closePopup);
		_OKButton = new TextButton(name + ".ButtonOK", "TID_OK", true);
		_OKButton.interactiveObject.removeAllEventListeners();
		if (!HandleServerRequestsHTTP.NetworkAccess)
		{
			_OKButton.interactiveObject.addEventListener("OnClick", closePopup);
		}
		else
		{
			_OKButton.interactiveObject.addEventListener("OnClick", facebookConnectClicked);
		}
	}

	/// <summary>
	/// Takes an event argument so it can serve as a click listener. It closes first, then clears
	/// both buttons' listeners.
	/// </summary>
	private void closePopup(IBaseEvent baseEvent)
	{
		base.closePopup();
		_OKButton.interactiveObject.removeAllEventListeners();
		_CancelButton.interactiveObject.removeAllEventListeners();
	}

	public void facebookConnectClicked(IBaseEvent baseEvent)
	{
		FacebookConnectHandler.login("HeartSendingNoConnectionPopup", facebookReadyLogin);
	}

	private void facebookReadyLogin()
	{
		// Nothing happens if the login produced no session or the loaded level is not "Map".
		if (FacebookConnectHandler.hasActiveSession && "Map".Equals(Application.loadedLevelName))
		{
			SceneLoader.ReloadScene();
		}
	}
}
