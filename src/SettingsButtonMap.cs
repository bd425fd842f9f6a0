using UnityEngine;

/// <summary>
/// The map's settings side bar: the shared music, sound, help and Facebook buttons of
/// SettingsButtonBase, plus "SideBar.LanguageButton" (the LanguagePopup) and
/// "SideBar.InboxButton" (the InboxPopup). A Facebook login started from it reloads the map once
/// it succeeds.
/// </summary>
public class SettingsButtonMap : SettingsButtonBase
{
	protected IconButton _LanguageButton;
	protected IconButton _InboxButton;

	protected override void Awake()
	{
		base.Awake();

		_LanguageButton = new IconButton("SideBar.LanguageButton", null);
		_LanguageButton.interactiveObject.addEventListener("OnClick", languageClicked);

		_InboxButton = new IconButton("SideBar.InboxButton", null);
		_InboxButton.interactiveObject.addEventListener("OnClick", inboxClicked);
	}

	protected override void FacebookReadyLogin()
	{
		FacebookConnectHandler.login("SettingsButtonMap", facebookReadyLogin);
	}

	private void languageClicked(IBaseEvent baseEvent = null)
	{
		openFromSideBar<LanguagePopup>(PopupManager.POPUP_LANGUAGE);
	}

	private void inboxClicked(IBaseEvent baseEvent = null)
	{
		openFromSideBar<InboxPopup>(PopupManager.POPUP_INBOX);
	}

	/// <summary>
	/// As the help button: ignored while the bar slides or another popup is open.
	/// </summary>
	private void openFromSideBar<T>(string prefab) where T : PopupBase
	{
		if (_Tween.animating || PopupManager.instance.isPopupOpen())
		{
			return;
		}
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);
		PopupManager.instance.openPopup<T>(prefab);
	}

	/// <summary>
	/// A login still pending must not call back into a map that is being left.
	/// </summary>
	public override void clean()
	{
		FacebookConnectHandler.cancelLoginCallback(facebookReadyLogin);
		if (_LanguageButton != null)
		{
			_LanguageButton.interactiveObject.removeAllEventListeners();
		}
		if (_InboxButton != null)
		{
			_InboxButton.interactiveObject.removeAllEventListeners();
		}
		base.clean();
	}
}
