using UnityEngine;

/// <summary>
/// The in-game settings side bar: SettingsButtonBase's buttons plus "SideBar.QuitButton" (back to
/// the map) and "SideBar.RestartButton". Both ask for confirmation in the QuitLevelPopup; leaving
/// or restarting a level in which a move was made costs a heart, as losing it does. The bar opens
/// only while InGameView allows it (no popup, banner, booster or tutorial in the way).
/// </summary>
public class SettingsButtonGame : SettingsButtonBase
{
	private static SettingsButtonGame _Instance;

	protected IconButton _QuitButton;
	protected IconButton _RestartButton;

	protected override void Awake()
	{
		base.Awake();
		_Instance = this;

		_QuitButton = new IconButton("SideBar.QuitButton", null);
		_QuitButton.interactiveObject.addEventListener("OnClick", quitClicked);

		_RestartButton = new IconButton("SideBar.RestartButton", null);
		_RestartButton.interactiveObject.addEventListener("OnClick", restartClicked);
	}

	private void OnDestroy()
	{
		if (_Instance == this)
		{
			_Instance = null;
		}
	}

	protected override void FacebookReadyLogin()
	{
		FacebookConnectHandler.login("SettingsButtonGame", facebookReadyLogin);
	}

	public override void settingsPressed(IBaseEvent baseEvent = null)
	{
		if (_Tween.animating)
		{
			return;
		}

		// Closing is always allowed; opening only when the game could take a press.
		InGameView view = GameScope.Instance.UIRoot.GetComponent<InGameView>();
		if (_Up || (view != null && view.isSettingsPressPossible()))
		{
			setSettingsVisible(!_Up);
		}
	}

	public override void clean()
	{
		FacebookConnectHandler.cancelLoginCallback(facebookReadyLogin);
		if (_QuitButton != null)
		{
			_QuitButton.interactiveObject.removeAllEventListeners();
		}
		if (_RestartButton != null)
		{
			_RestartButton.interactiveObject.removeAllEventListeners();
		}
		base.clean();
	}

	protected override void setBottomButtonsActive(bool enable)
	{
		if (_QuitButton != null)
		{
			_QuitButton.gameObject.GetComponent<Collider>().enabled = enable;
		}
		if (_RestartButton != null)
		{
			_RestartButton.gameObject.GetComponent<Collider>().enabled = enable;
		}
	}

	private void quitClicked(IBaseEvent baseEvent = null)
	{
		if (_Tween.animating || PopupManager.instance.isPopupOpen())
		{
			return;
		}
		gameToMapPressed(baseEvent);
	}

	private void restartClicked(IBaseEvent baseEvent = null)
	{
		if (_Tween.animating || PopupManager.instance.isPopupOpen())
		{
			return;
		}
		restartLevelPressed();
	}

	/// <summary>
	/// Asks whether to leave the level for the map (the side bar's quit button and the Android back
	/// key).
	/// </summary>
	public static void gameToMapPressed(IBaseEvent e = null)
	{
		askInLevel("TID_CONFIRM_QUIT_LEVEL", "melody_sad", "TID_BUTTON_QUIT", quitLevel);
	}

	/// <summary>
	/// Asks whether to play the level again from the start (the side bar's restart button and
	/// DeveloperDebug's T key).
	/// </summary>
	public static void restartLevelPressed()
	{
		askInLevel("TID_CONFIRM_RESTART_LEVEL", "melody_quit", "TID_BUTTON_RESTART", restartLevel);
	}

	/// <summary>
	/// The confirmation popup of a level in play: title and text from the TID prefix, Back on the
	/// left and the action on the right.
	/// </summary>
	private static void askInLevel(string tidPrefix, string icon, string actionTid, GenericPopupBase.popupCallback action)
	{
		if (GameManager.instance == null || GameManager.instance.game == null || PopupManager.instance.isPopupOpen())
		{
			return;
		}

		QuitLevelPopup popup = PopupManager.instance.openPopup<QuitLevelPopup>(PopupManager.POPUP_QUIT_LEVEL);
		popup.setParams(
			TextManager.Instance.getText(tidPrefix + "_TITLE"),
			TextManager.Instance.getText(tidPrefix + "_DESC"),
			icon,
			TextManager.Instance.getText("TID_BACK"),
			TextManager.Instance.getText(actionTid),
			null,
			action);
	}

	private static void quitLevel(PopupBase p)
	{
		p.closePopup();
		closeSideBar();
		abandonLevel();
		GameManager.backToMenu();
	}

	/// <summary>
	/// Without a heart left the heart shop opens instead and the level goes on.
	/// </summary>
	private static void restartLevel(PopupBase p)
	{
		p.closePopup();
		closeSideBar();
		abandonLevel();

		if (HeartManager.instance.getHeartsRemaining() > 0)
		{
			GameScope.Instance.UIRoot.GetComponent<InGameView>().reset();
			GameScoreManager.Reset();
			GameManager.instance.startAnotherSession();
		}
		else
		{
			GeneralManager.OpenHeartShop(false);
		}
	}

	/// <summary>
	/// A level left after its first move counts as lost: the failure is recorded and a heart goes.
	/// </summary>
	private static void abandonLevel()
	{
		GameConnect game = GameManager.instance.game;
		if (game.turnsUsed > 0 && !GameScoreManager.gameWon)
		{
			HeartManager.instance.playingEnded();
			GeneralManager.ReportLevelFailed(game.currentLevel.levelId);
			HeartManager.instance.removeHeart();
			Analytics.EndLevel("Quit", false);
		}
	}

	private static void closeSideBar()
	{
		if (_Instance != null && _Instance._Up)
		{
			_Instance.setSettingsVisible(false);
		}
	}
}
