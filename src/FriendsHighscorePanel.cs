/*
 * Shows the current level's leaderboard of Facebook friends in a panel that slides up, then shows
 * one of four states: a no-connection message, a login button, a login error, or the fetched score
 * list. animateIn starts the slide and schedules show, which picks the state from network access,
 * Facebook initialisation and whether a player uid exists. A login click calls
 * FacebookConnectHandler.login, which reports back through facebookReadyLogin. Fetching scores
 * sends a server request; its success handler turns each row into a FacebookUser and showScores
 * builds the list. Update drives two tweeners: one moves the whole panel, and the other slides the
 * list along y and fades it with the tween's z value.
 */
using Facebook.Unity;
using UnityEngine;

public class FriendsHighscorePanel : MonoBehaviour
{
	/// <summary>
	/// Put in front of every child name looked up in Awake, so with "Level" the button path becomes
	/// "LevelBottom.LevelFBConnectButton".
	/// </summary>
	public string _Prefix = "";

	private GameObject _MainObj;

	private FacebookButton _FacebookButton;
	private UILabel _BottomDesc;
	private UILabel _BottomTitle;
	private UILabel _LoginProgressLabel;
	private UILabel _NoDataLabel;

	private Vector3 _ShowPos = Vector3.zero;
	/// <summary>
	/// Start point of animateIn; the panel eases from here up to _ShowPos, which is its placed
	/// position.
	/// </summary>
	private Vector3 _HidePos = new Vector3(0.0f, -590.0f);

	private BaseListHorizontal<FriendScoreButton> _List;

	/// <summary>
	/// Stays empty until a response with rows arrives; showScores with zero entries shows the
	/// no-data label.
	/// </summary>
	private FacebookUser[] _Leaderboard = new FacebookUser[0];
	private string _ClickId = string.Empty;

	private Tweener _ListTweener;
	private Tweener _MainTweener;

	private void Awake()
	{
		_ListTweener = new Tweener();
		_MainTweener = new Tweener();

		_MainObj = transform.gameObject;
		
		if(_MainObj != null)
		{
			// Records the position set in the scene before any tween moves the panel, so it can
			// serve as the shown position.
			_ShowPos = transform.localPosition;

			// set facebook button
			_FacebookButton = new FacebookButton(_Prefix + "Bottom." + _Prefix + "FBConnectButton");
			// Clears existing listeners first, so loginOnClick is the only click handler.
			_FacebookButton.interactiveObject.removeAllEventListeners();
			_FacebookButton.interactiveObject.addEventListener("OnClick", loginOnClick);
			_FacebookButton.visible = false;

			_BottomDesc = _MainObj.transform.FindChild(_Prefix + "BottomDesc").GetComponent<UILabel>();
			_BottomDesc.gameObject.SetActive(false);
			_BottomDesc.text = TextManager.Instance.getText("TID_FB_BUTTON_DESC", false);

			_BottomTitle = _MainObj.transform.FindChild(_Prefix + "BottomTitle").GetComponent<UILabel>();
			_BottomTitle.gameObject.SetActive(false);
			_BottomTitle.text = TextManager.Instance.getText("TID_FB_HIGHSCORE_TITLE", false);

			_LoginProgressLabel = _MainObj.transform.FindChild(_Prefix + "LoginProgressLabel").GetComponent<UILabel>();
			// Starts visible, so the panel shows the progress text until show chooses a state.
			_LoginProgressLabel.gameObject.SetActive(true);
			_LoginProgressLabel.text = TextManager.Instance.getText("TID_FB_LOGIN_PROGRESS_MESSAGE", false);

			_LoginProgressLabel.fontSize = 80;

			_NoDataLabel = _MainObj.transform.FindChild(_Prefix + "NoData").GetComponent<UILabel>();
			_NoDataLabel.gameObject.SetActive(false);
			_NoDataLabel.text = TextManager.Instance.getText("TID_FB_NO_LEVEL_SCORE_DATA", false);

			_List = new BaseListHorizontal<FriendScoreButton>(_Prefix + "UsersList", transform);
			_List.rootGameObject.SetActive(false);
		}
		else
			Debug.LogError("Cant Find Main GameObject");
	}
	

	private void Update()
	{
		// rotate the list of friends
		if(_ListTweener != null && _ListTweener.animating == true
		   && _List != null && _List.rootGameObject != null)
		{
			// Only y is taken from the tween, so the list keeps its own x and z; the tween's z
			// goes to alpha instead.
			_ListTweener.update(true);
			Vector3 tempPos = _List.rootGameObject.transform.localPosition;
			tempPos.y = _ListTweener.progression.y;
			_List.rootGameObject.transform.localPosition = tempPos;
			// For Fading
			_List.uiPanel.alpha = _ListTweener.progression.z;
		}

		// show/Hide main panel
		if(_MainTweener != null && _MainTweener.animating == true)
		{
			_MainTweener.update(true);
			// The whole panel position follows the tween, from _HidePos to _ShowPos.
			transform.localPosition = _MainTweener.progression;
		}
	}
	
	public void setDepth(int i)
	{
		// Needs Awake to have created _List.
		_List.uiPanel.depth = i;
	}
	
	public void clean()
	{
		// removing callbacks
		HandleServerRequestsHTTP.tryRemoveCallback(getTopScoreSuccess);
		// Removes the request and login callbacks, so a late response or login result is not
		// passed to this panel.
		HandleServerRequestsHTTP.tryRemoveCallback(getTopScoreError);
		FacebookConnectHandler.cancelLoginCallback(facebookReadyLogin);

		// destroying previous listobjects
		if (_List != null)
		{
			for (int i = 0; i < _List.list.Count; i++) 
			{
				// Each entry is cleaned before the list itself is cleaned.
				_List.getFromList(i).clean ();
			}
			_List.clean ();
		}
	}

	public void animateIn()
	{
		_MainTweener.easeFromTo(_HidePos, _ShowPos, 0.5f, Easing.BackEaseOut);
		// show runs at 0.4 s while the 0.5 s ease is still running; it snaps the panel to
		// _ShowPos, then Update keeps writing tween positions until the ease ends there.
		Invoke("show", 0.4f);
	}

	public void show()
	{
		transform.localPosition = _ShowPos;
		// No network or no Facebook init shows the no-connection text; otherwise a non-empty uid
		// fetches scores, and an empty uid shows the login button.
		if(!HandleServerRequestsHTTP.NetworkAccess
		   || !FacebookConnectHandler.isInit)
		{			
			showNoConnection();
		}
		else if(!string.Empty.Equals(GeneralManager.GetPlayerUid()))
		{
			getFriendsHighscore();
		}
		else
		{
			showNoLogin();
		}
	}

	private void loginOnClick(IBaseEvent baseEvent = null)
	{
		// Acts only when the tutorial lets the "FBLogin" button through.
		if (TutorialManager.handleButton("FBLogin"))
		{
			lockDownForLoginMode();
			// visuals are done. Now start with FB proceedings.
			FacebookConnectHandler.login("FriendsHighscorePanel", facebookReadyLogin);
		}
	}

	private void lockDownForLoginMode()
	{
		_FacebookButton.visible = false;
		_BottomDesc.gameObject.SetActive(false);
		_BottomTitle.gameObject.SetActive(false);
		_LoginProgressLabel.gameObject.SetActive(true);
	}
	
	private void showLoginError()
	{
		_FacebookButton.visible = false;
		_BottomDesc.gameObject.SetActive(false);
		_BottomTitle.gameObject.SetActive(false);
		_LoginProgressLabel.text = TextManager.Instance.getText("TID_FB_LOGIN_PROGRESS_ERROR", false);
		_LoginProgressLabel.gameObject.SetActive(true);
	}
	
	private void showNoConnection()
	{
		_FacebookButton.visible = false;
		_BottomDesc.gameObject.SetActive(false);
		_BottomTitle.gameObject.SetActive(false);
		_LoginProgressLabel.text = TextManager.Instance.getText("TID_FRIEND_BAR_NO_CONNECTION", false);
		_LoginProgressLabel.gameObject.SetActive(true);
	}

	private void showNoLogin()
	{
		_FacebookButton.visible = true;
		_BottomDesc.gameObject.SetActive(true);
		_BottomTitle.gameObject.SetActive(true);
		_LoginProgressLabel.gameObject.SetActive(false);
	}

	private void showScores()
	{	
		if (_List.rootGameObject == null)
			return;
		
		bool heartIconShow = false;
		
		_List.rootGameObject.SetActive(true);
		// The list eases from 10 units above its position with z 0 to its position with z 1; since
		// Update uses z as alpha, it slides down while fading in over one second.
		Vector3 preP = _List.rootGameObject.transform.localPosition;
		preP.y += 10;
		preP.z = 0;
		Vector3 p = _List.rootGameObject.transform.localPosition;
		p.z = 1;
		_ListTweener.easeFromTo(preP, p, 1, Easing.BackEaseOut);

		// Hearts show only with Facebook initialised, an active session and network access.
		if(FacebookConnectHandler.isInit
		   && FacebookConnectHandler.hasActiveSession
		   && HandleServerRequestsHTTP.NetworkAccess)
		{
			heartIconShow = true;
		}
			
		for (int i = 0; i < _Leaderboard.Length; i++) 
		{
			// Adds one prefab row for each leaderboard entry; a row without a FriendScoreButton is
			// left unfilled.
			FriendScoreButton item = ((Component)_List.addInstantiate("Prefabs/FacebookListUser")).gameObject.GetComponent<FriendScoreButton>();
			
			if (item != null)
			{
				item.name = "FacebookListUser" + i;
				item.firstName = _Leaderboard [i].getShortName (10);
				item.score = _Leaderboard [i].score.ToString ();
				// "n0" adds group separators in the current culture, for example 12345 becomes
				// "12,345" in English.
				item.position = _Leaderboard [i].position.ToString("n0");
				
				// Only show hearts for friends - not for yourself
				if(GeneralManager.GetPlayerFBId().Equals(_Leaderboard[i].facebookId))
				{
					item.showHeartIcon(false);
				}
				else
				{
					item.showHeartIcon(heartIconShow);
					item.interactiveObject.addEventListener("OnClick", friendClickedHandler);

				}
					
				// to check to which button he clicked on
				item.interactiveObject.stringId = _Leaderboard [i].facebookId;
				item.setImage(_Leaderboard [i].getPictureUrl(100), -1);
			}
		}
		
		// initial drag value is up at top
		_List.uiScrollView.SetDragAmount(0, 0, false);
		
		// disable scrollview if < 3 elements
		if(_Leaderboard.Length < 3)
		{
			// With fewer than 3 rows, scrolling is turned off; with none, the no-data label
			// replaces the title.
			_List.uiScrollView.enabled = false;
		}

		if(_Leaderboard.Length < 1)
		{
			_NoDataLabel.gameObject.SetActive(true);
			_BottomTitle.gameObject.SetActive(false);
		}
		else
		{
			_BottomTitle.gameObject.SetActive(true);
		}
		
		// normal full panel display
		_FacebookButton.visible = false;
		_BottomDesc.gameObject.SetActive(false);
		_LoginProgressLabel.gameObject.SetActive(false);
	}
	
	private void friendClickedHandler(IBaseEvent baseEvent = null)
	{
		// Opens the popup without reading which row sent the event.
		PopupManager.instance.openPopup<HeartSendingPopup>("Popups/HeartSendingPopup");
	}

	private void heartsRequestDone(IAppRequestResult response) 
	{
	}
	
	private void facebookReadyLogin()
	{
		// if we are already in game and just build up session....for the likes
		if (FacebookConnectHandler.hasActiveSession
		    && "Map".Equals(Application.loadedLevelName))
		{
			// reload level, because on the map panel no login button is available
			SceneLoader.ReloadScene();
		}
		else
		{
			// FB connect has terminated, one way or another - so handle it
			switch(FacebookConnectHandler.LastState)
			{
			case FacebookConnectHandler.State.SESSION_ACTIVE:
				getFriendsHighscore();
				break;
				
			case FacebookConnectHandler.State.NONE:
				// something is off - leave as login button
				showNoLogin();
				break;
				
			case FacebookConnectHandler.State.ERROR:
				// no login - facebook alternatives for post this message?
				showLoginError();
				break;
			}
		}
	}

	private void getFriendsHighscore()
	{
		// Checks the network again, because facebookReadyLogin also calls this method; an empty
		// uid sends nothing and the panel stays as it is.
		if(!HandleServerRequestsHTTP.NetworkAccess)
		{			
			showNoConnection();
		}
		else if(!string.Empty.Equals(GeneralManager.GetPlayerUid()))
		{
			var req = new com.valnoza.services.account.GetTopScoresAtLevelRequest(GeneralManager.GetPlayerUid(), GeneralManager.instance.levelIDToStart);
			HandleServerRequestsHTTP.sendRequest(req, getTopScoreSuccess, getTopScoreError, true);
		}
	}
	
	private void getTopScoreSuccess(com.valnoza.services.ServiceResponse response)
	{
		// A response of another type, or one with no rows, keeps the previous _Leaderboard, but
		// showScores still runs.
		com.valnoza.services.account.GetTopScoresAtLevelResponse topScoreResponse = response as com.valnoza.services.account.GetTopScoresAtLevelResponse;
		
		if(topScoreResponse != null && topScoreResponse._Leaderboard.Count > 0)
		{
			_Leaderboard = new FacebookUser[topScoreResponse._Leaderboard.Count];
			for(int i = 0; i < topScoreResponse._Leaderboard.Count; i++)
			{
				FacebookUser fbUser = new FacebookUser();
				// Each row is read by the keys fb_id, fb_first_name, score and position.
				fbUser.facebookId = topScoreResponse._Leaderboard[i]["fb_id"].Value; 
				fbUser.firstName = topScoreResponse._Leaderboard[i]["fb_first_name"].Value;
				fbUser.score = topScoreResponse._Leaderboard[i]["score"].AsInt;
				fbUser.position = topScoreResponse._Leaderboard[i]["position"].AsInt;
				
				_Leaderboard[i] = fbUser;
			}
		}
		showScores();
	}
	
	private void getTopScoreError(com.valnoza.services.ServiceResponse response)
	{
		Debug.LogError("getTopScoreError");
		showLoginError();
	}
	
	public GameObject getButton()
	{
		// Needs Awake to have created the button.
		return(_FacebookButton.gameObject);
	}
}
