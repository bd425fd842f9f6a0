/*
 * Runs one board tile's life cycle: it wraps a TileGraphics view, turns a collect into objective
 * and score reports, and steps a per-frame state machine for drops, hint bounces, shuffles, ice
 * breaks and removal animations. A caller picks a state with setAnimState, optionally delayed.
 * Update counts the delay down, calls actionStarted once for one-time effects such as awarding
 * pending points and spawning VFX, then advances the state every frame and returns whether the
 * tile is still animating. A fall is planned by markDropStartPos plus setDropIstruction calls that
 * store waypoints, which updateDropping then follows. init must run before Update, addChorusDelay
 * or Collect, because only revive (called from init) creates the chorus delay list.
 */
using System.Collections.Generic;
using System;

public class Tile : TileBase
{
	public const float MINIMUM_SIMU_FPS = 20f;       //always simulating at least this fps (this is the milli second limit in Update)
	/// <summary>
	/// Equals 0.05 s. Update never simulates a longer step than this, so a 0.2 s frame moves a drop
	/// only as far as a 0.05 s frame would.
	/// </summary>
	public const float MINIMUM_SIMU_DT = 1.0f / MINIMUM_SIMU_FPS;

	/// <summary>
	/// Scales passed to setScaleCenterPivot. Ice always uses 0.9, ignoring swell and super. Other
	/// tiles use 0.7 times the chorus swell, and the super upscale of 1 leaves that product
	/// unchanged.
	/// </summary>
	public const float CENTERPIVOT_ICE_SCALE = 0.9f;
	public const float CENTERPIVOT_DEFAULT_SCALE = 0.7f;
	public const float CENTERPIVOT_CHAIN_SCALE = 0.7f;
	public const float CENTERPIVOT_SUPER_UPSCALE = 1f;

	/// <summary>
	/// These values select branches in setAnimState, actionStarted and Update. Under ANIM_NONE,
	/// Update reports the tile as not animating.
	/// </summary>
	public enum AnimState
	{
		ANIM_NONE = 0,
		ANIM_COLLECTED = 1,
		ANIM_CREATED = 2,
		ANIM_DROPPING = 3,
		ANIM_EXPLODE = 4,
		ANIM_ICE_BREAK = 5,
		ANIM_DIE = 6,
		ANIM_ICE_BREAK_DESTROYED = 8,
		ANIM_QUEEN_CHANGE_TYPE = 9,
		ANIM_SHUFFLE = 10,
		ANIM_HINT_BOUNCE = 11,
		ANIM_JUST_SCORE = 12,
		ANIM_REMOVE_FLEAS = 13,
		ANIM_BUBBLE_REMOVE = 14,
		ANIM_BUBBLE_TO_HAPPEE = 15,
	}

	/// <summary>
	/// Durations in seconds, counted down against UnityEngine.Time.deltaTime in Update.
	/// ANIM_TIME_COLLECT also serves as the Lerp factor for the chorus swell.
	/// </summary>
	public const float ANIM_TIME_COLLECT = 0.2f;
	public const float ANIM_TIME_CREATE = 0.3f;
	public const float ANIM_TIME_FLEA = 2f;
	public const float ANIM_TIME_SHUFFLE = 1.5f;
	public const float ANIM_TIME_EXPLODE = 1.05f; //MATCH PARTICLE DURATION

	public const float DROP_SCALE_DELTA = 0.035f;
	public const float DROP_ROT = -5f;

	/// <summary>
	/// A hint bounce starts rising at 3.5 cells per second and gains 14 per second downward. It
	/// therefore peaks after 0.25 s, about 0.44 cells up, and is back at its cell after roughly 0.5
	/// s.
	/// </summary>
	public const float DROP_HINT_SPEED = -3.5f;
	public const float DROP_HINT_ACCELERATION = 14f;

	/// <summary>
	/// Drop speed is in cells per second. The acceleration adds only 0.1 per second, so a
	/// one-second fall ends at about 10.1.
	/// </summary>
	public const float DROP_START_SPEED = 10f;
	public const float DROP_ACCELERATION = 0.1f;

	private const float BOUNCE_SPEED_Y = -5f;


	/// <summary>
	/// Saved by Collect so that actionStarted can forward the collect type in its event once any
	/// delay has passed.
	/// </summary>
	protected CollectType _CollectedByType;

	/// <summary>
	/// _ChorusDelays holds offsets in seconds from _ChorusDelayStart. Update removes each offset
	/// whose time has passed and derives _ChorusSwellScale from it.
	/// </summary>
	protected float _ChorusSwellScale;
	protected float _ChorusDelayStart;
	protected List<float> _ChorusDelays;
	protected static float CHORUS_SWELL_SCALE_DEFAULT = 1f;

	/// <summary>
	/// Cache from color bits to config id, shared by all tiles and built on the first lookup.
	/// </summary>
	private static Dictionary<int, string> _STileBitsToName;

	/// <summary>
	/// _Super drives the chorus worth and the chain scale, while _AppearSuper drives the normal
	/// scale and the appearance worth. makeSuper(float) sets only _Super; the other two overloads
	/// set both.
	/// </summary>
	protected bool _Super;
	protected bool _AppearSuper;

	/// <summary>
	/// Static, so it spans every tile: any confirmed dead collect raises it, and
	/// checkAndResetTilesCollected reads and clears it.
	/// </summary>
	private static bool _TilesCollectedDirty;
	/// <summary>
	/// Counts HighlightGonnaExplode(true) calls since the last reset. While it is above zero the
	/// tile shows its touched state with chorus glow.
	/// </summary>
	protected int _AffectedByChorusAmount;

	/// <summary>
	/// setAnimState sets this false. Update then calls actionStarted once the delay runs out, which
	/// sets it true and lets updateGraphics act again.
	/// </summary>
	private bool _ActionStarted;

	protected AnimState _State;  
	protected float _AnimTimer;
	/// <summary>
	/// Seconds left before the current state begins. While this is positive, Update returns early.
	/// </summary>
	protected float _DelayTimer;
	/// <summary>
	/// Set when a removal animation ends; readyForDestruction reports it.
	/// </summary>
	protected bool _CollectingComplete;

	protected Chain _MyChain;
	protected Tweener _ShuffleTween;

	protected TileGraphics _Graphics;

	private static IBaseEvent _BaseEvent;
	/// <summary>
	/// Set whenever color, special bits or a finished flea removal change the tile's look;
	/// updateGraphics clears it when it runs.
	/// </summary>
	public bool _TileDirty;

	/// <summary>
	/// About 0.7071. Scaling DROP_START_SPEED by it on both axes gives 7.07 per axis, so the
	/// diagonal speed still has length 10.
	/// </summary>
	readonly public static float DIAG_SPEED = 1 / (float)Math.Sqrt(2);

	/// <summary>
	/// Leaves _Graphics unset, so any member that uses it without a null check needs a tile built
	/// by the color constructor.
	/// </summary>
	public Tile()
	{
	}

	/// <summary>
	/// Takes the graphics object from GameModeAssets and links it back to this tile. Health,
	/// position and the chorus list are only set later, by init.
	/// </summary>
	public Tile(int color)
	{
		_ColorBits = color;
		_Graphics = GameModeAssets.get().TilePrefab;
		_Graphics.setTile(this);
	}
	
	/// <summary>
	/// One-shot conversion requests read by actionStarted for ANIM_QUEEN_CHANGE_TYPE. They are
	/// checked in this order, and only the first one that is set is carried out and then cleared.
	/// </summary>
	public int convertColor { get; set; }
	public bool convertToBuzzy { get; set; }
	public bool convertToBounded { get; set; }

	/// <summary>
	/// Looks up exact bit values only and returns "unknown" for any value with no config entry.
	/// Dictionary.Add throws if two config entries share the same Bits.
	/// </summary>
	public static string getTileTypeName(int bits)
	{
		if(_STileBitsToName == null)
		{
			_STileBitsToName = new Dictionary<int, string>();
			foreach(com.valnoza.config.generated.TileColorsEntry currCategory in com.valnoza.config.generated.Config.Instance.TileColorsManager.All)
			{
				_STileBitsToName.Add(currCategory.Bits, currCategory.Id);
			}
		}

		string n;
		if (!_STileBitsToName.TryGetValue(bits, out n))
		{
			n = "unknown";
		}
		return n;
	}

	/// <summary>
	/// The first delay of a batch records the start time, resets the swell and stops shaking. Later
	/// delays are measured from that same start, not from the moment they are added.
	/// </summary>
	public void addChorusDelay(float d)
	{
		if(_ChorusDelays.Count == 0)
		{
			_ChorusDelayStart = UnityEngine.Time.realtimeSinceStartup;
			_ChorusSwellScale = CHORUS_SWELL_SCALE_DEFAULT;
			_Graphics.shakeAllowed = false;
		}
		_ChorusDelays.Add(d);
	}

	public bool super { get { return _Super; } }

	public TileAnimBase currentAnim { get { return _Graphics.currentAnim; } }

	/// <summary>
	/// Stores octagon geometry shared by all tiles. sin(PI/4) is about 0.7071, so a size of 100
	/// gives a half-width of 50 and a corner offset of about 35.36.
	/// </summary>
	public static void initTileStatics(float size)
	{
		_STileOctWH = size;
		_STileOctWH_H = _STileOctWH / 2;
		
		_STileOctCornerOfstNorm = UnityEngine.Mathf.Sin(UnityEngine.Mathf.PI / 4f);
		_STileOctCornerOfst = _STileOctWH_H * _STileOctCornerOfstNorm;
	}

	public override int affectedByChorusAmount {
		get { return _AffectedByChorusAmount; }
	}

	public override void resetDamageStatus()
	{
		_TookAdjDamage = false;
		_AffectedByChorusAmount = 0;
	}


	public Chain MyChain { get { return _MyChain; } }


	public override bool InChain { get { return _MyChain != null; } }

	protected bool touched;
	protected int _ChainingState;
	/// <summary>
	/// Acts only when the value changes. Releasing a tile that is still in a chain spawns the music
	/// sheet VFX at its local position, and then the highlight state and the graphics follow the
	/// new value.
	/// </summary>
	public bool Touched
	{
		get { return touched; }
		set {
			if (!value.Equals(this.touched))
			{
				if (value == false && InChain)
				{
					VFXManager.Instance.Add(GamePlayPool.PrefabKey.VFX_MUSIC_SHEET, getLocalPos(), 0);
				}

				touched = value;
				setHighlightAnimState();

				_Graphics.setTouched(value);
			}

		}
	}
	
	public override bool wantsToBeTouched { get { return _WantsToBeTouched; } }

	public bool AnimActive
	{
		set
		{
			if (_Graphics != null)
			{  
				_Graphics.AnimActive = value;
			}
		}
	}
	/// <summary>
	/// The setter refreshes the special icon on every write, including each per-frame write while
	/// the tile drops or shuffles.
	/// </summary>
	public UnityEngine.Vector3 localPosition
	{
		get { return _Graphics.transform.localPosition; }
		set {
			_Graphics.transform.localPosition = value;
			this.updateSpecialIcon();
		}
	}
	public void SelectedColor(float scale)
	{
	}
	/// <summary>
	/// Starts two iTween scale tweens on the graphics: one to 0.85 over DROP_ACCELERATION (0.1 s),
	/// and one to 0.8 that begins 0.15 s later. Passing false does nothing.
	/// </summary>
	public void BPMAnimation(bool big)
	{
		if (big)
		{
			iTween.ScaleTo(_Graphics.gameObject, iTween.Hash(
			"name", "agrandar",
			"scale", new UnityEngine.Vector3(0.85f, 0.85f, 0.85f),
			"time", DROP_ACCELERATION,
			"easetype", "linear"));
			
			iTween.ScaleTo(_Graphics.gameObject, iTween.Hash(
				"delay", 0.15f,
			"name", "Achicar",
			"scale", new UnityEngine.Vector3(0.8f, 0.8f, 0.8f),
			"time", DROP_ACCELERATION,
			"easetype", "linear"));
		}
	}
	/// <summary>
	/// Converts board coordinates through GameConnect, whereas position reads the graphics
	/// transform.
	/// </summary>
	public UnityEngine.Vector3 screenPosition
	{
		get { return GameConnect.GetWorldPosition(_PosX, this.PosY); }
	}
	public UnityEngine.Vector3 position
	{
		get { return _Graphics.transform.position; }
		set { _Graphics.transform.position = value; }
	}
	public UnityEngine.Vector3 scale
	{
		set {  _Graphics.currentAnim.transform.localScale = value; }
	}
	private int _Points;
	public int points
	{
		get { return _Points; }
		set { _Points = value; }
	}
	public string name
	{
		get { return _Graphics.name; }
		set { _Graphics.name = value; }
	}

	
	/// <summary>
	/// revive must run first, because it resets state and allocates _ChorusDelays before base.init
	/// applies the cell, color, specials and healths. The drop position is then seeded with the
	/// cell, so later sensor updates start from there.
	/// </summary>
	public override void init(int x, int y, int color, int specialType, int[] healths = null)
	{
		revive();
					
		base.init(x, y, color, specialType, healths);
		setNonDropping();
		setColliderStatus();
		
		_DropPosX = x;
		_DropPosY = y;

		// Each init builds a new GravitySensor and replaces any earlier one.
		_GSensor = new GravitySensor(this, _Graphics);
		setGraphicsPos();
		_Graphics.reset();
		
		HighlightGonnaExplode(false);
	}
	private int[] _DropYs;
	private int[] _DropXs;
	private int _DropTargetY;
	private int _DropTargetX;
	private float _DropPosY;
	private float _DropPosX;
	private int _DropStep;
	private int _DropStepMax;

	private UnityEngine.Vector2 _Speed;
	
	private bool _WantsToBeTouched;
	/// <summary>
	/// Untouchable specials make the tile ignore touches. disableCollider forces this off until the
	/// next call here.
	/// </summary>
	public override void setColliderStatus()
	{
		_WantsToBeTouched = !this.specialMatches(TileBase.SPECIAL_MASK_UNTOUCHABLE);
	}
	public override void disableCollider()
	{
		_WantsToBeTouched = false;
	}
	public void reduceTimer()
	{
	}
	
	/// <summary>
	/// Health is reduced first, and the method then branches on whether the tile died. The special
	/// bits are copied beforehand because reduceHealth can strip ice or sleepee, and both branches
	/// compare against the old set.
	/// </summary>
	public virtual void Collect(TileBase.CollectType collectType, Chain chain, float delay, bool super = false)
	{
		if (collectType == TileBase.CollectType.CHORUS)
		{
			AudioManager.markChorusCollected();
		}

		// special bits to use as a copy to check what special has been removed
		int specialBitsForRemovedCheck = _SpecialBits;

		reduceHealth(chain, collectType);

		// dead start
		if (getHealth() == 0)
		{
			bool safeDead = false;
			// A deliverable dies for real only under DELIVERABLE_LANDED. Any other type leaves the
			// death unconfirmed, skips every report below and only logs.
			if ((specialBitsForRemovedCheck & TileBase.SPECIAL_BITS_DELIVER) != 0)
			{
				if (collectType == TileBase.CollectType.DELIVERABLE_LANDED)
				{
					setAnimState(AnimState.ANIM_COLLECTED, delay);
					safeDead = true;
				}
			}
			else
			{ 
				// Ice that reaches zero health breaks with a fixed 0.8 s delay, not the caller's
				// delay.
				if(((specialBitsForRemovedCheck & TileBase.SPECIAL_BITS_ICE) != 0))
				{
					if ((this.currentAnim is IceTileAnim))
					{
						((IceTileAnim)this.currentAnim).DestroyIce(this);
	
					}

					setAnimState(AnimState.ANIM_ICE_BREAK_DESTROYED, 0.8f);
				}
				else if(collectType == TileBase.CollectType.BUBBLE)
				{
					// Bubbles send their own collect event and return here. That skips the
					// objective bookkeeping below and the chorus reset at the end of the method.
					setAnimState(AnimState.ANIM_BUBBLE_REMOVE, delay);
					_BaseEvent = new BaseEvent("TileCollect", collectType, this, null, this.screenPosition);
					GeneralManager.instance.dispatch (_BaseEvent);
					return;
				}
				else
				{ 
					setAnimState(AnimState.ANIM_COLLECTED, delay);
				}
				safeDead = true;
			}
			
			if (safeDead == true)
			{
				// A new bomb plays the chorus SFX here only when TutorialManager.delayChorusSFX
				// returns true.
				if(_IsNewBomb == true && TutorialManager.delayChorusSFX())
				{
					AudioManager.sendSFXChorus(super);
				}
				
				this._Graphics.shakeAllowed = false;
				
				_TilesCollectedDirty = true;
				_CollectedByType = collectType;


				// A background with a non-zero type reports one removal per collect, using its
				// collectedOver value, and only when this tile's worth is above zero. Flea tiles,
				// whose worth is 0, therefore leave backgrounds untouched.
				int objectiveWorth = this.getObjectiveWorth();
				if (this._CurrentCellBG != null && objectiveWorth > 0 && collectType != CollectType.BUBBLE && collectType != CollectType.BOSS_ABILITY && this._CurrentCellBG.type != 0)
				{
					_BaseEvent = new BaseEvent("TileCollect", collectType, null, this._CurrentCellBG, this.screenPosition);
					GeneralManager.instance.dispatch (_BaseEvent);

					int over = this._CurrentCellBG.collectedOver();
					GameScoreManager.objectiveSpecialRemoved(null, over, collectType, 1);
				}

				// These checks read _SpecialBits after reduceHealth, so a special that was just
				// stripped is not reported here.
				if (_SpecialBits > 0)
				{
					GameScoreManager.objectiveSpecialRemoved(this, _SpecialBits, collectType, objectiveWorth);		
				}
				if (_ColorBits > 0)
				{	
					// Color objectives count only plain tiles, or a happee whose acting color is
					// one of the five single colors. On this path, any other special leaves the
					// color uncounted.
					if(_SpecialBits == 0)
					{
						GameScoreManager.objectiveNormalRemoved(this, _ColorBits, collectType, objectiveWorth);
					}
					else if(_SpecialBits == TileBase.SPECIAL_BITS_HAPPEE && isNormalSingleColor(_ActsAsColorBits))
					{
						GameScoreManager.objectiveNormalRemoved(this, _ActsAsColorBits, collectType, objectiveWorth);
					}
						
				}

			}
			else
			{
				UnityEngine.Debug.Log("no more special ?");
			}
		}
		else
		{
			// alive start
						
			// DEAD SPECIAL
			int specialDiff = ~_SpecialBits & specialBitsForRemovedCheck;
			// specialDiff holds the bits that were present before reduceHealth and are gone now.
			// For example, ICE|SLEEPEE before and SLEEPEE after gives ICE. The removed bits are
			// reported together with a value of 1.
			if (specialDiff > 0)
			{
				int specialValueToRegisterAsRemove = 1;

				GameScoreManager.objectiveSpecialRemoved(this, specialDiff, collectType, specialValueToRegisterAsRemove);
				this._TileDirty = true;
			}

			// Uses the old bits, so ice that was just stripped still plays its break animation.
			// Otherwise the tile leaves its chain and loses its new-bomb mark.
			if((specialBitsForRemovedCheck & TileBase.SPECIAL_BITS_ICE) != 0 && (this.currentAnim is IceTileAnim))
			{
				((IceTileAnim)this.currentAnim).BrokenIce(this);
				setAnimState(AnimState.ANIM_ICE_BREAK, 0.8f);
				
			}
			else
			{
				this.ResetToStatic();
			}
		}
		// Every path except the bubble return ends by resetting the swell and discarding pending
		// chorus delays.
		this._ChorusSwellScale = CHORUS_SWELL_SCALE_DEFAULT;
		this._ChorusDelays.Clear();
	}

	/// <summary>
	/// Example: a super tile on a background with multiplier 2, whose color is a boss objective, is
	/// worth 2 x (2 x 2) = 8. A flea tile is worth 0 whatever else applies.
	/// </summary>
	public int getObjectiveWorth()
	{
		int worth = 1;

		// double if boss objective
		if (GameManager.instance.game.IsBossObjective(_ColorBits))
		{
			worth = 2;
		}

		return worth * getNotesWorth();
	}
	public int getNotesWorth()
	{
		if ((_SpecialBits & TileBase.SPECIAL_BITS_FLEA) > 0)
		{
			return 0;
		}
		return getChorusWorth();
	}
	/// <summary>
	/// Ice returns 1 before the super and background multipliers are applied.
	/// </summary>
	public int getChorusWorth()
	{
		int worth = 1;
		
		// ledo tiles dont count
		if ((_SpecialBits & TileBase.SPECIAL_BITS_ICE) > 0)
		{
			return 1;
		}
		
		// supers double
		if (_Super)
		{
			worth *= 2;
		}
		
		// backgrounds can double
		if (_CurrentCellBG != null)
		{
			worth *= _CurrentCellBG.collectMultiplier;
		}
		
		return worth;
	}

	/// <summary>
	/// Works like getChorusWorth but uses _AppearSuper and adds no boss doubling. bgBasedEffect
	/// only becomes true through a background multiplier above 1, and a super appearance then
	/// forces it false, even if the caller passed true. The flea and ice returns leave it as
	/// passed.
	/// </summary>
	public int getObjectiveWorthAppearance(ref bool bgBasedEffect)
	{
		int worth = 1;
		
		
		// fleas
		if ((_SpecialBits & TileBase.SPECIAL_BITS_FLEA) > 0)
		{
			return 0;
		}
		
		// ledo tiles dont count
		if ((_SpecialBits & TileBase.SPECIAL_BITS_ICE) > 0)
		{
			return 1;
		}
		
		// backgrounds can double
		if (_CurrentCellBG != null)
		{
			bgBasedEffect |= _CurrentCellBG.collectMultiplier > 1;
			worth *= _CurrentCellBG.collectMultiplier;
		}
		
		
		// supers double
		if (_AppearSuper)
		{
			bgBasedEffect = false;
			
			worth *= 2;
		}
		
		return worth;
	}

	/// <summary>
	/// The event carries the tile itself, whereas the background path in Collect sends the cell
	/// instead.
	/// </summary>
	public void sendCollectEvent(CollectType collectType)
	{
		_BaseEvent = new BaseEvent("TileCollect", collectType, this, null, this.screenPosition);

		GeneralManager.instance.dispatch (_BaseEvent);
	}

	/// <summary>
	/// checkSpecialBits runs after the base reduction, so a special whose health slot reached zero
	/// is removed in the same call.
	/// </summary>
	public override void reduceHealth(Chain chain, CollectType type)
	{
		base.reduceHealth(chain, type);
		checkSpecialBits(type);
	}
	
	public override void changeColor(int colorBits, int specialType, int bits = int.MaxValue)
	{
		base.changeColor(colorBits, specialType, bits);
		this._TileDirty = true;
	}
	
	/// <summary>
	/// Adds the flea bit on top of the existing specials and keeps the color.
	/// </summary>
	public void giveFleas()
	{
		this.changeColor(_ColorBits, _SpecialBits | TileBase.SPECIAL_BITS_FLEA, int.MaxValue);
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_GIVE_FLEAS);
	}
	/// <summary>
	/// Recomputes touchability and highlights the tile for explosion if the new specials include
	/// deliver. Any other specials reset the chorus-affected count to 0.
	/// </summary>
	public override void changeSpecial(int specialType)
	{
		base.changeSpecial(specialType);
		this.setColliderStatus();
		
		HighlightGonnaExplode(this.specialMatches(TileBase.SPECIAL_BITS_DELIVER));

		this._TileDirty = true;
	}

	/// <summary>
	/// Because == binds tighter than &amp;, this reads as (the specials are exactly ice) AND (there
	/// is no color). checkSpecialBits never strips ice from such a tile.
	/// </summary>
	public bool isEmptyIce()
	{
		return TileBase.SPECIAL_BITS_ICE == this._SpecialBits & this._ColorBits == 0;
	}
	/// <summary>
	/// Health slot 0 belongs to ice and slot 1 to sleepee. A locked animation is briefly unlocked
	/// so it can switch to Static, then locked again. Returns whether anything was removed.
	/// </summary>
	private bool checkSpecialBits(CollectType collectType)
	{
		bool removedAnySpecial = false;

		if (specialMatches(TileBase.SPECIAL_BITS_ICE) && !isEmptyIce() && _Healths[0] <= 0)
		{
			removeSpecial(TileBase.SPECIAL_BITS_ICE);
			removedAnySpecial = true;
		}
		if (specialMatches(TileBase.SPECIAL_BITS_SLEEPEE) && _Healths[1] <= 0)
		{
			removeSpecial(TileBase.SPECIAL_BITS_SLEEPEE);

			if (currentAnim.Locked)
			{
				currentAnim.Locked = false;
				currentAnim.changeState("Static");
				currentAnim.Locked = true;
			}

			removedAnySpecial = true;
		}

		this._TileDirty |= removedAnySpecial;

		return removedAnySpecial;
	}
	/// <summary>
	/// Zeroes every health slot so that checkSpecialBits strips ice and sleepee at once. A null
	/// health array changes nothing.
	/// </summary>
	public void depleteHealth(CollectType collectType)
	{
		if (_Healths != null)
		{
			for (int i = 0; i < _Healths.Length; i++)
			{
				_Healths[i] = 0;
			}
			checkSpecialBits(collectType);
		}
	}
	
	/// <summary>
	/// Returns the tile to a blank state for reuse: a fresh chorus list, unit scale, no rotation,
	/// no chain, no background. Setting Touched to false triggers its side effects only if the tile
	/// was touched.
	/// </summary>
	public override void revive()
	{
		_DelayTimer = 0;
		_Points = 0;
		
		_TookAdjDamage = false;
		_AffectedByChorusAmount = 0;
		_CollectingComplete = false;
		_State = AnimState.ANIM_NONE;
		_AnimTimer = 0;
		_SpecialBits = 0;
		_ChorusDelays = new List<float>();
		_ChorusSwellScale = CHORUS_SWELL_SCALE_DEFAULT;
		_Graphics.transform.localScale = UnityEngine.Vector3.one;
		_Graphics.transform.rotation = UnityEngine.Quaternion.identity;
		_Graphics.ReturnCurrentAnimToPool(true);
		_TileDirty = true;
		
		_Super = false;
		_AppearSuper = false;
		
		_MyChain = null;
		Touched = false;
		
		_CurrentCellBG = null;
	}
	/// <summary>
	/// Hint bounces count as dropping, because both move the tile through _DropPosX and _DropPosY.
	/// </summary>
	public bool isDropping()
	{
		return _State == AnimState.ANIM_DROPPING || _State == AnimState.ANIM_HINT_BOUNCE;
	}
	
	public virtual void markAsNewBomb()
	{
		_IsNewBomb = true;
		_Graphics.UpdateSpecialIcon();
	}

	public void unMarkAsNewBomb()
	{
		_IsNewBomb = false;
		_Graphics.UpdateSpecialIcon();
	}

	public void updateSpecialIcon()
	{
		_Graphics.UpdateSpecialIcon();
	}

	/// <summary>
	/// A happee takes the chain's color as its acting color while chained, and 0 when removed.
	/// Other tiles keep their acting color unchanged.
	/// </summary>
	public virtual void SetInChain(Chain chain)
	{
		if (this.specialMatches(TileBase.SPECIAL_BITS_HAPPEE))
		{
			if (chain != null)
			{
				_ActsAsColorBits = chain.getChainColor();
			}
			else
			{
				_ActsAsColorBits = 0;
			}
		}

		_MyChain = chain;
		
		_Graphics.setInChain(chain);
		
		this.setHighlightAnimState();
	}
	
	/// <summary>
	/// Order matters: the grand finale state outranks every special. A sleepee with health exactly
	/// 1 shows Sleep; any other health shows Sleep1.
	/// </summary>
	public virtual string GetStaticAnimState()
	{
		
		if(TutorialManager.allowGrandFinale() && GameManager.instance != null  && GameManager.instance.game != null && GameManager.instance.game.grandeBannerShown)
		{
			
			return "GrandFinale";
		}
		
		if ((_SpecialBits & TileBase.SPECIAL_BITS_SLEEPEE) != 0)
		{
			if (this.getHealth() == 1)
			{
				return "Sleep";
			}
			
			return "Sleep1";
		}
		else
		if ((_SpecialBits & TileBase.SPECIAL_BITS_FLEA) != 0)
		{
			return "STATE_FLEA";
		}
		
		return "Static";
	}
	
	public bool readyForDestruction()
	{
		return _CollectingComplete;
	}
	
	public UnityEngine.Vector2 getCorrectGraphicsPos()
	{
		return getGraphicsPos(_PosX, _PosY);
	}
	public UnityEngine.Vector2 getWorldPos()
	{
		return _Graphics.transform.position;
	}

	public UnityEngine.Vector2 getLocalPos()
	{
		return _Graphics.transform.localPosition;
	}

	public UnityEngine.Vector2 getParentLocalPos()
	{
		return _Graphics.transform.parent.localPosition;
	}

	public UnityEngine.Vector3 getScale()
	{
		if (_Graphics != null)
			return _Graphics.transform.localScale;
		else
			return UnityEngine.Vector3.one;
	}

	public virtual UnityEngine.Vector2 getLinePos()
	{
		return getGraphicsPos(_PosX, this._PosY);
	}

	public virtual UnityEngine.Vector2 getGraphicsPos(float x, float y) {
        return getGraphicsPosStatic (x, y);
	}
	
	public  virtual UnityEngine.Vector3 getGraphicsPos3(float x, float y)
	{
		return getGraphicsPosStatic(x, y);
	}
	
	/// <summary>
	/// Maps cells to their centers: column 2 becomes x = 2.5 * TILE_GRAPHIC_WIDTH. Fractional drop
	/// positions map linearly between cells.
	/// </summary>
	public static UnityEngine.Vector2 getGraphicsPosStatic(float x, float y)
	{
		return new UnityEngine.Vector2((x + 0.5f) * TILE_GRAPHIC_WIDTH, (y + 0.5f) * TILE_GRAPHIC_HEIGHT);
	}
	public static UnityEngine.Vector3 getGraphicsPos3Static(float x, float y)
	{
		return new UnityEngine.Vector3((x + 0.5f) * TILE_GRAPHIC_WIDTH, (y + 0.5f) * TILE_GRAPHIC_HEIGHT, 0);
	}


	/// <summary>
	/// The flea state overrides whatever idle state the current animation reports.
	/// </summary>
	public virtual string getIdleAnimState()
	{
		if ((_SpecialBits & TileBase.SPECIAL_BITS_FLEA) != 0)
		{
			return "STATE_FLEA";
		}
		
		return currentAnim.GetIdleState();
	}
	
	protected virtual void setGraphicsPos()
	{
		UnityEngine.Vector3 t = getCorrectGraphicsPos();
		localPosition = t;
	}

	public override void ResetToStatic()
	{
		this.SetInChain(null);
		this.unMarkAsNewBomb();
	}

	
	
	public bool isMovable()
	{
		return true;
	}
	
	public int getChainingState()
	{
		return _ChainingState;
	}
	
	/// <summary>
	/// Ice ignores both swell and super. With a swell of 1.6, a plain tile gets 1.6 x 0.7 = 1.12.
	/// </summary>
	public virtual float GetNormalScale()
	{
		if ((_SpecialBits & TileBase.SPECIAL_BITS_ICE) != 0)
		{
			return CENTERPIVOT_ICE_SCALE;
		}
		
		if (_AppearSuper)
		{
			return _ChorusSwellScale * CENTERPIVOT_DEFAULT_SCALE * CENTERPIVOT_SUPER_UPSCALE;
		}
		
		return _ChorusSwellScale * CENTERPIVOT_DEFAULT_SCALE;
	}


	/// <summary>
	/// Same as GetNormalScale but keyed on _Super and the chain constant. Update lerps toward this
	/// scale during a swell.
	/// </summary>
	public virtual float getChainScale()
	{
		if ((_SpecialBits & TileBase.SPECIAL_BITS_ICE) != 0)
		{
			return CENTERPIVOT_ICE_SCALE;
		}
		
		if (_Super)
		{
			return _ChorusSwellScale * CENTERPIVOT_CHAIN_SCALE * CENTERPIVOT_SUPER_UPSCALE;
		}
		
		return _ChorusSwellScale * CENTERPIVOT_CHAIN_SCALE;
	}
	
	/// <summary>
	/// Does nothing between setAnimState and the first actionStarted unless forced, so a delayed
	/// state keeps its old look until it begins.
	/// </summary>
	public override void updateGraphics(bool force = false)
	{
        if (_ActionStarted || force)
        {
            _Graphics.setScaleCenterPivot(this.GetNormalScale());
            _Graphics.updateGraphics();
            _TileDirty = false;
        }
	}
	

	
	/// <summary>
	/// Ends any drop plan by zeroing both step counters. A tile on a turntable cell switches to
	/// FallBouncing.
	/// </summary>
	public void setNonDropping()
	{
		this._DropStep = this._DropStepMax = 0;
		this.CheckRotation();
		
		this._Graphics.UpdateSpecialIcon();
		
		if ( _Graphics.Rotate == true)
		{
			
			this._Graphics.currentAnim.changeState("FallBouncing");
		}
	}

	/// <summary>
	/// A turntable background enables rotation; any other background, or none, disables it.
	/// </summary>
	protected void CheckRotation()
	{

		GridCellBG bg =  GameManager.instance.game.getGrid().getCellBG(this.PosX, this.PosY);

		if(bg != null)
		{
			if(bg.type.Equals(BG_BITS_TURNTABLE))
			{ 
				_Graphics.Rotate = true;
				return;

			}
		}
		_Graphics.Rotate = false;
	}
	/// <summary>
	/// Places the graphics at the start cell and stores it as waypoint 0. The arrays hold
	/// gridHeight+1 waypoints including the start, and the first setDropIstruction call picks the
	/// initial target and speeds.
	/// </summary>
	public override void markDropStartPos(int startX, int startY, int gridHeight)
	{
		localPosition = getGraphicsPos(startX, startY);
		_DropStep = _DropStepMax = 1;
		
		_DropYs = new int[gridHeight+1];
		_DropYs[0] = startY;
		_DropPosY = startY;
		
		_DropXs = new int[gridHeight+1];
		_DropXs[0] = startX;
		this._DropPosX = startX;
		
		_Speed.x = 0;
		_Speed.y = DROP_START_SPEED;
	}
	
	public void setDropAnim(int nrOnThisRow)
	{
		setAnimState(AnimState.ANIM_DROPPING, 0);
		
	}
	
	public  void setDropIstruction(int x, int y)
	{
		if (_DropStepMax == 1)
		{
			_DropTargetX = x; 
			_DropTargetY = y;

			setBounceSpeeds();

			_GSensor.startAndSetDroppingState (true);
		} 

		// Consecutive waypoints in one column are merged. From start (3,8), (3,7) is appended at
		// index 1. Then (3,6) finds indexes 0 and 1 both in column 3 and rewrites index 1 to y 6.
		// A later (4,5) is appended at index 2.
		if (_DropStepMax > 1 && _DropXs[_DropStepMax - 1] == x && _DropXs[_DropStepMax - 2] == x)
		{
			_DropYs[_DropStepMax - 1] = y;
		}
		else
		{
			_DropYs[_DropStepMax] = y;
			_DropXs[_DropStepMax++] = x;
		}
	}

	/// <summary>
	/// A diagonal move uses 7.07 on each axis and a straight fall uses 10 downward. The sign of the
	/// x speed follows the side the target lies on.
	/// </summary>
	private void setBounceSpeeds()
	{
		if (_DropPosX < _DropTargetX)
		{
			_Speed.y = DIAG_SPEED * DROP_START_SPEED;
			_Speed.x = _Speed.y;
		}
		else if (_DropPosX > _DropTargetX)
		{
			_Speed.y = DIAG_SPEED * DROP_START_SPEED;
			_Speed.x = -_Speed.y;
		}
		else
		{
			_Speed.y = DROP_START_SPEED;
			_Speed.x = 0;
		}
	}
	
	/// <summary>
	/// Follows the waypoints in order. When y passes the target, the position snaps to it, the next
	/// target is read from index _DropStep and the step advances. The drop ends once the step
	/// exceeds _DropStepMax. Index 1 is read again after the first target, so a merge that lowered
	/// it still takes effect.
	/// </summary>
	private  void updateDropping(float dt)
	{
		
		if ("Character_Deliver(Clone)" == _Graphics.currentAnim.gameObject.name)
		{
			_Graphics.currentAnim.changeState("Resbala");
		}

		if (_DropStep <= _DropStepMax)
		{
			float prevPos = _DropPosY;
	

			// Y always falls. X moves only while the target column differs, and it snaps to the
			// target if the difference changes sign.
			_DropPosY -= _Speed.y * dt;
			
			float target = (this._DropPosY - _DropTargetY);
			if (target < 0)
			{
				this._DropPosY = _DropTargetY;
				this._DropPosX = _DropTargetX;
				
				if (this._DropStep < this._DropStepMax)
				{
					this._DropTargetX = _DropXs[this._DropStep];
					this._DropTargetY = _DropYs[this._DropStep];
				}
				
				this._DropStep++;
				
				if (this._DropStep <= _DropStepMax)
				{
					setBounceSpeeds();
				}
			}
			else
			{
				if (_DropTargetX != this._DropPosX)
				{
					float prev = _DropTargetX - this._DropPosX;
					this._DropPosX += _Speed.x * dt;

					if ((_DropTargetX - this._DropPosX) * prev <= 0)
					{
						this._DropPosX = _DropTargetX;

					}
				}
				else if ((int)prevPos != (int)_DropPosY)
				{
					// Each time the tile enters a new whole row while falling straight, a toboggan
					// tile in that cell switches to its Fall state.
					Tile t = GameManager.instance.game.getGrid().getNonEmptyTile((int)this._DropPosX, (int)this._DropPosY);
					if (t != null && t.specialMatches(TileBase.SPECIAL_BITS_TOBOGGAN))
					{
						t._Graphics.currentAnim.changeState("Fall");
					}
				}
				
				_Speed.y += dt * DROP_ACCELERATION;
				
			}
		}
		else
		{
			// A deliverable that lands on row 0 plays the hit sound before the tile becomes
			// static.
			if (this.specialMatches(TileBase.SPECIAL_BITS_DELIVER) && this.getY() == 0)
			{
				AudioManager.sendSFXDeliveryItemHit();
			}

			setNonDropping();
			_State = AnimState.ANIM_NONE;
	
			
		}
	}
	
	/// <summary>
	/// Starts with a negative speed, so _DropPosY first rises above the cell before acceleration
	/// turns it back. Once it drops below _PosY, the position snaps to the cell and the state ends.
	/// </summary>
	private  void updateHintBounceDropping(float dt)
	{
		if (_DropPosY >= this._PosY)
		{
			_DropPosY -= _Speed.y * dt;
			float target = (_DropPosY - _PosY);
			//goto last in the up-down bounce
			if (target < 0)
			{
				this._DropPosY = this._PosY;
				this._DropPosX = this._PosX;
				_State = AnimState.ANIM_NONE;
			}
			else
			{
				_Speed.y += dt * DROP_HINT_ACCELERATION;
			}
		}
	}
	/// <summary>
	/// Only asks the current animation for its Hint state after the delay; the tile does not enter
	/// ANIM_HINT_BOUNCE.
	/// </summary>
	public void doHintBounce(float delay)
	{
		if (_Graphics == null || _Graphics.currentAnim == null)
		{
			return;
		}
		UnityEngine.GameObject go = _Graphics.currentAnim.gameObject;
		if (go != null && !ReferenceEquals(go, null))
		{
			string state = "Hint";
			_Graphics.currentAnim.changeState(state, delay);
		}
	}
	
	public float getDropX()
	{
		return _DropPosX;
	}
	
	public float getDropY()
	{
		return _DropPosY;
	}
	
	/// <summary>
	/// Clears _ActionStarted so that the first Update after the delay runs actionStarted. Every
	/// state except collected, shuffle, queen change and both ice breaks first removes the tile
	/// from its chain and clears its new-bomb mark.
	/// </summary>
	public void setAnimState(AnimState val, float delay = 0)
	{
		_DelayTimer = delay;

		_State = val;
		
		this._ActionStarted = false;

		
		if (val != AnimState.ANIM_COLLECTED && val != AnimState.ANIM_SHUFFLE && val != AnimState.ANIM_QUEEN_CHANGE_TYPE && val != AnimState.ANIM_ICE_BREAK_DESTROYED && val != AnimState.ANIM_ICE_BREAK)
		{
			ResetToStatic();
		}
		
		switch (_State)
		{
		case AnimState.ANIM_COLLECTED:
		case AnimState.ANIM_DIE:
		case AnimState.ANIM_BUBBLE_REMOVE:
			_AnimTimer = ANIM_TIME_COLLECT;
			break;
		case AnimState.ANIM_ICE_BREAK:
		case AnimState.ANIM_ICE_BREAK_DESTROYED:
			_Graphics.updateGraphics();
			_AnimTimer = ANIM_TIME_COLLECT;
			break;
		case AnimState.ANIM_HINT_BOUNCE:
			_DropPosX = _PosX;
			_DropPosY = _PosY;
			_GSensor.startAndSetDroppingState(false);
			_Speed.y = DROP_HINT_SPEED;
			break;
		case AnimState.ANIM_REMOVE_FLEAS:
			_AnimTimer = ANIM_TIME_FLEA;
			this._TileDirty = false;
			break;
		case AnimState.ANIM_QUEEN_CHANGE_TYPE:
		case AnimState.ANIM_BUBBLE_TO_HAPPEE:
			_AnimTimer = ANIM_TIME_CREATE;
			break;
		case AnimState.ANIM_SHUFFLE:
			this._ShuffleTween = new Tweener();
			// The tween runs from the current on-screen position to the cell position over 1.5 s.
			// Update drives it and snaps to the cell when it finishes.
			this._ShuffleTween.easeFromTo(_Graphics.transform.localPosition, this.getCorrectGraphicsPos(), ANIM_TIME_SHUFFLE, Easing.CircEaseInOut, null);
			_Graphics.Rotate = false;
			_Graphics.UpdateSpecialIcon();
			break;
		case AnimState.ANIM_EXPLODE:	
			_AnimTimer = ANIM_TIME_EXPLODE;
			break;
		
		}
	}
	
	/// <summary>
	/// Returns true while a delay is pending or the tile is in any state other than ANIM_NONE.
	/// </summary>
	public virtual bool Update()
	{
		// Removes every delay already elapsed since _ChorusDelayStart, treating negative delays as
		// 0, and keeps the last one removed. With delays [0.1, 0.3] and 0.2 s elapsed, 0.1 is
		// removed and the swell becomes 1 + 0.1 x 2 = 1.2.
		if (_ChorusDelays.Count > 0)
		{
			float currTime = UnityEngine.Time.realtimeSinceStartup - _ChorusDelayStart;
			float delay = _ChorusDelays[0];
			if (delay < 0)
			{
				delay = 0;
			}
			while (_ChorusDelays.Count > 0 && Math.Max(_ChorusDelays[0], 0f) < currTime)
			{
				delay = _ChorusDelays[0];
				if (delay < 0)
				{
					delay = 0;
				}
				_ChorusSwellScale = CHORUS_SWELL_SCALE_DEFAULT + delay * 2f;
				_ChorusDelays.RemoveAt(0);
			}
		}
		
		if (_ChorusSwellScale > CHORUS_SWELL_SCALE_DEFAULT)
		{
			// Moves 20% of the remaining way toward the chain scale each frame, so the swell eases
			// in rather than jumping.
			setScaleCenterPivot(UnityEngine.Vector3.Lerp(_Graphics.transform.localScale, getChainScale() * UnityEngine.Vector3.one, ANIM_TIME_COLLECT));
		}
		
		float dt = UnityEngine.Time.deltaTime > MINIMUM_SIMU_DT ? MINIMUM_SIMU_DT : UnityEngine.Time.deltaTime;

		// The delay counts down with unclamped deltaTime. Until it expires, state updates and the
		// gravity sensor are skipped.
		if (this._DelayTimer > 0)
		{
			_DelayTimer -= UnityEngine.Time.deltaTime;
			return true;
		}
		
		if (_ActionStarted == false)
		{
			actionStarted();
		}

		bool animating = false;
		switch (_State)
		{
			case AnimState.ANIM_DROPPING:
				updateDropping(dt);
				localPosition = getGraphicsPos3(_DropPosX, _DropPosY);
				animating = true;
				break;
			case AnimState.ANIM_HINT_BOUNCE:
				updateHintBounceDropping(dt);
				localPosition = getGraphicsPos3(_DropPosX, _DropPosY);
				animating = true;
				break;
			// Lasts a single frame: it reports animating once and then returns to ANIM_NONE.
			case AnimState.ANIM_JUST_SCORE:
				_State = AnimState.ANIM_NONE;
				animating = true;
				break;
			case AnimState.ANIM_SHUFFLE:
				_ShuffleTween.update(true);
				localPosition = this._ShuffleTween.progression;
				if (!_ShuffleTween.animating)
				{
					localPosition = getCorrectGraphicsPos();
					_State = AnimState.ANIM_NONE;
					_DropPosX = _PosX;
					_DropPosY = _PosY;
					_Graphics.UpdateSpecialIcon();
					
					CheckRotation();
					_GSensor.stop();
				}
				animating = true;
				break;
			case AnimState.ANIM_QUEEN_CHANGE_TYPE:
			case AnimState.ANIM_BUBBLE_TO_HAPPEE:			
				//Animating, wait
				_AnimTimer -= UnityEngine.Time.deltaTime;
				if (_AnimTimer <= 0)
				{
					_State = AnimState.ANIM_NONE;
				}
				animating = true;
				break;
			// The timer is set again in actionStarted, so the 1.05 s run from the start of the
			// explosion. The tile is then hidden, shrunk to 0 and marked complete.
			case AnimState.ANIM_EXPLODE:
				_AnimTimer -= UnityEngine.Time.deltaTime;
				if (_AnimTimer <= 0)
				{
					_CollectingComplete = true;
					_Graphics.setScaleCenterPivot(0f);
					_State = AnimState.ANIM_NONE;
					_Graphics.gameObject.SetActive(false);
				}	
				animating = true;
				break;
			// A surviving tile's ice break restores the normal scale and keeps the tile active
			// without marking it complete.
			case AnimState.ANIM_ICE_BREAK:				
				//Animating, wait
				_AnimTimer -= UnityEngine.Time.deltaTime;
				if (_AnimTimer <= 0)
				{
					_Graphics.setScaleCenterPivot(GetNormalScale());
					_State = AnimState.ANIM_NONE;
					_Graphics.gameObject.SetActive(true);
				}				
				animating = true;
				
				break;
			case AnimState.ANIM_ICE_BREAK_DESTROYED:			
				//Animating, wait
				_AnimTimer -= UnityEngine.Time.deltaTime;
				if (_AnimTimer <= 0)
				{
					_CollectingComplete = true;
					_State = AnimState.ANIM_NONE;
					_Graphics.setScaleCenterPivot(GetNormalScale());
					_Graphics.gameObject.SetActive(true);
				}				
				animating = true;
				
				break;
			case AnimState.ANIM_DIE:				
				//Animating, wait
				_AnimTimer -= UnityEngine.Time.deltaTime;
				// Shrinks linearly from 0.7 to 0 as the timer runs out; with 0.1 s left the scale
				// is 0.35.
				float prog = _AnimTimer / ANIM_TIME_COLLECT * CENTERPIVOT_DEFAULT_SCALE;
				_Graphics.setScaleCenterPivot(prog);
				if (_AnimTimer <= 0)
				{
					_Graphics.setScaleCenterPivot(0f);
					_State = AnimState.ANIM_NONE;
					_Graphics.gameObject.SetActive(false);
				}
				
				animating = true;
				break;
			case AnimState.ANIM_COLLECTED:
			case AnimState.ANIM_BUBBLE_REMOVE:
				//Animating, wait
				_AnimTimer -= UnityEngine.Time.deltaTime;

				// The graphics are hidden on every frame of the collect animation. The tile is
				// deactivated and marked complete once the timer ends.
				_Graphics.hideAll ();
	            if (_AnimTimer <= 0)
	            {
	                _Graphics.disableMatchParticle();
	                _Graphics.setScaleCenterPivot(0f);
	                _State = AnimState.ANIM_NONE;
	                _CollectingComplete = true;
	                _Graphics.gameObject.SetActive(false);
	            }
	            animating = true;
			break;
			case AnimState.ANIM_CREATED:
				//Animating, wait
				_AnimTimer -= UnityEngine.Time.deltaTime;
				// Grows from 0 toward 1 while the timer runs, then snaps to the normal scale.
				float progr = 1f - (_AnimTimer / ANIM_TIME_CREATE);
				_Graphics.setScaleCenterPivot(progr);
				if (_AnimTimer <= 0)
				{
					_State = AnimState.ANIM_NONE;
					_Graphics.setScaleCenterPivot(GetNormalScale());
				}
				animating = true;
				break;
			case AnimState.ANIM_REMOVE_FLEAS:
				//Animating, wait
				_AnimTimer -= UnityEngine.Time.deltaTime;
				if (_AnimTimer <= 0)
				{
					_State = AnimState.ANIM_NONE;
					this._TileDirty = true;
					_Graphics.setScaleCenterPivot(GetNormalScale());
				}
				animating = true;
				break;
			case AnimState.ANIM_NONE:
				animating = false;
				break;
			default:
				animating = false;
				break;
		}

		// The gravity sensor follows the drop position only for tiles whose specials allow
		// dropping.
		if ((_SpecialBits & TileBase.SPECIAL_MASK_DOESNT_DROP) == 0 && _GSensor.running)
		{

			_GSensor.update(_DropPosX, _DropPosY);
		}


		return animating;
	}
	
	public void setScaleCenterPivot(float scale)
	{
		this._Graphics.setScaleCenterPivot(scale);
	}
	
	public void setScaleCenterPivot(UnityEngine.Vector3 scale)
	{
		this._Graphics.setScaleCenterPivot(scale);
	}
	
	/// <summary>
	/// Runs once per state after its delay. Pending points are shown, added to the score and
	/// zeroed, so they count only once.
	/// </summary>
	public void actionStarted()
	{
		if (_Points > 0)
		{
			_Graphics.showScore(_Points);
			GameScoreManager.addScore(_Points);
			_Points = 0;
		}
		
		switch (_State)
		{
			case AnimState.ANIM_ICE_BREAK_DESTROYED:
				_Graphics.updateGraphics();
				break;
	
			case AnimState.ANIM_ICE_BREAK: 				
				_Graphics.updateGraphics();
				
				break;

		case AnimState.ANIM_BUBBLE_TO_HAPPEE:

				this._Graphics.updateGraphics();
				

				break;
			case AnimState.ANIM_QUEEN_CHANGE_TYPE:
				AudioManager.playOneShotTotal(AudioManager.ID_SFX_BOSS_ABILITY);
				if (convertColor > 0)
				{
					this.changeColor(convertColor, 0, int.MaxValue);
					convertColor = 0;
				}
				else if (convertToBuzzy)
				{
					this.changeSpecial(TileBase.SPECIAL_BITS_GRUMPEE);
					convertToBuzzy = false;
				}
				else if (convertToBounded)
				{
					this.giveFleas();
					convertToBounded = false;
				}
				else
				{
					this._Graphics.updateGraphics();
				}
				break;
			case AnimState.ANIM_COLLECTED:				
				_Graphics.ChorusGlowState(false);

				// update ref
				GameManager gameManagerRef = GameManager.instance;


				if(_Graphics.specialIcon != null)
				{ 
					_Graphics.specialIcon.SetActive(false);
				}

				// TILE OBJECTIVE ANALYTICS
				// ------------
				// deliver tiles are not an objective, send event
				if (this.specialMatches(TileBase.SPECIAL_BITS_DELIVER))
				{
					this.sendCollectEvent(_CollectedByType);
					AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);
				}
				else
				{
					// A tile matches an objective if its color is an active objective, its special
					// is an unsatisfied objective, or its color matches the boss. A match lights
					// the particle and sends the collect event; otherwise the tutorial is told a
					// wrong color was collected.
					if ((gameManagerRef._ColorTileObjectivesActive & _ColorBits) != 0 || 
					    (gameManagerRef._SpecialTileObjectivesNotSatisfied & _SpecialBits) != 0 || 
					    (gameManagerRef.game.bossTile != null && (gameManagerRef.game.bossTile._ColorBits & _ColorBits) != 0))
					{
						_Graphics.enableMatchParticle();
						// TILE OBJECTIVE ANALYTICS
						// ------------
						this.sendCollectEvent(_CollectedByType);
					}
					else
					{
						TutorialManager.collectedWrongColour();	
					}
					
					// tile should never be collected when in a chain
					if (!InChain)
					{
						AudioManager.addToCollectedColors(this.getColorBits());
					}
				}
				
				// Only the last tile of a chorus-collected chain spawns the chain VFX: super
				// chorus for a super chain, otherwise the not-required one. The required VFX
				// checks _SpecialTileObjectivesNeeded instead of the unsatisfied set, and also
				// counts happees acting as an objective color.
				bool lastInChain = _MyChain != null && _MyChain.getLastTile().Equals(this);
				bool chainIsSuper = _MyChain != null && _MyChain.isSuper();
	
				bool hasColorObjective = (gameManagerRef._ColorTileObjectivesActive & _ColorBits) != 0;
				bool hasSpecialObjective = (gameManagerRef._SpecialTileObjectivesNeeded & _SpecialBits) != 0;
				bool isHappeeOfColorObjective = this.specialMatches(TileBase.SPECIAL_BITS_HAPPEE) && (gameManagerRef._ColorTileObjectivesActive & _ActsAsColorBits) != 0;
				
				if (lastInChain && _CollectedByType == global::TileBase.CollectType.CHORUS)
				{
					GamePlayPool.PrefabKey key = chainIsSuper ? GamePlayPool.PrefabKey.VFX_SUPER_CHORUS : GamePlayPool.PrefabKey.VFX_NOT_REQUIRED;
					VFXManager.Instance.Add(key, _Graphics.transform.localPosition, 0);
				} 
				
				if (hasColorObjective || hasSpecialObjective || isHappeeOfColorObjective)
				{
					VFXManager.Instance.Add(GamePlayPool.PrefabKey.VFX_REQUIRED, _Graphics.transform.localPosition, 0);
				}
				else
				{
					VFXManager.Instance.Add(GamePlayPool.PrefabKey.VFX_NOT_REQUIRED, _Graphics.transform.localPosition, 0);
				}
				break;
			case AnimState.ANIM_REMOVE_FLEAS:
				_Graphics.currentAnim.changeState(GetStaticAnimState());
				_Graphics.updateGraphics();
				break;
			case AnimState.ANIM_EXPLODE:
				_AnimTimer = ANIM_TIME_EXPLODE;
				_Graphics.Death();
				_Graphics.currentAnim.changeState("Death");
			
				break;
		}
		_ActionStarted = true;
	}
	
	
	/// <summary>
	/// Each true call raises the chorus count and applies the chain scale. A false call clears the
	/// count entirely rather than decrementing it.
	/// </summary>
	public virtual void HighlightGonnaExplode(bool gonnaExplode)
	{
		if (gonnaExplode)
		{
			_AffectedByChorusAmount++;
			this._Graphics.setScaleCenterPivot(this.getChainScale());
		}
		else
		{
			_AffectedByChorusAmount = 0;
			this._Graphics.setScaleCenterPivot(this.GetNormalScale());
		}
		
		this.setHighlightAnimState();
	}
	
	public void setActive(bool b)
	{
		if (_Graphics != null)
		{
			_Graphics.gameObject.SetActive(b);

			_Graphics.enabled = true; // HACK!
		}
	}

	public override string ToString()
	{
		return "pos " + new UnityEngine.Vector2(getX(), getY()) + " type " + _ColorBits;
	}

	public void setParent(UnityEngine.Transform parent)
	{
		if (_Graphics != null)
		{
			_Graphics.transform.parent = parent;
		}
	}

	public override void destroy()
	{
		UnityEngine.Object.Destroy(_Graphics.gameObject);
	}

	public void returnToPool()
	{
		TilePool.Instance.tryAddTile(this, true);
	}

	/// <summary>
	/// A touched or chorus-affected tile shows the touched variant, with glow only when affected
	/// but not touched. Otherwise a chained tile shows InChain (InChainSleep for a sleepee) and a
	/// free tile shows its static state.
	/// </summary>
	public virtual void setHighlightAnimState()
	{

		if (this.Touched || _AffectedByChorusAmount > 0)
		{
			_Graphics.currentAnim.changeState(this.getTouchedState());
			_Graphics.ChorusGlowState(!this.Touched && _AffectedByChorusAmount > 0);
			
		}
		else
		{
			string animStateToChange = string.Empty;

			if (_MyChain != null)
			{
				if((_SpecialBits & TileBase.SPECIAL_BITS_SLEEPEE) != 0)
				{
					animStateToChange = "InChainSleep";
				}
				else
				{
					animStateToChange = "InChain";
				}

			}
			else 
			{
				animStateToChange = this.GetStaticAnimState();
			}


			_Graphics.currentAnim.changeState(animStateToChange);
			_Graphics.ChorusGlowState(false);
			
		}
	}
	
	public string getTouchedState()
	{
		if ((_SpecialBits & TileBase.SPECIAL_BITS_FLEA) != 0)
		{
			return "STATE_FLEA_TOUCHED";
		}
		
		if ((_SpecialBits & TileBase.SPECIAL_BITS_SLEEPEE) != 0)
		{
			return "TouchedSleep";
		}
		
		return "Touched";
	}
	
	/// <summary>
	/// Matches exactly one color bit value; combined or zero values return false.
	/// </summary>
	public static bool isNormalSingleColor(int color)
	{
		return
			color == TileBase.COLOR_BITS_GREEN ||
				color == TileBase.COLOR_BITS_RED ||
				color == TileBase.COLOR_BITS_YELLOW ||
				color == TileBase.COLOR_BITS_BLUE ||
				color == TileBase.COLOR_BITS_PURPLE;
	}
	
	/// <summary>
	/// Read-and-clear: returns whether any tile was collected since the last call.
	/// </summary>
	public static bool checkAndResetTilesCollected()
	{
		bool v = _TilesCollectedDirty;
		_TilesCollectedDirty = false;
		return v;
	}
	
	/// <summary>
	/// Marks the tile super for scoring at once. Its look is left to the graphics method makeSuper,
	/// which Invoke calls by name after the delay.
	/// </summary>
	public void makeSuper(float delay)
	{
		this._Super = true;
		this._Graphics.Invoke("makeSuper", delay);
	}
	
	public void makeSuper()
	{
		this._AppearSuper = true;
		this._Super = true;
		this._Graphics.setScaleCenterPivot   (this.GetNormalScale());
		this._Graphics.updateGraphics();
	}


	/// <summary>
	/// Passing false clears both super flags and restores the plain scale.
	/// </summary>
	public void makeSuper(bool isSuper)
	{
		this._AppearSuper = isSuper;
		this._Super = isSuper;
		this._Graphics.setScaleCenterPivot   (this.GetNormalScale());
		this._Graphics.updateGraphics();
	}
	
	
	/// <summary>
	/// A musical aura removes fleas without animation before the background is assigned.
	/// </summary>
	public override void setCurrentBG(GridCellBG bg)
	{
		if (bg != null && bg.type == TileBase.BG_BITS_MUSICAL_AURA && this.specialMatches(TileBase.SPECIAL_BITS_FLEA))
		{
			this.removeFleas(false);
		}
		base.setCurrentBG(bg);
	}
	
	public void removeFleas(bool animate, float delay = 0)
	{
		removeSpecial(TileBase.SPECIAL_BITS_FLEA);
		if (animate)
		{
			setAnimState(AnimState.ANIM_REMOVE_FLEAS, delay);
		}
	}

	/// <summary>
	/// Created anew by each init. The drop code starts it, and Update feeds it the drop position.
	/// </summary>
	private GravitySensor _GSensor;
}
