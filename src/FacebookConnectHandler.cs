/*
 * Wraps the Facebook Unity SDK in static state that drives connecting a player to the game server.
 * init starts FB.Init; OnInitComplete marks the handler ready and, when a player uid is stored,
 * checks permissions and fetches the profile. login asks for read permissions, and on success
 * contactGameServer uploads level high scores as either an account update or a first connect.
 * updateServerSuccess then stores the returned account, sets SESSION_ACTIVE and fires the login
 * callback. One-shot callbacks wait in static fields until their completion handler runs and
 * clears them, and _NativeDialogOpen keeps a second request dialog from opening while one is
 * showing.
 */
using UnityEngine;

using Facebook.Unity;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;

using com.valnoza.services;
using com.valnoza.services.account;
using System;
using Appboy;

/// <summary>
/// Every member is static, so the struct is only a holder for shared state and functions.
/// </summary>
public struct FacebookConnectHandler
{
    /// <summary>
    /// Profile query whose answer FacebookMe reads in extraDataComplete; birthday, gender, email
    /// and the name parts feed its properties.
    /// </summary>
    const string FACEBOOK_EXTRA_DATA = "me?fields=name,picture{url},birthday,gender,email,first_name,last_name"; 

    /// <summary>
    /// A successful answer to this query is taken as a working session and leads straight to
    /// contactGameServer.
    /// </summary>
    const string FACEBOOK_PERMISSIONS_REQUEST = "me?fields=permissions";
    /// <summary>
    /// Answer is read by getFriendsListComplete from friends.data[].id.
    /// </summary>
    const string FACEBOOK_FRIENDS_REQUEST_2_0 = "v2.0/me?fields=friends.limit(50)";
    /// <summary>
    /// Answer is read by getInvitableFriendsListComplete from invitable_friends.data[].id.
    /// </summary>
    const string FACEBOOK_FRIENDS_INVITABLE_REQUEST_2_0 = "v2.1/me?fields=invitable_friends";
    /// <summary>
    /// Answer is handed unparsed to the caller of get50Friends.
    /// </summary>
    const string FACEBOOK_FRIENDS_50_REQUEST_2_2 = "me/friends?fields=id,first_name&limit=50";
    
    /// <summary>
    /// Null until the first friends answer parses; each later success replaces the whole array.
    /// </summary>
    static string[] _FriendsList;
    static string[] _InvitableFriendsList;
    /// <summary>
    /// Tag given to login and forwarded to Analytics.SocialState after a first connect.
    /// </summary>
    static string requestFrom;
    /// <summary>
    /// Last parsed profile; checkPermissionsComplete and extraDataComplete both overwrite it, so
    /// whichever answers later wins.
    /// </summary>
    static FacebookMe me;

    /// <summary>
    /// NONE is idle or logged out, SESSION_TEST covers init, LOGIN_TEST a login in flight,
    /// SESSION_ACTIVE a session the game server accepted, ERROR a failed login or server call.
    /// </summary>
    public enum State { NONE, LOGIN_TEST, SESSION_TEST, SESSION_ACTIVE, ERROR}; 

	public static State LastState   = State.NONE;

    public static bool isSending    = false;
    
    /// <summary>
    /// These callbacks run once from their completion handler and are then cleared; a second call
    /// before completion replaces the stored one.
    /// </summary>
    static CallBack _InitCallback   = null; 	
	static CallBack _LoginCallback  = null; 
	static CallBack _FriendsLoadedCallback = null;
    static FacebookDelegate<IGraphResult> _50FriendsLoadedCallback = null;
    static FacebookDelegate<IAppInviteResult> _FacebookInviteDone = null;
    static FacebookDelegate<IAppRequestResult> _FacebookHeartRequestDone = null;
    static FacebookDelegate<IAppRequestResult> _FacebookKeyRequestDone = null;
    static string[] FACEBOOK_SCOPE = new string[]{"public_profile","user_friends","user_birthday","email"};
    
    public static string LAST_RESPONSE = string.Empty;
	
	/// <summary>
	/// Set only by OnInitComplete; login, logout and every Graph call return without acting while
	/// it is false.
	/// </summary>
	static bool _init  = false; 
    /// <summary>
    /// Set when a request or invite dialog opens and cleared in its callback; while set, the start
    /// methods ignore calls.
    /// </summary>
    static bool _NativeDialogOpen = false;

    /// <summary>
    /// Only other way to clear the dialog guard besides the dialog callbacks.
    /// </summary>
    public static void resetNativeDialogFlag() {
        _NativeDialogOpen = false;
    }

    /*************** PUBLIC API IMPLEMENTATIONS *********/
    public delegate void CallBack();
    /// <summary>
    /// Returns true and starts FB.Init only when online and in state NONE; switching to
    /// SESSION_TEST first makes repeated calls return false until the state goes back to NONE.
    /// </summary>
    public static bool init(CallBack callback = null)
    {
        Debug.LogWarning("INIT");
        Debug.LogWarning(HandleServerRequestsHTTP.NetworkAccess);
        Debug.LogWarning(LastState);
        if (HandleServerRequestsHTTP.NetworkAccess && LastState == State.NONE)
        {
            LastState = State.SESSION_TEST;
            // Run by OnInitComplete once FB.Init reports back.
            _InitCallback = callback;
			
            FB.Init(OnInitComplete, OnHideUnity);

            AndroidJNIHelper.debug = false;

            return true;
        } 

        return false;
	}
	
	/// <summary>
	/// Does nothing before init completes or when offline; the outcome arrives in FBLoginCallback,
	/// which decides when the stored callback runs.
	/// </summary>
	public static void login( string from, CallBack callback = null)
	{
		if( _init && HandleServerRequestsHTTP.NetworkAccess)
		{
            requestFrom = from;
			LastState = State.LOGIN_TEST;
						
			_LoginCallback = callback;
			
			FB.LogInWithReadPermissions(FACEBOOK_SCOPE, FBLoginCallback);

            AndroidJNIHelper.debug = false;
        }
	}
	
	/// <summary>
	/// Clears the friend popup data and broadcasts FacebookConnectLogout; does nothing before init.
	/// </summary>
	public static void logout()
	{
        if (_init)
		{
			LastState = State.NONE;
            FriendListPopupBase.reset();
			
			FB.LogOut();	
			Debug.Log("FB Log Out");

            if (GeneralManager.instance != null) {
                GeneralManager.instance.dispatch(new GameEvent("FacebookConnectLogout", null, null));
            }
        }
	}
	
	/// <summary>
	/// Clears the pending login callback only if it is the same delegate, so a caller can drop its
	/// own callback without dropping someone else's.
	/// </summary>
	public static void cancelLoginCallback(CallBack callback)
	{
		if( _LoginCallback != null && callback != null && _LoginCallback == callback)
		   _LoginCallback = null;
	}

    /// <summary>
    /// Ignored unless initialised, in an active session, online and with no dialog open; in that
    /// case doneCallback is never called.
    /// </summary>
    public static void startHeartRequest(string[] ids, FacebookDelegate<IAppRequestResult> doneCallback) {
        Debug.Log("HeartsRequest Started");
        if (isInit && hasActiveSession && HandleServerRequestsHTTP.NetworkAccess && !_NativeDialogOpen) {
            _FacebookHeartRequestDone = doneCallback;
            
            List<object> filters    = new List<object>();
            // Limits the friend picker to friends who also use the app.
            filters.Add("app_users"); 

            // An empty array is turned into null, so the SDK gets no recipient list at all.
            if(ids != null && ids.Length < 1)
                ids = null;

            string message          = TextManager.Instance.getText("TID_FB_HEART_REQUEST_TITLE", false, TextManager.LANGUAGE.en);
            string description      = TextManager.Instance.getText("TID_FB_HEART_REQUEST_MESSAGE", false, TextManager.LANGUAGE.en);

            _NativeDialogOpen       = true;
            FB.AppRequest(description, ids, filters, null, null, 1 + "", message, facebookHeartRequestCallback);
        }
    }
    
    /// <summary>
    /// Clears the dialog guard first, then forwards the recipients to the server and finally calls
    /// the stored callback, which also runs on error.
    /// </summary>
    static void facebookHeartRequestCallback(IAppRequestResult result)
    {
        _NativeDialogOpen = false;

        if (result.Error != null)
        {
            Debug.LogError("Facebook HeartsRequest Error: " + result.Error);
        }
        else
        {
            Debug.Log("Facebook HeartsRequest: " + result.RawResult);

            JSONNode jsonNode = JSONNode.Parse(result.RawResult);
       
            // The dialog result carries a cancelled flag and a "to" list of chosen recipient ids.
            bool wasCancelled = jsonNode["cancelled"].AsBool;

            // Sends to the server only if not cancelled, a player uid exists and at least one
            // recipient was chosen.
            if (!wasCancelled && GeneralManager.GetPlayerUid() != string.Empty && jsonNode["to"].Count > 0)
            {
                jsonNode = jsonNode["to"];
                sendHeartRequestTo(jsonNode);
            }
        }


        if (_FacebookHeartRequestDone != null)
        {
            _FacebookHeartRequestDone(result);
            _FacebookHeartRequestDone = null;
        }
    }
    
    public static void sendHeartRequestTo(JSONNode data)
    {
        // Item type 1 here, 0 in sendHeartsTo; each has its own success handler and analytics
        // event.
        SendItemRequest request = new SendItemRequest(GeneralManager.GetPlayerUid(), data, 1);
        HandleServerRequestsHTTP.sendRequest(request, sendHeartRequestSuccess, sendHeartRequestError, true);
    }

    public static void sendHeartsTo(JSONNode data)
    {
        SendItemRequest request = new SendItemRequest(GeneralManager.GetPlayerUid(), data, 0);
        HandleServerRequestsHTTP.sendRequest(request, sendHeartSuccess, sendHeartError, true);
    }

    private static void sendHeartSuccess(ServiceResponse response) {
        Analytics.SendHeart();
    }

    private static void sendHeartError(ServiceResponse response) {

    }

    /// <summary>
    /// Same guards as startHeartRequest; the dialog gets only the app link URL from the profile
    /// settings and no preview image.
    /// </summary>
    public static void startInvite(string[] ids, FacebookDelegate<IAppInviteResult> doneCallback) {
        Debug.Log("Invite Started");
        if (isInit && hasActiveSession && HandleServerRequestsHTTP.NetworkAccess && !_NativeDialogOpen) {
            _FacebookInviteDone     = doneCallback;

            List<object> filters    = new List<object>();

            if (ids != null && ids.Length < 1)
                ids = null;

            string message          = TextManager.Instance.getText("TID_FB_INVITE_TITLE", false, TextManager.LANGUAGE.en);
            string description      = TextManager.Instance.getText("TID_FB_INVITE_MESSAGE", false, TextManager.LANGUAGE.en);

            _NativeDialogOpen       = true;
            FB.Mobile.AppInvite(   new Uri(Settings.ProfileSettings.Instance.GetFBAppLinkURL()),
                                    null,
                                    facebookInviteCallback);
        }
    }

    static void facebookInviteCallback(IAppInviteResult result) {
        _NativeDialogOpen = false;

        if (result.Error != null) {
            Debug.LogError("Facebook Invite Error: " + result.Error);
        }
        else {
            Debug.Log("Facebook Invite: " + result.RawResult);

            JSONNode jsonNode = JSONNode.Parse(result.RawResult);

            bool wasCancelled = jsonNode["cancelled"].AsBool;

            // Counts an invitation in analytics only when not cancelled, a uid exists and the
            // result lists recipients.
            if (!wasCancelled && GeneralManager.GetPlayerUid() != string.Empty && jsonNode["to"].Count > 0) {
                Analytics.Invitation();
            }
        }


        if (_FacebookInviteDone != null) {
            _FacebookInviteDone(result);
            _FacebookInviteDone = null;
        }
    }

    static void sendHeartRequestSuccess(ServiceResponse response)
    {
        Analytics.AskHeart();
    }

    static void sendHeartRequestError(ServiceResponse response)
    {
        
    }
    
    /// <summary>
    /// Unlike the heart request, an empty ids array is passed on as it is, and the result is handed
    /// back without parsing or any server call.
    /// </summary>
    public static void startKeyRequest(string[] ids, FacebookDelegate<IAppRequestResult> doneCallback)
    {
        Debug.Log("KeysRequest Started");
        if (isInit && hasActiveSession && HandleServerRequestsHTTP.NetworkAccess && !_NativeDialogOpen)
        {
            _FacebookKeyRequestDone = doneCallback;

            List<object> filters    = new List<object>();
            filters.Add("app_users");

            string message          = TextManager.Instance.getText("TID_fb_heart_request_title", false, TextManager.LANGUAGE.en);
            string description      = TextManager.Instance.getText("TID_FB_KEY_REQUEST_MESSAGE", false, TextManager.LANGUAGE.en);

            _NativeDialogOpen       = true;
            FB.AppRequest(description, ids, filters, null, null, 3 + "", message, facebookKeyRequestCallback);
        }
    }

    static void facebookKeyRequestCallback(IAppRequestResult result)
    {
        _NativeDialogOpen = false;

        if (_FacebookKeyRequestDone != null)
        {
            _FacebookKeyRequestDone(result);
            _FacebookKeyRequestDone = null;
        }
    }
    /************ END OF PUBLIC API IMPLEMENTATIONS *********/
    
    /************ PRIVATE API IMPLEMENTATIONS *********/
    static void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
        
    }
	
	/// <summary>
	/// _init must be set before ActivateApp and the two Graph calls, because checkPermissions and
	/// GetExtraData return early while it is false.
	/// </summary>
	static void OnInitComplete()
    {
        Debug.LogWarning("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		
		_init = true;

        FB.ActivateApp();

        // With a stored uid the state stays SESSION_TEST until the permission check answers;
        // without one it goes back to NONE.
        if (GeneralManager.GetPlayerUid() != string.Empty) {
            checkPermissions();
            GetExtraData();
        } else {
            LastState = State.NONE;
        }


		// The init callback runs right after the requests are sent, before their answers arrive.
		if( _InitCallback != null){
            _InitCallback();
			_InitCallback = null;
		}

	}	
	
	static void checkPermissions()
	{
		if(_init && HandleServerRequestsHTTP.NetworkAccess)
			FB.API(FACEBOOK_PERMISSIONS_REQUEST, HttpMethod.GET, checkPermissionsComplete );	
	}

    static void GetExtraData()
    {
		if(_init && HandleServerRequestsHTTP.NetworkAccess)
            FB.API(FACEBOOK_EXTRA_DATA, HttpMethod.GET, extraDataComplete);
    }

    /// <summary>
    /// Failures are ignored and leave the previous profile in place.
    /// </summary>
    static void extraDataComplete(IGraphResult result)
    {
        if (result.Error == null && !string.IsNullOrEmpty(result.RawResult)) {
            me = new FacebookMe(JSONNode.Parse(result.RawResult));
            Debug.Log("FacebookMe=" + me);
        }
    }
	
	/// <summary>
	/// The callback runs only after a successful parse; on error it stays stored until a later
	/// success.
	/// </summary>
	public static void getAppFriendsList(CallBack callback)
	{
		if(_init && HandleServerRequestsHTTP.NetworkAccess) {
            _FriendsLoadedCallback = callback;
            FB.API(FACEBOOK_FRIENDS_REQUEST_2_0, HttpMethod.GET, getFriendsListComplete);
        }
	}

    public static void get50Friends(FacebookDelegate<IGraphResult> callback)
    {
        if (_init && HandleServerRequestsHTTP.NetworkAccess) {
            _50FriendsLoadedCallback = callback;
            FB.API(FACEBOOK_FRIENDS_50_REQUEST_2_2, HttpMethod.GET, get50FriendsComplete);
        }
    }

    public static void getInvitableFriendsList() {
        if (_init && HandleServerRequestsHTTP.NetworkAccess) {
           FB.API(FACEBOOK_FRIENDS_INVITABLE_REQUEST_2_0, HttpMethod.GET, getInvitableFriendsListComplete);
        }
    }
	
	/// <summary>
	/// For an answer like {"friends":{"data":[{"id":"a"},{"id":"b"}]}} the list becomes ["a","b"]
	/// and the stored callback fires once.
	/// </summary>
	static void getFriendsListComplete(IGraphResult result )
	{		
		if (result.Error != null)
		{
			Debug.Log("Facebook: Could Not Get Friends List");
		}
		else 
		{
			Debug.Log("Facebook: Friends Loaded");
			if(result != null && result.RawResult != string.Empty)
			{				
				var responseObject = JSONNode.Parse(result.RawResult);
                Debug.LogWarning(result.RawResult);
                if (responseObject["friends"] != null && responseObject["friends"]["data"] != null)
				{
                    Debug.Log("Facebook: Friends: " + responseObject["friends"]["data"].ToString());

                    int nFriends = responseObject["friends"]["data"].Count;
					
					_FriendsList = new string[nFriends];
					for(int i = 0; i < nFriends; ++i)
					{
                        _FriendsList[i] = responseObject["friends"]["data"][i]["id"].Value;
					}
					
					if (_FriendsLoadedCallback != null)
						_FriendsLoadedCallback();
					_FriendsLoadedCallback = null;
				}
				else
				{
					Debug.Log("Error In Friends Json Parse");
				}
			}
		}
	}

    /// <summary>
    /// The result is passed on untouched, errors included.
    /// </summary>
    static void get50FriendsComplete(IGraphResult result) {


        if (_50FriendsLoadedCallback != null) {
            _50FriendsLoadedCallback(result);
            _50FriendsLoadedCallback = null;
        }
    }

    static void getInvitableFriendsListComplete(IGraphResult result) {

        if (result.Error != null) {
            Debug.Log("Facebook: Could Not Get Friends List");
        }
        else {
            Debug.Log("Facebook: Friends Loaded");
            if (result != null && result.RawResult != string.Empty) {
                var responseObject = JSONNode.Parse(result.RawResult);
                if (responseObject["invitable_friends"] != null && responseObject["invitable_friends"]["data"] != null) {
                    Debug.Log("Facebook: Friends: " + responseObject["invitable_friends"]["data"].ToString());

                    int nFriends = responseObject["invitable_friends"]["data"].Count;

                    _InvitableFriendsList = new string[nFriends];
                    for (int i = 0; i < nFriends; ++i) {
                        _InvitableFriendsList[i] = responseObject["invitable_friends"]["data"][i]["id"].Value;
                    }

                    // Hands the ids to startInvite with the stored invite callback, so the invite
                    // still goes through its session and dialog guards.
                    startInvite(_InvitableFriendsList, _FacebookInviteDone);
                }
                else {
                    Debug.Log("Error In Friends Json Parse");
                }
            }
        }
    }

    /// <summary>
    /// An error drops the state to NONE and contacts nothing; a success parses the body into me and
    /// then registers with the game server.
    /// </summary>
    static void checkPermissionsComplete(IGraphResult result )
	{		
		if (result.Error != null)
		{
			Debug.Log("Facebook: User not logged in or permissions has changed");
			LastState = State.NONE;
		}
		else 
		{
            if (!string.IsNullOrEmpty(result.RawResult)) {
                var responseObject = JSONNode.Parse(result.RawResult);
                Debug.Log("JSONNode=" + responseObject.ToString());
                me = new FacebookMe(responseObject);
                Debug.Log("FacebookMe=" + me);
            }
			
			contactGameServer();
		}
	}

    static void GetExtraDataComplete(IAppRequestResult result) {
        if (result.Error != null) {
            Debug.Log("Facebook: CANT GET EXTRA DATA");
        }
        else {
            Debug.Log("Facebook: GET EXTRA DATA");
            if (result != null && result.RawResult != string.Empty) {
                Debug.LogWarning("FACEBOOK EXTRA DATA: " + result.RawResult);
            }
        }
    }

    /// <summary>
    /// Three outcomes: an SDK error, a cancel (not logged in afterwards) or a success.
    /// </summary>
    static void FBLoginCallback(ILoginResult result)
    {
        if (result.Error != null) {
	        // logout, called just below, sets the state back to NONE after this.
	        LastState = State.ERROR;

	     	Debug.LogWarning ("Facebook Error Response:\n" + result.Error);

	        logout();
            CallLoginCallback();
		}
		else if (!FB.IsLoggedIn) { 
	        LastState = State.NONE;

			Debug.LogWarning("Facebook Login cancelled by Player");

            // Opens the failure popup only if one of that type is not already open.
            if (PopupManager.instance.getOpenPopupOfType<FailedToConnectPopup>() == null)
            {
                PopupManager.instance.openPopup<FailedToConnectPopup>("Popups/FailedToFacebookConnectPopup");
            }

            CallLoginCallback();
        }
		else if (!SceneLoader.IsLoading)
		{
            GeneralManager.IsMapFriendsUpdated = false;
            FriendListPopupBase.reset();

			Debug.LogWarning("Facebook Login Success");
			// The login callback runs later, from updateServerSuccess or updateServerError.
			contactGameServer();
            GetExtraData();
        }
			
	}
	
	/// <summary>
	/// Empty string when the SDK holds no access token.
	/// </summary>
	public static string FBTokenString 
	{ 
		get { 
            if (AccessToken.CurrentAccessToken != null) {
			    return AccessToken.CurrentAccessToken.TokenString; 
            } else {
                return string.Empty;
            }
		} 
	}
	
	/// <summary>
	/// Empty string when the SDK holds no access token.
	/// </summary>
	public static string FBUserId 
	{
		get {
            if (AccessToken.CurrentAccessToken != null) {
                return AccessToken.CurrentAccessToken.UserId;
            } else {
                return string.Empty;
            }
		}
	}

    /// <summary>
    /// Chooses between updating a known account and a first connect, and sends the player's level
    /// high scores with either.
    /// </summary>
    static void contactGameServer()
    {
        // Prepare the level info
        int lastLevel   = GeneralManager.lastCompletedLevelID;
        // One score per completed level; e.g. lastCompletedLevelID 3 sends scores of levels 0, 1,
        // 2 and 3; a negative id gives an empty array.
        int arraySize   = lastLevel + 1;
		if (arraySize < 0)
            arraySize   = 0;
			
        int[] levelsArr    = new int[arraySize];
		
        // Reads the high score of each level from 0 through the last completed level.
        if (lastLevel > -1) {
            for (int i = 0; i <= GeneralManager.lastCompletedLevelID; i++)
                levelsArr[i] = GeneralManager.GetLevelHighScore(i);
        }
		
        // If it is not the first time that the player is logging in
        if (!string.IsNullOrEmpty(GeneralManager.GetPlayerUid()) && !string.IsNullOrEmpty(GeneralManager.GetPlayerFBId()) && GeneralManager.GetPlayerFBId() == FBUserId) {
            UpdateAndGetAccountInfoRequest request = new UpdateAndGetAccountInfoRequest(GeneralManager.GetPlayerUid(), FBTokenString, levelsArr);
            HandleServerRequestsHTTP.sendRequest(request, updateServerSuccess, updateServerError, true);
        }
        // If it is the first time to be logged in (not connected before)
        else {
            // Maybe the user is trying to reset the player records? We need to know the levels arr
            if (GeneralManager.GetOldPlayerFBId() != string.Empty && GeneralManager.GetOldPlayerFBId() != FBUserId)
                levelsArr = new int[0];

            FacebookConnectRequest request = new FacebookConnectRequest(FBTokenString, levelsArr);
            HandleServerRequestsHTTP.sendRequest(request, updateServerSuccess, updateServerError, false);
        }
    }

    /// <summary>
    /// Both response types count toward the CONNECT_FB achievement and end in SESSION_ACTIVE, inbox
    /// polling, a FacebookConnectLogin event and the login callback.
    /// </summary>
    static void updateServerSuccess(ServiceResponse response)
    {
        Achievements.instance.accumulateBy("CONNECT_FB");
        // FacebookConnectResponse: First time login, we need to save the player uid and password
        if (response is FacebookConnectResponse)
        {
            Debug.Log("Facebook: First Login and Connect Success");
            init();

            FacebookConnectResponse account = response as FacebookConnectResponse;
            string fbId                     = FBUserId;
            // Saves the account only when the server returned a non-empty uid and password;
            // progression is reset first if a different Facebook account had been linked before.
            if (account != null && account.uid != string.Empty && account.password != string.Empty) {
                // If the player changed the key will be true and we need to reset the player records
                if (GeneralManager.GetOldPlayerFBId() != string.Empty && GeneralManager.GetOldPlayerFBId() != fbId)
                    GeneralManager.ResetPlayerProgression();

                GeneralManager.SetPlayerUid(account.uid);
                Appboy.AppboyBinding.ChangeUser(account.uid);
                GeneralManager.SetPlayerPassword(account.password);
                GeneralManager.SetPlayerFBId(fbId);
                GeneralManager.SaveProgressionFromServer(account.levelsNode);
            }

            // Passes the profile to analytics only when it holds a Facebook id.
            Analytics.SocialState(true, requestFrom, (me != null && me.WasAccomplished())? me : null);
        }

        // UpdateAccountInfoResponse: The player is already logged in, we just need to update the score and load the friends progression
        else if (response is UpdateAndGetAccountInfoResponse) {
            Debug.Log("Facebook: Update Account Success");
            UpdateAndGetAccountInfoResponse account = response as UpdateAndGetAccountInfoResponse;

            if (account != null) {
                GeneralManager.SaveProgressionFromServer(account.levelsNode);
            }

            Debug.Log("saveProgressionFromServer");
        }

        LastState = State.SESSION_ACTIVE;
        if (GeneralManager.instance != null) {
            GeneralManager.StartInboxTimedCalls();
            GeneralManager.instance.dispatch(new GameEvent("FacebookConnectLogin", null, null));
        }
        
        CallLoginCallback();
    }

    /// <summary>
    /// Shows the no-connection popper if the failure popup was already shown, otherwise opens the
    /// failure popup; in both cases the state becomes ERROR and the login callback runs.
    /// </summary>
    static void updateServerError(ServiceResponse response)
    {
        Debug.Log("updateServerError");
        if (FailedToConnectPopup.alreadyShown) {
            NoConnectionPopper.show();
        }
        else {
            PopupManager.instance.openPopup<FailedToConnectPopup>("Popups/FailedToFacebookConnectPopup");
        }
        LastState = State.ERROR;
        CallLoginCallback();
    }

    static void CallLoginCallback() {
        if (_LoginCallback != null) {
            _LoginCallback();
            _LoginCallback = null;
        }
    }
	
	public static string[] friendsList {
		get 
		{
			return _FriendsList;
		}
        set {
            _FriendsList = value;
        }
	}

    /// <summary>
    /// For ["a","b"] this gives ["a", "b"]; an empty array gives [""].
    /// </summary>
    public static string friendsListAsJsonArray {
        get {
            return "[\"" + string.Join("\", \"", friendsList) + "\"]";
        }
    }

    public static bool hasActiveSession
    {
        get
        {
            if (FacebookConnectHandler.LastState == FacebookConnectHandler.State.SESSION_ACTIVE)
                return true;

            return false;
        }
    }

    /// <summary>
    /// True while init or login is waiting for an answer.
    /// </summary>
    public static bool tryingToConnect
    {
        get
        {
            if (LastState == State.SESSION_TEST || LastState == State.LOGIN_TEST)
                return true;

            return false;
        }
    }

    public static bool isInit {
        get {
            return _init;
        }
    }
}
