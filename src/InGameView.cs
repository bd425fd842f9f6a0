/*
 * Drives the in-game HUD: it lays out objective buttons from the level's objectives (or from the
 * boss tile's colours on boss levels), tracks score and star rating on a throttled tick, and plays
 * pooled fly-to animations when a "TileCollect" event arrives. Start builds the
 * CollectTileAnimator pool, and init must run before Update does any work; init registers the
 * event listener only on its first call. Layout changes are requested through the
 * updateObjectiveGrid and updatePowerUpGrid flags and applied in LateUpdate over two frames.
 * Orientation methods reconfigure the four corner anchors and counter-rotate buttons, and clean
 * unregisters the listener and empties the pool.
 */
using UnityEngine;
using System;
using com.valnoza.config.generated;
using System.Collections.Generic;


public class InGameView : MonoBehaviour
{
	/// <summary>
	/// Indexed by world: getBGImage picks the entry for the world that contains the current level,
	/// and clamps worlds past the end of this table to the last entry.
	/// </summary>
	public static string[] LEVEL_BG_IMAGES = new string[] { "2area_01", "2area_02", "2area_03", "2area_04", "2area_05", "2area_06", "2area_07" };
	public static Color COLOR_WHITE = Color.white;

	/// <summary>
	/// Minimum seconds between objective counter refreshes, measured against objectivesDirtyTime in
	/// updateObjectivesButtons.
	/// </summary>
	private const float OBJECTIVE_INCREMENT_DELAY = 0.9f;
	private const int CONSU_BUTTON_SPACING = 245;
	private const int OBJ_BUTTON_SPACING = 230;
	/// <summary>
	/// Seconds between score and star ticks in Update while the game is not won; once it is won,
	/// the tick runs every frame.
	/// </summary>
	private const float UPDATE_INTERVAL = 0.3f;
	
	private const int SCORE_BLINK_MOVES = 5;
	
	private const float BLINK_DEPTH = 0.45f;
	private const float BLINK_SPEED = 1.0f;
	/// <summary>
	/// Start preloads a third of this, 30/3 = 10 animators.
	/// </summary>
	private const int COLLECT_POOL_MAX = 30;
	
	private int _CurrentScore = -1;
	private bool _Init = false;
	/// <summary>
	/// Frames left before retargetCollectionAnims runs; adjustOrientation sets it, and Update
	/// counts it down and fires once on reaching zero.
	/// </summary>
	private int _UpdatesToRetarget = 0;
	
	/// <summary>
	/// Target of doGrandeFinaleFade: its RGB drives one tween and its alpha another.
	/// </summary>
	public Color _BGFadeToColor = Color.white;
	
	private UIAnchor _BrAnchor;
	private UIAnchor _BlAnchor;
	private UIAnchor _TrAnchor;
	private UIAnchor _TlAnchor;
	
	public UIRoot _UIRoot;
	
	public ConsumableButtonGameNew[] _ConsuButtons;
	
	public BoosterBottomPanel _BoosterPanel;
	
	public GameObject _TopLeftGo;
	public GameObject _TopRightGo;
	public GameObject _BottomLeftGo;
	public GameObject _BottomRightGo;
	
	public UIGrid ObjectivesContainer;
	public UIGrid PowerUpsContainer;
	

	public SettingsButtonGame _SettingsButton;

	public TambourinePanel _TambourinePanel;

	public BossHealthController bossHealthController;
	public Transform dreamcrackerHealthHolder;
	
	private float _Interval = 0;

	private LevelInfo _LevelsEntry;
	private int _CurrentStarRating;
	
	/// <summary>
	/// Boss tile captured from the game the first time one is seen; while it is set, the star
	/// display stays hidden.
	/// </summary>
	private MultiTile _Boss = null;
	
	public bool updateObjectiveGrid = false;
	public bool updatePowerUpGrid = false;
	/// <summary>
	/// Set once the boss-colour objective buttons are laid out; after that updateObjectivesButtons
	/// does nothing until resetVars, and LateUpdate places the buttons by hand instead of through
	/// the grid.
	/// </summary>
	private bool _BossLevelAndTopBarUpdated = false;
	
	public UISprite _BGSprite;
	private Tweener _BGFadeTween;
	private Tweener _BGFadeTweenAlpha;
	
	public GameObject _CollectedParent;
	/// <summary>
	/// Animators for tiles flying to objective buttons or at the boss; new entries come from the
	/// factory given in Start.
	/// </summary>
	private Pool<CollectTileAnimator> collectTilePool;
	
	public ObjectivesButtonHUD[] _ObjectiveButtonsArray;
	
	public ConsumableButtonGameNew[] consuButtons
	{
		get
		{
			return _ConsuButtons;
		}
	}
	
	/// <summary>
	/// Time the objectives were marked dirty, or -1 once refreshed; updateObjectivesButtons
	/// refreshes when this is positive or at least OBJECTIVE_INCREMENT_DELAY seconds old.
	/// </summary>
	public static float objectivesDirtyTime { get; set; }

	public UIAnchor bottomLeftAnchor { get { return _BlAnchor; } }
	public UIAnchor bottomRightAnchor { get { return _BrAnchor; } }


	// Use this for initialization
	void Start()
	{
		// Both grids start hidden; LateUpdate activates each one a frame after it has been
		// repositioned.
		ObjectivesContainer.gameObject.SetActive(false);
		PowerUpsContainer.gameObject.SetActive(false);

		PowerUpsPool.Instance.SetParentForScores(_UIRoot.transform);

		// Factory for new pool entries: takes a collected-tile object from GamePlayPool, parents
		// it under the grid holder at the origin with unit scale, attaches a BGTile graphic and an
		// up-note effect to its animator, and returns the animator inactive.
		collectTilePool = new Pool<CollectTileAnimator>(delegate
		                                                {
			GameObject go = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.COLLECTED_TILE); 
			go.transform.parent = GameScope.Instance.GridElementsHolder.transform;
			go.transform.localScale = Vector3.one ;
			go.transform.localPosition = Vector3.zero;
			GridCellBGGraphic goGridCellBGGraphic = Utils.instantiatePrefabToParent("Prefabs/BGTile", go).GetComponent<GridCellBGGraphic>();

				GameObject UpNotes  = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.VFX_UP_NOTE);
				CollectTileAnimator goCollectTileAnimator = go.GetComponent<CollectTileAnimator>();
				goCollectTileAnimator.SetBGGraphic(goGridCellBGGraphic);
				goCollectTileAnimator.SetFlyingNote(UpNotes);

			if (goCollectTileAnimator != null)
			{
				goCollectTileAnimator.gameObject.SetActive(false);
			}
			else
			{
				Debug.LogError("Could not init CollectTileAnimator to Pool");
			}
			return goCollectTileAnimator;
		},
		                                               null);

		// Preloads 30/3 = 10 animators.
		collectTilePool.Preload(COLLECT_POOL_MAX/3);
	}

	void OnDestroy()
	{
		// Checked for null because the singleton may no longer exist when this object is
		// destroyed.
		if (PowerUpsPool.Instance != null)
		{
			PowerUpsPool.Instance.DetachParentForScores();
		}
	}
	
	/// <summary>
	/// Walks the worlds from last to first and stops at the first whose LevelIdStart is at or below
	/// the current level id, which is the world containing that level. Example: with starts 1, 31
	/// and 61 and level 40, idx stops at 1 and gives "2area_02"; a match at world index 9 is
	/// clamped to 6, the last image.
	/// </summary>
	private static string getBGImage()
	{
		int idx = Config.Instance.WorldsManager.All.Count;
		while (--idx >= 0)
		{
			if (Config.Instance.WorldsManager.All[idx].LevelIdStart <= GameManager.instance.currentLevel.levelId)
			{
				if (idx >= LEVEL_BG_IMAGES.Length)
				{
					idx = LEVEL_BG_IMAGES.Length -1;
				}
				break;
			}
		}

		Debug.Log(LEVEL_BG_IMAGES[idx]);

		return ImageAssetHandler.getImagePath(LEVEL_BG_IMAGES[idx]);
	}
	
	/// <summary>
	/// Starts two one-second linear tweens: one from 1 to the target colour's RGB, the other from 1
	/// to its alpha.
	/// </summary>
	public void doGrandeFinaleFade()
	{
		_BGFadeTween = new Tweener();
		_BGFadeTween.easeFromTo(Vector3.one,
		                        new Vector3(_BGFadeToColor.r, _BGFadeToColor.g, _BGFadeToColor.b),
		                        1f, Easing.Linear);
		
		_BGFadeTweenAlpha = new Tweener();
		_BGFadeTweenAlpha.easeFromTo(Vector3.one, new Vector3(_BGFadeToColor.a, _BGFadeToColor.a,  _BGFadeToColor.a),
		                             1f, Easing.Linear);
	}
	
	private void resetVars()
	{
		if (_TambourinePanel != null)
		{
			_TambourinePanel.reset();
		}

		if (bossHealthController != null)
		{
			bossHealthController.Reset();
		}
		
		_BossLevelAndTopBarUpdated = false;
		
		_Boss = null;
		_CurrentStarRating = -1;
		_CurrentScore = -1;
		_Interval = 0;
		// Backdates the dirty time by exactly the delay, so on the next updateObjectivesButtons
		// call diff is already at least 0.9 and the counters refresh.
		objectivesDirtyTime = Time.realtimeSinceStartup - OBJECTIVE_INCREMENT_DELAY * 1.0f;
	}
	
	public void resetGraphics()
	{
	}
	
	/// <summary>
	/// Prepares the HUD for the current level; reset also calls this. Anchors are looked up and the
	/// TileCollect listener is added only on the first call, so repeat calls do not register twice;
	/// later calls reset every pooled animator instead. It ends by requesting a relayout through
	/// adjustOrientation.
	/// </summary>
	public void init()
	{
		resetVars();

		_LevelsEntry = GeneralManager.GetLevelInfo(GameManager.instance.currentLevel.levelId);
		
		if (!_Init)
		{
			_BrAnchor = _BottomRightGo.GetComponent<UIAnchor>();
			_BlAnchor = _BottomLeftGo.GetComponent<UIAnchor>();
			_TrAnchor = _TopRightGo.GetComponent<UIAnchor>();
			_TlAnchor = _TopLeftGo.GetComponent<UIAnchor>();
		}
		
		// The top-left group is hidden on endless-turn levels.
		_TopLeftGo.SetActive(!GameManager.instance.currentLevel.endlessTurns);
		
		if (_TopLeftGo == null || _TopRightGo == null || _BottomLeftGo == null || _BottomRightGo == null)
		{
			Debug.LogError("Anchors is missing!!");
		}

		for (int idx=0;idx < _ObjectiveButtonsArray.Length; idx++)
		{
			_ObjectiveButtonsArray[idx].Init();
		}
		
		if ((GameManager.instance != null) && (GameManager.instance.game != null))
		{
			updateObjectivesButtons(GameManager.instance.game);
		}
		
		if (!_Init)
		{
			GeneralManager.instance.addEventListener("TileCollect", tileCollectedHandler);
		}
		else 
		{
			// On re-init, animators left from the previous level are reset in place rather than
			// created again.
			for (int i = 0; i < collectTilePool.Items.Count; i++)
			{
				collectTilePool.Items[i].resetMe();
			}
		}

		_Init = true;
		adjustOrientation();
	}

	/// <summary>
	/// Forces a rebuild even during a tutorial pause, then hides every objective button.
	/// </summary>
	public void hideObjectives()
	{
		updateObjectivesButtons(GameManager.instance.game, true);
		for (int idx = 0; idx < _ObjectiveButtonsArray.Length; idx++)
		{
			_ObjectiveButtonsArray[idx].SetVisibility(false, false);
		}
	}
	
	public void fadeInObjectives(Action callback = null)
	{
		updateObjectivesButtons(GameManager.instance.game, true);
		for (int idx = 0; idx < _ObjectiveButtonsArray.Length; idx++)
		{
			_ObjectiveButtonsArray[idx].FadeIn(true, true, callback);
		}
	}

	/// <summary>
	/// Handles back or escape in priority order. After a win, nothing happens unless the post-game
	/// popup is open. Otherwise it closes the pre-game, post-game or out-of-moves popup, checked in
	/// that order. With no popup open it leaves for the map; with some other popup open it closes
	/// all of them.
	/// </summary>
	public static void escapeClicked()
	{
		//:if we won, we give priority to the Grand Finale.
		//the player should not be able to close the PostGamePopup.
		if(GameScoreManager.gameWon && PopupManager.instance.getOpenPopupOfType<PostGamePopup>() == null)
		{
			return;
		}

		PreGamePopup prePop = PopupManager.instance.getOpenPopupOfType<PreGamePopup>();
		if (prePop != null)
		{
			prePop.closePressed();
			return;
		}
		PostGamePopup postPop = PopupManager.instance.getOpenPopupOfType<PostGamePopup>();
		if (postPop != null)
		{
			postPop.closePressed();
			return;
		}

		OutOfMovesPopup outPop = PopupManager.instance.getOpenPopupOfType<OutOfMovesPopup>();
		if (outPop != null)
		{
			outPop.closePressed();
			return;
		}

		if (!PopupManager.instance.isPopupOpen())
		{
			SettingsButtonGame.gameToMapPressed(null);
		}
		else
		{
			PopupManager.instance.closeAllPopups();
		}
	}
	
	/// <summary>
	/// Routes a collected tile or background to one of three animations. Bubble tiles drop in
	/// place; tiles whose acted-as colour overlaps the boss colours, or colourless HAPPEE specials,
	/// fly at the boss; everything else flies to the first objective button that wants it, but only
	/// if that objective is not yet accomplished.
	/// </summary>
	private void tileCollectedHandler(IBaseEvent baseEvent = null)
	{
		if ((baseEvent.tile != null)||(baseEvent.background != null))
		{	
			CollectTileAnimator animator = null;
			
			MultiTile mutlitile = GameManager.instance.game.bossTile;
			bool isATile = true;
			
			int specialBits;
			int actedAsColor;
			int colorBits;
			if (baseEvent.tile != null)
			{
				specialBits = baseEvent.tile.getSpecialBits();
				actedAsColor = baseEvent.tile.getActsAsColorBits();
				colorBits = baseEvent.tile.getColorBits();

				if (baseEvent.collectType == TileBase.CollectType.BUBBLE)
				{
					// When a free, idle animator is available, a bubble collection skips the boss
					// and objective routing entirely; otherwise it falls through to that routing.
					animator = collectTilePool.GetFreeItem();
					animator.gameObject.SetActive(true);
					
					if ((animator) && (!animator.animating))
					{
						animator.transform.localPosition = baseEvent.tile.position;

						animator.setTileType(baseEvent.tile, baseEvent.collectType);
						animator.dropInBubble();
						
						return;
					}
				}
			}
			else if (baseEvent.background != null)
			{
				// A background uses its type for all three bit sets, so the matching below treats
				// it as special, colour and acted-as colour alike.
				specialBits = baseEvent.background.type;
				actedAsColor = baseEvent.background.type;
				colorBits = baseEvent.background.type;

				isATile = false;
			}
			else
			{
				Debug.LogError("No tile or tile BG in Tile collection event");
				throw new ArgumentException("No tile or tile BG in Tile collection event");
			}
			
			
			// Example: boss colour bits 0b0110 and a tile acting as 0b0010 give a non-zero AND, so
			// the tile attacks the boss; background collections never take this branch.
			if ((isATile) && (mutlitile != null) && ((((mutlitile.getColorBits()&actedAsColor)!= 0)) || ((specialBits == TileBase.SPECIAL_BITS_HAPPEE) && (actedAsColor == 0))))
			{
				bool alreadyhit = false;
				animator = collectTilePool.GetFreeItem();
				animator.gameObject.SetActive(true);
				
				if ((animator) && (!animator.animating))
				{
					animator.setTileType(baseEvent.tile, baseEvent.collectType);
					alreadyhit = true;
				}
				
				// A busy animator was handed out: it first delivers any boss hit it still owes,
				// then is reset and reused for this tile.
				if (!alreadyhit)
				{
					if ((animator.BossMode) && (!animator.AlreadyHitBoss))
					{
						animator.damageBoss();
					}
					animator.resetMe();
					animator.setTileType(baseEvent.tile, baseEvent.collectType);
				}

				Vector3 position = GameScope.Instance.BossAttackAnchor.transform.localPosition;
				animator.transform.localPosition = baseEvent.tile.localPosition;

				animator.attackBoss(baseEvent.tile.localPosition, position, mutlitile);
				return;
			}
			
			// Special bits are matched first by any overlap. Only if none match is an exact colour
			// match or a non-zero acted-as colour match tried; that second loop also keeps the
			// first hit, because it stops once destinationButton is set.
			ObjectivesButtonHUD destinationButton = null;
			for (int idx=0;idx < _ObjectiveButtonsArray.Length; idx++)
			{
				if ((_ObjectiveButtonsArray[idx].CurrentBits & specialBits) != 0)
				{
					destinationButton = _ObjectiveButtonsArray[idx];
					break;
				}
			}
			
			for (int idx=0;(idx < _ObjectiveButtonsArray.Length) && (destinationButton == null); idx++)
			{
				if ((_ObjectiveButtonsArray[idx].CurrentBits == colorBits) || 
				    ((_ObjectiveButtonsArray[idx].CurrentBits == actedAsColor) && (actedAsColor != 0)))
				{
					destinationButton = _ObjectiveButtonsArray[idx];
				}
			}
			
			if ((destinationButton != null) && (!destinationButton.IsAccomplished()))
			{
				animator = collectTilePool.GetFreeItem();
				animator.gameObject.SetActive(true);
				
				if ((animator) && (!animator.animating))
				{
					if (isATile)
					{
						animator.setTileType(baseEvent.tile, baseEvent.collectType);
					}
					else
					{
						animator.setBGType(baseEvent.background, baseEvent.collectType);
					}
				}
				
				// On boss levels only the animator's type is set; the flight to the button runs
				// only when there is no boss.
				if (mutlitile == null)
				{
					Vector3 currentPosition = Vector3.zero;
					Vector3 destinationPosition = Vector3.zero;
					
					if (baseEvent.tile != null)
					{
						currentPosition = baseEvent.tile.getLocalPos();
					}
					else
					{
						currentPosition = baseEvent.background.getLocalPos();
					}
					
					// Adds the container's local offset to the button's own, placing the target in
					// the container's parent space.
					destinationPosition = destinationButton.transform.parent.localPosition + destinationButton.transform.localPosition;
					
					animator.transform.localPosition = currentPosition;
					animator.animateFromTo(currentPosition, destinationPosition);
				}
			}
		}
	}
	
	/// <summary>
	/// Applies grid layout across two frames. In the frame where updateObjectiveGrid is set, the
	/// grid is repositioned and showObjectivesGrid is raised; the next frame activates the
	/// container. The power-up grid follows the same two steps.
	/// </summary>
	void LateUpdate()
	{
		if(showObjectivesGrid)
		{
			ObjectivesContainer.gameObject.SetActive(true);
			showObjectivesGrid = false;
		}
		else if (updateObjectiveGrid)
		{
			// On boss levels the grid is bypassed: buttons not parked under PoolHolder are placed
			// 500 units apart from x=250, so the first lands at 250, the second at -250 and the
			// third at -750.
			if (_BossLevelAndTopBarUpdated)
			{
				int offsets=0;
				foreach(var obj in _ObjectiveButtonsArray)
				{
					if (obj != null && !obj.transform.parent.Equals(GameScope.Instance.PoolHolder.transform))
					{
						obj.transform.localPosition = Vector3.right * 250f + Vector3.right * (float)offsets * -500f;
						offsets ++;
					}
				}
			} 
			else
			{
				ObjectivesContainer.repositionNow = true;
			}
			
			ObjectivesContainer.transform.GetComponent<UIAnchor>().enabled = true;
			showObjectivesGrid = true;
			updateObjectiveGrid = false;
		}
		
		if(showPowerUpGrid)
		{
			PowerUpsContainer.gameObject.SetActive(true);
			showPowerUpGrid = false;
		}
		else if (updatePowerUpGrid)
		{
			PowerUpsContainer.repositionNow = true;
			showPowerUpGrid = true;
			updatePowerUpGrid = false;
		}
	}
	
	void Update()
	{
		if (_UpdatesToRetarget > 0)
		{
			_UpdatesToRetarget--;
			if (_UpdatesToRetarget == 0)
			{
				retargetCollectionAnims();
			}
		}
		if (_Init)
		{
			GameConnect game = (GameManager.instance == null)?null:GameManager.instance.game;
			
			if (game != null)
			{
				// The stars are hidden the first time a boss appears.
				if ((game.bossTile != null) && (_Boss == null))
				{
					_Boss = game.bossTile;
					
					toogleShowingStars(false);
				}
				
				// After a win the tick runs every frame rather than every 0.3 seconds.
				if (GameScoreManager.gameWon)
				{
					updateTick(game);
				}
				else
				{
					if (_Interval <= 0.0f)
					{
						_Interval = UPDATE_INTERVAL;
						updateTick(game);
					}
				}
			}
		}
		
		// Counts down every frame, even before init; the throttle fires once the value drops to
		// zero or below.
		_Interval -= Time.deltaTime;
	}
	
	private void toogleShowingStars(bool show)
	{
		_TambourinePanel.toogleShowingStars(show);
	}
	
	private void updateTick(GameConnect game)
	{
		
		updateObjectivesButtons(game);
		if ((_Boss == null) && (game.bossTile != null))
		{
			_Boss = game.bossTile;
		}
		
		// Recomputes only when the score changed or the rating is still unset (-1 after
		// resetVars). The star sound is sent only for a non-zero score whose rating differs from
		// the last one, so the first computation at score 0 is silent.
		if (((_LevelsEntry != null) && (_CurrentScore != GameScoreManager.totalScore)) || (_CurrentStarRating < 0 ))
		{
			
			_CurrentScore = (GameScoreManager.totalScore);
			
			if (_CurrentScore != 0)
			{
				if (_CurrentStarRating != GeneralManager.CheckStarsForScore(_LevelsEntry, GameScoreManager.totalScore))
				{
					AudioManager.sendSFXGainedStar(GeneralManager.CheckStarsForScore(_LevelsEntry, GameScoreManager.totalScore));
				}
			}

			_CurrentStarRating = GeneralManager.CheckStarsForScore(_LevelsEntry, GameScoreManager.totalScore);

			if (_Boss == null)
			{
				toogleShowingStars(true);
			}
			else
			{
				toogleShowingStars(false);
			}
		}
	}
	
	/// <summary>
	/// Fills _ObjectiveButtonsArray slots in order, counting used slots in offsets, then parks
	/// every unused slot under PoolHolder far off-screen and requests a grid relayout. It does
	/// nothing while a tutorial pauses the game unless forced, and nothing once a boss layout is
	/// done.
	/// </summary>
	public void updateObjectivesButtons(GameConnect game, bool force = false)
	{
		if (TutorialManager.pauseGame(0) && !force)
		{
			return;
		}
		
		if ((game != null) && (game.initialized) && (GameManager.instance.currentLevel.objectives.Count > 0) && (!_BossLevelAndTopBarUpdated))
		{
			int offsets = 0;
			
			// Boss levels show one button per boss colour. Example: colours decoding to bits 0b101
			// put colour bit 1 in slot 0 and colour bit 4 in slot 1. A mask at or above COLOR_ALL
			// fills no button, but the boss layout still counts as done.
			if ((game.bossTile != null) && (!string.Empty.Equals(game.bossTile.getColorsString())))
			{
				int colorBits = MultiTile.getMultiColorBitsFromEntryString(game.bossTile.getColorsString());
				
				if (colorBits < TileBase.COLOR_ALL)
				{
					for (int color = 0; (offsets < _ObjectiveButtonsArray.Length) && (color <= TileBase.COLOR_BITS_LAST) ; color++) 
					{
						int colorBit = 1 << color;
						
						ObjectivesButtonHUD button = _ObjectiveButtonsArray[offsets] ;
						button.transform.parent = ObjectivesContainer.transform;
						
						if ((button != null) && ((colorBit & colorBits) > 0))
						{
							button.SetSpriteWithTile(colorBit, true);
							button.SetVisibility(!TutorialManager.hideObjectives(), false);
							offsets ++;
						}
					}
				}
				_BossLevelAndTopBarUpdated = true;
				
			}
			else 
			{
				float diff = Time.realtimeSinceStartup - objectivesDirtyTime;
				// Refreshes when forced, when the delay has passed, or when a positive dirty time
				// is set; storing -1 then clears that mark.
				if (force || (diff >= OBJECTIVE_INCREMENT_DELAY) || (objectivesDirtyTime > 0))
				{
					objectivesDirtyTime = -1f;
					foreach (KeyValuePair<int, int> obj in GameManager.instance.currentLevel.objectives)
					{
						if ((obj.Key > -1) && (GameScoreManager.collectedByType != null))
						{
							int nb;
							// A type not yet collected leaves nb at 0, so the button shows the
							// full target count.
							GameScoreManager.collectedByType.TryGetValue(obj.Key, out nb);
							
							ObjectivesButtonHUD button = _ObjectiveButtonsArray[offsets];
							
							button.transform.parent = ObjectivesContainer.transform;
							
							// Only a button that accepts the sprite uses up a slot; multi-tile
							// objectives show no count.
							if (button.SetSpriteWithTile(obj.Key, true))
							{
								bool isNbVisible = true;
								
								if ((obj.Key & TileBase.SPECIAL_MASK_MULTITILE) != 0)
								{
									isNbVisible = false;
								}
								else
								{
									// Shows the remaining count: a target of 20 with 7 collected
									// shows 13.
									button.SetText(( obj.Value - nb).ToString());
								}
								button.FadeIn(isNbVisible, isNbVisible, null);
								offsets ++;
							}
						}
					}
				}
			}
			
			for (int idx = offsets; idx < _ObjectiveButtonsArray.Length; idx++)
			{
				ObjectivesButtonHUD btn = _ObjectiveButtonsArray[idx];
				if (btn != null)
				{
					btn.transform.parent = GameScope.Instance.PoolHolder.transform;
					// Parked buttons also sit 2000 units to the left, out of view.
					btn.transform.localPosition = Vector3.left*2000f;
				}
			}
			
			
			updateObjectiveGrid = true;
		}
	}
	
	/// <summary>
	/// True only when no popup or banner is showing, no scene is loading, the tutorial allows the
	/// Settings button, the booster panel is closed, the game is not won and the game is in
	/// STATE_CONNECT.
	/// </summary>
	public bool isSettingsPressPossible()
	{
		return ((!PopupManager.instance.isPopupOpen()) && 
			(!SceneLoader.IsLoading) && 
			(TutorialManager.handleButton("Settings")) &&
			(!GameManager.instance.game.boosterPanel.isOpen()) &&
			(!PopupManager.instance.isBannerVisible()) &&
			(!GameScoreManager.gameWon) &&
			(GameManager.instance.game.getState() == GameConnect.GameState.STATE_CONNECT));
	}
	
	public void reset()
	{
		init();
	}
	
	/// <summary>
	/// Toggles the settings button and the collider of each consumable button, leaving them visible
	/// either way.
	/// </summary>
	public void setEnabled(bool enable)
	{
		_SettingsButton.setEnabled(enable);
		
		foreach (ConsumableButtonGameNew btn in _ConsuButtons)
		{
			btn.GetComponentInChildren<Collider>().enabled = enable;
		}
	}

	/// <summary>
	/// Undoes init: removes the listener that init added on its first call, empties the pool and
	/// destroys the collected-tile parent.
	/// </summary>
	public void clean()
	{
		GeneralManager.instance.removeEventListener("TileCollect", tileCollectedHandler);
		collectTilePool.Clear();
		Destroy(_CollectedParent);
	}
	
	#region Orientation
	/// <summary>
	/// Requests a relayout: both grids are repositioned on the next LateUpdate, and the collection
	/// animations are retargeted after ScreenSizer.ADJUST_DELAY_GAME frames.
	/// </summary>
	public void adjustOrientation()
	{
		_UpdatesToRetarget = ScreenSizer.ADJUST_DELAY_GAME;
		updatePowerUpGrid = true;
		updateObjectiveGrid = true;
		
		bossHealthController.PositionBossHeart();
	}
	
	private void retargetCollectionAnims()
	{
		if (collectTilePool != null)
		{
			for (int i=0; i < collectTilePool.Items.Count; i++)
			{
				collectTilePool.Items[i].adjustScreenOrientation();
			}
		}
	}
	
	/// <summary>
	/// Does nothing before init, which fetches the anchors. Each anchor is enabled to run once. The
	/// right-side groups turn 90 degrees and their buttons 270, a full turn in all, so the buttons
	/// stay upright; all four groups keep unit scale.
	/// </summary>
	public void TurnToLandScape()
	{
		if (!_Init)
		{
			return;
		}
		
		Debug.Log("Landscape");
		
		_TlAnchor.enabled = _BrAnchor.enabled = _BlAnchor.enabled = _TrAnchor.enabled = 
		_BrAnchor.runOnlyOnce = _TrAnchor.runOnlyOnce = _BlAnchor.runOnlyOnce = _TlAnchor.runOnlyOnce = true;
		
		{
			_TlAnchor.side = UIAnchor.Side.TopLeft;
			_BlAnchor.side = UIAnchor.Side.BottomLeft;
		}
		
		{
			_TrAnchor.side = UIAnchor.Side.Left;
			_TrAnchor.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
			
			foreach (ObjectivesButtonHUD btn in _ObjectiveButtonsArray)
			{
				btn.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 270);
			}
		}
		
		// Bottom right
		{
			_BrAnchor.side = UIAnchor.Side.Right;
			_BrAnchor.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
			
			foreach (ConsumableButtonGameNew btn in _ConsuButtons)
			{
				btn.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 270);
			}
		}
		_TopLeftGo.transform.localScale = Vector3.one;
		_TopRightGo.transform.localScale = Vector3.one;
		_BottomLeftGo.transform.localScale = Vector3.one;
		_BottomRightGo.transform.localScale = Vector3.one;
	}
	
	
	/// <summary>
	/// Does nothing before init. It removes the landscape rotations, anchors top-right to the top
	/// and bottom-right to the bottom, and scales all four groups by ScreenSizer.smallWidthScale.
	/// </summary>
	public void TurnToPortrait()
	{
		if (!_Init)
		{
			return;
		}
		
		_TlAnchor.enabled = _BrAnchor.enabled = _BlAnchor.enabled = _TrAnchor.enabled = 
		_BrAnchor.runOnlyOnce = _TrAnchor.runOnlyOnce = _BlAnchor.runOnlyOnce = _TlAnchor.runOnlyOnce = true;
		
		{
			_TrAnchor.side = UIAnchor.Side.Top;
			_TrAnchor.gameObject.transform.localRotation = Quaternion.identity;

			foreach (ObjectivesButtonHUD btn in _ObjectiveButtonsArray)
			{
				btn.transform.localRotation = Quaternion.identity;
			}
		}
		
		// Bottom right
		{
			_BrAnchor.side = UIAnchor.Side.Bottom;
			_BrAnchor.gameObject.transform.localRotation = Quaternion.identity;
			
			foreach (ConsumableButtonGameNew btn in _ConsuButtons)
			{
				btn.transform.localRotation = Quaternion.identity;
			}
		}
		_TopLeftGo.transform.localScale = ScreenSizer.smallWidthScale * Vector3.one;
		_TopRightGo.transform.localScale = ScreenSizer.smallWidthScale * Vector3.one;
		_BottomLeftGo.transform.localScale = ScreenSizer.smallWidthScale * Vector3.one;
		_BottomRightGo.transform.localScale = ScreenSizer.smallWidthScale * Vector3.one;
	}
	#endregion
	
	/// <summary>
	/// False while any pooled animator is in boss mode and has not yet hit the boss; true when none
	/// is, or when there is no pool.
	/// </summary>
	public bool allMonstersHitBoss()
	{
		if (collectTilePool != null)
		{
			for (int i=0,iLen=collectTilePool.Items.Count; i < iLen; i++)
			{
				CollectTileAnimator animator = collectTilePool.Items[i];
				if ((animator != null) && (animator.BossMode) && (!animator.AlreadyHitBoss))
				{
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Second-stage flags for LateUpdate, raised after a reposition so the container is shown a
	/// frame later.
	/// </summary>
	bool showObjectivesGrid = false;
	bool showPowerUpGrid = false;
}
