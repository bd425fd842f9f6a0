/*
 * Asks the player to connect to Facebook, showing four benefit rows and a one-time coin reward,
 * and then runs the login. initBG fills the texts and builds the connect button.
 * becameCurrentPopup and update keep that button and the no-connection label in step with network
 * access. loginOnClick locks the popup until facebookReadyLogin reports back. On success,
 * facebookReadyLogin grants the reward, closes the popup and reloads the Map scene.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class ConnectSpamPopup : PopupBase
{
	public Transform _Panels;
	public GameObject _FBConnectButtonGO;
	public UILabel _CancelButtonLabel;

	private FacebookButton _FacebookButton;
	private UILabel _NoConnectionLabel;
	private GameObject _LockDownPanel;
	
	protected override void initBG()
	{
		base.initBG();
		
		// row 1
		_Panels.FindChild("Panel1").Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_ROW_1");
		// row 2
		_Panels.FindChild("Panel2").Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_ROW_2");
		// row 3
		_Panels.FindChild("Panel3").Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_ROW_3");
		// row 4
		Transform row4 = _Panels.FindChild("Panel4");
		string rewardAmount = Config.Instance.TuningManager.All[0].FbConnectAwardCoins.ToString();
		row4.Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_ROW_4", new string[]{rewardAmount});
		// The reward row is shown only until a successful login sets the ConnectRewardGiven flag.
		row4.gameObject.SetActive(PlayerPrefs.GetInt("ConnectRewardGiven", 0) == 0);
		
		_TitleLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_TITLE");
		
		_NoConnectionLabel = transform.FindChild("ConnectionLabel").GetComponent<UILabel>();
		_NoConnectionLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_NO_CONNECTION");
		_NoConnectionLabel.enabled = !HandleServerRequestsHTTP.NetworkAccess;
		
		_CancelButtonLabel.text = Capitalize(TextManager.Instance.getText("TID_CANCEL"));
		
		_LockDownPanel = transform.Find("ConnectingLockDown").gameObject;
		_LockDownPanel.SetActive(false);
		
		// create the connect button
		_FacebookButton = new FacebookButton("ConnectSpamPopup.FBConnectButton", _FBConnectButtonGO.GetComponent<InteractiveObject>(), false);
		_FacebookButton.interactiveObject.removeAllEventListeners();
		_FacebookButton.interactiveObject.addEventListener("OnClick", loginOnClick);
		_FacebookButton.visible = HandleServerRequestsHTTP.NetworkAccess;
	}
	
	public override void becameCurrentPopup()
	{
		base.becameCurrentPopup();
		
		// Without a session, only one of the two is on: the label when offline, or the button when
		// online. With a session, both are off.
		_NoConnectionLabel.enabled = (!FacebookConnectHandler.hasActiveSession && !HandleServerRequestsHTTP.NetworkAccess);
		_FacebookButton.visible = (!FacebookConnectHandler.hasActiveSession && HandleServerRequestsHTTP.NetworkAccess);
		_CloseButton.gameObject.SetActive(true);
	}
	
	private void loginOnClick(IBaseEvent baseEvent = null)
	{
		// Offline clicks are ignored, and the tutorial may also refuse the press.
		if(HandleServerRequestsHTTP.NetworkAccess == true)
		{
			if(TutorialManager.handleButton("FBLogin"))
			{
				_FacebookButton.visible = false;
				FacebookConnectHandler.login("ConnectSpamPopup", facebookReadyLogin);
				_LockDownPanel.SetActive(true);
				// Pas de retour en arriere pendant connection
				_CloseButton.gameObject.SetActive(false);
			}
		}
	}
	
	private void facebookReadyLogin()
	{
		if(FacebookConnectHandler.hasActiveSession)
		{
			// The reward is paid only once, because the flag is set to 1 right after crediting and
			// later logins skip this block.
			if(PlayerPrefs.GetInt("ConnectRewardGiven", 0) == 0)
			{
				Payments.CreditBalance(Payments.currencyGoldIdentifier, Config.Instance.TuningManager.All[0].FbConnectAwardCoins);
				PlayerPrefs.SetInt("ConnectRewardGiven", 1);
			}
			closePressed();
			if(Application.loadedLevelName == "Map")
			{	// Reload map
				SceneLoader.ReloadScene();
			}
		}
		// This also runs after a failed or cancelled login, so the popup unlocks and the connect
		// button comes back if the player is still online.
		_LockDownPanel.SetActive(false);
		_CloseButton.gameObject.SetActive(true);
		_FacebookButton.visible = (!FacebookConnectHandler.hasActiveSession && HandleServerRequestsHTTP.NetworkAccess);
	}
	
	protected override void update()
	{
		bool networkAv = HandleServerRequestsHTTP.NetworkAccess;
		// When the label's enabled state equals network availability, the two are out of step. For
		// example, if the network drops, false == false, so the label turns on and the button
		// hides.
		if(networkAv == _NoConnectionLabel.enabled )
		{
			_NoConnectionLabel.enabled = !networkAv;
			_FacebookButton.visible = networkAv;
		}
		base.update();
	}
}
