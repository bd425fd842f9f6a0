/*
 * Developer switches and cheats for debug builds, reached through the static instance set in
 * Awake. Most switch properties resolve in the same order: a runtime override set through the
 * property's setter where one exists, then a value stored in LocalSettings, then the inspector
 * field. Update does two things each frame: it pushes NoAudio into GameSettings music and SFX
 * whenever the resolved value changes, and it maps single key releases to cheats and popups. The
 * ContextMenu methods expose the same kind of actions from the inspector. Awake disables the
 * component outside debug builds, which stops Update, but the properties and methods can still be
 * called.
 */
using UnityEngine;
using Settings;
using com.selrinex.mobile.kingsly;
using com.valnoza.config.generated;

public class DeveloperDebug : MonoBehaviour
{
	/// <summary>
	/// Inspector values below are the last fallback for their matching properties; any value stored
	/// in LocalSettings takes precedence over them.
	/// </summary>
	public bool _DisableTutorials = false;
	public bool _DisablePreGamePopup = false;
	public bool _StraightToLevelOn = false;
	public int _StraightToLevel;
	public bool _ToMapEvenOnFirstLaunch = false;
	public bool _DelPrefsOnStart = false;
	public bool _NoAudio = false;
	public bool _GenericAudio = false;
	public bool _AirplaneModeEditor = false;
	public bool _NoTiempoMinLoadingDisabled = false;
	public bool _HintChorus = false;
	public EditorDateTimeDrawer _DebugDailyRewardDate;
	public EditorDateTimeDrawer _SaleTimeAdvance;
	public EditorDateTimeDrawer _StarterTimeAdvance;
	
	/// <summary>
	/// Runtime overrides stay null until the property setter runs; from then on they beat both
	/// LocalSettings and the inspector for the life of this component.
	/// </summary>
	private bool? cheatHintChorus;
	
	/// <summary>
	/// -1 means unset; ProgressionToLevel treats any stored value above -1 as set, so a stored 0
	/// still overrides this field.
	/// </summary>
	public int _CheatProgressionToLevel = -1;
	private int? progressionToLevel;
	
	private bool? noAudio;
	private bool? genericAudio;
	private bool? airplaneModeEditor;
	
	/// <summary>
	/// Index into the achievements list used by giveRewards, advanced and wrapped after each call.
	/// </summary>
	private int rewardIteratorIdx = 0;
	
	/// <summary>
	/// Records this class's own toggle of the loading screen, not the object's real active state,
	/// so SceneLoader changes to the object are not reflected here.
	/// </summary>
	private bool showLoading;
	/// <summary>
	/// Last NoAudio value written to GameSettings; starting at false means a false NoAudio writes
	/// nothing until it first changes.
	/// </summary>
	private bool setNoAudio;
	
	public bool HintChorus
	{
		get
		{
			// Order is override, then stored preference, then the inspector flag; a stored false
			// still beats a true inspector flag because only HasValue is checked.
			if (cheatHintChorus.HasValue)
			{
				return cheatHintChorus.Value;
			}
			
			bool? valueFromPrefs = Settings.LocalSettings.Instance.GetHintChorusValue();
			return valueFromPrefs.HasValue ? valueFromPrefs.Value : _HintChorus;
		}
		
		set { cheatHintChorus = value; }
	}
	
	public int ProgressionToLevel
	{
		get
		{
			if (progressionToLevel.HasValue)
			{
				return progressionToLevel.Value;
			}
			
			int valueFromPrefs = Settings.LocalSettings.Instance.GetCheatProgressionToLevel();
			// Example: the stored value is -1 and the inspector holds 25, so the result is 25;
			// with a stored 0, the result is 0.
			return valueFromPrefs > -1 ? valueFromPrefs : _CheatProgressionToLevel;
		}
		
		set { progressionToLevel = value; }
	}
	
	public bool DisableTutorials
	{
		// No setter or runtime override here, so only LocalSettings or the inspector field decide
		// the value.
		get { bool? valueFromPrefs = Settings.LocalSettings.Instance.GetDisableTutorialsValue();
			return valueFromPrefs.HasValue ? valueFromPrefs.Value : _DisableTutorials;
		}
	}
	
	public bool DisablePreGamePopup
	{
		get { bool? valueFromPrefs = Settings.LocalSettings.Instance.GetDisablePreGamePopupValue();
			return valueFromPrefs.HasValue ? valueFromPrefs.Value : _DisablePreGamePopup;
		}
	}
	
	public bool StraightToLevelOn
	{
		get { bool? valueFromPrefs = Settings.LocalSettings.Instance.GetStraightToLevelOnValue();
			return valueFromPrefs.HasValue ? valueFromPrefs.Value : _StraightToLevelOn;
		}
	}
	
	public int StraightToLevel
	{
		get { int valueFromPrefs = Settings.LocalSettings.Instance.GetKeyStraightToLevel();
			// Same -1 sentinel as ProgressionToLevel: a stored value of -1 falls back to the
			// inspector field, which defaults to 0.
			return valueFromPrefs > -1 ? valueFromPrefs : _StraightToLevel;
		}
	}
	
	public bool ToMapEvenOnFirstLaunch
	{
		get { bool? valueFromPrefs = Settings.LocalSettings.Instance.GetKeyToMapEvenOnFirstLaunchValue();
			return valueFromPrefs.HasValue ? valueFromPrefs.Value : _ToMapEvenOnFirstLaunch;
		}
	}
	
	public bool DelPrefsOnStart
	{
		get { bool? valueFromPrefs = Settings.LocalSettings.Instance.GetKeyDelPrefsOnStartValue();
			return valueFromPrefs.HasValue ? valueFromPrefs.Value : _DelPrefsOnStart;
		}
	}
	
	public bool NoAudio
	{
		get
		{
			if (noAudio.HasValue)
			{
				return noAudio.Value;
			}
			
			bool? valueFromPrefs = Settings.LocalSettings.Instance.GetKeyNoAudioValue();
			return valueFromPrefs.HasValue ? valueFromPrefs.Value : _NoAudio;
		}
		set { noAudio = value; }
	}
	
	public bool GenericAudio
	{
		get
		{
			if (genericAudio.HasValue)
			{
				return genericAudio.Value;
			}
			
			bool? valueFromPrefs = Settings.LocalSettings.Instance.GetKeyGenericAudioValue();
			return valueFromPrefs.HasValue ? valueFromPrefs.Value : _GenericAudio;
		}
		set { genericAudio = value; }
	}
	
	public bool AirplaneModeEditor
	{
		get
		{
			if (airplaneModeEditor.HasValue)
			{
				return airplaneModeEditor.Value;
			}

			bool? valueFromPrefs = Settings.LocalSettings.Instance.GetKeyAirPlaneModeEditorValue();
			return valueFromPrefs.HasValue ? valueFromPrefs.Value : _AirplaneModeEditor;
		}
		set { airplaneModeEditor = value; }
	}
	

	private static DeveloperDebug _Instance;

	public static DeveloperDebug instance { get { return _Instance; } }

	private void Awake()
	{
		// A later Awake on another instance replaces this one; the static is not cleared anywhere
		// in this class.
		_Instance = this;

		// Disabling stops Update, so key cheats and the audio sync never run in release builds.
		if (!Debug.isDebugBuild)
		{
			enabled = false;
		}
	}

	private void Update()
	{
		// NoAudio resolves through the override and preference chain every frame, but GameSettings
		// is written only when the result differs from the last value pushed.
		if (setNoAudio != NoAudio)
		{
			setNoAudio = NoAudio;

			GameSettings.MusicOn = !NoAudio;
			GameSettings.SFXOn = !NoAudio;
		}

		// The else-if chain handles at most one key per frame; if several are released together,
		// the first one in this order wins.
		if (Input.GetKeyUp(KeyCode.B))
		{
			GeneralManager.instance.xCodeSimulateButtonClick("MiddleButton");
		}
		else if (Input.GetKeyUp(KeyCode.T))
		{
			SettingsButtonGame.restartLevelPressed();
		}
		else if (Input.GetKeyUp(KeyCode.I))
		{
			GeneralManager.instance.xCodeMonkeyCaller("UI Root,addCoinsClick");
		}
		else if (Input.GetKeyUp(KeyCode.R))
		{
			HeartManager.instance.cheatRoadBlock();
		}
		else if (Input.GetKeyUp(KeyCode.O))
		{
			HeartManager.instance.cheatLostHeart();
		}
		else if (Input.GetKeyUp(KeyCode.P))
		{
			PopupManager.instance.openPopup<PromoPopup>("Popups/PromoPopup");
		}
		else if (Input.GetKeyUp(KeyCode.A))
		{
			giveRewards();
		}
		else if (Input.GetKeyUp(KeyCode.S))
		{
			startShuffleCheat();
		}
		else if (Input.GetKeyUp(KeyCode.F))
		{
			GeneralManager.TryOpenSocialPopup();
		}
		else if (Input.GetKeyUp(KeyCode.H))
		{
			GeneralManager.OpenHeartShop();
		}
		else if (Input.GetKeyUp(KeyCode.N))
		{
			// Toggling sets the runtime override, so the stored preference and inspector value are
			// ignored for AirplaneModeEditor from then on.
			AirplaneModeEditor = !AirplaneModeEditor;
		}
		else if (Input.GetKeyUp(KeyCode.E))
		{
			PopupManager.instance.openPopup<InvitePopup>("Popups/InvitePopup");
		}
		else if (Input.GetKeyUp(KeyCode.Z))
		{
			toogleShowLoadingScreen();
		}
	}
	
	void toogleShowLoadingScreen()
	{
		// Does nothing during a real scene load, because SceneLoader drives this same
		// loading-screen object then.
		if (SceneLoader.IsLoading)
			return;
		
		var obj = SceneLoader.Instance._LoadingScreenObj;
		
		showLoading = !showLoading;
		obj.SetActive(showLoading);
		
		// Hiding only deactivates the object; the panel and content setup below run only when
		// showing.
		if (!showLoading)
			return;
		
		var panel = obj.GetComponent<UIPanel>();
		panel.alpha = 1f;
		
		var loadingScreen = obj.GetComponent<LoadingScreen>();
		loadingScreen.Relocate();
		loadingScreen.SetupContent();
	}
	
	[ContextMenu("Daily Rewards")]
	public void OpenCheatDailyRewards()
	{
		GeneralManager.OpenCheatDailyRewards();
	}
	
	[ContextMenu("Delete PREFS All")]
	public void deleteAll()
	{
		PlayerPrefs.DeleteAll();
	}
	
	[ContextMenu("Reset Tutorials")]
	public void resetTutorials()
	{
		TutorialModule.resetAll();
	}
	
	[ContextMenu("GRANDE")]
	public void startGFcheat()
	{
		GameManager.instance.game.startGrandFinale();
	}

	[ContextMenu("HINT")]
	public void hintTest()
	{
		GameManager.instance.game.showHint();
	}
	
	[ContextMenu("SHUFFLE")]
	public void startShuffleCheat()
	{
		// Unlike hintTest or startGFcheat, this checks for a running game, so pressing S outside a
		// level does nothing.
		if (GameManager.instance != null && GameManager.instance.game != null)
		{
			GameManager.instance.game.changeState(GameConnect.GameState.STATE_SHUFFLE);
		}
	}
	
	[ContextMenu("Achievement and shuffle")]
	public void giveRewards()
	{
		AchievementsPopper popper = (AchievementsPopper)GameObject.Instantiate(Resources.Load<AchievementsPopper>("AchievementPopper"));
		popper.setReward(Config.Instance.AchievementsManager.All[rewardIteratorIdx], 300, 50, 3);

		// Cycles through the list; with 3 achievements, successive calls use indices 0, 1, 2, then
		// 0 again.
		rewardIteratorIdx = (rewardIteratorIdx + 1) % Config.Instance.AchievementsManager.All.Count;
	}
	
	[ContextMenu("Fake Progression with Cheat Progression To Level")]
	void setFakePprogression()
	{
		// Marks the level before the target as completed and reloads the scene so it is read
		// again; for example, ProgressionToLevel 25 stores 24.
		GeneralManager.lastCompletedLevelID = ProgressionToLevel-1;
		SceneLoader.ReloadScene();
	}
	
	[ContextMenu("GAME WON")]
	void cheatEndGame()
	{
		// The flag is set both before and after setEnded, so it is true while setEnded runs and
		// stays true afterward, whatever setEnded does to it.
		GameScoreManager.gameWon = true;
		GameManager.instance.game.setEnded();
		GameScoreManager.gameWon = true;
	}
	
	[ContextMenu("boss health -100")]
	public void bossHealthHack()
	{
		GameManager.instance.game.bossTile.reduceHealth(100);
	}

	[ContextMenu("DisconnectPopup")]
	public void ShowDisconnectPopup()
	{
		PopupManager.instance.openPopup<DisconnectPopup>("Popups/DisconnectPopup");
	}

	[ContextMenu("HelpPackPopup")]
	public void ShowHelpPackPopup()
	{
		PopupManager.instance.openPopup<HelpPackPopup>("Popups/HelpPackPopup");
	}

	[ContextMenu("QuitLevelPopup")]
	public void ShowQuitLevelPopup()
	{
		QuitLevelPopup popup = PopupManager.instance.openPopup<QuitLevelPopup>("Popups/QuitLevelPopup");
		popup.setParams(
			TextManager.Instance.getText("TID_CONFIRM_RESTART_LEVEL_TITLE"),// msgTitle,
			TextManager.Instance.getText("TID_CONFIRM_RESTART_LEVEL_DESC"),// msgDescription,
			"melody_quit",// sfxName,
			TextManager.Instance.getText("TID_BACK"),// btnClose,
			TextManager.Instance.getText("TID_BUTTON_RESTART")// btnYes)
		, null, null);
	}
	[ContextMenu("QuitGamelPopup")]
	public void ShowQuitGamelPopup()
	{
		QuitLevelPopup popup = PopupManager.instance.openPopup<QuitLevelPopup>("Popups/QuitGamePopup");
		popup.setParams(
			TextManager.Instance.getText("TID_CONFIRM_EXIT_TITLE"),// msgTitle,
			TextManager.Instance.getText("TID_CONFIRM_EXIT_DESC"),// msgDescription,
			"melody_sad",// sfxName,
			TextManager.Instance.getText("TID_QUIT_GAME_NO"),// btnClose,
			TextManager.Instance.getText("TID_QUIT_GAME_YES")// btnYes)
		, null, null);
	}
	
	[ContextMenu("DailyRewardPopup")]
	public void ShowDailyRewardPopup()
	{
		DailyRewardPopup popup = PopupManager.instance.openPopup<DailyRewardPopup>("Popups/DailyRewardPopup");
		popup.setReward(2);
	}

	[ContextMenu("ProgressRewardPopup")]
	public void ShowProgressRewardPopup()
	{
		ProgressRewardPopup popup = PopupManager.instance.openPopup<ProgressRewardPopup>("Popups/ProgressRewardPopup");
		popup.setReward(1, 1, 1);
	}

	
	[ContextMenu("InviteSpamPopup")]
	public void ShowInviteSpamPopup()
	{
		PopupManager.instance.openPopup<InviteSpamPopup>("Popups/InviteSpamPopup");
	}
	
	[ContextMenu("NoConnectionPopper")]
	public void ShowNoConnectionPopper()
	{
		NoConnectionPopper.show();
	}
	
	[ContextMenu("ConfirmHelperCancelPopup")]
	public void ShowConfirmHelperCancelPopup()
	{
		ConfirmHelperCancelPopup popup = PopupManager.instance.openPopup<ConfirmHelperCancelPopup>("Popups/ConfirmHelperCancelPopup");

		popup.setParams(
			TextManager.Instance.getText("TID_CONFIRM_CANCEL_HELP_PACK_TITLE"),// msgTitle,
			TextManager.Instance.getText("TID_CONFIRM_CANCEL_HELP_PACK_DESC"),// msgDescription,
			string.Empty,// sfxName,
			TextManager.Instance.getText("TID_CONFIRM_CANCEL_HELP_PACK_BACK"),// btnClose,
			TextManager.Instance.getText("TID_CONFIRM_CANCEL_HELP_PACK_CLOSE")// btnYes)
		, null, null);
	}

	[ContextMenu("ClientVersionErrorPopup")]
	public void ShowClientVersionErrorPopup()
	{
		ClientVersionErrorPopup popup = PopupManager.instance.openPopup<ClientVersionErrorPopup>("Popups/ClientVersionErrorPopup");

		// Only the title and description are supplied; the five remaining arguments are passed as
		// null.
		popup.setParams(
			TextManager.Instance.getText("TID_CLIENT_VERSION_ERROR_TITLE"), // msgTitle,
			TextManager.Instance.getText("TID_CLIENT_VERSION_ERROR_DESC")  // msgDescription,
		, null, null, null, null, null);
	}
	
	[ContextMenu("ConnectSpamPopup")]
	public void ShowConnectSpamPopup()
	{
		PopupManager.instance.openPopup<ConnectSpamPopup>("Popups/ConnectSpamPopup");
	}
	
	[ContextMenu("RoadBlockPopup")]
	public void ShowRoadBlockPopup()
	{
		PopupManager.instance.openPopup<RoadBlockPopup>("Popups/RoadBlockPopup");
	}
	[ContextMenu("PromoPopup")]
	public void ShowPromoPopup()
	{
		PopupManager.instance.openPopup<PromoPopup>("Popups/PromoPopup");
	}
	
	[ContextMenu("InvitePopup")]
	public void ShowInvitePopup()
	{
		PopupManager.instance.openPopup<InvitePopup>("Popups/InvitePopup");
	}
}
