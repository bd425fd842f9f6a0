using System;
using System.IO;
using com.valnoza.config.generated;
using UnityEngine;

/// <summary>
/// The scenes and prefabs that the engine's editor would have held, built in code: the root
/// objects with the components the scene carried, the object names the code looks up, and only
/// the inspector values that no blank placeholder can give. Tests build the same scenes.
/// </summary>
public static partial class SceneBuilders
{
	public const string BOOT_SCENE = Scenes.LOADER;

	/// <summary>Where the data and the player's prefs live; the game's store items.</summary>
	public static void Setup(string baseDirectory, string prefsFile = null)
	{
		EngineHost.ResourcesRoot = Path.Combine(baseDirectory, "Resources");
		EngineHost.PrefsFile = prefsFile ?? DefaultPrefsFile();
		Screen.HostSetSize(640, 1136);
		foreach (IAPEntry entry in Config.Instance.IAPManager.All)
			Unibiller.RegisterItem(entry.Id);
	}

	/// <summary>PLAYERPREFS_FILE, else a file in the user's local data folder, as the engine keeps them.</summary>
	static string DefaultPrefsFile()
	{
		string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
		if (!string.IsNullOrEmpty(file))
			return file;
		string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "match3-host");
		Directory.CreateDirectory(folder);
		return Path.Combine(folder, "playerprefs.txt");
	}

	public static void RegisterAll()
	{
		EngineHost.RegisterScene(Scenes.LOADER, BuildBoot);
		EngineHost.RegisterScene(Scenes.SCENE_MAP, BuildMap);
		EngineHost.RegisterScene(Scenes.SCENE_GAME, BuildGameMode);
		EngineHost.RegisterScene(Scenes.SCENE_CUTSCENE1, BuildCutscene);
		EngineHost.RegisterScene(Scenes.SCENE_CUTSCENE2, BuildCutscene);
		EngineHost.RegisterScene(Scenes.SCENE_CUTSCENE3, BuildCutscene);
		RegisterMapAssets();
		RegisterGameModeAssets();
		RegisterSocialAssets();
	}

	// ---------------- helpers ----------------

	/// <summary>A new object, inactive until its builder has set the fields (Unity applies them before Awake).</summary>
	public static GameObject Go(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.SetActive(parent != null);
		return go;
	}

	public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (init != null)
			init(c);
		return c;
	}

	static Camera AddCamera(GameObject go, float size, bool main)
	{
		Camera cam = Add<Camera>(go, c => { c.orthographic = true; c.orthographicSize = size; });
		if (main)
			go.tag = "MainCamera";
		return cam;
	}

	// ---------------- the boot scene ----------------

	/// <summary>The persistent managers.</summary>
	static void BuildBoot()
	{
		GameObject managers = Go("Managers");
		Add<DontDestroyOnLoad>(managers);
		Add<DeveloperDebug>(managers);
		Add<HandleServerRequestsHTTP>(managers);
		Add<PopupManager>(managers);
		Add<AudioManager>(managers);
		Add<GeneralManager>(managers);
		// The debug and platform parts that went along: the debug banner, the GC pacer, push
		// registration, Fabric's (empty) start, the voice lines, and the hidden build-info button
		// (NGUI's click on it; ProgressionView.escapeClicked closes its overlay).
		Add<DebugInfoView>(managers);
		Add<GarbageCollectManager>(managers);
		Add<GCMManager>(managers);
		Add<Fabric.Internal.FabricInit>(managers);
		Add<VoicesOver>(managers);
		GameObject buildInfo = Go("HiddenBuildInfoButton", managers);
		Add<BoxCollider>(buildInfo);
		Add<HiddenBuildInfoButton>(buildInfo);

		GameObject time = Go("TimeManager");
		Add<TimeManager>(time);

		// The loading screen is a root of its own, kept by the game's DontDestroyOnLoad: the loader
		// turns its own object off between loads, and DeveloperDebug's Z key shows the screen then.
		GameObject loader = Go("SceneLoader");
		GameObject loadingScreen = Go("LoadingScreen");
		Add<DontDestroyOnLoad>(loadingScreen);
		Add<UIPanel>(loadingScreen);
		Add<LoadingScreen>(loadingScreen);
		Add<SceneLoader>(loader, s => s._LoadingScreenObj = loadingScreen);

		GameObject pool = Go("GamePlayPool");
		Add<GamePlayPool>(pool, p => p.allPrefabs = PoolPrefabs());

		GameObject assets = Go("GameModeAssets");
		Add<GameModeAssets>(assets);

		GameObject fireworks = Go("FireworksController");
		Add<FireworksController>(fireworks);

		GameObject topPanel = Go("TopPanel");
		Add<UIPanel>(topPanel);
		Add<TopPanel>(topPanel);

		GameObject uiRoot = UIRootWithCamera();

		foreach (GameObject go in new[] { managers, time, loadingScreen, loader, pool, assets, fireworks, uiRoot, topPanel })
			go.SetActive(true);
	}

	/// <summary>"UI Root" (NGUI's root, 2048 units high) with its orthographic UI camera.</summary>
	static GameObject UIRootWithCamera()
	{
		GameObject uiRoot = Go(GlobalScope.UI_ROOT_NAME);
		Add<UIRoot>(uiRoot, r => { r.scalingStyle = UIRoot.Scaling.FixedSize; r.manualHeight = 2048; });
		Add<GlobalScope>(uiRoot);
		GameObject camera = Go("Camera", uiRoot);
		AddCamera(camera, 1f, false);
		return uiRoot;
	}

	/// <summary>GamePlayPool's prefabs, indexed by PrefabKey, with the component each pool's items need.</summary>
	static GamePlayPool.PrefabName[] PoolPrefabs()
	{
		var keys = (GamePlayPool.PrefabKey[])Enum.GetValues(typeof(GamePlayPool.PrefabKey));
		var prefabs = new GamePlayPool.PrefabName[keys.Length];
		foreach (GamePlayPool.PrefabKey key in keys)
		{
			GameObject prefab = EngineHost.CreatePrefab(key.ToString());
			switch (key)
			{
				case GamePlayPool.PrefabKey.MODAL:
					prefab.AddComponent<UIPanel>();
					GameObject sprite = EngineHost.CreatePrefab("Sprite");
					sprite.transform.parent = prefab.transform;
					sprite.AddComponent<UISprite>();
					break;
				case GamePlayPool.PrefabKey.TILE_DEFAULT:
					prefab.AddComponent<TileGraphics>();
					break;
				case GamePlayPool.PrefabKey.TILE_BOSS:
					prefab.AddComponent<BossTileGraphics>();
					break;
				case GamePlayPool.PrefabKey.TILE_MONOTONY:
					prefab.AddComponent<SuperGrumpyTileGraphics>();
					break;
				case GamePlayPool.PrefabKey.TILE_METRONOME:
					prefab.AddComponent<TotemTileGraphics>();
					break;
				case GamePlayPool.PrefabKey.TILE_BG:
					prefab.AddComponent<GridCellBGGraphic>();
					break;
				case GamePlayPool.PrefabKey.COLLECTED_TILE:
					prefab.AddComponent<CollectTileAnimator>();
					break;
				case GamePlayPool.PrefabKey.FIREWORKS:
					prefab.AddComponent<FireworkSound>();
					prefab.AddComponent<Animator>();
					break;
				case GamePlayPool.PrefabKey.ICE:
					// The sprite of the character in the ice, by IceTileAnim's indices.
					prefab.AddComponent<IceTileAnim>()._SpriteNames = new[] { "ice_red", "ice_blue", "ice_purple", "ice_green", "ice_yellow", "ice_happee", "ice_grumpee", "ice_deliverable", "ice_empty" };
					prefab.AddComponent<Animator>();
					break;
				case GamePlayPool.PrefabKey.DREAMCRACKER:
					prefab.AddComponent<BossTileAnim>();
					prefab.AddComponent<Animator>();
					break;
				case GamePlayPool.PrefabKey.MONOTONY:
					prefab.AddComponent<SuperGrumpyTileAnim>();
					prefab.AddComponent<Animator>();
					break;
				default:
					// The characters (the tiles, found by their bits, and Melody) carry their animation.
					if (key < GamePlayPool.PrefabKey.CHORUS_GLOW || key == GamePlayPool.PrefabKey.MELODY || key == GamePlayPool.PrefabKey.MUSICAL_AURA)
					{
						prefab.AddComponent<TileAnimBase>();
						prefab.AddComponent<Animator>();
					}
					break;
			}
			prefabs[(int)key] = new GamePlayPool.PrefabName { name = key, gameObject = prefab };
		}
		return prefabs;
	}

	/// <summary>The cutscene scenes hold no script of the game: an empty scene with a UI root.</summary>
	static void BuildCutscene()
	{
		UIRootWithCamera().SetActive(true);
	}
}
