/*
 * Shows the heart refill timer and a single button that either sends a Facebook heart request when
 * a session exists or starts a Facebook login otherwise. setButtons builds that button and runs
 * again after a login to switch its mode, and update refreshes the timer every frame. This popup
 * shows the top bar and never hides it, and closing goes through the tutorial.
 */
using System;
using UnityEngine;
using Facebook.Unity;

public class FBRequestHeartsSpamPopup : PopupBase
{
	public UILabel _DecsLabel;
	public UILabel _TimeDescLabel;
	public UILabel _TimeLeftLabel;
	
	public UILabel _TitleTextNormal;
	
	protected TextButton _AskButton;
	
	
	protected override void initBG()
	{
		setButtons();

		base.initBG();
		
		showTopbar();

		if(!HeartManager.instance.isHeartsFull())
		{
			TutorialManager.initTutorial(TutorialManager.TUTORIAL_HEARTS,TutorialManager.LOCATION_HEART_POPUP,0);
		}
	}
	
	/// <summary>
	/// The empty override keeps the top bar visible whenever the base class would hide it.
	/// </summary>
	protected override void hideTopbar()
	{
	}
	
	public override void clean()
	{
		_AskButton.interactiveObject.removeAllEventListeners();
		_DecsLabel = null;
		_TimeDescLabel = null;
		_TimeLeftLabel = null;
		
		base.clean();
	}
	
	protected override void update()
	{
		// Guards against clean, which nulls the label.
		if(_TimeLeftLabel != null)
		{
			_TimeLeftLabel.text = HeartManager.instance.getTimeRemainingString();
		}
		
		base.update();
	}

	private void setButtons()
	{
		_TitleTextNormal.text = TextManager.Instance.getText("TID_heart_popup_title");
		
		if(FacebookConnectHandler.hasActiveSession)
		{
			_AskButton = new TextButton("FBRequestHeartsSpamPopup.AskButton","",false);
			_AskButton.interactiveObject.removeAllEventListeners();
			_AskButton.interactiveObject.addEventListener("OnClick", askButtonClicked);
			
			_AskButton.text = TextManager.Instance.getText("TID_fb_heart_request_title");
		}
		else
		{
			_AskButton = new TextButton("FBRequestHeartsSpamPopup.AskButton","",true);
			_AskButton.interactiveObject.removeAllEventListeners();
			_AskButton.interactiveObject.addEventListener("OnClick", connectClicked);
			
			_AskButton.text = TextManager.Instance.getText("TID_popup_connect_fb_title");
		}
		
		// When offline or when the Facebook handler isn't initialised, the button is turned off in
		// either mode.
		if(!HandleServerRequestsHTTP.NetworkAccess || !FacebookConnectHandler.isInit)
		{
			_AskButton.setActive(false);
		}
		
		addButton(_AskButton.gameObject, false);
		
		_DecsLabel.text = TextManager.Instance.getText("TID_POPUP_REQUEST_HEART");
		_TimeDescLabel.text = TextManager.Instance.getText("TID_HEART_TIME_DESC");
		_TimeLeftLabel.text = string.Empty;
	}

	private void askButtonClicked(IBaseEvent baseEvent)
	{
		FacebookConnectHandler.startHeartRequest(null, heartsRequestDone);
	}

	/// <summary>
	/// Closes the popup whatever the request result, including a cancelled request.
	/// </summary>
	private void heartsRequestDone(IAppRequestResult response)
	{
		closePopup();
	}
	
	private void connectClicked(IBaseEvent baseEvent)
	{
		if(TutorialManager.handleButton("FBLogin"))
		{
			_AskButton.visible = false;
			FacebookConnectHandler.login("FBRequestHeartsSpamPopup", facebookReadyLogin);
		}
	}
	
	private void facebookReadyLogin()
	{
		if(FacebookConnectHandler.hasActiveSession)
		{
			if(Application.loadedLevelName.Equals("Map"))
			{// Reload map
				SceneLoader.ReloadScene();
			}
		}
		_AskButton.visible = true;
		// Rebuilds the button, so after a successful login it switches to the heart request.
		setButtons();
	}
	
	public override void closePressed()
	{
		if(TutorialManager.handleButton("ClosePopup"))
		{
			base.closePressed();
		}
	}
}
