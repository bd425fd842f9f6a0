/*
 * Runs one play session in the gameplay scene. Awake registers the first instance as the static
 * instance and loads the level chosen in GeneralManager, and Start builds the game and sizes the
 * tile pool for it. While the grid isn't loaded, Update calls TilePool.grow each frame and calls
 * startGameMode whenever grow returns true. Once the grid is loaded, Update starts the LoadFlow
 * coroutine a single time, and after the game reports itself initialized it forwards each frame to
 * the game's update. backToMenu and GoToCutscene clear shared state, including the score, tile
 * pool and static instance, before loading another scene.
 */
using System;
using Facebook.Unity;
using UnityEngine;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Created once. Later calls to createAndStartGame re-initialize it with init(false) instead of
    /// allocating a new one.
    /// </summary>
    private GameConnect _CurrentGame;
    /// <summary>
    /// Set only when null, so it must be cleared by backToMenu or GoToCutscene for the next
    /// gameplay scene's instance to take its place.
    /// </summary>
    private static GameManager _Instance;
    private Level _CurrentLevel;
    private TouchManager _ToucherMgr;
    private const string TopBackPath = "UIAtlases/topBack";
    private const string TopBackBossPath = "UIAtlases/topBackDreamcracker";

    public bool isHeartManagerInitialized = false;

    int _AreaID;

    public int _ColorTileObjectivesActive;
    public int _SpecialTileObjectivesNotSatisfied;
    public int _SpecialTileObjectivesNeeded;

    public void doCheat(bool win)
    {
        if (win)
        {
            game.doWinCheat();
        }
        else
        {
            game.doLoseCheat();
        }
    }

    /// <summary>
    /// setLevel runs here, before Start, so _CurrentLevel is set by the time createAndStartGame
    /// reads its map index and boss flag.
    /// </summary>
    void Awake()
    {
        if (_Instance == null)
        {
            _Instance = this;
        }
        setLevel(GeneralManager.instance.levelIDToStart);
    }

    // Use this for initialization
    void Start()
    {
        createAndStartGame();
    }

    public void createAndStartGame()
    {
        if (FireworksController.Instance != null)
        {
            FireworksController.Instance.Active = false;
        }


        AudioManager.Gamemode(_CurrentLevel._MapIndex, _CurrentLevel._BossLevel);

        if (_CurrentGame == null)
        {
            _CurrentGame = new GameConnect();
        }
        else
        {
            _CurrentGame.init(false);
        }
        
        TilePool.Instance.setLevel(currentLevel);
        // If the pool already fits this level the mode starts now. Otherwise one grow step runs
        // here and Update keeps growing the pool on later frames.
        if (TilePool.Instance.isReadyForLevel())
        {
            startGameMode();
        }
        else
        {
            TilePool.Instance.grow();
        }

        // Resets score state and reads this level's objectives before the game UI is built.
        GameScoreManager.gameStarted(_CurrentLevel);

        _CurrentGame.initGameUI();
    }

    /// <summary>
    /// Replays the level. Score, music and game state are reset before the level is reloaded, and
    /// the existing game object is reused because _CurrentGame is no longer null.
    /// </summary>
    public void startAnotherSession()
    {
        resetBeforeReplay();
        setLevel(GeneralManager.instance.levelIDToStart);
        createAndStartGame();
        PopupManager.instance.closePopupsExcept<PreGamePopup>();
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (_CurrentGame != null)
        {
            _CurrentGame.onFocus(focusStatus);
        }
    }

    /// <summary>
    /// Pausing is passed on as losing focus and resuming as regaining it, so the game handles both
    /// through onFocus.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (_CurrentGame != null)
        {
            _CurrentGame.onFocus(!pauseStatus);
        }
    }

    #region Getters and Setters

    public GameConnect game
    {
        get { return _CurrentGame; }
    }

    public Level currentLevel
    {
        get { return _CurrentLevel; }
    }

    public static GameManager instance
    {
        get { return _Instance; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Boss levels use one fixed top-bar atlas. Other levels append the current map's string form
    /// to TopBackPath, so a map whose ToString is "X" loads "UIAtlases/topBackX".
    /// </summary>
    public void setLevel(int levelId)
    {
        _CurrentLevel = GeneralManager.LoadTiledLevel(levelId);
        UISprite topBack = GameScope.Instance.TopBackHolder.GetComponent<UISprite>();
        UIAtlas resourceAtlas;
        if (_CurrentLevel._BossLevel)
        {
            resourceAtlas = Resources.Load<UIAtlas>(TopBackBossPath);
        }
        else
        {
            Map currentMapID = MapUtils.GetCurrentMap();
            resourceAtlas = Resources.Load<UIAtlas>(TopBackPath + currentMapID.ToString());
        }
        topBack.atlas = resourceAtlas;



    }


    /// <summary>
    /// Starts the game's lateInit coroutine, sets up level music, and hands the current game to
    /// touch input. MelodyPrevent and MelodyAllow bracket the audio setup calls.
    /// </summary>
    public void startGameMode()
    {
        GC.Collect();
        PostGamePopup._BackToGameAfterProgression = false;
        BaseEvent ev = new BaseEvent("HideTopBar", null, null);
        GeneralManager.instance.dispatch(ev);

        if (_ToucherMgr == null)
        {
            // Looked up on this same GameObject on first use and cached, so later sessions reuse
            // it.
            _ToucherMgr = GetComponent<TouchManager>();
        }

        StartCoroutine(_CurrentGame.lateInit());

        AudioManager.MusicReset();
        AudioManager.MusicController(1f);
        AudioManager.MelodyPrevent();
        AudioManager.sendTotalTurns(_CurrentLevel.turnsAllowed);
        AudioManager.sendLevelID(_CurrentLevel.levelId);

        _ToucherMgr.setGame(_CurrentGame);
        AudioManager.MelodyAllow();
    }

    void Update()
    {
        if (_CurrentGame != null && _CurrentGame.initialized)
        {
            _CurrentGame.update();
        }
        else if (_CurrentGame != null && !_CurrentGame.GridLoaded)
        {
            if (TilePool.Instance.grow())
            {
                startGameMode();
            }
        }
        else if (_CurrentGame != null && _CurrentGame.GridLoaded && !_CurrentGame.LoadingFlow && !_CurrentGame.initialized)
        {
            // LoadingFlow is set right after the coroutine starts, which makes the branch
            // condition false on later frames and keeps a second LoadFlow from starting.
            StartCoroutine(_CurrentGame.LoadFlow());
            _CurrentGame.LoadingFlow = true;
        }
    }

    private void resetBeforeReplay()
    {
        GameScoreManager.Reset();
        AudioManager.MusicReset();
        instance.game.reset();
    }

    /// <summary>
    /// Clearing _Instance before the Map scene loads lets the next gameplay scene's Awake register
    /// its own instance.
    /// </summary>
    public static void backToMenu()
    {
        if (FireworksController.Instance != null)
        {
            FireworksController.Instance.Active = false;
        }

        GeneralManager.instance.removeEventListenerByType("TileCollect");
        instance.game.clean();
        AudioManager.Mapmode();
        CollectTileAnimator.resetAll();
        GameScoreManager.Reset();
        _Instance = null;
        TilePool.Instance.clean();
        SceneLoader.LoadScene("Map", false, false);
    }

    /// <summary>
    /// Same teardown as backToMenu, minus the fireworks and map-mode audio steps, and then it loads
    /// the given scene.
    /// </summary>
    public static void GoToCutscene(string scene)
    {
        GeneralManager.instance.removeEventListenerByType("TileCollect");
        instance.game.clean();
        CollectTileAnimator.resetAll();
        GameScoreManager.Reset();
        _Instance = null;
        TilePool.Instance.clean();
        SceneLoader.LoadScene(scene, false, false);
    }

    #endregion
    /// <summary>
    /// Stops coroutines started from this component, such as lateInit and LoadFlow.
    /// </summary>
    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
