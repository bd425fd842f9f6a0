using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using com.valnoza.services;
using com.valnoza.services.account;
using Config = com.valnoza.config.generated.Config;
using ConsumablesEntry = com.valnoza.config.generated.ConsumablesEntry;
using RoadBlocksEntry = com.valnoza.config.generated.RoadBlocksEntry;
using ScoreTunerEntry = com.valnoza.config.generated.ScoreTunerEntry;
using TuningEntry = com.valnoza.config.generated.TuningEntry;
using TileColorsEntry = com.valnoza.config.generated.TileColorsEntry;
using DropRatesEntry = com.valnoza.config.generated.DropRatesEntry;

/// <summary>
/// The game's application object: a persistent dispatcher of the game-wide events that boots the
/// game, keeps the player's identity and progression in PlayerPrefs (the keys of PrefsIDs), reads
/// the level catalogue from Resources/Levels/Level_&lt;id&gt;.json, keeps the road block, inbox and
/// friends-on-map state and opens the meta popups. Almost everything is static; the instance
/// carries the events, the level to start and the top panel.
/// </summary>
public class GeneralManager : EventDispatcher
{
	public const int HEART_REFILL_COST = 100;
	public const int BUY_MORE_MOVES_COUNT = 5;

	/// <summary>Gold given once, when billing first comes up (see CheckAndAddStartGold).</summary>
	private const int START_GOLD = 100;
	private const float INBOX_POLL_SECONDS = 60f;
	private const string LEVELS_PATH = "Levels/Level_";
	private const string FREE_CONSUMABLE_PREFIX = "freeConsumable";
	private const string DEFAULT_API_VERSION = "1";
	/// <summary>Turns assumed for the star scores of an endless level (as Level reports them).</summary>
	private const int ENDLESS_TURNS = 20;

	private static GeneralManager _Instance;

	private int _LevelIDToStart;
	private TopPanel _TopPanel;

	// Progression, read from PlayerPrefs on first use: stars and high score per level id. The
	// length of the star list is lastCompletedLevelID + 1.
	private static List<int> _Stars;
	private static List<int> _Scores;
	private static List<int> _NotSavedToServer;
	private static int _TotalStarsAmount;
	private static bool _ShowLevelUnlock;

	public static int[] _StarRatingArray;

	private static Dictionary<int, LevelInfo> _LevelInfos = new Dictionary<int, LevelInfo>();
	private static Dictionary<int, int[]> _StarScores = new Dictionary<int, int[]>();

	private static Dictionary<string, InboxMessage> _InboxList = new Dictionary<string, InboxMessage>();
	private static int _InboxMessageCount;
	private static bool _InboxLoaded;
	private static bool _InboxRequestPending;
	private static bool _InboxSizeRequestPending;
	private static bool _InboxTimedCalls;
	private static float _InboxTimer;

	private static JSONNode _FriendsMapData;
	private static bool _IsMapFriendsUpdated;

	private static bool _ClientOld;
	private static bool _OldClientPopupPending;
	private static bool _GameSessionLoading;
	private static int _CheatDailyRewardDay;

	public static GeneralManager instance
	{
		get { return _Instance; }
	}

	public int levelIDToStart
	{
		get { return _LevelIDToStart; }
		set { _LevelIDToStart = value; }
	}

	/// <summary>
	/// The persistent top bar; found in the scene the first time it is asked for.
	/// </summary>
	public TopPanel topPanel
	{
		get
		{
			if (_TopPanel == null)
			{
				_TopPanel = UnityUtil.findInstanceOfType<TopPanel>();
			}
			return _TopPanel;
		}
	}

	#region Boot

	/// <summary>
	/// Runs the local part of the boot before any other Start: the debug prefs
	/// wipe, the sound settings, the config tables, the profile, the text table and the build
	/// manifest (HiddenBuildInfoButton shows it).
	/// </summary>
	void Awake()
	{
		if (_Instance != null && _Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_Instance = this;
		DontDestroyOnLoad(gameObject);

		DeveloperDebug debug = developerDebug();
		if (debug != null && debug.DelPrefsOnStart)
		{
			PlayerPrefs.DeleteAll();
		}
		resetCaches();

		GameSettings.load();
		Config config = Config.Instance;
		PlayerProfile profile = PlayerProfile.Instance;
		TextManager.Instance.ForceInit();
		BuildMachine.BuildManifest.LoadManifest();
	}

	/// <summary>
	/// Starts the server side of the boot and loads the first scene: the Map, or level 0 on the
	/// first launch, or the DeveloperDebug straight-to-level.
	/// </summary>
	void Start()
	{
		ScreenSizer.screenSizeChanged();
		StartCoroutine(bootServerCalls());

		DeveloperDebug debug = developerDebug();
		if (debug != null && debug.ProgressionToLevel - 1 > lastCompletedLevelID)
		{
			lastCompletedLevelID = debug.ProgressionToLevel - 1;
			PlayerPrefs.SetInt(PrefsIDs.CHEATS_USED, 1);
		}

		bool firstLaunch = PlayerPrefs.GetInt(PrefsIDs.PREFS_GAME_INITIALIZED, 0) == 0;
		PlayerPrefs.SetInt(PrefsIDs.PREFS_GAME_INITIALIZED, 1);

		if (debug != null && debug.StraightToLevelOn)
		{
			levelIDToStart = Mathf.Clamp(debug.StraightToLevel, 0, LevelCount - 1);
			SceneLoader.LoadScene(Scenes.SCENE_GAME);
		}
		else if (firstLaunch && lastCompletedLevelID == -1 && !(debug != null && debug.ToMapEvenOnFirstLaunch))
		{
			levelIDToStart = 0;
			SceneLoader.LoadScene(firstLevelScene());
		}
		else
		{
			SceneLoader.LoadScene(Scenes.SCENE_MAP);
		}
	}

	/// <summary>
	/// Once the request handler is alive: the config patch, Facebook, billing and the
	/// inbox polling. The server time is TimeManager's own.
	/// </summary>
	private IEnumerator bootServerCalls()
	{
		while (!HandleServerRequestsHTTP.IsAlive())
		{
			yield return null;
		}

		HandleServerRequestsHTTP.sendRequest(new GetConfigRequest(), ConfigPatch.handleConfigPatch, configPatchError, false);
		FacebookConnectHandler.init();
		Payments.init();
		StartInboxTimedCalls();
	}

	private static void configPatchError(ServiceResponse response = null)
	{
		Debug.Log("GeneralManager: no config patch");
	}

	private static string firstLevelScene()
	{
		CutscenesConfig cutscenes = CutscenesConfig.instance;
		int index = cutscenes._CutscenesLevels.IndexOf(1);
		return index >= 0 ? cutscenes._Cutscenes[index]._Scene : Scenes.SCENE_GAME;
	}

	private static DeveloperDebug developerDebug()
	{
		DeveloperDebug debug = DeveloperDebug.instance;
		if (debug == null)
		{
			debug = UnityUtil.findInstanceOfType<DeveloperDebug>();
		}
		return debug;
	}

	/// <summary>
	/// A new boot reads everything again from PlayerPrefs and the level files.
	/// </summary>
	private static void resetCaches()
	{
		_Stars = null;
		_Scores = null;
		_NotSavedToServer = null;
		_StarRatingArray = null;
		_TotalStarsAmount = 0;
		_ShowLevelUnlock = false;
		_LevelInfos.Clear();
		_StarScores.Clear();
		_InboxList.Clear();
		_InboxMessageCount = 0;
		_InboxLoaded = false;
		_InboxRequestPending = false;
		_InboxSizeRequestPending = false;
		_InboxTimedCalls = false;
		_FriendsMapData = null;
		_IsMapFriendsUpdated = false;
		_ClientOld = false;
		_OldClientPopupPending = false;
		_GameSessionLoading = false;
	}

	void OnDestroy()
	{
		if (_Instance == this)
		{
			_Instance = null;
		}
	}

	void Update()
	{
		if (Screen.width != ScreenSizer.CurrentScreenWidth || Screen.height != ScreenSizer.CurrentScreenHeight)
		{
			ScreenSizer.screenSizeChanged();
		}

		if (Input.GetKeyUp(KeyCode.Escape) && !SceneLoader.IsLoading)
		{
			if (Scenes.SCENE_MAP.Equals(Application.loadedLevelName))
			{
				ProgressionView.escapeClicked();
			}
			else if (Scenes.SCENE_GAME.Equals(Application.loadedLevelName))
			{
				InGameView.escapeClicked();
			}
		}

		updateInboxTimedCalls();
		TutorialManager.update();
	}

	#endregion

	#region Scenes and top panel

	/// <summary>
	/// The UI camera of the current scene: popups, banners and the top bar hang under it.
	/// </summary>
	public static Transform GetUIParent()
	{
		GameObject uiCamera = GlobalScope.UICamera;
		return uiCamera != null ? uiCamera.transform : null;
	}

	/// <summary>
	/// Called before a scene change: the top bar moves under this persistent object so that it
	/// survives the old scene's UI.
	/// </summary>
	public void storeTopPanel()
	{
		TopPanel panel = topPanel;
		if (panel != null)
		{
			panel.transform.parent = transform;
		}
	}

	/// <summary>
	/// false when the new scene has loaded (OnLevelWasLoaded), true when the loading screen has
	/// faded out: the top bar goes back under the new scene's UI and the map's meta popups open.
	/// </summary>
	public void levelLoaded(bool finished)
	{
		if (!finished)
		{
			_GameSessionLoading = false;
			return;
		}

		TopPanel panel = topPanel;
		if (panel != null && GetUIParent() != null)
		{
			panel.setParentAndActive();
		}

		if (_OldClientPopupPending)
		{
			_OldClientPopupPending = false;
			ShowOldClientPopup();
		}

		if (Scenes.SCENE_MAP.Equals(Application.loadedLevelName))
		{
			arrivedOnMap();
		}
	}

	/// <summary>
	/// Starts the level in levelIDToStart: from the Map it loads GameMode, and inside GameMode
	/// (after the pre-game popup there) it starts play.
	/// </summary>
	public static void StartGameSession()
	{
		if (Scenes.SCENE_GAME.Equals(Application.loadedLevelName) && GameManager.instance != null && GameManager.instance.game != null)
		{
			GameManager.instance.game.gameReadyPopupShown();
			return;
		}

		if (_GameSessionLoading || SceneLoader.IsLoading)
		{
			return;
		}
		_GameSessionLoading = true;
		SceneLoader.LoadScene(Scenes.SCENE_GAME);
	}

	/// <summary>
	/// Debug hook: NGUI's click on the object of that name.
	/// </summary>
	public void xCodeSimulateButtonClick(string objectName)
	{
		GameObject target = GameObject.Find(objectName);
		if (target != null)
		{
			target.SendMessage("OnClick");
		}
	}

	/// <summary>
	/// Debug hook: "object name,method name" calls the method on that object.
	/// </summary>
	public void xCodeMonkeyCaller(string call)
	{
		string[] parts = call.Split(',');
		if (parts.Length < 2)
		{
			return;
		}
		GameObject target = GameObject.Find(parts[0].Trim());
		if (target != null)
		{
			target.SendMessage(parts[1].Trim());
		}
	}

	#endregion

	#region Identity

	public static string GetPlayerUid()
	{
		return PlayerPrefs.GetString(PrefsIDs.PLAYER_UID, string.Empty);
	}

	public static void SetPlayerUid(string uid)
	{
		PlayerPrefs.SetString(PrefsIDs.PLAYER_UID, uid ?? string.Empty);
		PlayerPrefs.SetInt(PrefsIDs.LOGOUT, 0);
	}

	public static string GetPlayerPassword()
	{
		return PlayerPrefs.GetString(PrefsIDs.PLAYER_PASSWORD, string.Empty);
	}

	public static void SetPlayerPassword(string password)
	{
		PlayerPrefs.SetString(PrefsIDs.PLAYER_PASSWORD, password ?? string.Empty);
	}

	public static string GetPlayerFBId()
	{
		return PlayerPrefs.GetString(PrefsIDs.FACEBOOK_ID, string.Empty);
	}

	/// <summary>
	/// The id is also kept as the "old" one: the progression on this device belongs to it, also
	/// after a logout.
	/// </summary>
	public static void SetPlayerFBId(string fbId)
	{
		PlayerPrefs.SetString(PrefsIDs.FACEBOOK_ID, fbId ?? string.Empty);
		PlayerPrefs.SetString(PrefsIDs.OLD_FACEBOOK_ID, fbId ?? string.Empty);
	}

	public static string GetOldPlayerFBId()
	{
		return PlayerPrefs.GetString(PrefsIDs.OLD_FACEBOOK_ID, string.Empty);
	}

	/// <summary>
	/// Forgets the account (uid, password, Facebook id), the friends and the inbox; the
	/// progression and the old Facebook id stay.
	/// </summary>
	public static void LogoutReset()
	{
		PlayerPrefs.SetString(PrefsIDs.PLAYER_UID, string.Empty);
		PlayerPrefs.SetString(PrefsIDs.PLAYER_PASSWORD, string.Empty);
		PlayerPrefs.SetString(PrefsIDs.FACEBOOK_ID, string.Empty);
		PlayerPrefs.SetInt(PrefsIDs.LOGOUT, 1);
		HandleServerRequestsHTTP.resetState();
		SetFriendsOnMapData(null);
		_IsMapFriendsUpdated = false;
		_InboxList.Clear();
		_InboxMessageCount = 0;
		_InboxLoaded = false;
		StopInboxTimedCalls();
	}

	/// <summary>
	/// The api.version of profile-settings, posted with every request.
	/// </summary>
	public static string getAPIVersionNumberString()
	{
		string version = Settings.ProfileSettings.Instance.GetApiVersion();
		return string.IsNullOrEmpty(version) ? DEFAULT_API_VERSION : version;
	}

	public static void MarkClientOld()
	{
		_ClientOld = true;
	}

	/// <summary>
	/// Shows the "update your client" popup once per run; during a scene change it waits until
	/// the new scene is up.
	/// </summary>
	public static void ShowOldClientPopup()
	{
		if (!_ClientOld || ClientVersionErrorPopup.alreadyShown)
		{
			return;
		}
		if (SceneLoader.IsLoading || PopupManager.instance == null || GetUIParent() == null)
		{
			_OldClientPopupPending = true;
			return;
		}
		if (PopupManager.instance.getOpenPopupOfType<ClientVersionErrorPopup>() != null)
		{
			return;
		}

		ClientVersionErrorPopup popup = PopupManager.instance.openPopup<ClientVersionErrorPopup>(PopupManager.POPUP_CLIENT_VERION_ERROR);
		popup.setParams(TextManager.Instance.getText("TID_CLIENT_VERSION_ERROR_TITLE"), TextManager.Instance.getText("TID_CLIENT_VERSION_ERROR_DESC"),
			null, null, null, null, null, TextManager.Instance.getText("TID_OK"), null);
	}

	#endregion

	#region Levels

	/// <summary>
	/// Tuning's LastLevelID is the last 0-based level id.
	/// </summary>
	public static int LevelCount
	{
		get { return int.Parse(Config.Instance.TuningManager.All[0].LastLevelID) + 1; }
	}

	/// <summary>
	/// The level's description, read once from its file and kept (the server's config patch
	/// changes the kept copy). Null for an id without a file.
	/// </summary>
	public static LevelInfo GetLevelInfo(int levelId)
	{
		LevelInfo info;
		if (!_LevelInfos.TryGetValue(levelId, out info))
		{
			info = readLevelFile(levelId);
			if (info != null)
			{
				_LevelInfos[levelId] = info;
			}
		}
		return info;
	}

	/// <summary>
	/// A fresh playable level built from the kept description; cheap, since Level reads its tiles
	/// only when asked.
	/// </summary>
	public static Level LoadTiledLevel(int levelId)
	{
		LevelInfo info = GetLevelInfo(levelId);
		if (info == null)
		{
			Debug.LogError("GeneralManager: no level " + levelId);
			return null;
		}
		return new Level(info);
	}

	/// <summary>
	/// Reads a Tiled map: the board from the tile layers' data (at most two layers, each ended by
	/// ';') and everything else from the map properties, which carry LevelInfo's member names.
	/// Properties may be Tiled's object or its list of {name, value}; a list value may be a JSON
	/// array or a comma-separated string.
	/// </summary>
	private static LevelInfo readLevelFile(int levelId)
	{
		TextAsset asset = Resources.Load<TextAsset>(LEVELS_PATH + levelId);
		if (asset == null)
		{
			Debug.LogError("GeneralManager: missing level file " + LEVELS_PATH + levelId);
			return null;
		}

		JSONNode root = JSON.Parse(asset.text);
		if (root == null)
		{
			Debug.LogError("GeneralManager: unreadable level file " + LEVELS_PATH + levelId);
			return null;
		}
		JSONNode properties = root["properties"];

		LevelInfo info = new LevelInfo();
		info.Id = levelId;
		info.LevelWidth = readInt(property(properties, "LevelWidth"), root["width"].AsInt);
		info.LevelHeight = readInt(property(properties, "LevelHeight"), root["height"].AsInt);
		info.LevelData = readLevelData(root, property(properties, "LevelData"));
		info.MapIndex = readInt(property(properties, "MapIndex"), 0);
		info.MovesRemaining = readInt(property(properties, "MovesRemaining"), 20);
		info.NoSadMusicTurns = readInt(property(properties, "NoSadMusicTurns"), 0);
		info.TileFlow = readString(property(properties, "TileFlow"), "top");
		info.ObjectiveTypes = readStrings(property(properties, "ObjectiveTypes"));
		info.ObjectiveValues = readInts(property(properties, "ObjectiveValues"));
		if (info.ObjectiveTypes.Length == 0)
		{
			info.ObjectiveTypes = new string[] { Level.NONE };
			info.ObjectiveValues = new int[] { 0 };
		}
		info.Consumables = readStrings(property(properties, "Consumables"));
		info.Boosters = readStrings(property(properties, "Boosters"));
		JSONNode dropRates = property(properties, "DropRatesOfLevel");
		info.DropRatesOfLevel = readDropRates(dropRates != null ? dropRates : property(properties, "DropRates"));
		info.EasierAfterTries = readInt(property(properties, "EasierAfterTries"), 3);
		info.DifficultLastTurns = readInt(property(properties, "DifficultLastTurns"), 0);

		int[] starScores = readInts(property(properties, "StarScores"));
		if (starScores.Length == 3)
		{
			_StarScores[levelId] = starScores;
		}
		return info;
	}

	private static JSONNode property(JSONNode properties, string name)
	{
		if (properties == null)
		{
			return null;
		}
		if (properties is JSONArray)
		{
			for (int i = 0; i < properties.Count; i++)
			{
				if (name.Equals(properties[i]["name"].Value))
				{
					return properties[i]["value"];
				}
			}
			return null;
		}
		JSONNode value = properties[name];
		return value != null ? value : null;
	}

	private static string readLevelData(JSONNode root, JSONNode levelDataProperty)
	{
		if (levelDataProperty != null && !string.IsNullOrEmpty(levelDataProperty.Value))
		{
			string data = levelDataProperty.Value;
			return data.EndsWith(";") ? data : data + ";";
		}

		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		JSONNode layers = root["layers"];
		int layerCount = 0;
		for (int i = 0; layers != null && i < layers.Count && layerCount < 2; i++)
		{
			JSONNode layer = layers[i];
			JSONNode data = layer["data"];
			string type = layer["type"].Value;
			if (data == null || (!string.IsNullOrEmpty(type) && type != "tilelayer"))
			{
				continue;
			}
			if (data is JSONArray)
			{
				for (int c = 0; c < data.Count; c++)
				{
					if (c > 0)
					{
						builder.Append(',');
					}
					builder.Append(data[c].Value);
				}
			}
			else
			{
				// Tiled's CSV layer data.
				builder.Append(data.Value);
			}
			builder.Append(';');
			layerCount++;
		}
		return builder.ToString();
	}

	private static int readInt(JSONNode node, int defaultValue)
	{
		int value;
		if (node != null && int.TryParse(node.Value.Trim(), out value))
		{
			return value;
		}
		return defaultValue;
	}

	private static string readString(JSONNode node, string defaultValue)
	{
		return (node != null && !string.IsNullOrEmpty(node.Value)) ? node.Value : defaultValue;
	}

	private static string[] readStrings(JSONNode node)
	{
		if (node == null)
		{
			return new string[0];
		}
		if (node is JSONArray)
		{
			string[] values = new string[node.Count];
			for (int i = 0; i < node.Count; i++)
			{
				values[i] = node[i].Value.Trim();
			}
			return values;
		}
		if (string.IsNullOrEmpty(node.Value.Trim()))
		{
			return new string[0];
		}
		string[] parts = node.Value.Split(',');
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i] = parts[i].Trim();
		}
		return parts;
	}

	private static int[] readInts(JSONNode node)
	{
		string[] texts = readStrings(node);
		int[] values = new int[texts.Length];
		for (int i = 0; i < texts.Length; i++)
		{
			int.TryParse(texts[i], out values[i]);
		}
		return values;
	}

	/// <summary>
	/// Drop weights by tile bits, colours first (DropRateHandler draws colours from the front of
	/// its table). The file gives either a row id of Config's DropRates, or weights by tile colour
	/// id: [{"GREEN":20}, ...], {"GREEN":20, ...} or "GREEN:20,RED:20". Without it row 0 applies.
	/// </summary>
	private static Dictionary<int, int> readDropRates(JSONNode node)
	{
		List<KeyValuePair<string, int>> weights = new List<KeyValuePair<string, int>>();
		int rowId;
		if (node == null)
		{
			addDropRatesRow(weights, 0);
		}
		else if (node is JSONArray)
		{
			for (int i = 0; i < node.Count; i++)
			{
				addDropRatesByName(weights, node[i]);
			}
		}
		else if (node is JSONClass)
		{
			addDropRatesByName(weights, node);
		}
		else if (int.TryParse(node.Value.Trim(), out rowId))
		{
			addDropRatesRow(weights, rowId);
		}
		else
		{
			foreach (string pair in node.Value.Split(','))
			{
				string[] nameAndWeight = pair.Split(':');
				int weight;
				if (nameAndWeight.Length == 2 && int.TryParse(nameAndWeight[1].Trim(), out weight))
				{
					weights.Add(new KeyValuePair<string, int>(nameAndWeight[0].Trim().ToUpper(), weight));
				}
			}
		}

		Dictionary<int, int> rates = new Dictionary<int, int>();
		for (int pass = 0; pass < 2; pass++)
		{
			foreach (KeyValuePair<string, int> weight in weights)
			{
				TileColorsEntry colour = Config.Instance.TileColorsManager.FindById(weight.Key);
				if (colour == null)
				{
					Debug.LogError("GeneralManager: unknown drop rate tile " + weight.Key);
					continue;
				}
				bool isColour = (colour.Bits & TileBase.COLOR_ALL) != 0;
				if (isColour == (pass == 0) && weight.Value > 0)
				{
					rates[colour.Bits] = weight.Value;
				}
			}
		}
		return rates;
	}

	private static void addDropRatesByName(List<KeyValuePair<string, int>> weights, JSONNode entry)
	{
		foreach (TileColorsEntry colour in Config.Instance.TileColorsManager.All)
		{
			if (entry[colour.Id] != null)
			{
				weights.Add(new KeyValuePair<string, int>(colour.Id, entry[colour.Id].AsInt));
			}
		}
	}

	private static void addDropRatesRow(List<KeyValuePair<string, int>> weights, int rowId)
	{
		DropRatesEntry row = Config.Instance.DropRatesManager.FindById(rowId);
		if (row == null)
		{
			Debug.LogError("GeneralManager: unknown drop rates row " + rowId);
			row = Config.Instance.DropRatesManager.All[0];
		}
		weights.Add(new KeyValuePair<string, int>("GREEN", row.Green));
		weights.Add(new KeyValuePair<string, int>("BLUE", row.Blue));
		weights.Add(new KeyValuePair<string, int>("YELLOW", row.Yellow));
		weights.Add(new KeyValuePair<string, int>("PURPLE", row.Purple));
		weights.Add(new KeyValuePair<string, int>("RED", row.Red));
		weights.Add(new KeyValuePair<string, int>("GRUMPY", row.Grumpy));
		weights.Add(new KeyValuePair<string, int>("SLEEPY", row.Sleepy));
		weights.Add(new KeyValuePair<string, int>("HAPPY", row.Happy));
		weights.Add(new KeyValuePair<string, int>("DELIVERY", row.Deliver));
		weights.Add(new KeyValuePair<string, int>("FLEA", row.Flea));
		weights.Add(new KeyValuePair<string, int>("BUBBLE_GRUMPEE", row.BubbleGrumpee));
	}

	#endregion

	#region Stars and progression

	/// <summary>
	/// The highest level id won so far, -1 for a new player. Setting it (a cheat) keeps the stars
	/// of the levels below and gives none to the levels it adds.
	/// </summary>
	public static int lastCompletedLevelID
	{
		get { return stars.Count - 1; }
		set
		{
			List<int> list = stars;
			int count = Mathf.Max(value + 1, 0);
			while (list.Count < count)
			{
				list.Add(0);
			}
			if (list.Count > count)
			{
				list.RemoveRange(count, list.Count - count);
			}
			saveProgress();
		}
	}

	/// <summary>
	/// Set when a new level is won; the map plays the next button's unlock animation once.
	/// </summary>
	public static bool showLevelUnlock
	{
		get { return _ShowLevelUnlock; }
		set { _ShowLevelUnlock = value; }
	}

	private static List<int> stars
	{
		get
		{
			if (_Stars == null)
			{
				_Stars = readIntList(PrefsIDs.LEVEL_PROGRESSION);
			}
			return _Stars;
		}
	}

	private static List<int> scores
	{
		get
		{
			if (_Scores == null)
			{
				_Scores = readIntList(PrefsIDs.LEVEL_HIGHSCORE);
			}
			return _Scores;
		}
	}

	private static List<int> notSavedToServer
	{
		get
		{
			if (_NotSavedToServer == null)
			{
				_NotSavedToServer = readIntList(PrefsIDs.LEVEL_SCORES_NOT_SAVED_TO_SERVER);
			}
			return _NotSavedToServer;
		}
	}

	private static List<int> readIntList(string key)
	{
		List<int> list = new List<int>();
		string text = PlayerPrefs.GetString(key, string.Empty);
		if (!string.IsNullOrEmpty(text))
		{
			foreach (string part in text.Split(','))
			{
				int value;
				int.TryParse(part, out value);
				list.Add(value);
			}
		}
		return list;
	}

	private static void saveProgress()
	{
		PlayerPrefs.SetString(PrefsIDs.LEVEL_PROGRESSION, string.Join(",", stars));
		PlayerPrefs.SetString(PrefsIDs.LEVEL_HIGHSCORE, string.Join(",", scores));
		PlayerPrefs.SetString(PrefsIDs.LEVEL_SCORES_NOT_SAVED_TO_SERVER, string.Join(",", notSavedToServer));
		_StarRatingArray = null;
	}

	private static void setAtLeast(List<int> list, int index, int value)
	{
		while (list.Count <= index)
		{
			list.Add(0);
		}
		list[index] = Mathf.Max(list[index], value);
	}

	/// <summary>
	/// The stars stored for a level, 0 for one not won.
	/// </summary>
	public static int RateProgression(int levelId)
	{
		return (levelId >= 0 && levelId < stars.Count) ? stars[levelId] : 0;
	}

	public static int GetLevelHighScore(int levelId)
	{
		return (levelId >= 0 && levelId < scores.Count) ? scores[levelId] : 0;
	}

	/// <summary>
	/// 0 to 3 stars for a score. The star scores are the level file's StarScores when given;
	/// otherwise the first is the SCORE goal (or the turns times ScoreTuner's points per turn)
	/// scaled by the 1-star percent, and each next one the one before scaled by its percent.
	/// </summary>
	public static int CheckStarsForScore(LevelInfo info, int score)
	{
		if (info == null)
		{
			return score > 0 ? 1 : 0;
		}
		int[] starScores = getStarScores(info);
		int count = 0;
		while (count < starScores.Length && score >= starScores[count])
		{
			count++;
		}
		return count;
	}

	private static int[] getStarScores(LevelInfo info)
	{
		int[] starScores;
		if (_StarScores.TryGetValue(info.Id, out starScores))
		{
			return starScores;
		}

		ScoreTunerEntry tuner = Config.Instance.ScoreTunerManager.All[0];
		int turns = info.MovesRemaining > 0 ? info.MovesRemaining : ENDLESS_TURNS;
		long baseScore = (long)turns * tuner.BasePointsPerTile;
		for (int i = 0; i < info.ObjectiveTypes.Length && i < info.ObjectiveValues.Length; i++)
		{
			if ("SCORE".Equals(info.ObjectiveTypes[i].ToUpper()))
			{
				baseScore = info.ObjectiveValues[i];
			}
		}
		long one = baseScore * tuner.Multiplier1starPercent / 100;
		long two = one * tuner.Multiplier2starPercent / 100;
		long three = two * tuner.Multiplier3starPercent / 100;
		return new int[] { (int)one, (int)two, (int)three };
	}

	/// <summary>
	/// Sums the stored stars into TotalStarsAmount; _StarRatingArray caches them until set to null.
	/// </summary>
	public static void countTotalStars()
	{
		if (_StarRatingArray == null)
		{
			_StarRatingArray = stars.ToArray();
		}
		int total = 0;
		foreach (int rating in _StarRatingArray)
		{
			total += rating;
		}
		_TotalStarsAmount = total;
	}

	public static int TotalStarsAmount
	{
		get { return _TotalStarsAmount; }
	}

	public int getTotalStarsAmount()
	{
		return _TotalStarsAmount;
	}

	/// <summary>
	/// Records a won level with the current GameScoreManager score: at least one star, the best
	/// stars and score kept. A new level raises lastCompletedLevelID, may start a road block and
	/// is marked for the server, to which it is sent when the player is connected.
	/// </summary>
	public static void SaveLevelProgression(Level level)
	{
		if (level == null)
		{
			return;
		}
		int id = level.levelId;
		int score = GameScoreManager.totalScore;
		int newStars = Mathf.Max(1, CheckStarsForScore(GetLevelInfo(id), score));
		bool newLevel = id > lastCompletedLevelID;
		bool changed = newLevel || newStars > RateProgression(id) || score > GetLevelHighScore(id);

		setAtLeast(stars, id, newStars);
		setAtLeast(scores, id, score);
		if (changed && !notSavedToServer.Contains(id))
		{
			notSavedToServer.Add(id);
		}
		saveProgress();

		if (newLevel)
		{
			_ShowLevelUnlock = true;
			tryStartRoadBlock(id);
			Achievements.instance.accumulateBy("LEVEL_PROGRESS");
		}

		if (HasLevelsNotSavedToServer())
		{
			sendProgressionToServer();
		}
	}

	private static void sendProgressionToServer()
	{
		string uid = GetPlayerUid();
		if (string.IsNullOrEmpty(uid) || !FacebookConnectHandler.hasActiveSession || !HandleServerRequestsHTTP.NetworkAccess)
		{
			return;
		}
		int[] levels = new int[lastCompletedLevelID + 1];
		for (int i = 0; i < levels.Length; i++)
		{
			levels[i] = GetLevelHighScore(i);
		}
		UpdateAndGetAccountInfoRequest request = new UpdateAndGetAccountInfoRequest(uid, FacebookConnectHandler.FBTokenString, levels);
		HandleServerRequestsHTTP.sendRequest(request, progressionSaved, null, true);
	}

	private static void progressionSaved(ServiceResponse response = null)
	{
		UpdateAndGetAccountInfoResponse account = response as UpdateAndGetAccountInfoResponse;
		if (account != null)
		{
			SaveProgressionFromServer(account.levelsNode);
		}
	}

	/// <summary>
	/// Merges the server's "levels": [{"0": score}, {"1": score}, ...] into the stored progression
	/// (best score, at least one star for a scored level). A level stays marked as not saved until
	/// the server holds a score at least as good.
	/// </summary>
	public static void SaveProgressionFromServer(JSONNode levelsNode)
	{
		if (levelsNode == null)
		{
			return;
		}
		JSONNode levels = levelsNode["levels"];
		for (int i = 0; levels != null && i < levels.Count; i++)
		{
			JSONNode value = levels[i][i.ToString()];
			if (value == null)
			{
				continue;
			}
			int score = value.AsInt;
			if (score > 0)
			{
				setAtLeast(stars, i, Mathf.Max(1, CheckStarsForScore(GetLevelInfo(i), score)));
				setAtLeast(scores, i, score);
			}
			if (score >= GetLevelHighScore(i))
			{
				notSavedToServer.Remove(i);
			}
		}
		saveProgress();
	}

	public static bool HasLevelsNotSavedToServer()
	{
		return notSavedToServer.Count > 0;
	}

	/// <summary>
	/// Another Facebook account takes this device: its progression comes from the server, so the
	/// local one (stars, scores, road blocks) is dropped.
	/// </summary>
	public static void ResetPlayerProgression()
	{
		foreach (RoadBlocksEntry entry in Config.Instance.RoadBlocksManager.All)
		{
			clearRoadBlock(entry.LevelId - 1);
		}
		stars.Clear();
		scores.Clear();
		notSavedToServer.Clear();
		saveProgress();
		_ShowLevelUnlock = false;
		SetFriendsOnMapData(null);
		_IsMapFriendsUpdated = false;
	}

	public static int GetFailCountForLevel(int levelId)
	{
		return PlayerPrefs.GetInt(PrefsIDs.LEVEL_FAIL_ + levelId, 0);
	}

	public static void ReportLevelFailed(int levelId)
	{
		PlayerPrefs.SetInt(PrefsIDs.LEVEL_FAIL_ + levelId, GetFailCountForLevel(levelId) + 1);
	}

	public static void ResetLevelFailCount(int levelId)
	{
		PlayerPrefs.SetInt(PrefsIDs.LEVEL_FAIL_ + levelId, 0);
	}

	/// <summary>
	/// Plays of the level since it was last won or the help pack was last offered.
	/// </summary>
	public static int GetHelpPackCountForLevel(int levelId)
	{
		return PlayerPrefs.GetInt(PrefsIDs.LEVEL_HELP_PACK_COUNT_ + levelId, 0);
	}

	public static void ResetLevelHelpPackCount(int levelId)
	{
		PlayerPrefs.SetInt(PrefsIDs.LEVEL_HELP_PACK_COUNT_ + levelId, 0);
	}

	public static void AddCurrentLevelPlaycount()
	{
		if (_Instance == null)
		{
			return;
		}
		int levelId = _Instance.levelIDToStart;
		PlayerPrefs.SetInt(PrefsIDs.LEVEL_HELP_PACK_COUNT_ + levelId, GetHelpPackCountForLevel(levelId) + 1);
	}

	/// <summary>
	/// The boss ("the Lord") shows his face once the player has beaten a boss level.
	/// </summary>
	public static bool isLordReveled()
	{
		for (int i = 0; i <= lastCompletedLevelID && i < LevelCount; i++)
		{
			LevelInfo info = GetLevelInfo(i);
			if (info != null && info.ObjectiveTypes.Length > 0 && Level.BOSS.Equals(info.ObjectiveTypes[0]))
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	#region Road blocks

	/// <summary>
	/// The road block of RoadBlocks' entry with LevelId L is active once level L-1 is won: it
	/// closes the levels from L on until its unlock time, payment or three friends' keys. It is
	/// stored under L-1, the level the player stands on.
	/// </summary>
	private static void tryStartRoadBlock(int completedLevelId)
	{
		RoadBlocksEntry entry = Config.Instance.RoadBlocksManager.FindByLevelId(completedLevelId + 1);
		if (entry == null || entry.LevelId >= LevelCount || isCurrentlyRoadBlocked())
		{
			return;
		}
		TuningEntry tuning = Config.Instance.TuningManager.All[0];
		PlayerPrefs.SetInt(PrefsIDs.PREFS_ROADBLOCK_STATUS_ + completedLevelId, 1);
		Utils.saveDateTime(PrefsIDs.PREFS_ROADBLOCK_RELEASE_TIMESTAMP_ + completedLevelId, TimeManager.Now().AddMinutes(tuning.RoadBlockMinutes));
	}

	private static void clearRoadBlock(int levelId)
	{
		PlayerPrefs.SetInt(PrefsIDs.PREFS_ROADBLOCK_STATUS_ + levelId, 0);
		PlayerPrefs.SetString(PrefsIDs.PREFS_ROADBLOCK_RELEASE_TIMESTAMP_ + levelId, string.Empty);
		PlayerPrefs.SetString(PrefsIDs.PREFS_ROADBLOCK_HELPERS + levelId, string.Empty);
	}

	/// <summary>
	/// The level id the active road block is stored under (the last level before it), or -1.
	/// </summary>
	public static int getActiveRoadBlockLeveId()
	{
		foreach (RoadBlocksEntry entry in Config.Instance.RoadBlocksManager.All)
		{
			int levelId = entry.LevelId - 1;
			if (PlayerPrefs.GetInt(PrefsIDs.PREFS_ROADBLOCK_STATUS_ + levelId, 0) == 1)
			{
				return levelId;
			}
		}
		return -1;
	}

	public static bool isCurrentlyRoadBlocked()
	{
		return getActiveRoadBlockLeveId() >= 0;
	}

	public static RoadBlocksEntry currentRoadlockEntry
	{
		get
		{
			int levelId = getActiveRoadBlockLeveId();
			return levelId >= 0 ? Config.Instance.RoadBlocksManager.FindByLevelId(levelId + 1) : null;
		}
	}

	/// <summary>
	/// When the active road block opens by itself; DateTime.MinValue without one.
	/// </summary>
	public static DateTime getRoadblockUnlockDateTime()
	{
		DateTime unlock;
		int levelId = getActiveRoadBlockLeveId();
		if (levelId >= 0 && Utils.loadDateTime(PrefsIDs.PREFS_ROADBLOCK_RELEASE_TIMESTAMP_ + levelId, out unlock))
		{
			return unlock;
		}
		return DateTime.MinValue;
	}

	/// <summary>
	/// Opens the active road block ("paid", "expired", "UunlockedWithFriends"); the map shows the
	/// new area before the block is forgotten.
	/// </summary>
	public static void removeCurrentRoadblock(string reason)
	{
		int levelId = getActiveRoadBlockLeveId();
		if (levelId < 0)
		{
			return;
		}
		Debug.Log("GeneralManager: road block after level " + levelId + " removed: " + reason);

		if (ProgressionView.instance != null && Scenes.SCENE_MAP.Equals(Application.loadedLevelName))
		{
			ProgressionView.instance.removeCurrentRoadblock();
		}
		clearRoadBlock(levelId);
	}

	/// <summary>
	/// Friends who sent a key for the road block stored under this level id.
	/// </summary>
	public static FacebookUser[] getRoadBlockHelpersForLevel(int levelId)
	{
		string stored = PlayerPrefs.GetString(PrefsIDs.PREFS_ROADBLOCK_HELPERS + levelId, string.Empty);
		List<FacebookUser> helpers = new List<FacebookUser>();
		if (!string.IsNullOrEmpty(stored))
		{
			foreach (string packed in stored.Split(','))
			{
				if (packed.Length > 0)
				{
					FacebookUser user = new FacebookUser();
					user.setUserFromBase64Format(packed);
					helpers.Add(user);
				}
			}
		}
		return helpers.ToArray();
	}

	public static void setRoadBlockHelperForLevel(FacebookUser helper, int levelId)
	{
		foreach (FacebookUser known in getRoadBlockHelpersForLevel(levelId))
		{
			if (known.facebookId == helper.facebookId)
			{
				return;
			}
		}
		string stored = PlayerPrefs.GetString(PrefsIDs.PREFS_ROADBLOCK_HELPERS + levelId, string.Empty);
		string packed = helper.getUserAsBase64Format();
		PlayerPrefs.SetString(PrefsIDs.PREFS_ROADBLOCK_HELPERS + levelId, string.IsNullOrEmpty(stored) ? packed : stored + "," + packed);
	}

	#endregion

	#region Inbox and friends

	public static Dictionary<string, InboxMessage> InboxList
	{
		get { return _InboxList; }
	}

	/// <summary>
	/// Messages not yet handled; the inbox popup sets it to the rows it leaves.
	/// </summary>
	public static int InboxMessageCount
	{
		get { return _InboxMessageCount; }
		set { _InboxMessageCount = value; }
	}

	/// <summary>
	/// True while the loaded InboxList still matches the server's count, so the popup can show it
	/// without asking again.
	/// </summary>
	public static bool HasInboxMessages
	{
		get { return _InboxLoaded && _InboxList.Count > 0 && _InboxList.Count == _InboxMessageCount; }
	}

	/// <summary>
	/// Asks the server for the inbox; "InboxLoaded" or "InboxNotLoaded" follows. False when no
	/// request could start (no account or no network).
	/// </summary>
	public static bool UpdateInbox()
	{
		if (_InboxRequestPending)
		{
			return true;
		}
		string uid = GetPlayerUid();
		if (string.IsNullOrEmpty(uid) || !HandleServerRequestsHTTP.NetworkAccess || !HandleServerRequestsHTTP.IsAlive())
		{
			return false;
		}
		_InboxRequestPending = true;
		HandleServerRequestsHTTP.sendRequest(new GetInboxRequest(uid), inboxReceived, inboxFailed, true);
		return true;
	}

	/// <summary>
	/// Reads "inbox": [{"msg_id", "item_type", "sender_fb_id"}] and the senders' names and
	/// pictures from "sender_profiles" (an object by Facebook id, or a list with "fb_id").
	/// </summary>
	private static void inboxReceived(ServiceResponse response = null)
	{
		_InboxRequestPending = false;
		GetInboxReponse inbox = response as GetInboxReponse;
		if (inbox == null)
		{
			inboxFailed(response);
			return;
		}

		_InboxList.Clear();
		for (int i = 0; inbox._Inbox != null && i < inbox._Inbox.Count; i++)
		{
			JSONNode entry = inbox._Inbox[i];
			InboxMessage message = new InboxMessage();
			message.messageId = entry["msg_id"].Value;
			message.messageType = entry["item_type"].AsInt;
			message.senderId = entry["sender_fb_id"].Value;
			JSONNode profile = senderProfile(inbox._Senders, message.senderId);
			if (profile != null)
			{
				message.senderName = firstValue(profile, "fb_first_name", "first_name", "name");
				message.senderPic = firstValue(profile, "fb_profile_img_url", "pic", "picture");
			}
			if (!string.IsNullOrEmpty(message.messageId))
			{
				_InboxList[message.messageId] = message;
			}
		}
		_InboxMessageCount = _InboxList.Count;
		_InboxLoaded = true;

		if (_Instance != null)
		{
			_Instance.dispatch(new BaseEvent(GameEvents.INBOX_LOADED, null, null));
		}
	}

	private static void inboxFailed(ServiceResponse response = null)
	{
		_InboxRequestPending = false;
		if (_Instance != null)
		{
			_Instance.dispatch(new BaseEvent(GameEvents.INBOX_NOT_LOADED, null, null));
		}
	}

	private static JSONNode senderProfile(JSONNode senders, string fbId)
	{
		if (senders == null || string.IsNullOrEmpty(fbId))
		{
			return null;
		}
		if (senders is JSONArray)
		{
			for (int i = 0; i < senders.Count; i++)
			{
				if (fbId == senders[i]["fb_id"].Value || fbId == senders[i]["id"].Value)
				{
					return senders[i];
				}
			}
			return null;
		}
		JSONNode profile = senders[fbId];
		return profile != null ? profile : null;
	}

	private static string firstValue(JSONNode node, params string[] keys)
	{
		foreach (string key in keys)
		{
			if (node[key] != null && !string.IsNullOrEmpty(node[key].Value))
			{
				return node[key].Value;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Polls the inbox size every minute while the player has an account; a new size makes the
	/// kept inbox stale.
	/// </summary>
	public static void StartInboxTimedCalls()
	{
		_InboxTimedCalls = true;
		_InboxTimer = 0f;
	}

	public static void StopInboxTimedCalls()
	{
		_InboxTimedCalls = false;
	}

	private void updateInboxTimedCalls()
	{
		if (!_InboxTimedCalls || _InboxSizeRequestPending)
		{
			return;
		}
		_InboxTimer -= Time.deltaTime;
		if (_InboxTimer > 0f)
		{
			return;
		}
		_InboxTimer = INBOX_POLL_SECONDS;

		string uid = GetPlayerUid();
		if (string.IsNullOrEmpty(uid) || !HandleServerRequestsHTTP.NetworkAccess || !HandleServerRequestsHTTP.IsAlive())
		{
			return;
		}
		_InboxSizeRequestPending = true;
		HandleServerRequestsHTTP.sendRequest(new GetInboxSizeRequest(uid), inboxSizeReceived, inboxSizeFailed, true);
	}

	private static void inboxSizeReceived(ServiceResponse response = null)
	{
		_InboxSizeRequestPending = false;
		GetInboxSizeReponse size = response as GetInboxSizeReponse;
		if (size == null)
		{
			return;
		}
		if (size._Size != _InboxMessageCount)
		{
			_InboxLoaded = false;
		}
		_InboxMessageCount = size._Size;
	}

	private static void inboxSizeFailed(ServiceResponse response = null)
	{
		_InboxSizeRequestPending = false;
	}

	/// <summary>
	/// The last friends-on-map reply, kept in PlayerPrefs for offline starts; null without one.
	/// </summary>
	public static JSONNode GetFriendsOnMapData()
	{
		if (_FriendsMapData == null)
		{
			string stored = PlayerPrefs.GetString(PrefsIDs.FRIENDS_MAP_DATA, string.Empty);
			if (!string.IsNullOrEmpty(stored))
			{
				_FriendsMapData = JSON.Parse(stored);
			}
		}
		return _FriendsMapData;
	}

	public static void SetFriendsOnMapData(JSONNode data)
	{
		_FriendsMapData = data;
		PlayerPrefs.SetString(PrefsIDs.FRIENDS_MAP_DATA, data != null ? data.ToString() : string.Empty);
	}

	public static bool IsMapFriendsUpdated
	{
		get { return _IsMapFriendsUpdated; }
		set { _IsMapFriendsUpdated = value; }
	}

	#endregion

	#region Economy and popups

	public static UnibillState UnibillerInitState
	{
		get { return Payments.initState; }
	}

	/// <summary>
	/// Tops the gold up to START_GOLD once; StartGoldAddedAmount remembers what was given.
	/// </summary>
	public static void CheckAndAddStartGold()
	{
		int added = PlayerPrefs.GetInt(PrefsIDs.START_GOLD_ADDED_AMOUNT, 0);
		if (added < START_GOLD && Payments.CreditBalance(Payments.currencyGoldIdentifier, START_GOLD - added))
		{
			PlayerPrefs.SetInt(PrefsIDs.START_GOLD_ADDED_AMOUNT, START_GOLD);
		}
	}

	/// <summary>
	/// A tutorial's free consumables: three the first time, one after (the amount its popup
	/// shows).
	/// </summary>
	public static void GiveFreeConsumables(ConsumablesEntry entry)
	{
		string key = FREE_CONSUMABLE_PREFIX + entry.Id;
		int given = PlayerPrefs.GetInt(key, 0);
		PlayerProfile.Instance.Inventory.add(entry.Id, given == 0 ? 3 : 1);
		PlayerPrefs.SetInt(key, given + 1);
	}

	public static void OpenHeartShop(bool fromTopBar = false)
	{
		if (PopupManager.instance.getOpenPopupOfType<GetHeartsPopup>() != null)
		{
			return;
		}
		Debug.Log("GeneralManager: heart shop" + (fromTopBar ? " from the top bar" : string.Empty));
		PopupManager.instance.openPopup<GetHeartsPopup>(PopupManager.POPUP_GET_HEARTS);
	}

	/// <summary>
	/// Out of hearts: the Facebook hearts popups. Otherwise every ConnectSpamInterval-th map
	/// arrival asks a player without Facebook to connect, and every InviteSpamInterval-th one a
	/// connected player to invite friends.
	/// </summary>
	public static void TryOpenSocialPopup()
	{
		if (PopupManager.instance.isPopupOpen() || SceneLoader.IsLoading || !HandleServerRequestsHTTP.NetworkAccess)
		{
			return;
		}
		bool connected = FacebookConnectHandler.hasActiveSession;
		int mapTimes = PlayerPrefs.GetInt(PrefsIDs.TIMES_ARRIVED_TO_MAP, 0);
		TuningEntry tuning = Config.Instance.TuningManager.All[0];

		if (HeartManager.instance.getHeartsRemaining() < 1)
		{
			if (connected)
			{
				PopupManager.instance.openPopup<FBRequestHeartsSpamPopup>(PopupManager.POPUP_SPAM_REQUEST_HEART);
			}
			else
			{
				PopupManager.instance.openPopup<FBConnectForHeartsSpamPopup>(PopupManager.POPUP_SPAM_CONNECT_HEART);
			}
		}
		else if (!connected && tuning.ConnectSpamInterval > 0 && mapTimes % tuning.ConnectSpamInterval == 0)
		{
			PopupManager.instance.openPopup<ConnectSpamPopup>(PopupManager.POPUP_SPAM_CONNECT);
		}
		else if (connected && tuning.InviteSpamInterval > 0 && mapTimes % tuning.InviteSpamInterval == 0)
		{
			PopupManager.instance.openPopup<InviteSpamPopup>(PopupManager.POPUP_SPAM_INVITE);
		}
	}

	public static void TryOpenProgressRewards()
	{
		openProgressRewards();
	}

	private static bool openProgressRewards()
	{
		if (SceneLoader.IsLoading || !Scenes.SCENE_MAP.Equals(Application.loadedLevelName))
		{
			return false;
		}
		int tier1 = 0;
		int tier2 = 0;
		int boss = 0;
		if (!ProgressRewarder.instance.GetRewards(ref tier1, ref tier2, ref boss))
		{
			return false;
		}
		ProgressRewardPopup popup = PopupManager.instance.openPopup<ProgressRewardPopup>(PopupManager.POPUP_PROGRESS_REWARD);
		popup.setReward(tier1, tier2, boss);
		return true;
	}

	/// <summary>
	/// The daily reward by TimeManager's clock (the server's once it has answered).
	/// </summary>
	private static bool openDailyReward()
	{
		DailyRewarder.instance.setTime(TimeManager.Now().ToString("o"));
		int consecutive = 0;
		if (!DailyRewarder.instance.hasDailyReward(ref consecutive))
		{
			return false;
		}
		DailyRewardPopup popup = PopupManager.instance.openPopup<DailyRewardPopup>(PopupManager.POPUP_DAILY_REWARD);
		popup.setReward(consecutive);
		return true;
	}

	/// <summary>
	/// Debug: the daily reward popup whatever the day, stepping through the seven days.
	/// </summary>
	public static void OpenCheatDailyRewards()
	{
		DailyRewardPopup popup = PopupManager.instance.openPopup<DailyRewardPopup>(PopupManager.POPUP_DAILY_REWARD);
		popup.setReward(_CheatDailyRewardDay + 1);
		_CheatDailyRewardDay = (_CheatDailyRewardDay + 1) % 7;
	}

	private static bool openStarterPack()
	{
		if (!StarterPackManager.instance.shouldShowPopup())
		{
			return false;
		}
		StarterPackManager.instance.markPopupShown();
		PopupManager.instance.openPopup<StarterPackPopup>(PopupManager.POPUP_STARTER_PACK);
		return true;
	}

	private static bool openPromo()
	{
		if (!Sales.instance.hasSale() || PlayerPrefs.GetInt(PrefsIDs.TIMES_PROMO_SHOWN, 0) != 0)
		{
			return false;
		}
		PlayerPrefs.SetInt(PrefsIDs.TIMES_PROMO_SHOWN, 1);
		PopupManager.instance.openPopup<PromoPopup>(PopupManager.POPUP_PROMO);
		return true;
	}

	/// <summary>
	/// Counts the map arrival and, for a player past the first level and outside tutorials and
	/// the walk back into the next level, opens at most one meta popup: the daily reward (its
	/// popup then offers the progress rewards), the progress rewards, the starter pack, the promo,
	/// or a social popup.
	/// </summary>
	private static void arrivedOnMap()
	{
		int mapTimes = PlayerPrefs.GetInt(PrefsIDs.TIMES_ARRIVED_TO_MAP, 0) + 1;
		PlayerPrefs.SetInt(PrefsIDs.TIMES_ARRIVED_TO_MAP, mapTimes);

		if (PostGamePopup._BackToGameAfterProgression || lastCompletedLevelID < 0 || TutorialManager.moduleActive() || PopupManager.instance.isPopupOpen())
		{
			return;
		}

		if (!openDailyReward() && !openProgressRewards() && !openStarterPack() && !openPromo())
		{
			TryOpenSocialPopup();
		}
	}

	#endregion
}
