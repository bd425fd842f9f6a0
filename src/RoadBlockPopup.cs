/*
 * Shows the roadblock that stops level progress and the ways past it: pay coins, ask Facebook
 * friends for keys, or wait for the countdown. start builds the buy and Facebook buttons, hides
 * the top bar and calls initBG. initBG fills the texts and up to three friend helper slots, and
 * update keeps the timer and no-connection label current. A key request sends the chosen friend
 * ids to the server, and either response closes the popup. clean removes those pending callbacks
 * and shows the top bar again.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using CustomJSON;
using SimpleJSON;
using com.valnoza.config;
using com.valnoza.config.generated;
using com.valnoza.services.account;
using System.Text.RegularExpressions;

public class RoadBlockPopup : PopupBase
{
    public const int ROADBLOCK_HELPERS_AMOUNT = 3;
    /// <summary>
    /// Indices into _Times for each part of the remaining time.
    /// </summary>
    private const int DAYS = 0;
    private const int HOURS = 1;
    private const int MINUTES = 2;
    private const int SECONDS = 3;
    TextButton _BuyButton;
    TextButton _AskFriendsButton;
    FacebookButton _FacebookConnectButton;
    public Transform friendsPanel;
    public UILabel _FriendsLabel;
    public UILabel _NoConnectionLabel;
    public UILabel _TimerLabel, _HoursLabel, _MinutesLabel, _InfoBoxLabel, _HoursContentLabel, _MinutesContentLabel;
    public InteractiveObject _BuyButtonGO;
    public InteractiveObject _AskFriendsButtonGO;
    FriendRoadBlockButton[] _FaceList;
    string[] _Times = new string[4];






    protected override void start()
    {
        _BuyButton = new TextButton("RoadBlockPopup.UnlockForGold", _BuyButtonGO, string.Empty, false);
        _BuyButton.interactiveObject.addEventListener("OnClick", buyHandler);
        addButton(_BuyButton.gameObject, false);
        // Both texts use the RoadBlockCoinPrice from the first tuning entry, the same price that
        // buyHandler checks and debits.
        _BuyButton.text = TextManager.Instance.getText("TID_UNLOCK_FOR", new string[] { Config.Instance.TuningManager.All[0].RoadBlockCoinPrice.ToString() });
        _BuyButton.textTwo = Config.Instance.TuningManager.All[0].RoadBlockCoinPrice.ToString();
        setFBButtons();
        // The top bar is hidden for the whole popup; clean shows it again.
        hideTopbar();
        // initBG is called from here once the buttons exist.
        initBG();
    }

    private void setFBButtons()
    {
        // The same _AskFriendsButtonGO object becomes an ask-friends button when a Facebook
        // session exists, or a connect button when it does not. Its old listeners are removed so
        // one click handler is left.
        if (FacebookConnectHandler.hasActiveSession)
        {
            _AskFriendsButton = new TextButton("RoadBlockPopup.AskFriendsButton", _AskFriendsButtonGO, "TID_fb_key_request_help", true);
			addButton(_AskFriendsButton.gameObject, false);
            _AskFriendsButton.interactiveObject.removeAllEventListeners();
            _AskFriendsButton.interactiveObject.addEventListener("OnClick", facebookAskClicked);
        }
        else
        {
            _FacebookConnectButton = new FacebookButton("RoadBlockPopup.AskFriendsButton", _AskFriendsButtonGO, false);
            addButton(_FacebookConnectButton.gameObject, false);
            _FacebookConnectButton.interactiveObject.removeAllEventListeners();
            _FacebookConnectButton.interactiveObject.addEventListener("OnClick", facebookConnectClicked);
        }
    }

    protected override void initBG()
    {
        base.initBG();
        _NoConnectionLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_NO_CONNECTION");
        _NoConnectionLabel.enabled = false;
        _TitleLabel.text = TextManager.Instance.getText("TID_RB_TITLE");
        _FriendsLabel.text = TextManager.Instance.getText("TID_RB_UNLOCK_MORE_LEVELS");
        _TimerLabel.text = TextManager.Instance.getText("TID_RB_TIMER_TITLE");

        _FaceList = new FriendRoadBlockButton[ROADBLOCK_HELPERS_AMOUNT];

        for (int i = 0; i < ROADBLOCK_HELPERS_AMOUNT; ++i)
        {
            int j = i + 1;
            // Slots are found by the child names FacebookUser1 to FacebookUser3 and start with
            // empty names.
            Transform go = friendsPanel.FindChild("FacebookUser" + j);
			
            _FaceList[i] = go.GetComponent<FriendRoadBlockButton>();
            _FaceList[i].setName(string.Empty);
            _FaceList[i].interactiveObject.addEventListener("OnClick", facebookProfilePictureClicked);
        }

        setHelpersFacesWithLevel(GeneralManager.getActiveRoadBlockLeveId());
        _InfoBoxLabel.text = TextManager.Instance.getText("TID_RB_INFO");
        // Runs update once so the timer labels are filled before the first frame.
        update();
    }

    private void setHelpersFacesWithLevel(int level) 
    {
        // Level ids of zero or below get no helpers. Otherwise the first min(3, helpers.Length)
        // slots get a helper's picture and short name, and any other slots stay blank.
        if(level > 0) {
            FacebookUser[] helpers = GeneralManager.getRoadBlockHelpersForLevel(level);
            if(helpers != null && helpers.Length > 0) {
                for(int i=0; i<_FaceList.Length; i++) {
                    FriendRoadBlockButton button = _FaceList[i];
                    if(button != null && helpers.Length > i) {
                        button.setImage(helpers[i].getPictureUrl(150));
                        button.setName(helpers[i].getShortName(20));
                    }
                }
            }
        }
    }

    protected override void update()
    {
        base.update();

        updateTimes();
        // The label is shown only while HandleServerRequestsHTTP reports no network access.
        _NoConnectionLabel.enabled = !HandleServerRequestsHTTP.NetworkAccess;

        if (_FacebookConnectButton != null)
        {
            _FacebookConnectButton.update();
        }
    }

    void updateUnits(TimeSpan timeRemaining)
    {
        // The singular unit is used only at exactly 1 hour or 1 minute; 0 and 2 or more use the
        // plural.
        if (timeRemaining.Hours == 1)
        {
            _HoursLabel.text = TextManager.Instance.getText("TID_time_unit_hour", true);
        }
        else
        {
            _HoursLabel.text = TextManager.Instance.getText("TID_time_unit_hour_plural", true);
        }

        if (timeRemaining.Minutes == 1)
        {
            _MinutesLabel.text = TextManager.Instance.getText("TID_time_unit_minute", true);
        }
        else
        {
            _MinutesLabel.text = TextManager.Instance.getText("TID_time_unit_minute_plural", true);
        }
    }

    private void updateTimes()
    {
        if ((_HoursContentLabel != null) && (_MinutesContentLabel != null))
        {
            DateTime unblockTime = GeneralManager.getRoadblockUnlockDateTime();
            // Time left until the unlock. Once that time has passed, the parts are negative and
            // each shows "0".
            TimeSpan timeRemaining = unblockTime.Subtract(TimeManager.Now());
            updateUnits(timeRemaining);
            _Times[DAYS] = (timeRemaining.Days > 0) ? timeRemaining.Days.ToString() : "0";
            _Times[HOURS] = (timeRemaining.Hours > 0) ? timeRemaining.Hours.ToString() : "0";
            _Times[MINUTES] = (timeRemaining.Minutes > 0) ? timeRemaining.Minutes.ToString() : "0";
            _Times[SECONDS] = (timeRemaining.Seconds > 0) ? timeRemaining.Seconds.ToString() : "0";

            // Hours and minutes are padded to two digits, for example 3h 7m becomes "03" and "07";
            // seconds are not padded.
            if (timeRemaining.Hours < 10 && timeRemaining.Hours >= 0)
            {
                _Times[HOURS] = "0" + _Times[HOURS];
            }

            if (timeRemaining.Minutes < 10 && timeRemaining.Minutes >= 0)
            {
                _Times[MINUTES] = "0" + _Times[MINUTES];
            }

            // With a zero minutes part, the minutes slot shows the seconds and its unit label
            // reads "SECONDS". For example, 0h 0m 42s shows "00" and "42".
            if (timeRemaining.Minutes == 0 && timeRemaining.Minutes >= 0)
            {
                _Times[MINUTES] = _Times[SECONDS];
                _MinutesLabel.text = "SECONDS";
            }

            _HoursContentLabel.text = _Times[HOURS];
            _MinutesContentLabel.text = _Times[MINUTES];

            
        }
    }

    #region Button Handling
    void buyHandler(IBaseEvent baseEvent = null)
    {
        Debug.Log("Buy To remove road block clicked");

        // With enough gold the price is debited and the roadblock removed with the reason "paid";
        // otherwise the hard-currency shop opens on top.
        if (Payments.GetGoldBalance() >= Config.Instance.TuningManager.All[0].RoadBlockCoinPrice) 
        {
		    Payments.DebitBalance(Payments.currencyGoldIdentifier, Config.Instance.TuningManager.All[0].RoadBlockCoinPrice);
		    GeneralManager.removeCurrentRoadblock("paid");
		} else {
    		PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
		}
    }

    

    public void facebookAskClicked(IBaseEvent baseEvent = null )
    {
        FacebookConnectHandler.startKeyRequest(null, keyRequestDone);
    }

    public void facebookProfilePictureClicked(IBaseEvent baseEvent = null)
    {
		// Tapping a helper slot asks for keys when logged in to Facebook, and starts a login when
		// not.
		if(FacebookConnectHandler.hasActiveSession) {
        	facebookAskClicked();
		} else {
			facebookConnectClicked();
		}
    }

    public void facebookConnectClicked(IBaseEvent baseEvent = null)
    {
        FacebookConnectHandler.login("RoadBlockPopup", facebookReadyLogin);
    }

    void facebookReadyLogin()
    {
        // After a login the Map scene is reloaded so it rebuilds with the Facebook session; in
        // other scenes nothing happens.
        if (FacebookConnectHandler.hasActiveSession && Application.loadedLevelName.Equals("Map"))
        {
            SceneLoader.ReloadScene();
        }
    }

    void keyRequestDone(IAppRequestResult response)
    {
        if (response.Error != null)
        {
            Debug.LogError("Facebook KeyRequest Error: " + response.Error);
        }
        else
        {
            Debug.Log("Facebook KeyRequest: " + response.RawResult);

            JSONNode result = JSONNode.Parse(response.RawResult);
            string to = result["to"].ToString();
            // Removes every character except letters, digits and commas from the serialized "to"
            // value. For example, ["12","34"] becomes 12,34.
            to = Regex.Replace(to, "[^0-9a-zA-Z,]+", string.Empty);
            
            // A request is sent only when the player has a uid and at least one recipient is left
            // after cleaning.
            if (!string.IsNullOrEmpty(GeneralManager.GetPlayerUid()) && !string.IsNullOrEmpty(to))
            {
                string[] uids = MapperUtils.GetCommaSeparatedStrings(to);
                JSONArray conversions = new JSONArray();

                for (int i = 0; i < uids.Length; i++)
                {
                    conversions[i] = uids[i];
                }
				
				Debug.Log ("Send To Users: " + conversions.ToString());
                // One KEY item request goes to the server carrying all the recipient ids.
                SendItemRequest request = new SendItemRequest(GeneralManager.GetPlayerUid(), conversions, ServerItemType.KEY);
                HandleServerRequestsHTTP.sendRequest(request, sendKeyRequestSuccess, sendKeyRequestError);
            }
        }
    }

    void sendKeyRequestSuccess(com.valnoza.services.ServiceResponse response)
    {
        // The popup closes whether the server call succeeds or fails.
        closePopup();
    }
    void sendKeyRequestError(com.valnoza.services.ServiceResponse response)
    {
        closePopup();
    }

    public override void clean()
    {
        // Removes the pending server callbacks so a response arriving after cleanup does not call
        // closePopup on this popup.
        HandleServerRequestsHTTP.tryRemoveCallback(sendKeyRequestSuccess);
        HandleServerRequestsHTTP.tryRemoveCallback(sendKeyRequestError);

        showTopbar();
        base.clean();
    }

    public override void becameCurrentPopup()
    {
        base.becameCurrentPopup();
    }
    #endregion
}
