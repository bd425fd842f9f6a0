/*
 * Facebook invite list built on FriendListPopupBase: the action button appears only with an active
 * session and sends an invite to every checked friend, and the popup closes unless the Facebook
 * dialog reports it was cancelled.
 */
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

public class InvitePopup : FriendListPopupBase
{

    #region Protected / Private Callbacks
    override protected void initBG()
    {
        base.initBG();

        _TitleLabel.text = TextManager.Instance.getText("TID_POPUP_INVITE_FB_TITLE");
        
		_ActionButton.text = TextManager.Instance.getText("TID_FB_INVITE_BUTTON");
		_ActionButton.setActive(FacebookConnectHandler.hasActiveSession);
		_ActionButton.interactiveObject.addEventListener("OnClick", invitePressed);
    }

    public override void facebookConnectClicked(IBaseEvent baseEvent = null)
    {
        FacebookConnectHandler.login("InvitePopup", facebookReadyLogin);
    }

    #endregion
    private void invitePressed(IBaseEvent baseEvent)
    {
        // _FriendItems and _Friends are read with the same index, so the checkbox at position i
        // must belong to the friend at position i; with no items an empty id array is sent.
        List<string> _idsToInvite = new List<string>();
        if (_FriendItems != null)
        {
            for (int i = 0; i < _FriendItems.Length; i++)
            {
                if (_FriendItems[i]._Checkbox.value)
                {
                    _idsToInvite.Add(_Friends[i].facebookId);
                }
            }
        }
        FacebookConnectHandler.startInvite(_idsToInvite.ToArray(), inviteDone);
    }

    private void inviteDone(IAppInviteResult result)
    {
        // The raw result is parsed as JSON, and any result not flagged cancelled closes the popup.
        JSONNode resultNode = JSONNode.Parse(result.RawResult);

        if (!resultNode["cancelled"].AsBool)
        {
            closePressed();
        }
    }

    private void inviteNonPlaying(IBaseEvent baseEvent = null)
    {
        FacebookConnectHandler.startInvite(null, inviteDone);
    }
}
