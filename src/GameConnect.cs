/*
 * Runs one level of a tile-connecting board game: touch input builds a Chain of neighbouring
 * tiles, and releasing a legal chain starts a turn pipeline of collects, chorus explosions,
 * totems, superify icons, deliverables, infection, bubbles, boss abilities and refills that ends
 * back in STATE_CONNECT. changeState performs the entry action of each GameState (refilling
 * through dropTiles, shuffling on deadlock, ending the game), while update(), called once per
 * frame, leaves most states only after preHandleTiles reports that no tile is still animating.
 * _GameState, _CurrentChain, _ChorusSources, _NewDroppers and the static touch-mapping values from
 * initTouchVars are shared between these steps. The expected start order is the constructor's
 * init, then the lateInit coroutine, which waits for LoadFlow to set _Initialized before showing
 * popups and computing touch mapping, then readyToPlay. Consumables, pre-game boosters, hints,
 * dynamic music and the grande finale hook into the same state machine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using com.valnoza.config.generated;

public sealed class GameConnect : GameBase
{
	/// <summary>
	/// lossBannerShown opens the help pack popup only when the level's help pack count equals
	/// FAIL_COUNT_FOR_HELP_PACK and the last completed level is at least
	/// MIN_LEVEL_LIMIT_FOR_HELP_PACK.
	/// </summary>
	private const int FAIL_COUNT_FOR_HELP_PACK = 4;
	private const int MIN_LEVEL_LIMIT_FOR_HELP_PACK = 24;
	
    /// <summary>
    /// A normal turn runs CONNECT, HANDLE_CONNECTED, HANDLE_CHORUS, ANIMATE_CHORUS,
    /// REFILL_AFTER_CHORUS, HANDLE_TOTEM, HANDLE_SUPERIFY, then REMOVE_DELIVERABLES and
    /// REFILL_AFTER_DELIVERABLES in a loop, INFECT, HANDLE_BUBBLES, REFILL_AFTER_BUBBLES, the
    /// deliverables loop again, BOSS_ABILITIES_CHECK, BOSS_ABILITIES_DO, REFILL_BEFORE_NEW_ROUND,
    /// the deliverables loop a third time, and NEW_ROUND back to CONNECT. Declaration order does
    /// not drive this; update() and changeState pick each next state.
    /// </summary>
    public enum GameState
    {
        STATE_INITIALIZING,
        STATE_CONNECT,
        STATE_HANDLE_CONNECTED, STATE_HANDLE_SUPERIFY, STATE_REFILL_AFTER_CHAIN,
        STATE_HANDLE_CHORUS, STATE_ANIMATE_CHORUS, STATE_REFILL_AFTER_CHORUS,
        STATE_HANDLE_TOTEM,
        STATE_TAP_REMOVE,
        STATE_REMOVE_DELIVERABLES, STATE_REFILL_AFTER_DELIVERABLES, STATE_REFILL_BEFORE_NEW_ROUND, STATE_NEW_ROUND, STATE_INFECT, STATE_HANDLE_BUBBLES, STATE_REFILL_AFTER_BUBBLES,
        STATE_BOSS_ABILITIES_CHECK, STATE_BOSS_ABILITIES_DO,
        STATE_GAME_OVER,
        STATE_USING_CONSUMABLE,
        STATE_REFILL_AFTER_CONSUMABLE,
        STATE_GRANDE_FINALE_BANNER,
        STATE_OUT_OF_MOVES_LOSING,
        STATE_SHUFFLE,
		STATE_GRANDE_FINALE_CHORUS
    }
    
	/// <summary>
	/// Once the board has sat idle in STATE_CONNECT for HINT_DELAY seconds, showHint bounces the
	/// hint chain, delaying each tile HINT_BOUNCE_INTERVAL more than the one before it.
	/// </summary>
	private const float HINT_BOUNCE_INTERVAL = 0.2f;
	private const float HINT_DELAY = 5.0f;
	private const float SHUFFLE_DELAY = 4.0f;
	public const  int CHORUS_LIMIT = 6;
	public const int CHORUS_SUPER_LIMIT = 10;
	public const int CHAIN_MIN_LIMIT = 3;
    /// <summary>
    /// In a chorus, chain tile i is collected after (log2(i + 1.4) - 0.5) * 0.2 seconds. i = 0
    /// gives about -0.003 s and i = 3 about 0.33 s, so later tiles follow each other faster than
    /// the linear CHAIN_DELAY_PER_TILE spacing of 0.1 s per tile used for plain chains.
    /// </summary>
    private const float CHORUS_INV_ACCELERATION = 1.4f;
    private const float CHORUS_OFFSET = -0.5f;
    private const float CHORUS_LENGTH_MULTP = 0.2f;
	private const float CHAIN_DELAY_PER_TILE = 0.1f;
	/// <summary>
	/// Explosion victims are delayed by this value times their Manhattan distance from the source,
	/// so a tile two cells away is collected 0.1 s after the source's own delay.
	/// </summary>
	private const float EXPLOSION_DISTANCE_DELAY = 0.05f;
	private const float SPECIAL_DELAY_TIME = 1f;
	/// <summary>
	/// This value serves both as the idle interval in seconds in handleIdleSounds and as the level
	/// progress value sent to audio when the grande finale banner state starts.
	/// </summary>
	private const float SFX_IDLE_SOUND_LAUNCH_TIME = 10f;
	private const float UPDATE_INTERVAL = 3f;
    private const float NEUTRAL_AUDIO_GAME_STATE = 1f;
	private const float NEUTRAL_AUDIO_PROGRESS = 0;
	public const int MAX_CHORUS = 16;
	
    /// <summary>
    /// explodeAndGetVictims sets this to 1 after it collects each chorus source. Nothing in this
    /// class reads it back.
    /// </summary>
    public static float _ChorusCollected = 0;
	public bool grandeBannerShown { get{ return _IsGrandeBannerShown; } }
	private float			_HintTimer		= 0;
	private List<Tile>		_HintChain		= null;
	/// <summary>
	/// Counts bought extra-move rounds for the current level and picks the entry in
	/// _MoreMovesPrices. resumeEnded raises it, and init, reset and clean set it back to zero.
	/// </summary>
	public static int		_MoreMovesAddedTimes = 0;
	/// <summary>
	/// getTileAt fills this on every touch event in every state, so consumable targeting uses the
	/// cell under the finger at release.
	/// </summary>
	private GridPos    		_LastTouchPos	= new GridPos();
	private float			_CheatDragStartY;
	GameState	_GameState;
	Chain		_CurrentChain;
	Vector3		_LastChainEndPos;
	List<GridPos> _ChorusTiles;
	/// <summary>
	/// Set by a Began touch in STATE_CONNECT and cleared on Ended, on Canceled through onFocus, and
	/// by onFocus itself. A Moved event starts or extends a chain only while it is true.
	/// </summary>
	public bool _StartedTouch	= false;
	public bool _CameFromMap	= false;
    public bool alwaysSuperChorus {
		get{
			return _AlwaysSuperChorus;
		}
		set{
			_AlwaysSuperChorus = value;
		}
	}
	private Tile _LastHitTile = null;
	List<Tile> _ChorusSources;
	List<Tile> _ShufflingTiles;

	/// <summary>
	/// Set by setEnded. While it is true, handleTouchInput ignores all input and the idle timer in
	/// handleIdleSounds stops.
	/// </summary>
	public bool _IsGameEnded = false;
    public bool LoadingFlow {
		get{
			return _LoadingFlow;
		}
		set{
			_LoadingFlow = value;
		}
	}
	public bool _IsGrandeBannerShown = false;

    public BoosterBottomPanel boosterPanel
    {
        get { return _BoosterPanel; }
    }
	BoosterBottomPanel _BoosterPanel;
	private InGameView _InGameView;
	public InGameView inGameView
	{
		get { return _InGameView; }
	}
	public bool _AllowGrandeFinaleMusic = false;
    float _TimeNow;
	private float _CurrentAudioGameState = NEUTRAL_AUDIO_GAME_STATE;
	float _LastInterval;
	bool _IsTouchStarted = false;
	private float _CurrentAudioLevelProgress = NEUTRAL_AUDIO_PROGRESS;
	
	/// <summary>
	/// A game opened by returning from the post-game progression flow counts as not coming from the
	/// map.
	/// </summary>
	public GameConnect()
	{
		init(!PostGamePopup._BackToGameAfterProgression);
	}
	
	/// <summary>
	/// Resets per-level state. base.init must run first, and _InGameView must be assigned before
	/// updateConsuButtonContent, which iterates its consuButtons. Highlights left by a previous
	/// session's pre-game boosters are destroyed before the lists are dropped.
	/// </summary>
	public override void init(bool cameFromMap)
	{
        base.init(cameFromMap);
		_CameFromMap = cameFromMap;
		
		_BossTile = null;
	    TutorialManager.initTutorial(GameManager.instance.currentLevel.levelId, TutorialManager.LOCATION_LEVEL_INIT);
		_GameState = GameState.STATE_INITIALIZING;
		_InGameView = GameScope.Instance.UIRoot.GetComponent<InGameView>();
		foreach(ConsumableButtonGameNew b in _InGameView.consuButtons){
			b.setGame(this);
		}
		updateConsuButtonContent();
		_BoosterPanel = _InGameView._BoosterPanel;
		
		_IsGameEnded = false;
       
        _LastInterval = Time.realtimeSinceStartup;
		
		_CurrentAudioLevelProgress 	= 	NEUTRAL_AUDIO_PROGRESS;
		_CurrentAudioGameState 		= 	NEUTRAL_AUDIO_GAME_STATE;
		
		_ChorusTiles = new List<GridPos>();
		
		ConnectLine.Disable();
		MelodiesManager.instance.Clean();
		
		if(_HighlightingBooster != null){
			_HighlightingBooster.destroyHighlights();
		}
		if(_UsedPreGameConsus != null){
			foreach(PreGameConsumable p in _UsedPreGameConsus){
				p.destroyHighlights();
			}
		}
		_HighlightingBooster = null;
		_UsedPreGameConsus = null;
		
		_MoreMovesAddedTimes = 0;
    }
	
	public void initGameUI(){
		_InGameView.init();
	}
	
	bool _AlwaysSuperChorus = false;

	bool				 _LoadingFlow = false;
	
	/// <summary>
	/// Coroutine. The grid is loaded first, and then the method yields every frame until
	/// _Initialized turns true, which LoadFlow does after the tile intro animation. Only then are
	/// the start popups shown, objectives parsed and the touch mapping computed, because
	/// initTouchVars needs tiles at their final screen positions. _UsedConsus is created here, and
	/// handleOldConsus expects it to exist.
	/// </summary>
	public IEnumerator lateInit ()
	{
	    LoadGrid(); // Load the grid
		_UsedConsus = new List<ConsumableItem>(3);

		while (!_Initialized) {
			yield return null;
		}

		// When coming from the map the pre-game popup is skipped and pre-game boosters are applied
		// right away. Otherwise the pre-game popup opens, or, with the developer switch set, the
		// session starts with no popup.
		if (_CameFromMap) {
			gameReadyPopupShown();
		} else {
		    if (!DeveloperDebug.instance._DisablePreGamePopup)
		    {
		        PopupManager.instance.openPopup<PreGamePopup>("Popups/PreGamePopup");
		    }
		    else
		    {
		        GeneralManager.StartGameSession();
		    }
		}

		parseTileObjectives ();
		initTouchVars();
		GeneralManager.AddCurrentLevelPlaycount();
		
		_InGameView.updateObjectivesButtons(this, true);
		_InGameView.adjustOrientation();
	}
	
	/// <summary>
	/// Touch mapping is not recomputed at once. update() counts _UpdatesToTouchVarUpdate down and
	/// rescales the grid and calls initTouchVars when it reaches zero. Any chain being drawn is
	/// discarded through onFocus.
	/// </summary>
	public void adjustorientation(){
		_UpdatesToTouchVarUpdate = ScreenSizer.ADJUST_DELAY_GAME;
		_InGameView.adjustOrientation();
		onFocus(false); //reset connection attempts
		_BoosterPanel.adjustScreenOrientation();
	}
	
	public float levelTurnsLeftValue = 0f;
	
	/// <summary>
	/// Heart timing starts first. Pre-game boosters are applied before readyToPlay so the first of
	/// them can be handed to the highlight queue.
	/// </summary>
	public void gameReadyPopupShown(){
		HeartManager.instance.playingStarted(); //make sure we lose hearts with the correct time
		TutorialManager.initTutorial(GeneralManager.instance.levelIDToStart, TutorialManager.LOCATION_READY_TO_PLAY);
		usePreGameBoosters();
        readyToPlay();
	}
	
	/// <summary>
	/// The goals banner's close callback calls readyToPlay on GameManager.instance.game. When the
	/// tutorial forbids the banner, this method does not start play.
	/// </summary>
	public void readyToShowPlayBanner(){
		if(TutorialManager.startBannerAllowed()) {
			PopupManager.instance.showBanner<BannerGoals>("Popups/BannerGoals", null, 0f, new PopupManager.BannerClosedDelegate(GameManager.instance.game.readyToPlay));
		}
	}
	
	/// <summary>
	/// Only the first used pre-game booster becomes _HighlightingBooster here. update() takes the
	/// next one from _UsedPreGameConsus each time the current highlight reports it has finished.
	/// </summary>
	public void readyToPlay(){
		changeState(GameState.STATE_CONNECT);

	    if (_UsedPreGameConsus != null && _UsedPreGameConsus.Count > 0) {
            _HighlightingBooster = _UsedPreGameConsus[0];
			_UsedPreGameConsus.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// getAndClearPreGameConsus empties the profile's list, so each booster is applied once. Every
	/// booster takes effect at once, while its highlight waits in _UsedPreGameConsus.
	/// </summary>
	public void usePreGameBoosters(){
		alwaysSuperChorus = false;
		List<PreGameConsumable> list = PlayerProfile.Instance.getAndClearPreGameConsus();
		if(list != null){
			_UsedPreGameConsus = new List<PreGameConsumable>(list.Count);
			foreach(PreGameConsumable p in list){
				Analytics.UseBooster(p.getItemID());
				p.apply(this);
				_UsedPreGameConsus.Add(p);
			}
		}
	}
	
	
	/// <summary>
	/// Derives the screen size of one cell from two real tiles. Scanning column by column, it takes
	/// the first single tile that has a non-multitile diagonal neighbour at (i+1, j+1); the screen
	/// distance between their centres is one cell wide and one cell high. Example: centres at (100,
	/// 200) and (160, 260) give a 60 x 60 pixel cell. With no up-right neighbour it tries (i-1,
	/// j+1) and negates x so the width stays positive.
	/// </summary>
	public void initTouchVars(){
		if(_Grid == null) return;
		
		Vector3 gridScreenPosBot = Vector3.zero;
		gridLocalPosition = Vector3.zero;
		Vector3 vecDif = Vector3.zero;
		
		bool found = false;
		for(int i = 0; i < _Grid.getGridW() && !found; i++){
			for(int j = 0; j < _Grid.getGridH() && !found; j++){
				Tile t = _Grid.getNonEmptyTile(i, j);
				if(t != null && !t.specialMatches(TileBase.SPECIAL_MASK_MULTITILE)){
					Tile tRight = _Grid.getNonEmptyTile(i + 1, j + 1);
					if(tRight != null && !tRight.specialMatches(TileBase.SPECIAL_MASK_MULTITILE)){
						gridLocalPosition = t.getParentLocalPos();
						gridScreenPosBot = Camera.main.WorldToScreenPoint(gridLocalPosition);
					
						Vector3 bleft = Camera.main.WorldToScreenPoint(t.getWorldPos());
						Vector3 upRight = Camera.main.WorldToScreenPoint(tRight.getWorldPos());
						vecDif = upRight - bleft;
						found = true;
					} else {
						tRight = _Grid.getNonEmptyTile(i - 1, j + 1);
						if(tRight != null){
							gridLocalPosition = t.getParentLocalPos();
							gridScreenPosBot = Camera.main.WorldToScreenPoint(gridLocalPosition);
						
							Vector3 bleft = Camera.main.WorldToScreenPoint(t.getWorldPos());
							Vector3 upRight = Camera.main.WorldToScreenPoint(tRight.getWorldPos());
							vecDif = upRight - bleft;
							vecDif.x = -vecDif.x;
							found = true;
						}
					}
				}
			}
		}
		
		// Throws when no pair of diagonally adjacent tiles exists, for example on a grid with a
		// single tile, because touches cannot be mapped without a cell size.
		if(!found) throw new InvalidOperationException("couldn't find grid dimensions for touch system");
        
		// The half sizes let getTileAt express a touch's position inside its cell as a value from
		// -1 to 1.
		_SDifX = vecDif.x;
		_SDifY = vecDif.y;
		_SDifX_H = _SDifX / 2;
		_SDifY_H = _SDifY / 2;
		
		_SBotX = gridScreenPosBot.x;
		_SBotY = gridScreenPosBot.y;
		Tile.initTileStatics(_SDifX);
	}
	
	public void rescaleGridOnOrientChange() {
		if(_Grid != null){
			_Grid.scaleGrid();
		}
	}
	
	/// <summary>
	/// Objective keys are bit masks. Negative keys are skipped, since -2 holds the score target
	/// (see areLevelWinRequirementsMet). Keys from SPECIAL_BITS_FIRST up are ORed into the
	/// unsatisfied special objectives that ensureSpecialObjectives forces to drop, and keys up to
	/// COLOR_BITS_LAST into the active colour objectives.
	/// </summary>
	public void parseTileObjectives(){
		GameManager.instance._ColorTileObjectivesActive = 0;
		GameManager.instance._SpecialTileObjectivesNotSatisfied = 0;
        foreach (var o in currentLevel.objectives)
        {
            int key = o.Key;
            if (key > -1)
            {
                if (key >= TileBase.SPECIAL_BITS_FIRST)
                {
                    GameManager.instance._SpecialTileObjectivesNotSatisfied |= key;
                }

                if (key <= TileBase.COLOR_BITS_LAST)
                {
                    GameManager.instance._ColorTileObjectivesActive |= key;
                }
            }
        }
	}
	
    public Chain getCurrentChain()
    {
        return _CurrentChain;
    }
	
	int				_UpdatesToTouchVarUpdate = -1;
	
	/// <summary>
	/// update() moves STATE_TAP_REMOVE to STATE_REFILL_BEFORE_NEW_ROUND once the collect animation
	/// has finished.
	/// </summary>
	void doTapRemoveSingleTile(Tile hitTile) {
		collectTile(hitTile, TileBase.CollectType.MAGIC, 0, false);
		changeState(GameState.STATE_TAP_REMOVE);
	}

	/// <summary>
	/// Debug builds only. Every Tile with no special bits is initialised again at its own position
	/// with the same fixed arguments.
	/// </summary>
	private void doCheat()
	{
		if (Debug.isDebugBuild)
		{
			int count = 0;
			foreach (TileBase t in _Grid.getTiles())
			{
				if (t is Tile && t.isNoSpecial())
				{
					count++;
					t.init(t.getX(), t.getY(), 8, 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Maps a cell to world coordinates. The cell offset is floored before the half-tile offset is
	/// added, so a fractional TILE_GRAPHIC_WIDTH still places each column on a whole unit.
	/// </summary>
	public static Vector3 GetWorldPosition(int posX, int posY) {
		
		float worldPosX = gridLocalPosition.x + Mathf.FloorToInt(posX * TileBase.TILE_GRAPHIC_WIDTH) + TileBase.TILE_GRAPHIC_SIZE_H;
		float worldPosY = gridLocalPosition.y + Mathf.FloorToInt(posY * TileBase.TILE_GRAPHIC_HEIGHT) + TileBase.TILE_GRAPHIC_SIZE_V;
		
		return new Vector3(worldPosX, worldPosY, 0);
	}
	
	
	/// <summary>
	/// Subtracts the grid's screen origin and divides by the cell size to get the cell. The
	/// remainder becomes an offset from -1 to 1 around the cell centre. Example: with _SDifX = 60,
	/// a relative x of 150 gives column 2 and offset (30 - 30) / 30 = 0, the centre. Left of the
	/// origin, FloorToInt gives -1, and because C# % keeps the dividend's sign the offset falls
	/// below -1. getTouchTile gets those values unchanged.
	/// </summary>
	Tile getTileAt(Vector2 touchPos, out GridPos pos){
        touchPos.x -= _SBotX;
        touchPos.y -= _SBotY;
        int x = Mathf.FloorToInt(touchPos.x / _SDifX);
        int y = Mathf.FloorToInt(touchPos.y / _SDifY);
        pos.x = x;
        pos.y = y;
        return _Grid.getTouchTile(x, y, (((touchPos.x % _SDifX) - _SDifX_H) / _SDifX_H), (((touchPos.y % _SDifY) - _SDifY_H) / _SDifY_H));
	}

    public override void handleTouchInput(Vector2 touchPos, TouchPhase phase)
    {
		// After game over, an out-of-moves loss, setEnded or a win, touches do nothing, including
		// during the grande finale.
		if(_GameState == GameState.STATE_GAME_OVER || _GameState == GameState.STATE_OUT_OF_MOVES_LOSING || _IsGameEnded || GameScoreManager.gameWon){
			return;
		}

		if (Debug.isDebugBuild)
		{
			if (phase == TouchPhase.Began)
			{
				_CheatDragStartY = touchPos.y;
				_IsTouchStarted = true;
			}
			else if (phase == TouchPhase.Ended)
			{
				// Debug cheat: a drag that starts in the bottom tenth of the screen and ends in
				// the top tenth calls doCheat. On a 1920 pixel tall screen both bands are 192
				// pixels.
				float cheatMinDragY = Screen.height / 10f;
				if (_CheatDragStartY < cheatMinDragY && touchPos.y > Screen.height - cheatMinDragY)
				{
					doCheat();
				}
			}
		}
		
        
        Tile hitTile= getTileAt(touchPos, out _LastTouchPos);
		if (_GameState == GameState.STATE_CONNECT) {
			// Once per touch, the first Began puts every tile back to its static animation, which
			// ends any running hint bounce.
			if (!_StartedTouch && phase == TouchPhase.Began) {
				_StartedTouch = true;
				foreach (TileBase t in _Grid.getTiles()) {
					if (t != null) {
						t.ResetToStatic();
					}
				}
			}
			
			if(phase== TouchPhase.Canceled){
				onFocus(false); //reset connection attempts
				return;
			}

	        // Work runs only when the finger reaches a different tile or leaves the tiles, so
	        // repeated Moved events over one tile do nothing. The Ended handling below runs in any
	        // case.
	        if(_LastHitTile != hitTile){
	            if(phase== TouchPhase.Began) {
					if (hitTile != null && !hitTile.specialMatches(TileBase.SPECIAL_MASK_CANT_CHAIN))
		            {
		                _CurrentChain = new Chain(hitTile, alwaysSuperChorus);
                        int chainColor = _CurrentChain.getChainColor();
                        updateChainPrediction();
                        dimOtherColors(chainColor);
                        TutorialManager.reportChainLength(_CurrentChain.getCount());
                        startDrawingConnections();
		            }
	            } else if(phase== TouchPhase.Moved) {
					if (_StartedTouch && hitTile != null && !hitTile.specialMatches(TileBase.SPECIAL_MASK_CANT_CHAIN))
		            {
                        // A touch that began off any chainable tile still starts a chain from the
                        // first chainable tile the finger slides onto.
                        if (_CurrentChain == null)
                        {
                            _CurrentChain = new Chain(hitTile, alwaysSuperChorus);
                            int chainColor = _CurrentChain.getChainColor();
                            dimOtherColors(chainColor);
                            updateChainPrediction();
                            TutorialManager.reportChainLength(_CurrentChain.getCount());
                            startDrawingConnections();
                        }
		                else if (hitTile != null)
		                {
		                    handleConnection(hitTile);
		                }
		            }
	            }
	            // Only the tile now under the finger keeps Touched, and only while it belongs to
	            // the chain.
	            if(_LastHitTile != null){
	                _LastHitTile.Touched = false;
	            }
	            if(hitTile != null && hitTile.InChain){
	                hitTile.Touched = true;
	            }
	            _LastHitTile = hitTile;
	        }
			if(phase == TouchPhase.Ended) {
				_StartedTouch = false;
				ConnectLine.Disable();
				MelodiesManager.instance.Clean();
                if (_GameState == GameState.STATE_CONNECT)
                {
                    if (_CurrentChain != null)
                    {
                        // A chain is committed only if the Chain accepts it and it meets the
                        // tutorial's minimum length. The tutorial then gets the negated length. A
                        // rejected chain is discarded and reported as length 0.
                        if (_CurrentChain.isLegalChain() && _CurrentChain.getCount() >= TutorialManager.getMinimumChainLength())
                        {
                            // The chorus tutorial is triggered only on levels with an id above
                            // zero.
                            if ((currentLevel.levelId > 0) && _CurrentChain.resultsInChorus())
                            {
                                TutorialManager.initTutorial(TutorialManager.TUTORIAL_CHORUS, TutorialManager.LOCATION_CHORUS);
                            }
                            TutorialManager.reportChainLength(-_CurrentChain.getCount());
                            changeState(GameState.STATE_HANDLE_CONNECTED);
                            MusicSheet.instance.Reset();
                        }
                        else
                        {
                            _CurrentChain.discard();
                            _CurrentChain = null;
                            TutorialManager.reportChainLength(0);
                            updateChainPrediction();
                        }
                    }
                    unDim();
                }
				_IsTouchStarted = false;
                _LastHitTile = null;
			}
		}
		else if (_GameState == GameState.STATE_USING_CONSUMABLE && _ActiveConsu != null) {
			if(phase== TouchPhase.Began) {
				_LastHitTile = hitTile;
			}
			else if(phase== TouchPhase.Ended) {
				if(_ActiveConsu.canBeSource(_LastTouchPos)){
					_ActiveConsu.setTarget(_LastTouchPos);
					if(_ActiveConsu.needsPointer()){
						setConsumablePointer(_LastTouchPos);
					}
					TutorialManager.reportConsuTileSelected();
				}
				_LastHitTile = null;
			}
		}
    }
	
	private ConsumablePointer _ConsumablePointer = null;
	private ConsumableItem _ActiveConsu = null;
	private List<ConsumableItem> _UsedConsus = null;
	private List<PreGameConsumable> _UsedPreGameConsus = null;
	
	private PreGameConsumable _HighlightingBooster = null;
	
	private bool _InConsumableFlow = false;
	private bool _InShuffleFlow = false;
	
	GridPos _SelectedConsuTarget;
	private GameObject _BossBGDecos;
	
	/// <summary>
	/// The pointer prefab is loaded and instantiated on first use under GridElementsHolder, and
	/// later calls only move it. _SelectedConsuTarget is stored even when the position is outside
	/// the grid, so update() can place the pointer again after an orientation change.
	/// </summary>
	private void setConsumablePointer(GridPos pos){
                            _SelectedConsuTarget = pos;
		if(_Grid.isInside(pos)){
			bool firstTime = _ConsumablePointer == null;
			if(firstTime){
				GameObject cp = (GameObject)Resources.Load("Prefabs/ConsumablePointer", typeof(GameObject));
				_ConsumablePointer = ((GameObject)GameObject.Instantiate(cp)).GetComponent<ConsumablePointer>();
				_ConsumablePointer.transform.parent = GameScope.Instance.GridElementsHolder.transform;
			}
			Vector3 worldPos = Tile.getGraphicsPos3Static(pos.x, pos.y);
			_ConsumablePointer.setup(worldPos, Vector3.one, true, _ActiveConsu.getIcon(), true, firstTime);
			AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);
		}
	}

	/// <summary>
	/// The focus argument is not read. Any chain being drawn in STATE_CONNECT is discarded with its
	/// dimming, line and prediction, which is why touch cancel and orientation changes also call
	/// this as a reset.
	/// </summary>
	public override void onFocus(bool focus) {
		if (_GameState == GameState.STATE_CONNECT) {
			if (_CurrentChain != null) {
				_CurrentChain.discard();
				unDim();
				_CurrentChain = null;
				TutorialManager.reportChainLength(0);
				updateChainPrediction();
			}
			ConnectLine.Disable();
			MelodiesManager.instance.Clean();
		}
		_StartedTouch = false;
	}

	private void startDrawingConnections() {
	}

	private void handleTurnEnd() {
		changeState(GameState.STATE_CONNECT);
	}

	/// <summary>
	/// Sends music parameters. turnsRatio = (turnsUsed - noSadMusicTurns) / levelTurnLimit, and the
	/// game state is goalsRatio / turnsRatio. At 1 or above, progress follows goals; otherwise it
	/// follows turns, times 10 and clamped to 0-10. Example: goals 0.6, 12 turns used, 2 free
	/// turns, limit 20: turnsRatio 0.5, state 1.2, progress 6. Before the free turns are used up,
	/// progress is sent only when every goal is met.
	/// </summary>
	private void calculateDynamicMusicChange() {
		float goalsRatio = GameScoreManager.getLevelGoalsMetRatio();
		float turnsRatio = (float)(turnsUsed - currentLevel.noSadMusicTurns) / (float)levelTurnLimit;
		if (turnsRatio > 0f) {
			_CurrentAudioGameState = goalsRatio / turnsRatio;
			if (_CurrentAudioGameState >= 1f) {
				_CurrentAudioLevelProgress = goalsRatio * 10f;
			} else {
				_CurrentAudioLevelProgress = turnsRatio * 10f;
			}
			_CurrentAudioLevelProgress = Mathf.Clamp(_CurrentAudioLevelProgress, 0f, 10f);
			AudioManager.sendLevelProgress(_CurrentAudioLevelProgress);
		} else if (goalsRatio == 1f) {
			AudioManager.sendLevelProgress(10f);
		}
		float turnsRemaining = (float)levelTurnLimit - (float)turnsUsed;
		if (turnsRemaining > 0f) {
			AudioManager.sendLevelTurnsLeft(turnsRemaining);
		}
	}

	/// <summary>
	/// The bomb's blast cells plus the bomb's own cell are kept in _ChorusTiles and highlighted at
	/// the chain's strength, or at 3 when no chain exists. Turning it off clears every highlight.
	/// </summary>
	public void highlightNewBomb(bool turnOn, Tile bomb, bool super) {
		_ChorusTiles.Clear();
		if (turnOn) {
			int strength = _CurrentChain == null ? 3 : _CurrentChain.getHighlightStrength();
			foreach (GridPos p in getExplodersPos(_Grid, bomb, super)) {
				_ChorusTiles.Add(p);
			}
			_ChorusTiles.Add(new GridPos(bomb.getX(), bomb.getY()));
			paintHighLightPos(_ChorusTiles, strength);
		} else {
			paintHighLight(null, -1);
		}
	}

	/// <summary>
	/// Gives the same set as getExploders, typed as Tile.
	/// </summary>
	public List<Tile> getChorusTiles(Tile bomb, bool super) {
		List<Tile> result = new List<Tile>();
		List<TileBase> exploders = getExploders(_Grid, bomb, super);
		foreach (TileBase t in exploders) {
			result.Add((Tile)t);
		}
		return result;
	}

	/// <summary>
	/// For each source, scans a square of radius 1, or 2 when super, clamped to the grid; the
	/// source's inRange decides which cells in it are hit. The first pass collects every
	/// non-multitile victim after 0.05 s per Manhattan step and hits the boss at most once per
	/// source, only for CHORUS collects. Example: a super source at (0,0) delays (2,1) by 0.15 s.
	/// </summary>
	public void explodeAndGetVictims(List<Tile> sourceTiles, bool super, TileBase.CollectType collectType = TileBase.CollectType.CHORUS, float extraDelay = 0) {
		float distanceDelay = EXPLOSION_DISTANCE_DELAY;
		int gridW = _Grid.getGridW();
		int gridH = _Grid.getGridH();
		foreach (Tile source in sourceTiles) {
			bool bossHit = false;
			int srcY = source.getY();
			int srcX = source.getX();
			int range = super ? 2 : 1;
			int maxY = Mathf.Min(srcY + range, gridH - 1);
			int maxX = Mathf.Min(srcX + range, gridW - 1);
			int minY = Mathf.Max(srcY - range, 0);
			int minX = Mathf.Max(srcX - range, 0);
			for (int y = minY; y <= maxY; y++) {
				for (int x = minX; x <= maxX; x++) {
					Tile victim = _Grid.getNonEmptyTile(x, y);
					if (source != victim) {
						float delay = distanceDelay * TileBase.manhattanDistance(srcX, srcY, x, y);
						if (victim != null && canExplode(_Grid, gridW, gridH, source, x, y, victim, super)) {
							if (!(victim is MultiTile)) {
								collectTile(victim, collectType, delay + extraDelay, super);
							}
							if (bossTile != null && !bossHit && collectType == TileBase.CollectType.CHORUS) {
								bossHit = true;
								((Tile)bossTile).Collect(collectType, _CurrentChain, delay + extraDelay, super);
							}
						}
					}
				}
			}
			// The second pass spreads adjacent damage from every blast cell, empty ones included.
			// Totems next to a cell are collected only when that cell held a victim. Other
			// adjacent tiles are collected only when affectedByChorusAmount is 0, so tiles already
			// in the blast are not hit twice. In a chorus the source's own cell is skipped here.
			for (int y = minY; y <= maxY; y++) {
				for (int x = minX; x <= maxX; x++) {
					if (srcX == x && srcY == y && collectType == TileBase.CollectType.CHORUS) {
						continue;
					}
					Tile victim = _Grid.getNonEmptyTile(x, y);
					if (canExplode(_Grid, gridW, gridH, source, x, y, victim, super)) {
						List<Tile> adjacent = _Grid.getAdjacentDamaged(x, y, true);
						if (adjacent != null) {
							for (int i = 0; i < adjacent.Count; i++) {
								Tile adj = adjacent[i];
								if (adj != null) {
									bool isTotem = adj is TotemTile;
									if ((victim != null && isTotem) || (!isTotem && adj.affectedByChorusAmount == 0)) {
										collectTile(adj, TileBase.CollectType.ADJACENT, extraDelay + distanceDelay * TileBase.manhattanDistance(srcX, srcY, x, y), false);
									}
								}
							}
						}
					}
				}
			}
			// The source itself is collected last, with only the extra delay, after its victims
			// have been scheduled.
			collectTile(source, collectType, extraDelay, super);
			_ChorusCollected = 1f;
		}
	}

	private void showTotalScore() {
	}

	public void testPoints() {
	}

	private void doChainDamage() {
	}

	private void playDamageAudioEffects(int amount) {
	}

	/// <summary>
	/// Refills the board. Each tile first records its drop start position and damage resets.
	/// Deliverables slide diagonally once, and then straight and diagonal passes alternate. The
	/// loop stops after the first diagonal pass that moves nothing, since every diagonal pass
	/// follows a straight pass that has already filled the columns. _TileStacks counts new tiles
	/// spawned per column so that each one starts a row higher than the one before.
	/// </summary>
	private void dropTiles() {
		_DropStep = 0;
		_NewDroppers = new List<Tile>();
		int gridW = _Grid.getGridW();
		int gridH = _Grid.getGridH();
		TileBase[] tiles = _Grid.getTiles();
		for (int i = 0; i < tiles.Length; i++) {
			TileBase t = tiles[i];
			if (t != null) {
				t.markDropStartPos(i % gridW, i / gridW, gridH);
				t.resetDamageStatus();
			}
		}
		_TileStacks = new byte[gridW];
		_TieBreakerDir = false;
		_DroppingTilesFound = true;
		bool straightStep = true;
		dropDeliverableDiagonal(_Grid, gridW, gridH);
		while (_DroppingTilesFound || !straightStep) {
			if (straightStep) {
				_DroppingTilesFound = dropStraight(_Grid, gridW, gridH);
				if (_DroppingTilesFound) {
					AudioManager.playOneShotTotal(AudioManager.ID_SFX_REFILL);
				}
			} else {
				dropDiagonal(_Grid, gridW, gridH);
			}
			_DropStep++;
			straightStep = !straightStep;
		}
		// Forced specials are placed before forced colours. forceSpecial removes the tiles it
		// changes from _NewDroppers, so ensureDropRates can no longer recolour them.
		ensureSpecialObjectives();
		ensureDropRates();
		GridCellBG[] cells = _Grid.getCells();
		// Tiles may have changed cells, so each tile is given the background of its current cell
		// index.
		for (int i = 0; i < tiles.Length; i++) {
			TileBase t = tiles[i];
			if (t != null) {
				t.setCurrentBG(cells[i]);
			}
		}
		// The win is checked after every refill. A win clears _BossTile and makes the next
		// STATE_CONNECT start the finale or end the game.
		if (!GameScoreManager.gameWon && areLevelWinRequirementsMet()) {
			Debug.Log("GAME WON!°");
			GameScoreManager.gameWon = true;
			_BossTile = null;
			Debug.Log("manager won: " + GameScoreManager.gameWon);
		}
	}

	/// <summary>
	/// Each pass toggles the tie breaker and then scans rows upward from y = 1. It stops after the
	/// first row in which any tile moved, so one pass moves tiles from one row only. Within a row,
	/// x starts at the centre and alternates outward: width 7 (centre 3) visits 3, 4, 2, 5, 1, 6,
	/// 0, and width 6 (centre 2) visits 2, 3, 1, 4, 0, 5.
	/// </summary>
	private void dropDiagonal(GridRectangular grid, int W, int H) {
		_TieBreakerDir = !_TieBreakerDir;
		int center = (int)(W / 2f - 0.5f);
		_DroppingTilesFound = false;
		for (int y = 1; y <= H && !_DroppingTilesFound; y++) {
			int x = center;
			int step = 1;
			while (x >= 0 && x < W) {
				Tile t = grid.getNonEmptyTile(x, y);
				if (t != null && t.isDroppable()) {
					bool leftFree = x > 0 && grid.getTile(x - 1, y - 1) == null;
					bool rightFree = x < W - 1 && grid.getTile(x + 1, y - 1) == null;
					int targetX = -1;
					// When both lower diagonals are empty, the tile moves toward the centre by
					// comparing squared distances. A tile on the centre column has equal
					// distances, so _TieBreakerDir decides: true sends it left, false sends it
					// right.
					if (rightFree && leftFree) {
						int leftDist = x - 1 - center;
						leftDist *= leftDist;
						int rightDist = x + 1 - center;
						rightDist *= rightDist;
						if (rightDist > leftDist || (rightDist == leftDist && _TieBreakerDir)) {
							targetX = x - 1;
						} else {
							targetX = x + 1;
						}
					} else if (rightFree) {
						targetX = x + 1;
					} else if (leftFree) {
						targetX = x - 1;
					}
					if (targetX >= 0) {
						grid.placeTile(targetX, y - 1, t);
						grid.placeTile(x, y, null);
						t.setDropIstruction(targetX, y - 1);
						t.setDropAnim(0);
						_DroppingTilesFound = true;
					}
				}
				x += step;
				step = step > 0 ? -(step + 1) : -(step - 1);
			}
		}
	}

	/// <summary>
	/// Works bottom-up in each column. For each empty cell it looks upward past empty cells and
	/// through-droppable tiles. If it reaches the top, a pooled tile is spawned above the grid at
	/// row H plus this column's spawn count. If it finds a droppable tile, that tile moves down. If
	/// it finds a blocker, the scan resumes just above the blocker.
	/// </summary>
	private bool dropStraight(GridRectangular grid, int W, int H) {
		bool dropped = false;
		for (int x = 0; x < W; x++) {
			int y = 0;
			while (y < H) {
				if (grid.getTile(x, y) == null) {
					int above = y;
					Tile t = null;
					TileBase found = null;
					while ((found == null || found.throughDroppable()) && above < H) {
						above++;
						found = grid.getTile(x, above);
					}
					if (found == null) {
						t = TilePool.Instance.get();
						grid.placeTile(x, y, t);
						// New tiles get their colour from the level's drop percentages and go into
						// _NewDroppers, which ensureSpecialObjectives and ensureDropRates may
						// change afterwards.
						GameManager.instance.currentLevel.initTileByPercentage(t);
						t.markDropStartPos(x, _TileStacks[x] + H, H);
						t.setDropIstruction(x, y);
						t.updateGraphics(true);
						t._TileDirty = true;
						t.setScaleCenterPivot(0.7f);
						_TileStacks[x]++;
						_NewDroppers.Add(t);
					} else if (found.isDroppable()) {
						t = (Tile)found;
						grid.placeTile(x, above, null);
						grid.placeTile(x, y, t);
						t.setDropIstruction(x, y);
					} else {
						y = above + 1;
						continue;
					}
					t.setDropAnim(0);
					dropped = true;
				}
				y++;
			}
		}
		return dropped;
	}

	/// <summary>
	/// Runs once before the gravity loop and only for tiles whose special bits equal
	/// SPECIAL_BITS_DELIVER exactly. Such a tile slides only when it cannot fall straight, that is
	/// when no empty cell lies below it through through-droppable tiles. It also needs both the
	/// lower diagonal cell and the side cell in its own row to be empty. dropTiles has just reset
	/// _TieBreakerDir to false, so ties send it right.
	/// </summary>
	private void dropDeliverableDiagonal(GridRectangular grid, int W, int H) {
		int center = (int)(W / 2f - 0.5f);
		for (int y = 1; y <= H; y++) {
			int x = center;
			int step = 1;
			while (x >= 0 && x < W) {
				Tile t = grid.getNonEmptyTile(x, y);
				if (t != null && t.getSpecialBits() == TileBase.SPECIAL_BITS_DELIVER) {
					bool canFallStraight = false;
					int below = y;
					while (!canFallStraight && --below >= 0) {
						TileBase under = grid.getTile(x, below);
						if (under != null) {
							if (!under.throughDroppable()) {
								break;
							}
						} else {
							canFallStraight = true;
						}
					}
					if (!canFallStraight) {
						bool leftFree = x > 0 && grid.getTile(x - 1, y - 1) == null && grid.getTile(x - 1, y) == null;
						bool rightFree = x < W - 1 && grid.getTile(x + 1, y - 1) == null && grid.getTile(x + 1, y) == null;
						int targetX = -1;
						if (rightFree && leftFree) {
							int leftDist = x - 1 - center;
							leftDist *= leftDist;
							int rightDist = x + 1 - center;
							rightDist *= rightDist;
							if (rightDist > leftDist || (rightDist == leftDist && _TieBreakerDir)) {
								targetX = x - 1;
							} else {
								targetX = x + 1;
							}
						} else if (rightFree) {
							targetX = x + 1;
						} else if (leftFree) {
							targetX = x - 1;
						}
						if (targetX >= 0) {
							grid.placeTile(targetX, y - 1, t);
							grid.placeTile(x, y, null);
							t.setDropIstruction(targetX, y - 1);
							t.setDropAnim(0);
						}
					}
				}
				x += step;
				step = step > 0 ? -(step + 1) : -(step - 1);
			}
		}
	}

	/// <summary>
	/// Counts colours over grid tiles and new droppers that allow forced drop rates, and puts each
	/// new dropper back to its static animation.
	/// </summary>
	private void ensureDropRates() {
		Dictionary<int, int> colorCounts = new Dictionary<int, int>();
		int total = 0;
		foreach (TileBase t in _Grid.getTiles()) {
			if (t != null && t.canForceDropRateWith()) {
				int color = t.getColorBits();
				if (!colorCounts.ContainsKey(color)) {
					colorCounts.Add(color, 1);
				} else {
					colorCounts[color]++;
				}
				total++;
			}
		}
		foreach (Tile t in _NewDroppers) {
			if (t != null) {
				if (t.canForceDropRateWith()) {
					int color = t.getColorBits();
					if (!colorCounts.ContainsKey(color)) {
						colorCounts.Add(color, 1);
					} else {
						colorCounts[color]++;
					}
					total++;
				}
				t.currentAnim.changeState(t.GetStaticAnimState());
			}
		}
		foreach (KeyValuePair<int, int> rate in GameManager.instance.currentLevel.tileInitProbsByColor) {
			if ((rate.Key | TileBase.COLOR_ALL) > 0) {
				return;
			}
			// Integer percentage of the configured colour. Example: 8 of 50 tiles gives 16;
			// against a target of 25 the gap is -9, below -5, so forceColor runs up to twice,
			// stopping early when it fails.
			int count = colorCounts.ContainsKey(rate.Key) ? colorCounts[rate.Key] : 0;
			int percentage = count * 100 / total;
			if (percentage - rate.Value < -5) {
				for (int i = 0; i < 2; i++) {
					if (!forceColor(_NewDroppers, rate.Key)) {
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// When a special objective is unsatisfied and no tile on the board carries its bit, new
	/// droppers are turned into that special, leaving out bits in the doesn't-drop mask and, in the
	/// forcing loop, the don't-force mask. _SpecialTileObjectivesNeeded starts at zero on every
	/// call, so it only reflects the current refill.
	/// </summary>
	private void ensureSpecialObjectives() {
		GameManager.instance._SpecialTileObjectivesNeeded = 0;
		if (GameManager.instance._SpecialTileObjectivesNotSatisfied != 0 && _NewDroppers != null) {
			int present = 0;
			foreach (TileBase t in _Grid.getTiles()) {
				if (t != null) {
					present |= t.getColorBits() | t.getSpecialBits();
				}
			}
			GameManager.instance._SpecialTileObjectivesNeeded = GameManager.instance._SpecialTileObjectivesNotSatisfied & ~present & ~TileBase.SPECIAL_MASK_DOESNT_DROP;
			if (GameManager.instance._SpecialTileObjectivesNeeded != 0) {
				Debug.Log("DIDN*T FIND NEEDED TILES, FORCING DROPPING SPECIAL TILES");
				// Sorted by ascending y, so forceSpecial, which scans from the end, picks the
				// highest new tile first.
				_NewDroppers.Sort(sortYAscending);
				for (int shift = TileBase.SPECIAL_BITS_FIRST_SHIFT; shift <= TileBase.SPECIAL_BITS_LAST_COLLECTBLE_SHIFT; shift++) {
					int bit = (1 << shift) & ~TileBase.SPECIAL_MASK_DONT_FORCE_OBJS;
					if ((GameManager.instance._SpecialTileObjectivesNeeded & bit) != 0) {
						forceSpecial(_NewDroppers, bit);
					}
				}
			}
		}
	}

	private static int sortYAscending(TileBase a, TileBase b) {
		return a.getY() - b.getY();
	}

	/// <summary>
	/// Changes the highest tile in the list that has no special bits, and removes it so a later bit
	/// cannot reuse it. Nothing changes when every tile already has a special.
	/// </summary>
	private void forceSpecial(List<Tile> sortedList, int bit) {
		int i = sortedList.Count;
		while (--i >= 0) {
			if (sortedList[i].getSpecialBits() == 0) {
				sortedList[i].changeSpecial(bit);
				sortedList.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Walks the list backwards, wrapping, from a random start in 0..Count-2. Example: with Count 5
	/// and offset 2 it visits indices 1, 0, 4, 3, 2. A tile already of the wanted colour counts as
	/// success with no change. Otherwise the first eligible tile is recoloured and removed from the
	/// list. An empty list returns false.
	/// </summary>
	private bool forceColor(List<Tile> sortedList, int bit) {
		int offset = Random.Range(0, sortedList.Count - 1);
		int i = sortedList.Count;
		while (--i >= 0) {
			int index = (offset + i) % sortedList.Count;
			if (sortedList[index].getColorBits() == bit) {
				return true;
			}
			if (sortedList[index].canForceDropRateWith()) {
				sortedList[index].changeColor(bit, sortedList[index].getSpecialBits(), int.MaxValue);
				sortedList.RemoveAt(index);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the grid has no possible 3-chain, which makes entering STATE_CONNECT switch to
	/// STATE_SHUFFLE.
	/// </summary>
	private bool checkDeadlocks() {
		return !_Grid.tryGet3Chain();
	}

	private bool allowDiagonalConnecting() {
		return true;
	}

	private bool allowNormalConnecting() {
		return true;
	}

	/// <summary>
	/// Moving back onto the second-to-last chain tile removes the last one. A neighbouring tile the
	/// Chain accepts is appended. Any other tile is ignored.
	/// </summary>
	private void handleConnection(Tile newTile) {
		TileBase lastTile = _CurrentChain.getLastTile();
		TileBase lastTileParent = _CurrentChain.getLasTileParent();
		if (lastTileParent == newTile) {
			_CurrentChain.removeLast();
			TutorialManager.reportChainLength(_CurrentChain.getCount());
			updateChainPrediction();
		} else if (_Grid.isNeighbour(lastTile, newTile) && _CurrentChain.newTileOK(newTile)) {
			_CurrentChain.addTile(newTile);
			TutorialManager.reportChainLength(_CurrentChain.getCount());
			updateChainPrediction();
		}
	}

	/// <summary>
	/// Boss colours come from the boss's colour string. When those bits are not below COLOR_ALL, no
	/// colour counts as a boss objective.
	/// </summary>
	public bool IsBossObjective(int bits) {
		if (bossTile != null && !string.IsNullOrEmpty(bossTile.getColorsString())) {
			int bossColors = MultiTile.getMultiColorBitsFromEntryString(bossTile.getColorsString());
			return bossColors < TileBase.COLOR_ALL && (bits & bossColors) > 0;
		}
		return false;
	}

	/// <summary>
	/// Does two previews for the chain. Each totem gets a fake charge of at most 1 when an
	/// orthogonal neighbour is in the chain (new bombs excluded) or, for a chorus, is affected by
	/// the chorus. On boss or grumpee levels with a boss it also adds up predicted damage, stores
	/// it in _PredictDamage and returns it; otherwise it returns 0.
	/// </summary>
	public int updateChainPrediction(Chain currChain = null) {
		if (currChain == null) {
			currChain = _CurrentChain;
		}
		bool noChain = currChain == null;
		bool chorus = false;
		if (noChain) {
			foreach (TotemTile totem in _Grid.totems) {
				totem.RemoveFake();
			}
		} else {
			chorus = currChain.resultsInChorus();
			foreach (TotemTile totem in _Grid.totems) {
				Tile[] neighbours = new Tile[] { _Grid.getTileUp(totem), _Grid.getTileDown(totem), _Grid.getTileLeft(totem), _Grid.getTileRight(totem) };
				bool chainCharge = false;
				bool chorusCharge = false;
				int charge = 0;
				foreach (Tile n in neighbours) {
					if (n == null) {
						continue;
					}
					if (!chainCharge && n.InChain && !n.isNewBomb()) {
						chainCharge = true;
						charge++;
					}
					if (chorus && !chorusCharge && n.affectedByChorusAmount > 0) {
						chorusCharge = true;
						charge++;
					}
				}
				if (charge > 1) {
					charge = 1;
				}
				totem.FakeCharge(charge);
			}
		}
		_PredictDamage = 0;
		if (!isBossOrGrumpeeLevel() || bossTile == null || noChain) {
			return _PredictDamage;
		}
		int blockingBits = TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
		int bossColors = bossTile.getColorBits();
		TileBase[] allTiles = _Grid.getTiles();
		List<Tile> chainTiles = currChain.getTiles();
		for (int i = 0; i < allTiles.Length; i++) {
			TileBase t = allTiles[i];
			if (t is Tile) {
				t.predictionCollected = false;
				t.tookAdjDamage = false;
			}
		}
		// Chain tiles are flagged tookAdjDamage and markAdjacentDamaged is called for each, before
		// the chorus pass reads tookAdjDamage. Chain tiles with neither sleepee nor ice bits add
		// their objective worth when their acting colour matches the boss.
		for (int i = 0; i < chainTiles.Count; i++) {
			Tile t = chainTiles[i];
			t.tookAdjDamage = true;
			_Grid.markAdjacentDamaged(t.getX(), t.getY(), true);
			if ((t.getSpecialBits() & blockingBits) == 0 && (bossColors & t.getActsAsColorBits()) != 0) {
				t.predictionCollected = true;
				_PredictDamage += t.getObjectiveWorth();
			}
		}
		// Chorus victims count when they match the boss colour, or are colourless happees, are not
		// fully blocked and are not multitiles. Sleepees count only when in the chain at health 1
		// or less, ice only after adjacent damage at health 1 or less. predictionCollected stops
		// double counting. The chorus itself adds 2 for a boss-objective colour, otherwise 1, so 4
		// matching chain tiles plus 3 victims worth 1 each, in a boss colour, give 9.
		if (chorus) {
			List<TileBase> exploders = getExploders(_Grid, currChain.getLastTile(), currChain.isSuper());
			for (int i = 0; i < exploders.Count; i++) {
				Tile t = (Tile)exploders[i];
				int special = t.getSpecialBits();
				int health = t.getHealth();
				bool notFullyBlocked = (special & blockingBits) != blockingBits;
				bool sleepee = (special & TileBase.SPECIAL_BITS_SLEEPEE) > 0;
				bool ice = (special & TileBase.SPECIAL_BITS_ICE) > 0;
				bool canCollect = (!sleepee && !ice)
					|| (sleepee && t.InChain && health <= 1)
					|| (ice && t.tookAdjDamage && health <= 1);
				bool counts = notFullyBlocked && !(t is MultiTile) && canCollect;
				int actsAsColor = t.getActsAsColorBits();
				if ((actsAsColor & bossColors) > 0 || (special == TileBase.SPECIAL_BITS_HAPPEE && actsAsColor == 0)) {
					if (counts && !t.predictionCollected) {
						t.predictionCollected = true;
						_PredictDamage += t.getObjectiveWorth();
					}
				}
			}
			if (IsBossObjective(currChain.getChainColor())) {
				_PredictDamage += 2;
			} else {
				_PredictDamage++;
			}
		}
		// The prediction flags are cleared again so that real collects start from clean tile
		// state.
		for (int i = 0; i < allTiles.Length; i++) {
			TileBase t = allTiles[i];
			if (t is Tile) {
				t.predictionCollected = false;
				t.tookAdjDamage = false;
			}
		}
		return _PredictDamage;
	}

	/// <summary>
	/// Consumable version of the chain preview. Each totem gets a fake charge of 1 when any
	/// neighbour is affected by the chorus. Sleepees and ice never count here, and happees count
	/// whatever their colour.
	/// </summary>
	public void updateConsuPrediction(List<Tile> tiles) {
		if (_Grid.totems.Count > 0) {
			foreach (TotemTile totem in _Grid.totems) {
				totem.RemoveFake();
				Tile[] neighbours = new Tile[] { _Grid.getTileUp(totem), _Grid.getTileDown(totem), _Grid.getTileLeft(totem), _Grid.getTileRight(totem) };
				foreach (Tile n in neighbours) {
					if (n != null && n.affectedByChorusAmount > 0) {
						totem.FakeCharge(1);
						break;
					}
				}
			}
		}
		_PredictDamage = 0;
		if (!isBossOrGrumpeeLevel() || bossTile == null) {
			return;
		}
		int blockingBits = TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
		int bossColors = bossTile.getColorBits();
		foreach (Tile t in tiles) {
			int special = t.getSpecialBits();
			bool notFullyBlocked = (special & blockingBits) != blockingBits;
			bool sleepee = (special & TileBase.SPECIAL_BITS_SLEEPEE) > 0;
			bool ice = (special & TileBase.SPECIAL_BITS_ICE) > 0;
			bool canCollect = !sleepee && !ice;
			bool counts = notFullyBlocked && !(t is MultiTile) && canCollect;
			if ((t.getActsAsColorBits() & bossColors) > 0 || special == TileBase.SPECIAL_BITS_HAPPEE) {
				if (counts) {
					_PredictDamage += t.getObjectiveWorth();
				}
			}
		}
	}

	/// <summary>
	/// While a chain is drawn, tiles of the chain colour grow to 1.15 times their normal scale and
	/// other colours shrink to 0.94. Tiles with main special graphics ignore colour: happees grow,
	/// the rest shrink. Multitiles, totems and tiles on a background other than a turntable are
	/// left alone.
	/// </summary>
	private void dimOtherColors(int selectedColor) {
		foreach (TileBase tb in _Grid.getTiles()) {
			if (tb is MultiTile || tb is TotemTile) {
				continue;
			}
			Tile t = tb as Tile;
			if (t != null) {
				if (t.getCurrentBG() != null && t.getCurrentBG().type != TileBase.BG_BITS_TURNTABLE) {
					continue;
				}
				int nonOverlaySpecial = tb.getSpecialBits() & ~TileBase.SPECIAL_MASK_OVERLAY_GRAPHICS;
				if ((nonOverlaySpecial & TileBase.SPECIAL_MASK_NO_GRAPHICS) == 0) {
					int color = t.getColorBits();
					if ((nonOverlaySpecial & TileBase.SPECIAL_MASK_MAIN_GRAPHICS) != 0) {
						if (t.specialMatches(TileBase.SPECIAL_BITS_HAPPEE)) {
							t.SelectedColor(t.GetNormalScale() * 1.15f);
						} else {
							t.SelectedColor(t.GetNormalScale() * 0.94f);
						}
					} else if (color == selectedColor) {
						t.SelectedColor(t.GetNormalScale() * 1.15f);
					} else {
						t.SelectedColor(t.GetNormalScale() * 0.94f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Puts normal scale back on tiles that have no background or a background of type 0.
	/// </summary>
	private void unDim() {
		foreach (TileBase tb in _Grid.getTiles()) {
			if (tb is MultiTile || tb is TotemTile) {
				continue;
			}
			Tile t = tb as Tile;
			if (t != null) {
				if (t.getCurrentBG() != null && t.getCurrentBG().type != 0) {
					continue;
				}
				int nonOverlaySpecial = tb.getSpecialBits() & ~TileBase.SPECIAL_MASK_OVERLAY_GRAPHICS;
				if ((nonOverlaySpecial & TileBase.SPECIAL_MASK_NO_GRAPHICS) == 0) {
					t.SelectedColor(t.GetNormalScale());
				}
			}
		}
	}

	public GameState getState() {
		return _GameState;
	}

	public bool showPredictedHealth() {
		return _GameState == GameState.STATE_CONNECT || (_GameState == GameState.STATE_USING_CONSUMABLE && _ActiveConsu != null);
	}

	/// <summary>
	/// Plays the victory jingle for the current map, then shows the grande finale banner. Closing
	/// it enters STATE_GRANDE_FINALE_BANNER, which update() moves to STATE_CONNECT. There, with the
	/// game won and the banner already shown, the finale chorus loop starts.
	/// </summary>
	public void GrandFinale() {
		string jingle = "event:/Music/GameplayMusic/Victoria_Mapa_" + GetMapNumber().ToString();
		AudioManager.PlayJingle(jingle);
		PopupManager.instance.nullBanner();
		PopupManager.instance.showBanner<BannerGrandeFinal>("Popups/BannerGrandFinale", TextManager.Instance.getText("TID_GRANDE_FINALE", false, TextManager.LANGUAGE.pt), 0f, new PopupManager.BannerClosedDelegate(grandfinalestate));
	}

	public void grandfinalestate() {
		changeState(GameState.STATE_GRANDE_FINALE_BANNER);
	}

	/// <summary>
	/// Bounces the hint chain from STATE_CONNECT's random 3-chain, skipping multitiles and
	/// sleepees. The timer resets, so the bounce repeats every HINT_DELAY seconds while the player
	/// stays idle.
	/// </summary>
	public void showHint() {
		for (int i = 0; i < _HintChain.Count; i++) {
			if (!(_HintChain[i] is MultiTile) && !_HintChain[i].specialMatches(TileBase.SPECIAL_BITS_SLEEPEE)) {
				_HintChain[i].doHintBounce(i * HINT_BOUNCE_INTERVAL);
			}
		}
		_HintTimer = 0f;
	}

	/// <summary>
	/// Infects a single tile per call. Candidates from every flea tile go into one list, so a tile
	/// reachable from several flea tiles appears several times and is more likely to be picked.
	/// </summary>
	private void doInfect() {
		List<Tile> fleaTiles = new List<Tile>();
		foreach (TileBase t in _Grid.getTiles()) {
			if (t != null && (t.getSpecialBits() & TileBase.SPECIAL_BITS_FLEA) > 0) {
				fleaTiles.Add(t as Tile);
			}
		}
		List<Tile> candidates = new List<Tile>();
		foreach (Tile t in fleaTiles) {
			candidates.AddRange(_Grid.getConnectedTight(t, TileBase.SPECIAL_MASK_CANT_BE_INFECTED, TileBase.BG_BITS_MUSICAL_AURA));
		}
		if (candidates.Count > 0) {
			Tile target = candidates[Random.Range(0, candidates.Count)];
			target.giveFleas();
		}
	}

	/// <summary>
	/// Drops consumables whose newTurn() returns true. The index moves on only when an item is
	/// kept, because RemoveAt shifts the later items down.
	/// </summary>
	private void handleOldConsus() {
		int i = 0;
		while (i < _UsedConsus.Count) {
			if (_UsedConsus[i].newTurn()) {
				_UsedConsus.RemoveAt(i);
			} else {
				i++;
			}
		}
	}
	
	public static List<TileBase> getExploders(GridRectangular grid, TileBase b, bool super)
	{
		List<TileBase> returnValue = new List<TileBase>();
		int gridW = grid.getGridW();
		int gridH = grid.getGridH();
		for (int j = 0; j < grid.getGridH(); j++)
		{
			for (int i = 0; i < grid.getGridW(); i++)
			{
				TileBase v = grid.getTile(i, j);
				if (v != null && canExplode(grid, gridW, gridH, b, i, j, v, super))
				{
					returnValue.Add(v);
				}
			}
		}
		return returnValue;
	}
	
	/// <summary>
	/// Unlike getExploders, empty cells in range are included, and a multitile is added once, at
	/// its own coordinates, however many cells it covers.
	/// </summary>
	public static List<GridPos> getExplodersPos(GridRectangular grid, TileBase b, bool super)
	{
		List<GridPos> returnValue = new List<GridPos>();
		int gridW = grid.getGridW();
		int gridH = grid.getGridH();
		bool isBossConsuText = false;
		for (int j = 0; j < grid.getGridH(); j++)
		{
			for (int i = 0; i < grid.getGridW(); i++)
			{
				TileBase v = grid.getTile(i, j);
				if (canExplode(grid, gridW, gridH, b, i, j, v, super))
				{
					if(v is MultiTile){
						if(!isBossConsuText){
							returnValue.Add(v.getCoordinates());
							isBossConsuText = true;
						}
					} else {
						returnValue.Add(new GridPos(i, j));
					}
				}
			}
		}
		return returnValue;
	}

	/// <summary>
	/// Random.Range(1, 5) on ints gives 1 to 4. The values 1, 2 and 4 are returned as they are, and
	/// 3 matches no case and returns the default 1.
	/// </summary>
	public int getRandomChirpeeID()
	{
		int i = Random.Range(1, 5);
		int chorusValue = 1;
		switch (i) {
			case 1: chorusValue = 1;
				break;
			case 2: chorusValue = 2;
				break;
			case 4: chorusValue = 4;
				break;
			case 8: chorusValue = 8;
				break;
			case 16: chorusValue = 16;
				break;
		}
		return chorusValue;
	}

	/// <summary>
	/// A cell is hit when the source's inRange allows it and it is empty or holds a tile that
	/// chorus affects.
	/// </summary>
	public static bool canExplode(GridRectangular grid, int gridW, int gridH, TileBase source, int victX, int victY, TileBase victim, bool super)
	{
		return source.inRange(victX, victY, gridW, gridH, super) && (victim == null || !victim.notAffectedByChorus());
	}

	
	/// <summary>
	/// Counts met objectives. Key -2 is met when total score reaches its value. Every key above -2
	/// is met when collectedByType reaches its value, and its bits are then cleared from the
	/// unsatisfied specials. Example: {-2: 5000, k: 20} with 6000 points and 20 collected gives 2
	/// of 2, a win. A level with no objectives never wins here.
	/// </summary>
	private bool areLevelWinRequirementsMet()
	{
		int num = 0;
		if (currentLevel.objectives.Count > 0)
		{
			if (currentLevel.objectives.ContainsKey(-2) && GameScoreManager.totalScore >= currentLevel.objectives[-2])
			{
				num++;
				Debug.Log("Total Score Met!!!");
			}
			foreach (var objective in currentLevel.objectives)
            {
                int key = objective.Key;
				if (key > -2)
				{
					int number = -1;
					if (GameScoreManager.collectedByType.TryGetValue(key, out number) && number >= objective.Value)
					{
						Debug.Log("Total Count of special " + objective.Key + " Met!!!");
						num++;
        				GameManager.instance._SpecialTileObjectivesNotSatisfied &= ~key;
					}
				}
			}
			if (num >= currentLevel.objectives.Count)
			{
				Debug.Log("OBJECTIVES MET TRUE");
				return true;
			}
		}
		return false;
	}

	
	/// <summary>
	/// A consumable can start only when no other is active and no chain is being drawn.
	/// </summary>
	public void startConsuFlow(ConsumableItem c){
		if(_ActiveConsu == null && _CurrentChain == null){
			_ActiveConsu = c;
			if(_ActiveConsu != null){
				c.setGame(this);
				changeState(GameState.STATE_USING_CONSUMABLE);
				updateConsuButtonContent();
			}
		}
	}

	/// <summary>
	/// On success the item leaves the inventory, its button is marked used, and it goes into
	/// _UsedConsus when it has a duration so handleOldConsus can age it each turn. Clearing
	/// _ActiveConsu lets update() wait for the effect and then refill. On failure the booster is
	/// cancelled unless it waits for confirmation.
	/// </summary>
	public void tryApplyBooster(){
			if(_ActiveConsu.apply()){
				_ActiveConsu.playEffect();
                if (_ConsumablePointer != null)
                {
                    _ConsumablePointer.hide();
                }
				paintHighLight(null, -1);
				PlayerProfile.Instance.Inventory.removeItem(_ActiveConsu);
				updateConsuButtonContent(_ActiveConsu);
				if(_ActiveConsu.hasDuration()){
					_UsedConsus.Add(_ActiveConsu);
				}
				_ActiveConsu = null;
				_BoosterPanel.setItem(null, _InGameView.bottomRightAnchor, _InGameView.bottomLeftAnchor);
				_InConsumableFlow = true;
			} else {
				if(!_ActiveConsu.needsConfirm){
					cancelBooster();
				}
			}
	}
	
	
	/// <summary>
	/// Cancelling still leaves _ActiveConsu null with _InConsumableFlow set, so update() runs the
	/// consumable refill, totem and superify steps. The first REMOVE_DELIVERABLES that finds no
	/// deliverables then returns straight to STATE_CONNECT.
	/// </summary>
	public void cancelBooster(){
		foreach (Tile t in _Grid.getAllNonEmptyTiles())
        {
			if(t != null){
				t.HighlightGonnaExplode(false);
			}
		}
		paintHighLight(null, -1);
        if (_ConsumablePointer != null)
        {
            _ConsumablePointer.hide();
        }
		_ActiveConsu = null;
		_BoosterPanel.setItem(null, _InGameView.bottomRightAnchor, _InGameView.bottomLeftAnchor);
		updateConsuButtonContent();
		_InConsumableFlow = true;
	}
	
	/// <summary>
	/// Button i shows the level's consumable i. Leftover buttons are emptied and parked under
	/// PoolHolder. An entry is unlocked when lastCompletedLevelID + 2 is above its UnlockAtLevel,
	/// or when that unlock level is the current level id plus 1. Example: with 10 levels done,
	/// unlock 11 passes but 12 does not, unless the current level is 11. While a popup is open no
	/// button can be used.
	/// </summary>
	public void updateConsuButtonContent(ConsumableItem usedConsu = null){
        int _LastLevelUnlockable = GeneralManager.lastCompletedLevelID;
		bool noneCanBeUsed = PopupManager.instance.isPopupOpen();
		ConsumablesEntry[] itemsForLevel = currentLevel.getConsus();
		var i = 0;
		foreach(var b in _InGameView.consuButtons){
			if(i < itemsForLevel.Length && itemsForLevel[i] != null){
			
				var dataEntry = itemsForLevel[i];
				b.transform.parent = inGameView.PowerUpsContainer.transform;
				
				var canUse = !noneCanBeUsed;
                
				var isUnlocked = ((dataEntry != null) && (_LastLevelUnlockable + 2 > dataEntry.UnlockAtLevel)) || (dataEntry.UnlockAtLevel == GameManager.instance.currentLevel.levelId + 1);
				b.setItemFromEntry(dataEntry, canUse, isUnlocked);
				
				if(usedConsu != null && usedConsu.getItemID() == dataEntry.Id){
					b.setUsed();
					Analytics.UsePowerup(usedConsu.getItemID());
					Debug.Log("Should TRACK USAGE: CONS: " + usedConsu.getItemID());
				}
			}else{
				b.setItemFromEntry(null, !noneCanBeUsed, false);
				b.transform.parent = GameScope.Instance.PoolHolder.transform;
			}
			i++;
		}
		
		inGameView.updatePowerUpGrid = true;
	}
	
	
	/// <summary>
	/// Consumables can be started only in STATE_CONNECT, when the item allows it and the tutorial
	/// permits it.
	/// </summary>
	public void consuClicked(ConsumableItem item){
		if(_GameState == GameConnect.GameState.STATE_CONNECT && item != null && item.canBeUsed(this) && TutorialManager.consumableAllowed(item)){
			startConsuFlow(item);
		}
	}
	
	/// <summary>
	/// Returns every tile and background cell to the pool, resets grid and view, and drops the view
	/// reference. init assigns _InGameView again before the next level.
	/// </summary>
	public override void reset() {
        base.reset();
		_LoadingFlow = false;
		CollectTileAnimator.resetAll();
		HeartManager.instance.playingEnded();
		foreach(TileBase t in _Grid.getTiles()){
			if(t != null){
				TilePool.Instance.tryAddTile(t, false);
			}
		}
		foreach(GridCellBG b in _Grid.getCells()){
			if(b != null){
				TilePool.Instance.tryAddBG(b, false);
			}
		}
		ConnectLine.Disable();
		MelodiesManager.instance.Clean();
		_Grid.reset();
		_InGameView.reset();
		_InGameView = null;
		if(_ConsumablePointer != null){
            UnityEngine.Object.Destroy(_ConsumablePointer.gameObject);
            _ConsumablePointer = null;
		}
		
		_MoreMovesAddedTimes = 0;
		_IsGrandeBannerShown = false;
		TutorialManager.clean();
	}

	public void clean ()
	{
		ConnectLine.Disable();
		MelodiesManager.instance.Clean();
		_MoreMovesAddedTimes = 0;

		_InGameView.clean();
		if(_ConsumablePointer != null){
			UnityEngine.Object.Destroy(_ConsumablePointer.gameObject);
			_ConsumablePointer = null;
		}

		_InGameView = null;
	}

	/// <summary>
	/// Price of the next extra-moves purchase, capped at the last entry: 110, 130, 160, then 200
	/// for every later purchase.
	/// </summary>
	private int[] _MoreMovesPrices = { 110, 130, 160, 200 };
	public int getMoreMovesPrice()
	{
		return _MoreMovesPrices[Mathf.Min(_MoreMovesAddedTimes, _MoreMovesPrices.Length - 1)];
	}
	
	/// <summary>
	/// update() keeps STATE_USING_CONSUMABLE until this reference is null again.
	/// </summary>
	public void setConsumableAnimationRef(GameObject a){
		_ConsuAnimation = a;
	}
	
	private GameObject _ConsuAnimation;
	
	private static Dictionary<string, int> df;
	int _DropStep = 0;
	byte[] _TileStacks;
	bool _TieBreakerDir=false;
	List<Tile> _NewDroppers;
	bool		 _DroppingTilesFound			= true;
	public int	_PredictDamage = 0;
	
	/// <summary>
	/// Tells STATE_REMOVE_DELIVERABLES where to continue once no deliverables remain. The state
	/// that leads there sets it each time.
	/// </summary>
	private GameState _AfterDeliverablesState;
    /// <summary>
    /// Screen-space touch mapping from initTouchVars: the grid's origin in pixels, one cell's width
    /// and height, and their halves. It is static, so every instance and GetWorldPosition share it.
    /// </summary>
    public static float _SBotX;
    public static float _SBotY;
    public static float _SDifX;
    public static float _SDifY;
    public static float _SDifX_H;
    public static float _SDifY_H;
    public static Vector3 gridLocalPosition;

	public void insertBooster(PreGameConsumable p){
		_HighlightingBooster = p;
	}

	/// <summary>
	/// Runs the entry action of newState. Input is enabled only when entering STATE_CONNECT with no
	/// popup open. Several cases call changeState again, and when the nested call returns the rest
	/// of the outer case still runs, with _GameState already set to the nested state.
	/// </summary>
	public void changeState(GameState newState){
		
		if(newState != _GameState){
			_InGameView.setEnabled((newState == GameState.STATE_CONNECT) && (!PopupManager.instance.isPopupOpen()) );
		}
		
        _HintTimer = 0;
        GameState oldState = _GameState;
		_GameState = newState;
        switch (newState)
        {
            case GameState.STATE_REFILL_AFTER_CHAIN:
			case GameState.STATE_REFILL_AFTER_CHORUS:
			case GameState.STATE_REFILL_AFTER_DELIVERABLES:
			case GameState.STATE_REFILL_BEFORE_NEW_ROUND:
			case GameState.STATE_REFILL_AFTER_BUBBLES:
			case GameState.STATE_REFILL_AFTER_CONSUMABLE:
                dropTiles();
                break;
			case GameState.STATE_INFECT:
				if(!GameScoreManager.gameWon && TutorialManager.allowInfect()) {
					doInfect();
				}
                break;
            case GameState.STATE_CONNECT:
				// Ageing timed consumables is skipped when returning from a consumable or a
				// shuffle, because neither used a turn.
				if(!_InConsumableFlow && !_InShuffleFlow){
					handleOldConsus();
				}
                // A fresh hint chain is chosen, and the level's drop rates are refreshed from
                // turnsLeftOriginal each time play resumes.
                _HintChain = _Grid.getRandom3Chain();
				currentLevel.refreshDropRates(turnsLeftOriginal);
                if (turnsLeft > 0)
                {
                    // A return from a shuffle is not a new turn, so the tutorial is not told of a
                    // turn change.
                    if(oldState != GameState.STATE_SHUFFLE) {
						TutorialManager.reportTurnChange(turnsUsed);
					}
                    // With the game won: endless levels end at once, otherwise the first pass
                    // starts the finale banners and later passes go to STATE_GRANDE_FINALE_CHORUS.
                    // With no turns left the game ends as a win or an out-of-moves loss.
                    if (GameScoreManager.gameWon)
					{
						if (currentLevel.endlessTurns){
							changeState(GameState.STATE_GAME_OVER);
						} else if (!_IsGrandeBannerShown) {
							startGrandFinale();
						} else {
							changeState(GameState.STATE_GRANDE_FINALE_CHORUS);
						}
					}
					else if (checkDeadlocks())
					{
						changeState(GameState.STATE_SHUFFLE);
					}
                
                }
                else
                {
                    if (GameScoreManager.gameWon)
                    {
						changeState(GameState.STATE_GAME_OVER);
                    }
                    else
                    {
                        changeState(GameState.STATE_OUT_OF_MOVES_LOSING);
                    }
                }
                
                if (_CurrentChain != null)
                {
                    // Keeps the longest committed chain in PlayerPrefs under the MaxChain_Analytic
                    // key.
                    int lastMaxChainAnalytics = PlayerPrefs.GetInt("MaxChain_Analytic");
                    int currChainAnalytics = _CurrentChain.getCount();
                    if (currChainAnalytics > lastMaxChainAnalytics)
                    {
                        lastMaxChainAnalytics = currChainAnalytics;
                        PlayerPrefs.SetInt("MaxChain_Analytic", lastMaxChainAnalytics);
                    }
                }
                _CurrentChain = null;
                updateChainPrediction();
                ConnectLine.Disable();
                MelodiesManager.instance.Clean();
                break;
            case GameState.STATE_SHUFFLE:
				_InShuffleFlow = true;
				PopupManager.instance.showBanner<BannerWithText>("Popups/BannerShuffle", TextManager.Instance.getText("TID_SHUFFLE_INFO", false, TextManager.LANGUAGE.pt), 0f, null);
				startShuffle();
                break;
            case GameState.STATE_HANDLE_CONNECTED:
                bool resultsInChorus = _CurrentChain.resultsInChorus();
                Tile lastTile = _CurrentChain.getLastTile();
				bool super = _CurrentChain.isSuper();
                if (resultsInChorus)
                {
                    // achievement "do chorus"
                    Achievements.instance.accumulateBy("DO_CHORUS");
					
					//chorus sfx
					if(!TutorialManager.delayChorusSFX()){
						AudioManager.sendSFXChorus(super);
					}
                }
                List<Tile> tiles = _CurrentChain.getTiles();
				// Super icons are rolled before the turn is used, from the chain length. The icons
				// start at the chain's last tile and get their targets later, in
				// STATE_HANDLE_SUPERIFY.
				superify();

                float num = 0;
				consumeTurn(false);
	            GameScoreManager.analyseChain(_CurrentChain);

				_LastChainEndPos = lastTile.position;
				for (int i = 0; i < tiles.Count; i++)
                {
                    Tile tile = tiles[i];
                    tile.Touched = false;
                    bool adjacentDamage = false;
                    num = 0;
                    // A plain chain collects every tile 0.1 s apart. In a chorus the new bomb tile
                    // is not collected here; handleChorusTiles later picks it up as a source.
                    // Every earlier chain tile's delay is passed to the last tile through
                    // addChorusDelay.
                    if (!resultsInChorus)
                    {
                        // damage base case
                        collectTile(tile, TileBase.CollectType.CHAIN, CHAIN_DELAY_PER_TILE * i);
                        adjacentDamage = true;
                    }
                    else if(!tile.isNewBomb())
                    {
						
                        float start_becomes_zero = i + CHORUS_INV_ACCELERATION;
						float zero_becomes_two = (float)System.Math.Log(start_becomes_zero, 2);
                        num = (zero_becomes_two + CHORUS_OFFSET) * CHORUS_LENGTH_MULTP;
						collectTile(tile, TileBase.CollectType.CHAIN, num);
                        if (i < tiles.Count - 1)
                        {
                            lastTile.addChorusDelay(num);
                        }
                        
                        adjacentDamage = true;
						if (i == 0){
							AudioManager.sendMelodyBang(tile.getActsAsColorBits(), 5);
						}
                    }
                    // Each collected single tile also damages its adjacent tiles with the same
                    // delay, which stays 0 for plain chains because num resets each tile.
                    if (adjacentDamage && !(tile is MultiTile))
                    {
                        List<Tile> adjacentDamaged = _Grid.getAdjacentDamaged(tile.getX(), tile.getY(), true);
                        if (adjacentDamaged != null)
                        {
                            for (int j = 0; j < adjacentDamaged.Count; j++)
                            {
                                Tile victim = adjacentDamaged[j];
                                collectTile(victim, TileBase.CollectType.ADJACENT, num);
                            }
                        }
                    }
                }
                if(_CurrentChain.containsHappee()){
					AudioManager.sendSFXHappee();
				}
				
				AudioManager.sendMelodyBang(_CurrentChain.getChainColor(), _CurrentChain.getEffectiveCount());

                break;
            // _ChorusSources is rebuilt from every tile marked as a new bomb, including those from
            // the grande finale.
            case GameState.STATE_HANDLE_CHORUS:
                _ChorusSources = new List<Tile>();
				handleChorusTiles();
                break;
            case GameState.STATE_ANIMATE_CHORUS:
				// Finale choruses run with no chain, so they are never super.
				bool superchorus = _CurrentChain == null ? false : _CurrentChain.isSuper();
				//some circumstances don't generate a chain
                explodeAndGetVictims(_ChorusSources, superchorus);
                highlightNewBomb(false, null, superchorus);
                break;
            case GameState.STATE_HANDLE_TOTEM:
				if(!GameScoreManager.gameWon)
                	handleTotems();
                break;
            case GameState.STATE_HANDLE_SUPERIFY:
                setSuperifyTargets();
                break;
            case GameState.STATE_HANDLE_BUBBLES:
				doBubbles();
                break;
            case GameState.STATE_REMOVE_DELIVERABLES:
                // With deliverables on the bottom row, update() alternates REMOVE_DELIVERABLES and
                // REFILL_AFTER_DELIVERABLES until none land. After a consumable the flow returns
                // directly to STATE_CONNECT and clears _InConsumableFlow. Otherwise it continues
                // at _AfterDeliverablesState.
                if (!removeDeliverables())
		        {	
					if(_InConsumableFlow){
						changeState(GameState.STATE_CONNECT);
						_InConsumableFlow = false;
						break;
					} else {
                    	changeState(_AfterDeliverablesState);
					}
		        }
                break;
			case GameState.STATE_BOSS_ABILITIES_CHECK:
				// This check only warns the tutorial. The abilities themselves run in
				// STATE_BOSS_ABILITIES_DO.
				if(bossTile != null && bossTile.getHealthPrc() > 0 && bossTile.willAttackNextTurn()){
					TutorialManager.reportBossAbilityStarting();
				}
				break;
            case GameState.STATE_BOSS_ABILITIES_DO:
				if(bossTile != null && bossTile.getHealthPrc() > 0) {
                	bossTile.useAbilities();
				}
                break;
			case GameState.STATE_GRANDE_FINALE_BANNER:
				AudioManager.VolumeMusicTuner(0.3f);
				calculateDynamicMusicChange();
				AudioManager.sendLevelProgress(SFX_IDLE_SOUND_LAUNCH_TIME);
                AudioManager.MelodyReset();
				break;
            case GameState.STATE_OUT_OF_MOVES_LOSING:
				AudioManager.sendStartLoseGameMusic();
				PopupManager.instance.showBanner<BannerWithGraphicText>("Popups/BannerWithGraphicText", "YouLoose", 0f, new PopupManager.BannerClosedDelegate(lossBannerShown));
                AudioManager.MelodyReset();
                break;
            case GameState.STATE_GAME_OVER:
				_InGameView.resetGraphics();
				setEnded();
                break;
			case GameState.STATE_USING_CONSUMABLE:
				// A consumable that needs confirmation shows the booster panel. With a pointer it
				// aims by default at the middle entry of its valid sources, listed column by
				// column; without one it highlights its area. Other consumables apply at once.
				if(_ActiveConsu.needsConfirm){
					_BoosterPanel.setItem(_ActiveConsu, _InGameView.bottomRightAnchor, _InGameView.bottomLeftAnchor);
					List<GridPos> sources = new List<GridPos>();
					if(_ActiveConsu.needsPointer()){
						GridPos gp = new GridPos();
						for(int j = 0; j < _Grid.getGridW(); j++){
							for(int k = 0; k < _Grid.getGridH(); k++){
								gp.x = j;
								gp.y = k;
								if(_ActiveConsu.canBeSource(gp)){
									sources.Add(gp);
								}
							}
						}
						_SelectedConsuTarget = sources[sources.Count / 2];
						_ActiveConsu.setTarget(_SelectedConsuTarget);
						setConsumablePointer(_SelectedConsuTarget);
					} else {
						_ActiveConsu.highlight();
					}
				} else {
					tryApplyBooster();
				}
				break;
        }

		// Any tile collected since the last check updates the music parameters.
		if (Tile.checkAndResetTilesCollected())
		{
			calculateDynamicMusicChange();
		}
	}
	
	/// <summary>
	/// Each fully charged totem explodes up to six random tiles: the counter starts at 5 and
	/// picking continues while it is 0 or more. Tiles with exactly the totem's colour bits or with
	/// masked specials are excluded.
	/// </summary>
	void handleTotems(){
		foreach(TotemTile t in _Grid.totems){
			if(t.IsFullyCharged()){
				List<Tile> victims = new List<Tile> ();
				int totemBit = t.getColorBits();
				int numKilledMonsters = 5;
				
				List<Tile> candidates = _Grid.getAllNonEmptyTilesExcludeExact(totemBit, TileBase.SPECIAL_MASK_CANT_TOTEM_CHANGE);
				
				while(candidates.Count > 0 && numKilledMonsters >= 0){
					int ran = Random.Range(0, candidates.Count);
					numKilledMonsters--;
					victims.Add(candidates[ran]);
					candidates.RemoveAt(ran);
				}				
				t.ExplodeAndReset(victims);
			}
		}
	}

	
	/// <summary>
	/// Marks the finale banner as shown before the banner opens, so the next STATE_CONNECT goes to
	/// the finale chorus. When the tutorial forbids the finale, the game ends at once.
	/// </summary>
	public void startGrandFinale(){
		FireworksController.Instance.Active = true;
		_InGameView.doGrandeFinaleFade();
		TutorialManager.initTutorial(GeneralManager.instance.levelIDToStart, TutorialManager.LOCATION_GRANDE_FINALE);
		TutorialManager.reportGrandFinale();
		
		_AllowGrandeFinaleMusic = true;
		
		if(TutorialManager.allowGrandFinale()){
			_IsGrandeBannerShown = true;
			AudioManager.playOneShotTotal(AudioManager.ID_SFX_GRAND_FINALE);
			PopupManager.instance.showBanner<BannerWithGraphicText>("Popups/BannerWithGraphicText", "YouWin", 0f, new PopupManager.BannerClosedDelegate(GrandFinale));
			
			foreach(Tile t in _Grid.getAllNormalTiles(true)){
				if(t != null){
					t.currentAnim.changeState("GrandFinale");
				}
			}
			
		} else {
			_IsGrandeBannerShown = false;
			changeState(GameState.STATE_GAME_OVER);
		}
	}
	
	/// <summary>
	/// Turns a random chainable tile into a new bomb, and the score popup appears at its position.
	/// When more than one turn is left, a turn is used for a second bomb. The caller in update()
	/// uses another turn, so each finale cycle costs two turns, or one on the last turn.
	/// </summary>
	void markGrandeFinaleChorusTiles(){
		List<Tile> tiles = new List<Tile>();
		foreach(Tile t in _Grid.getAllNonEmptyTiles()){
			if(t != null && !t.specialMatches(TileBase.SPECIAL_MASK_CANT_CHAIN)){
				tiles.Add(t);
			}
		}
		int ran = Random.Range(0, tiles.Count);
		Tile t1 = tiles[ran];
		t1.markAsNewBomb();
		tiles.RemoveAt(ran);
		_LastChainEndPos = t1.getWorldPos();
		
		if(turnsLeft > 1){
			consumeTurn(true);
			ran = Random.Range(0, tiles.Count);
			Tile t2 = tiles[ran];
			t2.markAsNewBomb();
		}
		
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_GRANDE_FINALE_VICTORY_SCREAMS);
	}
	
	
	/// <summary>
	/// Consumable buttons are notified of the turn only for slots the level actually fills.
	/// </summary>
	public override void consumeTurn(bool inFinaleMode){
		base.consumeTurn(inFinaleMode);
		if(_InGameView != null && currentLevel != null){
			for(int i = 0; i < _InGameView.consuButtons.Length; i++){
				if(i < currentLevel.getConsus().Length){
					_InGameView.consuButtons[i].turnUsed();
				}
			}
		}
	}

	/// <summary>
	/// Starting from a random tile, finds the first tile with at least two shufflable neighbours
	/// and records its cell and two random neighbour cells. Throws when no tile qualifies. Tiles
	/// are then swapped pairwise with the first remaining tile. When an odd count leaves three,
	/// they rotate, so every tile moves.
	/// </summary>
	void startShuffle() {
		Debug.Log("SHUFFLE");
		_ShufflingTiles = new List<Tile>();
        List<Tile> all = _Grid.getAllNonEmptyTiles();
        for (int i = 0; i < all.Count; i++)
        {
            Tile t = all[i];
            if (t != null && !t.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE))
            {
                _ShufflingTiles.Add(all[i]);
            }
		}

        List<Tile> validNeighs = null;
        List<GridPos> selectedColorTiles = new List<GridPos>();
		int ran = Random.Range(0, _ShufflingTiles.Count);
        for (int i = 0; i < _ShufflingTiles.Count; i++)
        {
            int index = (i + ran) % _ShufflingTiles.Count;
            Tile currTile = _ShufflingTiles[index];
            validNeighs = _Grid.getTightShufflableNeighbors(currTile);
            if (validNeighs.Count >= 2)
            {
                selectedColorTiles.Add(currTile.getCoordinates());
                break;
            }
		}
		if(validNeighs.Count < 2) throw new InvalidOperationException("unplayable level");
		ran = Random.Range(0, validNeighs.Count);
		Tile colorSource = validNeighs[ran];
		validNeighs.RemoveAt(ran);
		selectedColorTiles.Add(colorSource.getCoordinates());
		ran = Random.Range(0, validNeighs.Count);
		colorSource = validNeighs[ran];
		selectedColorTiles.Add(colorSource.getCoordinates());

		while(_ShufflingTiles.Count > 1){ //do the actual shuffling based on the first tile
			ran = Random.Range(1, _ShufflingTiles.Count);
			Tile o = _ShufflingTiles[0];
			Tile b = _ShufflingTiles[ran];
			int ox = o.getX(), oy = o.getY(), bx = b.getX(), by = b.getY();
			_ShufflingTiles.RemoveAt(ran);
			_ShufflingTiles.RemoveAt(0);
			if(_ShufflingTiles.Count == 1){
				Tile t = _ShufflingTiles[0];
				_ShufflingTiles.RemoveAt(0);
				int tx= t.getX(), ty = t.getY();
				_Grid.placeTile(bx, by, o);
				_Grid.placeTile(tx, ty, b);
				_Grid.placeTile(ox, oy, t);
                t.setAnimState(Tile.AnimState.ANIM_SHUFFLE, SHUFFLE_DELAY);
			} else{
				_Grid.placeTile(ox, oy, b);
				_Grid.placeTile(bx, by, o);
			}
            o.setAnimState(Tile.AnimState.ANIM_SHUFFLE, SHUFFLE_DELAY);
            b.setAnimState(Tile.AnimState.ANIM_SHUFFLE, SHUFFLE_DELAY);
        }
		// If the shuffle still has no 3-chain, the three recorded cells are recoloured to one
		// colour: the last of them with a real colour other than COLOR_ALL, or purple when none
		// has one.
		if(checkDeadlocks()){
			int changeColorTo = TileBase.COLOR_BITS_PURPLE;
			for(int k = 0; k < selectedColorTiles.Count; k++){
				GridPos gp = selectedColorTiles[k];
				Tile t = (Tile)_Grid.getTile(gp.x, gp.y);
				if(t.getColorBits() > 0 && t.getColorBits() != TileBase.COLOR_ALL){
					changeColorTo = t.getColorBits();
				}
			}
			for(int k = 0; k < selectedColorTiles.Count; k++){
				GridPos gp = selectedColorTiles[k];
				Tile t = (Tile)_Grid.getTile(gp.x, gp.y);
				t.changeColor(changeColorTo, 0, int.MaxValue);
				t.setAnimState(Tile.AnimState.ANIM_SHUFFLE, SHUFFLE_DELAY);
			}
		}
		showWandAnimation();
	}

	/// <summary>
	/// The SuperSpawn entry is chosen by chain length, capped at the last entry. One roll from 0 to
	/// 99 is compared with Prob2 first, then Prob1. Example: with Prob2 10 and Prob1 40, a roll of
	/// 5 makes two supers, 25 makes one and 70 makes none. No supers are made after a win.
	/// </summary>
	void superify() {
		if(_CurrentChain != null && !GameScoreManager.gameWon){
			int chainCount = Math.Min(_CurrentChain.getCount(), Config.Instance.SuperSpawnManager.All.Count - 1);
			SuperSpawnEntry entry = Config.Instance.SuperSpawnManager.All[chainCount];
			int ran = Random.Range(0, 100);
			if (ran < entry.Prob2){
				makeRandomSupers(2);
			} else if (ran < entry.Prob1){
				makeRandomSupers(1);
			}
		}
	}
	
	List<SuperifyIcon> _SuperifyIcons = null;
	
	/// <summary>
	/// Leftover icons from earlier turns are destroyed first. Without a chain the new icons start
	/// off screen.
	/// </summary>
	public void makeRandomSupers(int howMany){
		SuperifyIcon.resetPool();
		if (_SuperifyIcons == null) {
			_SuperifyIcons = new List<SuperifyIcon> ();
		}
		while (_SuperifyIcons.Count > 0) {
			GameObject.Destroy(_SuperifyIcons[0].gameObject);
			_SuperifyIcons.RemoveAt (0);
		}
		while ( --howMany >= 0 ) {
			SuperifyIcon s = SuperifyIcon.getAndAdd ();
			_SuperifyIcons.Add (s);
			s.transform.parent = _Grid._GridParent;
			if(_CurrentChain != null){
				s.setStartPos(_CurrentChain.getLastTile());
			}
			else
			{
				s.setStartPos(new Vector2(0, -1000)); // send offscreen 
			}
		}
	}

	/// <summary>
	/// Picks random eligible tiles, trying each at most once and skipping tiles that are already
	/// super. Icons left with no target go back to the pool. Returns whether any target was set.
	/// </summary>
	public bool setSuperifyTargets() {
		bool ret = false;
		if (_SuperifyIcons != null) {
			List<Tile> all = _Grid.getAllNonEmptyTilesExclude (TileBase.SPECIAL_MASK_CANT_BE_SUPER);
            Tile t = null;
			while (_SuperifyIcons.Count > 0 && all.Count > 0) {
				int index = UnityEngine.Random.Range(0, all.Count);
				t = all [index];
				if (!t.super) {
					ret = true;
					_SuperifyIcons [0].setTarget (t);
					_SuperifyIcons.RemoveAt (0);
				}
				all.RemoveAt(index);
			}
			while (_SuperifyIcons.Count > 0) {
				SuperifyIcon.remove(_SuperifyIcons [0]);
				_SuperifyIcons.RemoveAt (0);
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Each bubble grumpee fires one bubble at a distinct random target until sources or targets
	/// run out. A tile that qualifies as a target is never taken as a source. Nothing happens after
	/// a win.
	/// </summary>
	public bool doBubbles() {
		if (GameScoreManager.gameWon) return false;
        bool ret = false;
		GrumpeeBubble.resetPool();
        List<Tile> targets = new List<Tile>();
        List<Tile> sources = new List<Tile>();
        foreach (Tile t in _Grid.getAllNonEmptyTiles()) {
            if (t != null) {
                int sBits = t.getSpecialBits();
                if ((sBits & TileBase.SPECIAL_MASK_CANT_BUBBLE_TARGET) == 0) {
                    targets.Add(t);
                }
                else if ((sBits & TileBase.SPECIAL_BITS_BUBBLE_GRUMPEE) > 0) {
                    sources.Add(t);
                }
            }
        }
        while (targets.Count > 0 && sources.Count > 0) {
			ret = true;
			Tile source = sources[0];
			sources.RemoveAt(0);
			int idx = UnityEngine.Random.Range(0, targets.Count);
            Tile target = targets[idx];
            GrumpeeBubble b = GrumpeeBubble.getAndAdd();
            b.transform.parent = _Grid._GridParent;
            b.setStartPos(source);
            b.setTarget(target);
            targets.RemoveAt(idx);
            source.currentAnim.changeState("Attack");
            AudioManager.playOneShotTotal(AudioManager.ID_SFX_BLOW_BUBBLE);
        }
		return ret;
	}

    void showWandAnimation()
    {
        Animator animatorPrefab = (Animator)Resources.Load("WandAnimation", typeof(Animator));
        Animator wandAnimator = (Animator)(Animator.Instantiate(animatorPrefab));
        wandAnimator.transform.parent = GameScope.Instance.UIRoot.transform;
        wandAnimator.transform.localScale = Vector2.one;
        wandAnimator.Play("Magic_wand");
    }

	private static int colorSort(Tile a, Tile b) {
		if (a.getColorBits() < b.getColorBits()) {
			return -1;
		}
		return 1;
	}

	/// <summary>
	/// tookAdjDamage is reset on every tile while new bombs are gathered as chorus sources.
	/// </summary>
	public void handleChorusTiles() {
		foreach (Tile t in _Grid.getAllNonEmptyTiles()) {
			
 			if (t != null) {
				t.tookAdjDamage = false;
				
				if (t.isNewBomb()) {
					_ChorusSources.Add(t);
				}
			}
		}
	}

	/// <summary>
	/// Stamps the objectives UI as changed, then collects the tile with the current chain, which
	/// may be null.
	/// </summary>
	public void collectTile(Tile b, TileBase.CollectType collectType, float delay, bool super = false)
	{
		InGameView.objectivesDirtyTime = Time.realtimeSinceStartup;
		b.Collect(collectType, _CurrentChain, delay, super);
	}

	/// <summary>
	/// Per-frame tile step. Finished tiles leave the grid (multitiles through the grid, single
	/// tiles into the pool), dirty tiles redraw, and the others update. Only the first multitile
	/// entry met in the array is updated, once per frame. Update() is called before the OR, so no
	/// tile's update is skipped. Returns whether any tile is still animating.
	/// </summary>
	public bool preHandleTiles() {
		bool isAnimating = false;
		TileBase[] tileBases = _Grid.getTiles();
		bool foundMulti = false;
		for (int i = 0; i < tileBases.Length; ++i) {
			if (!(tileBases[i] is Tile)) continue;
			Tile t = (Tile)tileBases [i];
			if (t == null) continue;
			bool multi = t is MultiTile;
			
			if (t.readyForDestruction()) {
				if (multi) {
					_Grid.removeMultiTile((MultiTile)t);
				} else {
					tileBases[i] = null;
					TilePool.Instance.addTile(t, false);
				}
			} else {
				if (t._TileDirty) {
					 t.updateGraphics();
				}
				if (multi) {
				 	if (!foundMulti) {
						isAnimating = t.Update() || isAnimating;
						foundMulti = true;
					}
				} else {
					isAnimating = t.Update() || isAnimating;
				}
			}
		}
		return isAnimating;
	}

	/// <summary>
	/// Only the timer is kept: during a touch with a chain it restarts every 3 s, and when idle
	/// every 10 s until the game ends.
	/// </summary>
	public void handleIdleSounds()
	{
		_TimeNow = Time.realtimeSinceStartup;

		if (_IsTouchStarted)
		{
			if (_TimeNow > (_LastInterval + UPDATE_INTERVAL))
			{
				if (getCurrentChain() != null)
				{
					_LastInterval = _TimeNow;
				}
			}
		}
		else if (_TimeNow > (_LastInterval + SFX_IDLE_SOUND_LAUNCH_TIME) && !_IsGameEnded && _GameState != GameState.STATE_GAME_OVER)
		{
			_LastInterval 	= _TimeNow;
		}
	}

	
	public bool isSuperGrumpeeLevel() {
		return (currentLevel.objectiveBits & TileBase.SPECIAL_BITS_SUPER_GRUMPY) == TileBase.SPECIAL_BITS_SUPER_GRUMPY;
	}

	public bool isLordReveled() {
		return GeneralManager.isLordReveled();
	}

	
	public bool isBossLevel() {
		return (currentLevel.objectiveBits & TileBase.SPECIAL_BITS_BOSS) == TileBase.SPECIAL_BITS_BOSS;
	}
	
	public bool isBossOrGrumpeeLevel() {
		return (currentLevel.objectiveBits & TileBase.SPECIAL_MASK_MULTITILE) > 0;
	}
	
	/* Cheat for test */
	public void doWinCheat() {
		addTurns(-(turnsLeft - 1));
		GameScoreManager.cheatWin();
		changeState(GameState.STATE_CONNECT);
	}
	
	public void doLoseCheat(){
		addTurns(-(turnsLeft - 1));
		changeState(GameState.STATE_CONNECT);
	}
	
	
	
	/// <summary>
	/// Coroutine for the intro animation. It turns on one tile per frame: bosses (then 0.8 s), a 1
	/// s pause if turntable or aura backgrounds exist, specials grouped by special bits with 1 s
	/// between groups, totems, then normal tiles in the level's flow order. Setting _Initialized at
	/// the end releases lateInit.
	/// </summary>
	public IEnumerator LoadFlow() {
		string tileFlow = TileFlowType.GetValidTileFlow(currentLevel.tileFlow);
		// Integer division: width 7 and width 8 both give a centre of 3.5.
		double posXCenter = ((currentLevel.width - 1) / 2) + .5f;
		double posYCenter = ((currentLevel.height - 1) / 2) + .5f;

		List<Tile> bosses = new List<Tile>();
		List<Tile> totems = new List<Tile>();
		List<Tile> specials = new List<Tile>();
		List<Tile> tiles = new List<Tile>();
		List<Tile> bgTiles = new List<Tile>();
		foreach(TileBase t in _Grid.getTiles()){
			if(t is MultiTile){
				bosses.Add(t as Tile);
			} else if(t is TotemTile){
				totems.Add(t as Tile);
			} else if(t is Tile){
				Tile tile = t as Tile;
				int special = t.getSpecialBits();
				if(tile.getCurrentBG() != null){
					if(tile.getCurrentBG().type == TileBase.BG_BITS_TURNTABLE || tile.getCurrentBG().type == TileBase.BG_BITS_MUSICAL_AURA){
						bgTiles.Add(tile);
					}
				}
				
				int nonOverlaySpecial = special & ~TileBase.SPECIAL_MASK_OVERLAY_GRAPHICS;
				int overlaySpecial = special & TileBase.SPECIAL_MASK_OVERLAY_GRAPHICS;
				if ((nonOverlaySpecial & TileBase.SPECIAL_MASK_NO_GRAPHICS) == 0) {
					int color = tile.getColorBits();
					if ((nonOverlaySpecial & TileBase.SPECIAL_MASK_MAIN_GRAPHICS) != 0) {
						specials.Add(tile);
					} else {
						tiles.Add(tile);
					}
				}
			}
		}
		
		if(bosses.Count > 0){
			foreach(Tile t in bosses){
				t.AnimActive = true;
				yield return null;
			}
			yield return new WaitForSeconds(0.8f);
		}

		if(bgTiles.Count > 0){
			yield return new WaitForSeconds(1f);
		}

		if(specials.Count > 0){
			// Specials are ordered by descending special bits, so each kind plays as a group.
			// Within a kind the flow order applies with first = true, which lets combined flows
			// run specials one way and normal tiles the other.
			specials.Sort((Tile a, Tile b) => {
				int ret = b.SpecialBits - a.SpecialBits;
				if (ret != 0) {
					return ret;
				}
				return SortTiles(tileFlow, a, b, posXCenter, posYCenter, true);
			});
			int i = 0;
			while(i < specials.Count){ 
				Tile t = specials[i];
				if (i >= 1 && specials[i - 1].SpecialBits != t.SpecialBits) {
					yield return new WaitForSeconds(1f);
				}
				t.AnimActive = true;
				yield return null;
				++i;
			}
			yield return new WaitForSeconds(1f);
		}

		if(totems.Count > 0){
			foreach(Tile t in totems){
				t.AnimActive = true;
				yield return null;
			}
			yield return new WaitForSeconds(0.4f);
		}

		tiles.Sort((Tile a, Tile b) => {
				return SortTiles(tileFlow, a, b, posXCenter, posYCenter, false);
		});
        foreach (Tile t in tiles)
        {
            t.AnimActive = true;
            yield return null;
        }

        yield return new WaitForSeconds(0.6f);
        _LoadingFlow = false;
        _Initialized = true;
    }

	/// <summary>
	/// Center and border sort by Manhattan distance from the centre, truncated to int, so distances
	/// less than 1 apart compare equal. Example on a 7 x 7 grid: (3,3) is 1.0 from the centre and
	/// (0,0) is 7.0, so "center" plays (3,3) first. An unknown flow returns 0 for every pair.
	/// </summary>
	private int SortTiles(string tileFlow, Tile a, Tile b, double posXCenter, double posYCenter, bool first) {
		switch (tileFlow) {
			case "center":
			case "border":
				double distA = (double)Math.Abs(a.PosX - posXCenter) + (double)Math.Abs(a.PosY - posYCenter);
				double distB = (double)Math.Abs(b.PosX - posXCenter) + (double)Math.Abs(b.PosY - posYCenter);
				return tileFlow == "center" ? (int) (distA - distB) : (int) (distB - distA);
			case "bottom":
				return a.PosY - b.PosY;
			case "top":
				return b.PosY - a.PosY;
			case "left":
				return a.PosX - b.PosX;
			case "right":
				return b.PosX - a.PosX; 
			case "bottomTop":
				return first ? a.PosY - b.PosY : b.PosY - a.PosY;
			case "topBottom":			
				return first ? b.PosY - a.PosY : a.PosY - b.PosY;
			case "leftRight":
				return first ? a.PosX - b.PosX : b.PosX - a.PosX;
			case "rightLeft":
				return first ? b.PosX - a.PosX : a.PosX - b.PosX;
			default:
				return 0;
		}
	}

	public void update()
	{
		// When the orientation countdown reaches zero, the grid rescales, touch mapping is
		// recomputed and the pointer is placed again. The extra decrement to -1 keeps it from
		// firing again.
		if(_UpdatesToTouchVarUpdate > 0){
			_UpdatesToTouchVarUpdate--;
			if(_UpdatesToTouchVarUpdate == 0){
				rescaleGridOnOrientChange();
				initTouchVars();
				if(_ConsumablePointer != null && _ActiveConsu != null){
					setConsumablePointer(_SelectedConsuTarget);
				}
				_UpdatesToTouchVarUpdate--;
			}
		}
		
		handleIdleSounds();
		// Tiles animate before the tutorial pause check, so they keep moving while the tutorial
		// holds the state machine.
		bool isAnimating = preHandleTiles();
		
		if (Debug.isDebugBuild)
		{
			if (Input.GetKeyUp(KeyCode.A))
			{
				addTurns(1);
						
			}
			else if (Input.GetKeyUp(KeyCode.W))
			{
				doWinCheat();
				return;
			}
			else if (Input.GetKeyUp(KeyCode.L))
			{
				doLoseCheat();
				return;
			}
			else if (Input.GetKeyUp(KeyCode.C))
			{
				checkDeadlocks();
				return;
			}
			else if (Input.GetKeyUp(KeyCode.Alpha3))
			{
				_Grid.getRandom3Chain();
				return;
			}
		}

        if (TutorialManager.pauseGame(0) ){
			return;
		}
        
        // handle magnet before game state updates to avoid some update order errors
        if (_HighlightingBooster != null)
        {
            // Pre-game booster highlights play one at a time. When one finishes, the next is taken
            // from the queue, and the queue is dropped once it is empty.
            if (_HighlightingBooster.updatePregameHighlight())
            {
				if (_UsedPreGameConsus != null && _UsedPreGameConsus.Count > 0) {
					_HighlightingBooster = _UsedPreGameConsus[0];
					_UsedPreGameConsus.RemoveAt(0);
				} else {
                	_HighlightingBooster = null;
					_UsedPreGameConsus = null;
				}
            }
        }

        // Most states leave only once no tile is animating, so each pipeline step begins after the
        // previous step's animations end.
        switch (_GameState)
        {
            case GameState.STATE_SHUFFLE:
                if (!isAnimating)
                {
                    changeState(GameState.STATE_CONNECT);
					TileBase[] tileBases2 = _Grid.getTiles();
					GridCellBG[] cells = _Grid.getCells();
					for (int i = 0; i < tileBases2.Length; ++i) {
						TileBase t2 = tileBases2[i];
						if (t2 != null) {
							t2.setCurrentBG(cells[i]);
							if (t2 is Tile) {
								((Tile)t2).updateSpecialIcon();
							}
						}
					}
					
					_InShuffleFlow = false;
				}
                break;
            case GameState.STATE_CONNECT:
				if(_CurrentChain == null && !GameScoreManager.gameWon && turnsLeft > 0 && !TutorialManager.isMasking()){
					_HintTimer += Time.deltaTime;
					if (_HintTimer > HINT_DELAY)
					{
						showHint();
					}
				}
                break;
			case GameState.STATE_GRANDE_FINALE_CHORUS:
				// Each finale cycle waits for animations and for banners to close, then places
				// bombs, runs the chorus and uses a turn. The pipeline returns through
				// STATE_CONNECT, which repeats the cycle until no turns are left.
				if (!isAnimating && !PopupManager.instance.isBannerVisible())
				{
					if(_InGameView != null){
						_InGameView.updateObjectivesButtons(this, true);
					}
				
					markGrandeFinaleChorusTiles();
	                changeState(GameState.STATE_HANDLE_CHORUS);
					consumeTurn(true);
				}
				break;
            case GameState.STATE_HANDLE_CONNECTED:
                if (!isAnimating)
                {
                    changeState(GameState.STATE_HANDLE_CHORUS);
                }
                break;
            case GameState.STATE_REFILL_AFTER_CHAIN:
                if (!isAnimating)
                {
                    changeState(GameState.STATE_HANDLE_CHORUS);
                }
                break;
            case GameState.STATE_HANDLE_CHORUS:
                if (!isAnimating)
                {
                    changeState(GameState.STATE_ANIMATE_CHORUS);
                }
                break;
            case GameState.STATE_ANIMATE_CHORUS:
                if (!isAnimating)
                {
					//some circumstances don't generate a chain
					if(GameScoreManager.turnScore > 0){
						Color col = Color.black;
						if(_CurrentChain == null){
							GameModeAssets.get().NumColors.TryGetValue(2, out col);
						} else {
							GameModeAssets.get().NumColors.TryGetValue(_CurrentChain.getChainColor(), out col);
						}
						GameScoreManager.showScoreAnim(GameScoreManager.turnScore, _LastChainEndPos, col);
					}
					GameScoreManager.resetTurnScore();
                    changeState(GameState.STATE_REFILL_AFTER_CHORUS);
                }
                break;
            case GameState.STATE_REFILL_AFTER_CHORUS:
                if (!isAnimating)
                {
                    changeState(GameState.STATE_HANDLE_TOTEM);
                }
                break;
            case GameState.STATE_HANDLE_TOTEM:
                if (!isAnimating)
                {
					
					// A totem that is still animating holds the whole update, so superify starts
					// only after totem explosions.
					foreach(TotemTile t in _Grid.totems){
						if(t.IsAnimating()){
							return;
						}
					}
					
                    changeState(GameState.STATE_HANDLE_SUPERIFY);
                }
                break;
            case GameState.STATE_HANDLE_SUPERIFY:
                if (!isAnimating)
                {
                    _AfterDeliverablesState = GameState.STATE_INFECT;
                    changeState(GameState.STATE_REMOVE_DELIVERABLES);
                }
                break;
            case GameState.STATE_REMOVE_DELIVERABLES:
                if (!isAnimating)
                    changeState(GameState.STATE_REFILL_AFTER_DELIVERABLES);
                break;
            case GameState.STATE_REFILL_AFTER_DELIVERABLES:
                if (!isAnimating)
                    changeState(GameState.STATE_REMOVE_DELIVERABLES);
                break;
            case GameState.STATE_INFECT:
                if (!isAnimating)
                {
                    changeState(GameState.STATE_HANDLE_BUBBLES);
                }
                break;
            case GameState.STATE_HANDLE_BUBBLES:
                if (!isAnimating && !GrumpeeBubble.isAnimating())
                {
                    _AfterDeliverablesState = GameState.STATE_BOSS_ABILITIES_CHECK;
                    changeState(GameState.STATE_REFILL_AFTER_BUBBLES);
                }
                break;
            case GameState.STATE_REFILL_AFTER_BUBBLES:
                if (!isAnimating)
                {
                    changeState(GameState.STATE_REMOVE_DELIVERABLES);
                }
                break;
            case GameState.STATE_BOSS_ABILITIES_CHECK:
                if (!isAnimating)
                {
                    changeState(GameState.STATE_BOSS_ABILITIES_DO);
                }
                break;
            case GameState.STATE_BOSS_ABILITIES_DO:
                if (!isAnimating)
                {
                    _AfterDeliverablesState = GameState.STATE_NEW_ROUND;
                    changeState(GameState.STATE_REFILL_BEFORE_NEW_ROUND);
                }
                break;
            case GameState.STATE_REFILL_BEFORE_NEW_ROUND:
                if (!isAnimating)
                {
                    changeState(GameState.STATE_REMOVE_DELIVERABLES);
                }
                break;
            case GameState.STATE_NEW_ROUND:
                if (!isAnimating)
                {
                    handleTurnEnd();
                }
                break;
            case GameState.STATE_TAP_REMOVE:
                if (!isAnimating)
                {
                    changeState(GameState.STATE_REFILL_BEFORE_NEW_ROUND);
                }
                break;
			case GameState.STATE_USING_CONSUMABLE:
				// After apply or cancel, the refill waits for tile animations, the consumable
				// animation, superify icons and every monster flying to the boss.
				if(_ActiveConsu == null){ //applied
					if(!isAnimating && _ConsuAnimation == null && !SuperifyIcon.isAnimating() && _InGameView.allMonstersHitBoss()){
                        AudioManager.playCollectedColorSFXs();
                        changeState(GameState.STATE_REFILL_AFTER_CONSUMABLE);
                    }
				} else {
					_ActiveConsu.update();
				}
				break;
			case GameState.STATE_REFILL_AFTER_CONSUMABLE:
				if(!isAnimating && _InGameView.allMonstersHitBoss()){
					changeState(GameState.STATE_HANDLE_TOTEM);
				}
				break;
			case GameState.STATE_GRANDE_FINALE_BANNER:
				if (!isAnimating)
				{
					changeState(GameState.STATE_CONNECT);
				}
				break;
			case GameState.STATE_GAME_OVER:
				// Calls setEnded if STATE_GAME_OVER was entered without the game being marked
				// ended.
				if(!_IsGameEnded){ 
					setEnded();
				}
				break;
        }
    }
    
	/// <summary>
	/// Every highlight is cleared first, so a negative strength or an empty list only removes
	/// highlights.
	/// </summary>
	public void paintHighLight(List<Tile> tiles, int highlightStrength) {
		
		foreach(Tile t in _Grid.getAllNonEmptyTiles()){
			if(t != null){
            	t.HighlightGonnaExplode(false);
			}
        }
        if (highlightStrength >= 0 && tiles != null && tiles.Count > 0)
        {
			bool isBossConsuText = false;
            foreach (Tile t in tiles)
            {
                if (t is MultiTile) {
					if(!isBossConsuText){
                    	t.HighlightGonnaExplode(true);
					}
                } else {
                    t.HighlightGonnaExplode(true);
                }
            }
        }
    }
	
	/// <summary>
	/// Positions are turned into tiles through getNonEmptyTile, and empty cells are skipped.
	/// </summary>
	public void paintHighLightPos(List<GridPos> tilePoss, int highlightStrength)
	{

		foreach(Tile t in _Grid.getAllNonEmptyTiles()){
			if(t != null){
            	t.HighlightGonnaExplode(false);
			}
        }
        if (highlightStrength >= 0 && tilePoss != null && tilePoss.Count > 0)
        {
			bool isBossConsuText = false;
            foreach (GridPos tPos in tilePoss)
            {
                int posX = tPos.x;
                int posY = tPos.y;
                Tile t = _Grid.getNonEmptyTile(posX, posY);
                if (t == null)
                {
                    continue;
                }
                if (t is MultiTile) {
					if(!isBossConsuText){
                    	t.HighlightGonnaExplode(true);
					}
                } else {
                    t.HighlightGonnaExplode(true);
                }
            }
        }
    }

	/// <summary>
	/// Collects every exact deliverable on the bottom row. The return value decides whether
	/// REMOVE_DELIVERABLES loops through another refill.
	/// </summary>
	private bool removeDeliverables()
	{
		bool hasDeliverables = false;
		for (int i = 0; i < _Grid.getGridW(); ++i)
		{
			TileBase t = _Grid.getTile(i, 0);
			if(t != null && t is Tile){
				if(t.getSpecialBits() == TileBase.SPECIAL_BITS_DELIVER)
				{
					hasDeliverables = true;
					collectTile((Tile) t, TileBase.CollectType.DELIVERABLE_LANDED, 0);
				}
			}
		}
		return hasDeliverables;
	}

	/// <summary>
	/// A win resets the level's fail and help pack counters, saves progress, counts a boss defeat
	/// and opens the post-game popup. A loss records the failure, plays the lose jingle, opens the
	/// popup, takes a heart and reports analytics.
	/// </summary>
	public void setEnded()
	{
        HeartManager.instance.playingEnded();
        FireworksController.Instance.Active = false;
		
        if(GameScoreManager.gameWon)
		{
            GeneralManager.ResetLevelFailCount(currentLevel.levelId);
			GeneralManager.ResetLevelHelpPackCount(currentLevel.levelId);
            GeneralManager.SaveLevelProgression(currentLevel);
			if (isBossLevel())
				Achievements.instance.accumulateBy("DEFEAT_BOSS");
			winBannerShown();
		}
		else
		{
            GeneralManager.ReportLevelFailed(currentLevel.levelId);
            AudioManager.playOneShotTotal(AudioManager.ID_SFX_LOSE_JINGLE);
			PopupManager.instance.openPopup<PostGamePopup>("Popups/PostGamePopupWin");
			HeartManager.instance.removeHeart();
			Analytics.EndLevel("Lose", false);
		}
		
		TutorialManager.reportLevelEnd();
		_IsGameEnded = true;
	}

	/// <summary>
	/// Returns the 1-based index of the last world whose LevelIdStart is at or below the current
	/// level. Example: starts 1, 31, 61 and level 40 give map 2. When no world matches, the result
	/// is 1.
	/// </summary>
	public static int GetMapNumber() {
		int mapNumber = 0;
		for (int i = 0; i < Config.Instance.WorldsManager.All.Count; ++i) {
			if (Config.Instance.WorldsManager.All[i].LevelIdStart <= GameManager.instance.currentLevel.levelId) {
				mapNumber = i;
			}
		}
		return mapNumber + 1;
	}


	public void winBannerShown()
    {
        PopupManager.instance.openPopup<PostGamePopup>("Popups/PostGamePopupWin");
    }

    /// <summary>
    /// After the loss banner, the help pack is offered instead of extra moves only outside
    /// tutorials, to non-paying players past the level limit, when the help pack count equals the
    /// limit. The count is reset once the pack is shown.
    /// </summary>
    public void lossBannerShown()
    {
		if (!TutorialManager.moduleActive() 
				&& !Payments.isPayingCustomer()
				&& GeneralManager.lastCompletedLevelID >= MIN_LEVEL_LIMIT_FOR_HELP_PACK 
			    && GeneralManager.GetHelpPackCountForLevel(currentLevel.levelId) == FAIL_COUNT_FOR_HELP_PACK) {
            PopupManager.instance.openPopup<HelpPackPopup>("Popups/HelpPackPopup");
			GeneralManager.ResetLevelHelpPackCount(currentLevel.levelId);
        } else {
            PopupManager.instance.openPopup<OutOfMovesPopup>("Popups/OutOfMovesPopup");
        }
    }

    /// <summary>
    /// Records the purchase, which raises the next price, then adds the moves and re-enters
    /// STATE_CONNECT so play resumes with the new turns.
    /// </summary>
    public void resumeEnded(int movesToAdd)
    {
		_MoreMovesAddedTimes += 1;
        addTurns(movesToAdd);
		changeState(GameState.STATE_CONNECT);
    }
}
