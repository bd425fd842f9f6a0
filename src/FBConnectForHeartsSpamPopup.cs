/*
 * Prompts the player to connect to Facebook and runs the login while the popup is locked. initBG
 * sets the texts and builds the connect button. becameCurrentPopup and facebookReadyLogin show the
 * connect and cancel buttons only when online without a session, and the no-connection label only
 * when offline without a session. A successful login closes the popup and reloads the Map scene.
 */
using System;
using UnityEngine;

public class FBConnectForHeartsSpamPopup : PopupBase
{
	public UILabel _ConnectForHeartLabel;
	public UILabel _NoConnectionLabel;
	
	public GameObject _CancelButton;
	public UILabel _CancelButtonLabel;
	
	public GameObject _LockDownPanel;
	public Transform _Spinner;
	
	private FacebookButton _FacebookButton;
	
	protected override void initBG()
	{
		base.initBG();
		
		_ConnectForHeartLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FOR_HEART");
		_TitleLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_TITLE");
			
		_FacebookButton = new FacebookButton("FBConnectForHeartsSpamPopup.FBConnectButton", false);
		_FacebookButton.interactiveObject.removeAllEventListeners();
		_FacebookButton.interactiveObject.addEventListener("OnClick", loginOnClick);
		_FacebookButton.visible = HandleServerRequestsHTTP.NetworkAccess;
		
		_CancelButtonLabel.text = TextManager.Instance.getText("TID_CANCEL");
		// Cancel is hidden while offline, leaving only the close button and the no-connection
		// message.
		_CancelButton.SetActive(HandleServerRequestsHTTP.NetworkAccess);
		
		_NoConnectionLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_NO_CONNECTION");
		_NoConnectionLabel.enabled = !HandleServerRequestsHTTP.NetworkAccess;
		
		_LockDownPanel.SetActive(false);
	}
	
	public override void becameCurrentPopup()
	{
		base.becameCurrentPopup();
		
		_NoConnectionLabel.enabled = (!FacebookConnectHandler.hasActiveSession && !HandleServerRequestsHTTP.NetworkAccess);
		_FacebookButton.visible = (!FacebookConnectHandler.hasActiveSession && HandleServerRequestsHTTP.NetworkAccess);
		_CancelButton.SetActive(!FacebookConnectHandler.hasActiveSession && HandleServerRequestsHTTP.NetworkAccess);
		_CloseButton.gameObject.SetActive(true);
	}
	
	private void loginOnClick(IBaseEvent baseEvent = null)
	{
		if(TutorialManager.handleButton("FBLogin"))
		{
			AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);
			_FacebookButton.visible = false;
			// Both buttons hide during the login, and facebookReadyLogin restores them if no
			// session resulted.
			_CancelButton.SetActive(false);
			FacebookConnectHandler.login("FBConnectForHeartsSpamPopup", facebookReadyLogin);
			_LockDownPanel.SetActive(true);
			// Pas de retour en arriere pendant connection
			_CloseButton.gameObject.SetActive(false);
		}
	}
	
	private void facebookReadyLogin()
	{
		if(FacebookConnectHandler.hasActiveSession)
		{
			closePressed();
			if(Application.loadedLevelName.Equals("Map"))
			{// Reload map
				SceneLoader.ReloadScene();
			}
		}
		// This also runs after a failed login, so the popup unlocks whatever the outcome.
		_LockDownPanel.SetActive(false);
		_CloseButton.gameObject.SetActive(true);
		_FacebookButton.visible = (!FacebookConnectHandler.hasActiveSession && HandleServerRequestsHTTP.NetworkAccess);
		_CancelButton.SetActive(!FacebookConnectHandler.hasActiveSession && HandleServerRequestsHTTP.NetworkAccess);
	}
	
	protected override void update()
	{
		if(_Spinner.gameObject.activeInHierarchy)
		{
			// Turns the spinner at 500 degrees per second, independent of frame rate, but only
			// while it is active in the hierarchy.
			_Spinner.Rotate(Vector3.back * 500.0f * Time.deltaTime);
		}
		
		base.update();
	}
}
