/*
 * Invite prompt whose single Facebook button changes role: with network access and a Facebook
 * session it opens an invite, and otherwise it starts a login. initBG fills the three panel rows
 * and the title and content texts, shows the no-connection label only when there is no network,
 * and then sets the button's role. After a login attempt, the result depends on the scene and the
 * handler's last state: the button's role is recomputed, the Map scene is reloaded, or the popup
 * closes.
 */
using System;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

public class InviteSpamPopup : PopupBase
{


	public UILabel _NoConnectionLabel;

	public UILabel _ContentLabel;

    public UILabel[] _PanelLabels;
    
    private FacebookButton _FacebookButton;

    #region Protected / Private Callbacks
    override protected void initBG()
    {
        base.initBG();
		
		// _PanelLabels must hold at least three labels.
		_PanelLabels[0].text = TextManager.Instance.getText("TID_popup_invite_fb_row_1");
		_PanelLabels[1].text = TextManager.Instance.getText("TID_popup_invite_fb_row_2");
		_PanelLabels[2].text = TextManager.Instance.getText("TID_popup_invite_fb_row_3");

        _TitleLabel.text = TextManager.Instance.getText("TID_popup_invite_fb_title");

        _FacebookButton = new FacebookButton("InviteSpamPopup.FBConnectButton", false);
        toggleFBButtonBehaviour();

        _ContentLabel.text = TextManager.Instance.getText("TID_if_you_connect_fb");

        _NoConnectionLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_NO_CONNECTION");
        _NoConnectionLabel.enabled = !(HandleServerRequestsHTTP.NetworkAccess);

    }

    private void loginOnClick(IBaseEvent baseEvent = null)
    {
        // The login starts only if TutorialManager.handleButton allows the FBLogin button.
        if (TutorialManager.handleButton("FBLogin"))
        {
            FacebookConnectHandler.login("InviteSpamPopup", facebookReadyLogin);
        }
    }

    private void inviteNonPlaying(IBaseEvent baseEvent = null)
    {
        AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);
        FacebookConnectHandler.startInvite(null, inviteDone);
    }

    private void inviteDone(IAppInviteResult result)
    {
        Debug.Log("Invite Request Callback");
        
        JSONNode resultNode = JSONNode.Parse(result.RawResult);

        // Closes unless the JSON result has cancelled set to true.
        if (!resultNode["cancelled"].AsBool)
        {
            closePressed();
        }
    }

    private void facebookReadyLogin()
    {
        if (FacebookConnectHandler.hasActiveSession && Application.loadedLevelName.Equals("Map"))
        {
            SceneLoader.ReloadScene();
        }
        else
        {
            // Off the Map scene, the last login state decides: an active session turns the button
            // into an invite button, NONE or ERROR closes the popup, and any other state leaves
            // things as they are.
            switch (FacebookConnectHandler.LastState)
            {
                case FacebookConnectHandler.State.SESSION_ACTIVE:
                    toggleFBButtonBehaviour();
                    break;
                case FacebookConnectHandler.State.NONE:
                    closePopup();
                    break;
                case FacebookConnectHandler.State.ERROR:
                    closePopup();
                    break;
            }
        }
    }

    private void toggleFBButtonBehaviour()
    {
        if (HandleServerRequestsHTTP.NetworkAccess && FacebookConnectHandler.hasActiveSession)
        {
            // Listeners are cleared each time, so switching roles never leaves both click handlers
            // attached.
            _FacebookButton.interactiveObject.removeAllEventListeners();
            _FacebookButton.interactiveObject.addEventListener("OnClick", inviteNonPlaying);
            _FacebookButton.text = TextManager.Instance.getText("TID_fb_invite_button");
        }
        else
        {
            _FacebookButton.interactiveObject.removeAllEventListeners();
            _FacebookButton.interactiveObject.addEventListener("OnClick", loginOnClick);
            _FacebookButton.text = TextManager.Instance.getText("TID_popup_connect_fb_title");
        }
    }

    #endregion
}
