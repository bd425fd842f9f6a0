/*
 * Shows the player's inbox of server messages as a scrolling list of panels and lets each one be
 * accepted or deleted. While the background is built, the popup does one of three things: it uses
 * messages GeneralManager already holds, it starts a fetch and waits for the InboxLoaded or
 * InboxNotLoaded event, or it goes straight to the not-loaded state, which offers a Facebook login
 * when no session is active. Accepting or deleting a panel removes it at once and sends one
 * UsedItemRequest. The list stays locked until the success or error callback clears
 * _HandlingMessage, so only one message is in flight at a time. The success callback applies the
 * effect for the message type, and a list that becomes empty closes the popup.
 */
using System;
using System.Collections.Generic;
using com.valnoza.config.generated;
using com.valnoza.services;
using com.valnoza.services.account;
using Facebook.Unity;
using UnityEngine;

public class InboxPopup : PopupBase
{
    
    public UISprite IconNoMessages;
    public UILabel LabelNoMessages;
    public UIPanel _TopPanel;
    public UIPanel _ScrollPanel;
    public UILabel _LoadingLabel;

    public Transform _Title;
    public Transform MelodyHolder;
    public Transform JingleHolder;

    protected FacebookButton _FacebookButton;
    protected BaseListVertical<InboxPanel> _List;
    /// <summary>
    /// True from initBG until either transition ends; cancelPressed and isTransitioningIn read it.
    /// </summary>
    private bool _IsOpening;
    /// <summary>
    /// The one message whose server request is in flight, or null when none is; handleMessage
    /// starts a new request only while this is null.
    /// </summary>
    private InboxMessage _HandlingMessage;
    /// <summary>
    /// Set once showInboxMessages has run; after that getMessageCount returns the local list count
    /// instead of the server's.
    /// </summary>
    private bool _InboxLoaded = false;

    /// <summary>
    /// Silver credited when the server confirms a type 5 message.
    /// </summary>
    private const int INVITATION_REWARD_SILVER = 100;

    override protected void awake()
    {
        base.awake();
        // Character loading waits half a second through Unity's Invoke, which looks up
        // LoadAllCharacters by name, so renaming that method breaks this call without a compile
        // error.
        Invoke("LoadAllCharacters", 0.5f);
    }

    private void LoadAllCharacters()
    {
		LoadCharacter(MelodyHolder, GamePlayPool.PrefabKey.MELODY, "melody", "YourMessages");
    }

    private void LoadCharacter(Transform holder, GamePlayPool.PrefabKey character, string name, string state)
    {
        // Takes an object from the shared pool, parents it under the holder and resets its local
        // transform so it sits at the holder's origin at unit scale.
        GameObject character_go =  GamePlayPool.GetFreeItem(character);
        character_go.transform.parent = holder;
        character_go.transform.localScale = Vector3.one;
		character_go.transform.localPosition = Vector3.zero;
		character_go.transform.localRotation = Quaternion.identity;

        // The pooled prefab must carry a TileAnimBase; the prefix picks the character's animation
        // set and state picks the animation it starts in.
        TileAnimBase t = character_go.GetComponent<TileAnimBase>();
		t.InPopup = true;
		t.AnimPrefix = name;
        t.changeState(state);
    }

    override protected void initBG()
    {
        base.initBG();
        _IsOpening = true;
		
        MelodyHolder.gameObject.SetActive(true);
		
        LabelNoMessages.enabled = false;
        IconNoMessages.enabled = false;
        JingleHolder.gameObject.SetActive(false);

        // Both child panels draw two depth steps above the popup's own panel so they render over
        // its background.
        _ScrollPanel.depth = _Panel.depth + 2;
        _TopPanel.depth = _Panel.depth + 2;

        _TitleLabel = _Title.FindChild("TitleText").GetComponent<UILabel>();
        _TitleLabel.text = TextManager.Instance.getText("TID_INBOX_TITLE");
        _LoadingLabel.gameObject.SetActive(true);
        _LoadingLabel.text = TextManager.Instance.getText("TID_FB_LOADING");

        // The list is only created here, so closePressed, moveToTop and the message handlers
        // depend on initBG having run first.
        _List = new BaseListVertical<InboxPanel>("InboxList", transform, 10);

        _FacebookButton = new FacebookButton(gameObject.name + ".FBConnectButton", true);
        // The listeners FacebookButton set up are cleared so a click runs only this popup's login
        // handler; the button stays hidden until inboxNotLoaded finds no session.
        _FacebookButton.interactiveObject.removeAllEventListeners();
        _FacebookButton.interactiveObject.addEventListener("OnClick", facebookConnectClicked);
        _FacebookButton.setActive(false);

        // If UpdateInbox returns true, a fetch is under way and one of the two events finishes the
        // job later; if it returns false, the not-loaded state is shown now.
        if(GeneralManager.HasInboxMessages)
        {
            inboxLoaded();
        }
        else if(GeneralManager.UpdateInbox())
        {
            GeneralManager.instance.addEventListener("InboxLoaded", inboxLoaded);
            GeneralManager.instance.addEventListener("InboxNotLoaded", inboxNotLoaded);
        }
        else
        {
            inboxNotLoaded();
        }

        positionComponents();
    }

    private void positionComponents()
    {
        moveToTop();
    }

    public override void adjustOritentation()
    {
        base.adjustOritentation();
        positionComponents();
    }

    public override void closePressed()
    {
        // Passes the remaining panel count back to GeneralManager, so messages handled while the
        // popup was open are no longer counted.
        GeneralManager.InboxMessageCount = _List.Count;
        base.closePressed();
    }

    private void removeListeners()
    {
        // Called from both event handlers and from clean, so whichever event arrives first
        // unsubscribes both and neither handler runs a second time.
        GeneralManager.instance.removeEventListener("InboxLoaded", inboxLoaded);
        GeneralManager.instance.removeEventListener("InboxNotLoaded", inboxNotLoaded);
    }

    private void inboxLoaded(IBaseEvent baseEvent = null)
    {
        removeListeners();
        showInboxMessages();
        _InboxLoaded = true;
    }

    private void inboxNotLoaded(IBaseEvent baseEvent = null)
    {
        removeListeners();
        
        // With a session the fetch itself failed, so only an error text is shown; without one the
        // login button is shown instead.
        if (FacebookConnectHandler.hasActiveSession)
        {
            _LoadingLabel.text = TextManager.Instance.getText("TID_INBOX_ERROR");
        }
        else
        {
            _FacebookButton.setActive(true);
            _LoadingLabel.text = TextManager.Instance.getText("TID_FB_NOT_LOGGED_IN");
        }
    }

    public void facebookConnectClicked(IBaseEvent baseEvent = null)
    {
        FacebookConnectHandler.login("InboxPopup", facebookReadyLogin);
    }

    protected void facebookReadyLogin()
    {
        // A successful login while on the Map scene reloads that scene; in any other scene, or
        // without a session, nothing happens here.
        if (FacebookConnectHandler.hasActiveSession && Application.loadedLevelName.Equals("Map"))
        {
            SceneLoader.ReloadScene();
        }
    }

    private void showInboxMessages()
    {
        if (GeneralManager.InboxList.Count > 0)
        {
            // Each non-null message gets a panel named after its messageId; the accept and cancel
            // handlers later read that name back to find the message in GeneralManager.InboxList.
            foreach (KeyValuePair<string, InboxMessage> pair in GeneralManager.InboxList)
            {
                InboxMessage msg = pair.Value;
                if (msg != null)
                {
                    InboxPanel panel = _List.addInstantiate("Prefabs/InboxMessage", 1f);
                    panel.gameObject.name = msg.messageId;
                    panel.composeContent(msg);
                    panel.CancelCallback += messageCloseClicked;
                    panel.AcceptCallback += messageAcceptClicked;
                }
            }
            positionComponents();
            _LoadingLabel.gameObject.SetActive(false);
        }
        else
        {
            // Empty inbox: the Melody character is swapped for Jingle, loaded from the YELLOW pool
            // prefab, and the no-messages label and icon are shown.
            _LoadingLabel.gameObject.SetActive(false);
            LabelNoMessages.text = TextManager.Instance.getText("TID_NO_MESSAGES");
            LabelNoMessages.enabled = true;
            IconNoMessages.enabled = true;
			JingleHolder.gameObject.SetActive(true);
            MelodyHolder.gameObject.SetActive(false);
			LoadCharacter(JingleHolder, GamePlayPool.PrefabKey.YELLOW, "jingle","YourMessages");
        }
    }

    protected void messageAcceptClicked(InboxPanel inboxPanel)
    {
        // The panel leaves the list before the request is sent, so it disappears whatever the
        // server answers.
        string messageId = inboxPanel.gameObject.name;
        Debug.Log("Try to consume: " + messageId);
        _List.removeFromList(messageId);
        handleMessage(messageId, true);
        moveToTop();
        AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);

    }

    protected void messageCloseClicked(InboxPanel inboxPanel)
    {
        string messageId = inboxPanel.gameObject.name;
        Debug.Log("Try to delete: " + messageId);
        _List.removeFromList(messageId);
        handleMessage(messageId, false);
        moveToTop();
        AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);
    }

    /// <summary>
    /// Looks the id up in GeneralManager.InboxList, locks every panel and sends one request
    /// carrying the accepted flag. An unknown id does nothing, and a call made while another
    /// message is pending only logs an error.
    /// </summary>
    private void handleMessage(string id, bool accepted)
    {
        if(_HandlingMessage == null)
        {
            InboxMessage message;
            if (GeneralManager.InboxList.TryGetValue(id, out message))
            {
                _List.setLockAll(true);
                _HandlingMessage = message;
                _HandlingMessage.accepted = accepted;
                UsedItemRequest request = new UsedItemRequest(GeneralManager.GetPlayerUid(), message, accepted);
                HandleServerRequestsHTTP.sendRequest(request, deleteMessageSuccess, deleteMessageError, true);
            }
        }
        else
        {
            Debug.LogError("Cant handle message id: " + id + " still handling id: " + _HandlingMessage.messageId + " type: " + _HandlingMessage.messageType);
        }
    }

    private void handleRoadBlockMessage()
    {
        // Acts only when a road block level is active, that is, when the id is above zero.
        int activeLevel = GeneralManager.getActiveRoadBlockLeveId();
        UnityEngine.Debug.Log("handleRoadBlockMessage");
        if (activeLevel > 0)
        {
            // The sender is recorded as a helper for that level; once three or more helpers are
            // recorded, for example on the third confirmed message, the road block is removed.
            FacebookUser fbUser = new FacebookUser();
            fbUser.facebookId = _HandlingMessage.senderId;
            fbUser.firstName = _HandlingMessage.senderName;
            GeneralManager.setRoadBlockHelperForLevel(fbUser, activeLevel);
            FacebookUser[] helpersList = GeneralManager.getRoadBlockHelpersForLevel(activeLevel);
            UnityEngine.Debug.Log("helpersList size: " + helpersList.Length);
            if (helpersList != null && helpersList.Length >= 3)
            {
                UnityEngine.Debug.Log("Remove Road Block");
                GeneralManager.removeCurrentRoadblock("UunlockedWithFriends");
            } 
            // The event is dispatched whether or not the road block was removed.
            GeneralManager.instance.dispatch(new BaseEvent("RoadBlockMessageUsed", null, null));
        }
    }

    private void deleteMessageSuccess(ServiceResponse response)
    {
        // Types 0, 2 and 5 take effect only when the response is a UsedItemReponse whose
        // succeededObjects contains this messageId. Type 1 sends a heart back to the sender only
        // if the message was accepted. Type 3 and any unlisted type do nothing.
        switch (_HandlingMessage.messageType)
        {
            case 1:
                if(_HandlingMessage.accepted)
                {
                    SimpleJSON.JSONArray idsToReceive = new SimpleJSON.JSONArray();
                    idsToReceive.Add(_HandlingMessage.senderId);
                    UnityEngine.Debug.Log("Sending Heart to sender id " + _HandlingMessage.senderId);
                    FacebookConnectHandler.sendHeartsTo(idsToReceive);
                }
                break;
            case 3:
                break;
            case 0:
                if (response is UsedItemReponse)
                {
                    if ((response as UsedItemReponse).succeededObjects.Contains(_HandlingMessage.messageId))
                    {
                        HeartManager.instance.addHeart();
                    }
                    // Analytics records a received heart whenever the response has the expected
                    // type, even if this message is missing from succeededObjects.
                    Analytics.ReceiveHeart();
                }
                break;
            case 2:
                if (response is UsedItemReponse)
                {
                    if ((response as UsedItemReponse).succeededObjects.Contains(_HandlingMessage.messageId))
                    {
                        //add friend to the list
                        handleRoadBlockMessage();
                    }
                }
                break;
            case 5:
                if(response is UsedItemReponse)
                {
                    if ((response as UsedItemReponse).succeededObjects.Contains(_HandlingMessage.messageId))
                    {
                        SoftCurrencyManager.creditBalance(INVITATION_REWARD_SILVER);
                    }
                }
                break;
        }
        // Clearing the pending message and unlocking the list lets the next accept or delete go
        // through.
        _HandlingMessage = null;
        _List.setLockAll(false);

        // When the last panel has been handled, the no-messages state is shown and the popup
        // closes itself.
        if(_List.Count == 0)
        {
            _LoadingLabel.gameObject.SetActive(false);
            LabelNoMessages.text = TextManager.Instance.getText("TID_NO_MESSAGES");
			MelodyHolder.gameObject.SetActive(true);
            LabelNoMessages.enabled = true;
            IconNoMessages.enabled = false;
			JingleHolder.gameObject.SetActive(false);
            closePopup();
        }
        moveToTop();
    }

    private void deleteMessageError(ServiceResponse response)
    {
        // On failure the pending message is dropped and the list unlocked; no effect is applied
        // and nothing is retried.
        _HandlingMessage = null;
        _List.setLockAll(false);
        if (response != null)
        {
            Debug.LogError("deleteMessageError: " + response);
        }
        else
        {
            Debug.LogError("deleteMessageError: Server Did Not Respond");
        }
        moveToTop();
    }

    /// <summary>
    /// Shows the loading label in place of the list; enableAllMessages does the reverse.
    /// </summary>
    private void disableAllMessages()
    {
        _LoadingLabel.gameObject.SetActive(true);
        _List.rootGameObject.SetActive(false);
    }

    private void enableAllMessages()
    {
        _LoadingLabel.gameObject.SetActive(false);
        _List.rootGameObject.SetActive(true);
    }

    override protected void update()
    {
        base.update();
    }

    /// <summary>
    /// Scrolls the list back to its top by setting the drag amount to zero and resetting the scroll
    /// view's position.
    /// </summary>
    protected void moveToTop()
    {
        _List.uiScrollView.SetDragAmount(0f,0f,false);
        _List.uiScrollView.ResetPosition();
    }

    override protected void transitionInEnded()
    {
        // GeneralManager's timed inbox calls are stopped once the popup has fully opened and
        // restarted once it has fully left the screen.
        _IsOpening = false;
        base.transitionInEnded();

        GeneralManager.StopInboxTimedCalls();
    }

    override protected void transitionOutEnded()
    {
        _IsOpening = false;
        base.transitionOutEnded();

        GeneralManager.StartInboxTimedCalls();
    }

    protected virtual bool isTransitioningIn()
    {
        if (_IsOpening && transitioning)
        {
            return true;
        }
        return false;
    }

    public override void clean()
    {
        // Unsubscribes from GeneralManager and removes any pending HTTP callbacks, so a late
        // server reply does not reach this popup after it is cleaned.
        removeListeners();
        HandleServerRequestsHTTP.tryRemoveCallback(deleteMessageSuccess);
        HandleServerRequestsHTTP.tryRemoveCallback(deleteMessageError);
        base.clean();
    }

    public void cancelPressed(IBaseEvent e)
    {
        // Ignored while the popup is opening or while any transition runs.
        if (!_IsOpening && !transitioning)
        {
            closePressed();
        }
    }

    public string composeInboxText(int messageType)
    {
        return "Real text will come from TID file";
    }

    public int getMessageCount(int serverValue)
    {
        // Before the inbox has loaded, or before initBG has created the list, the server's count
        // is returned unchanged.
        if (_InboxLoaded && _List != null)
        {
            return _List.Count;
        }
        return serverValue;
    }

    override protected Vector3 getStartOffsetPosition()
    {
        return Vector3.right + _SavedRelativePos;
    }

}
