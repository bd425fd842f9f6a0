using System;
using UnityEngine;

public static partial class SceneBuilders
{
	/// <summary>
	/// The social prefabs (inbox, friend pickers, Facebook popups) as far as a blank placeholder
	/// cannot stand in for them: the clicks that their buttons and checkboxes had wired in the
	/// prefab. Everything else still grows blank as the code asks for it.
	/// </summary>
	static void RegisterSocialAssets()
	{
		// An inbox row (InboxPanel): its accept and delete buttons call the row's handlers.
		GameObject inboxRow = Resources.Load<GameObject>("Prefabs/InboxMessage");
		InboxPanel row = inboxRow.GetComponent<InboxPanel>();
		row._AcceptButton = WiredChild(inboxRow, "_AcceptButton", row, "messageAcceptClicked").AddComponent<UIButton>();
		row._CloseButton = WiredChild(inboxRow, "_CloseButton", row, "messageCloseClicked").AddComponent<UIButton>();
		EngineHost.RegisterAsset("Prefabs/InboxMessage", inboxRow);

		// A friend picker's row (InviteFriendItem): ticking its checkbox tells the open popup.
		GameObject friendRow = Resources.Load<GameObject>("Prefabs/InviteFriendItem");
		InviteFriendItem friend = friendRow.GetComponent<InviteFriendItem>();
		friend._Checkbox = CheckboxChild(friendRow, "_Checkbox", friend, "onChanged");
		EngineHost.RegisterAsset("Prefabs/InviteFriendItem", friendRow);

		// The friend pickers' "Select all" ticks every row.
		ClosablePopup<InvitePopup>(PopupManager.POPUP_INVITE, (p, go) => CheckboxChild(go, "CheckBox", p, "selectAllChanged"));
		ClosablePopup<HeartSendingPopup>(PopupManager.POPUP_HEART_SENDING, (p, go) => CheckboxChild(go, "CheckBox", p, "selectAllChanged"));
		ClosablePopup<DisconnectPopup>(PopupManager.POPUP_DISCONNECT);
		ClosablePopup<FailedToConnectPopup>(PopupManager.POPUP_FAILED_TO_CONNECT);
		ClosablePopup<FBRequestHeartsSpamPopup>(PopupManager.POPUP_SPAM_REQUEST_HEART);
		ClosablePopup<FBConnectForHeartsSpamPopup>(PopupManager.POPUP_SPAM_CONNECT_HEART);
	}

	/// <summary>
	/// A popup whose close button ("CloseButton") calls closePressed, as its prefab wired it;
	/// left alone when a prefab with its close button is registered already.
	/// </summary>
	static void ClosablePopup<T>(string path, Action<T, GameObject> setup = null) where T : PopupBase
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		T popup = prefab.GetComponent<T>();
		if (popup._CloseButton != null)
		{
			return;
		}
		if (setup != null)
		{
			setup(popup, prefab);
		}
		popup._CloseButton = WiredChild(prefab, "CloseButton", popup, "closePressed").AddComponent<UIButton>();
		EngineHost.RegisterAsset(path, prefab);
	}

	/// <summary>A blank prefab's child (found by name, it grows blank) whose click calls the method.</summary>
	static GameObject WiredChild(GameObject blank, string name, MonoBehaviour target, string method)
	{
		GameObject child = blank.transform.Find(name).gameObject;
		child.tag = "UI";
		InspectorCall.Wire(child, target, method);
		return child;
	}

	/// <summary>A checkbox whose onChange the prefab wired: a click flips it, then calls the method.</summary>
	static UIToggle CheckboxChild(GameObject blank, string name, MonoBehaviour target, string method)
	{
		GameObject child = blank.transform.Find(name).gameObject;
		UIToggle toggle = child.AddComponent<UIToggle>();
		child.tag = "UI";
		InspectorCall.Wire(child, target, method);
		return toggle;
	}
}
