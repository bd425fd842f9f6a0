/*
 * Friend-list popup that sends hearts to the checked Facebook friends. Its action button is active
 * only with both a Facebook session and network access.
 */
using SimpleJSON;

public class HeartSendingPopup : FriendListPopupBase
{
	protected override void initBG()
	{
		base.initBG();
		_TitleLabel.text = TextManager.Instance.getText("TID_POPUP_SEND_HEARTS_TITLE");
		_ActionButton.text = TextManager.Instance.getText("TID_FB_SEND");
		_ActionButton.setActive(FacebookConnectHandler.hasActiveSession && HandleServerRequestsHTTP.NetworkAccess);
		_ActionButton.interactiveObject.addEventListener("OnClick", sendHeartsPressed);
	}

	public override void facebookConnectClicked(IBaseEvent baseEvent = null)
	{
		FacebookConnectHandler.login("HeartSendingPopup", facebookReadyLogin);
	}

	/// <summary>
	/// Each _FriendItems[i] checkbox is taken to belong to _Friends[i]. If no box is checked,
	/// nothing is sent and the popup stays open.
	/// </summary>
	private void sendHeartsPressed(IBaseEvent baseEvent)
	{
		JSONArray recipients = new JSONArray();
		if (_FriendItems != null)
		{
			for (int i = 0; i < _FriendItems.Length; i++)
			{
				if (_FriendItems[i]._Checkbox.value)
				{
					recipients.Add(_Friends[i].facebookId);
				}
			}
		}
		if (recipients.Count > 0)
		{
			FacebookConnectHandler.sendHeartsTo(recipients);
			closePressed();
		}
	}
}
