using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using Facebook.Unity;

public abstract class FriendListPopupBase : PopupBase {
	
	private const int BIT_NO_FB = 1; // no active fb login
	private const int BIT_NO_NEWTWORK = 2; // network error
	
	protected int _Errors;
	protected UILabel _NoConnectionLabel;
	protected UILabel _SelectAllLabel;
	protected FacebookButton _FacebookButton;
	protected UIScrollView _Scroll;
	protected InviteFriendItem[] _FriendItems;
	protected UIToggle _AllToggle;
	protected BaseListVertical<InviteFriendItem> _List;
	protected static FacebookUser[] _Friends;
	protected static bool _FriendsRequested;
	protected TextButton _ActionButton;
	
	public abstract void facebookConnectClicked(IBaseEvent baseEvent = null);
	
	protected override void initBG() { // Force this to happen at the start, so that the panel depths are correct
		base.initBG ();
		_TitleLabel.text = TextManager.Instance.getText("TID_POPUP_INVITE_FB_TITLE",false,TextManager.LANGUAGE.en);
		_NoConnectionLabel = transform.FindChild("NoConnectionLabel").GetComponent<UILabel>();
		_NoConnectionLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_NO_CONNECTION",false,TextManager.LANGUAGE.en);
		_NoConnectionLabel.enabled = false;
		_FacebookButton = new FacebookButton (gameObject.name + ".FBConnectButton", true);
		_FacebookButton.interactiveObject.removeAllEventListeners();
		_FacebookButton.interactiveObject.addEventListener("OnClick", facebookConnectClicked);
		_FacebookButton.setActive (false);
		_List = new BaseListVertical<InviteFriendItem> ("InboxList", base.transform, 20);
		_List.uiPanel.depth = _Panel.depth + 1;
		_Scroll = _List.rootGameObject.GetComponent<UIScrollView>();
		_Scroll.gameObject.SetActive(false);
		
		_AllToggle = transform.FindChild("CheckBox").GetComponent<UIToggle>();
		_AllToggle.gameObject.SetActive(false);
		_SelectAllLabel = _AllToggle.transform.FindChild("Label").GetComponent<UILabel>();
		_SelectAllLabel.text = TextManager.Instance.getText("TID_SELECT_ALL",false,TextManager.LANGUAGE.en);
		_ActionButton = new TextButton (gameObject.name + ".ActionButton", string.Empty);
		updatePopup(true);
	}
	
	protected override void update (){
		base.update ();
		updatePopup(false);
	}
	
	private void updatePopup(bool force) {
		int errors = 0;
		errors |= HandleServerRequestsHTTP.NetworkAccess ? 0 : BIT_NO_NEWTWORK;
		errors |= FacebookConnectHandler.hasActiveSession ? 0 : BIT_NO_FB;
		if(force || errors != _Errors) {
			if(errors == 0) {
				if(!_FriendsRequested) {
					getFriends();
				} else if(_FriendItems == null) {
					friendsLoaded(null);
				}
				_FacebookButton.setActive(false);
				_ActionButton.setActive(true);
				_NoConnectionLabel.text = string.Empty;
			} else {
				_NoConnectionLabel.enabled = true;
				_ActionButton.setActive(false);
				
				if((errors & BIT_NO_NEWTWORK) != 0) {
					_NoConnectionLabel.transform.localPosition = new Vector3(0, _FriendItems == null ? 0 : -700);
					_NoConnectionLabel.text = TextManager.Instance.getText("TID_DESC_CONNECTION_LOST");
					_FacebookButton.setActive(false);
				} else if((errors & BIT_NO_FB) != 0) {
					_NoConnectionLabel.text = TextManager.Instance.getText("TID_FB_NOT_LOGGED_IN");
					_FacebookButton.setActive(true);
				}
			}
			_Errors = errors;
		}
	}
	
	protected virtual void getFriends() {
		_FriendsRequested = true;
		if(_Friends == null) {
			FacebookConnectHandler.get50Friends(friendsLoaded);
		} else {
			friendsLoaded(null);
		}
	}
	
	protected void friendsLoaded(IGraphResult result) {
		if(_Friends == null) {
			if(result != null && result.Error != null) {
				_NoConnectionLabel.enabled = true;
			} else if(result != null && result.RawResult != string.Empty) {
				JSONNode friends = JSONNode.Parse(result.RawResult)["data"];
				if(friends != null) {
					_Friends = new FacebookUser[ friends.Count ];
					_AllToggle.gameObject.SetActive(true);
					for( int i = 0; i < _Friends.Length; i++ ) {
						_Friends[ i ] = new FacebookUser( friends[ i ] );
					}
				} else {
					Debug.LogError( "Error In Friends Json Parse" );
				}
			}
		}
		if(_Friends == null) {
			return;
		}
		_AllToggle.gameObject.SetActive(true);
		_Scroll.gameObject.SetActive(true);
		List<InviteFriendItem> items = new List<InviteFriendItem>(_Friends.Length);
		for(int i = 0; i < _Friends.Length; i++) {
			if(_Friends[i] != null) {
				InviteFriendItem item = _List.addInstantiate("Prefabs/InviteFriendItem");
				if(item != null) {
					item.name = "FacebookListUser" + i;
					item.setUser(_Friends[i]);
					
					items.Add(item);
				}
			}
		}
		_FriendItems = items.ToArray();
		_Scroll.ResetPosition();
		#if UNITY_IPHONE
		_List.uiScrollView.SetDragAmount(0, 0, false);
		#endif
		_List.uiScrollView.enabled &= _Friends.Length >= 3;
	}
	
	public void selectAllChanged() {
		if(_FriendItems != null) {
			for(int i = 0; i < _FriendItems.Length; i++) {
				if(_FriendItems[i] != null) {
					_FriendItems[i]._Checkbox.value = _AllToggle.value;
				}
			}
		}
	}
	
	protected void facebookReadyLogin() {
		// Although we don't allow switching accounts any more, we need to keep this code working to safeguard against any obscure race conditions
		if(FacebookConnectHandler.hasActiveSession && "Map".Equals(Application.loadedLevelName)) {
			SceneLoader.ReloadScene ();
		}
	}
	
	public override void closePopup ()
	{
		base.closePopup ();
		_ActionButton.interactiveObject.removeAllEventListeners();
	}

	public static void reset() {
		_FriendsRequested = false;
		_Friends = null;
	}

	public void childValueChanged(bool val) {
		if(val) {
			for(int i = 0; i < _FriendItems.Length; i++) {
				if(_FriendItems[i] != null && !_FriendItems[i]._Checkbox.value) {
					_AllToggle.value = false;
					return;
				}
			}
			_AllToggle.value = true;
		} else {
			_AllToggle.value = false;
		}
	}
}
