/*
 * Holds the rule state of one grid tile and the geometry and rule queries on it. Color and special
 * flags are single bits read from config when the type is first initialised, and the masks below
 * OR them into groups that the query methods test with &. init allocates the health layers and
 * then calls changeColor, which stores the bits, calls the updateGraphics hook, then
 * changeSpecial, which adjusts color for some specials and rebuilds the layers in ensureHealths.
 * reduceHealth then peels those layers one hit at a time, and getHealth reads the current one.
 */
using UnityEngine;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class TileBase
{
	/// <summary>
	/// Values run in sequence except MAGIC = 4, so 3 is unused, ADJACENT is 5 and BUBBLE, declared
	/// after COUNT = 9, is 10.
	/// </summary>
	public enum CollectType
	{
		CHAIN,
		CHORUS,
		DELIVERABLE_LANDED,
		MAGIC = 4,
		ADJACENT,
		TIMER_EXPIRED,
		BOSS_ABILITY,
		MONSTER_BOSS_HIT,
		COUNT,
		BUBBLE,
	}

	/// <summary>
	/// These initializers run in textual order, no later than the first read of a static field, so
	/// the config must already be loaded by then.
	/// </summary>
	public static readonly int COLOR_BITS_GREEN = Config.Instance.TileColorsManager.FindById("GREEN").Bits;
	public static readonly int COLOR_BITS_RED = Config.Instance.TileColorsManager.FindById("RED").Bits;
	public static readonly int COLOR_BITS_PURPLE = Config.Instance.TileColorsManager.FindById("PURPLE").Bits;
	public static readonly int COLOR_BITS_BLUE = Config.Instance.TileColorsManager.FindById("BLUE").Bits;
	public static readonly int COLOR_BITS_YELLOW = Config.Instance.TileColorsManager.FindById("YELLOW").Bits;
	public static readonly int COLOR_BITS_FIRST = COLOR_BITS_GREEN;
	public static readonly int COLOR_BITS_LAST = COLOR_BITS_YELLOW;
	public static readonly int COLOR_ALL = COLOR_BITS_GREEN | COLOR_BITS_RED | COLOR_BITS_PURPLE | COLOR_BITS_BLUE | COLOR_BITS_YELLOW;
	/// <summary>
	/// Counts the numbers 0 through YELLOW's number; for example, if YELLOW is number 4 this is 5.
	/// </summary>
	public static readonly int COLOR_COUNT_NORMALS = Config.Instance.TileColorsManager.FindById("YELLOW").Number + 1;

	public static readonly int SPECIAL_BITS_FIRST_SHIFT = Config.Instance.TileColorsManager.FindById("ICE").Number;

	public static readonly int SPECIAL_BITS_ICE = Config.Instance.TileColorsManager.FindById("ICE").Bits;
	public static readonly int SPECIAL_BITS_FIRST = SPECIAL_BITS_ICE;
	public static readonly int SPECIAL_BITS_DELIVER = Config.Instance.TileColorsManager.FindById("DELIVERY").Bits;
	public static readonly int SPECIAL_BITS_BOSS = Config.Instance.TileColorsManager.FindById("BOSS").Bits;
	public static readonly int SPECIAL_BITS_GRUMPEE = Config.Instance.TileColorsManager.FindById("GRUMPY").Bits;
	public static readonly int SPECIAL_BITS_SLEEPEE = Config.Instance.TileColorsManager.FindById("SLEEPY").Bits;
	public static readonly int SPECIAL_BITS_HAPPEE = Config.Instance.TileColorsManager.FindById("HAPPY").Bits;
	public static readonly int SPECIAL_BITS_FLEA = Config.Instance.TileColorsManager.FindById("FLEA").Bits;

	public static readonly int BG_BITS_TURNTABLE = Config.Instance.TileColorsManager.FindById("GOO").Bits;
	public static readonly int BG_BITS_MUSICAL_AURA = Config.Instance.TileColorsManager.FindById("MUSICAL_AURA").Bits;
	public static readonly int SPECIAL_BITS_SUPER_GRUMPY = Config.Instance.TileColorsManager.FindById("SUPER_GRUMPY").Bits;
	public static readonly int SPECIAL_BITS_TOTEM = Config.Instance.TileColorsManager.FindById("TOTEM").Bits;
	public static readonly int SPECIAL_BITS_BUBBLE_GRUMPEE = Config.Instance.TileColorsManager.FindById("BUBBLE_GRUMPEE").Bits;
	/// <summary>
	/// The three flags below take the next three bit positions above this one; for example, with
	/// shift 20 they are 1&lt;&lt;21, 1&lt;&lt;22 and 1&lt;&lt;23.
	/// </summary>
	public static readonly int SPECIAL_BITS_LAST_COLLECTBLE_SHIFT = Config.Instance.TileColorsManager.FindById("BUBBLE_GRUMPEE").Number;

	/// <summary>
	/// C# uses only the low five bits of a shift count, so the shift plus 3 must stay under 31 for
	/// these to be distinct positive flags.
	/// </summary>
	public static readonly int SPECIAL_BITS_INVISIBLE_TOBOGGAN = 1 << (SPECIAL_BITS_LAST_COLLECTBLE_SHIFT+1);
	public static readonly int SPECIAL_BITS_TOBOGGAN = 1 << (SPECIAL_BITS_LAST_COLLECTBLE_SHIFT+2);
	public static readonly int SPECIAL_BITS_OUT_OF_BOUNDS = 1 << (SPECIAL_BITS_LAST_COLLECTBLE_SHIFT+3);

	public static readonly int SPECIAL_BITS_END_SHIFT = SPECIAL_BITS_LAST_COLLECTBLE_SHIFT+3;

	/// <summary>
	/// Sets every bit from 0 up to the out-of-bounds flag, so color positions are included too;
	/// with shift 20 this is (1&lt;&lt;24)-1.
	/// </summary>
	public static readonly int SPECIAL_ALL = (1 << (SPECIAL_BITS_LAST_COLLECTBLE_SHIFT+4))-1;

	/// <summary>
	/// Each mask is an OR of flags, and a query is true when the tile's special bits share at least
	/// one bit with it.
	/// </summary>
	public static readonly int SPECIAL_MASK_MULTITILE = SPECIAL_BITS_BOSS | SPECIAL_BITS_SUPER_GRUMPY;
	public static readonly int SPECIAL_MASK_NO_GRAPHICS = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS;
	public static readonly int SPECIAL_MASK_NO_SHUFFLE = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_TOBOGGAN |SPECIAL_BITS_BOSS | SPECIAL_BITS_SUPER_GRUMPY | SPECIAL_BITS_ICE | SPECIAL_BITS_DELIVER | SPECIAL_BITS_TOTEM | SPECIAL_BITS_BUBBLE_GRUMPEE;
	public static readonly int SPECIAL_MASK_INDESTRUCTABLE = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_DELIVER;
	public static readonly int SPECIAL_MASK_DOESNT_DROP = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_BOSS | SPECIAL_BITS_SUPER_GRUMPY | SPECIAL_BITS_ICE | SPECIAL_BITS_TOTEM;
	public static readonly int SPECIAL_MASK_COLORLESS = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_DELIVER | SPECIAL_BITS_GRUMPEE | SPECIAL_BITS_BUBBLE_GRUMPEE;
	public static readonly int SPECIAL_MASK_UNTOUCHABLE = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_ICE | SPECIAL_BITS_TOTEM;
	public static readonly int SPECIAL_MASK_CANT_CHAIN = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_ICE | SPECIAL_BITS_DELIVER | SPECIAL_BITS_GRUMPEE | SPECIAL_BITS_BUBBLE_GRUMPEE | SPECIAL_BITS_SUPER_GRUMPY | SPECIAL_BITS_BOSS | SPECIAL_BITS_TOTEM;
	public static readonly int SPECIAL_MASK_NO_CONSU_TARGET = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_DELIVER | SPECIAL_BITS_ICE;
	public static readonly int SPECIAL_MASK_NO_DRUM_VICTIMS = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_DELIVER | SPECIAL_BITS_BOSS | SPECIAL_BITS_SUPER_GRUMPY | SPECIAL_BITS_HAPPEE | SPECIAL_BITS_TOTEM;
	public static readonly int SPECIAL_MASK_DONT_FORCE_OBJS = BG_BITS_TURNTABLE | BG_BITS_MUSICAL_AURA;
	public static readonly int SPECIAL_MASK_CANT_FORCE_COLOR = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_BOSS | SPECIAL_BITS_SUPER_GRUMPY | SPECIAL_BITS_ICE | SPECIAL_BITS_DELIVER | SPECIAL_BITS_GRUMPEE;
	public static readonly int SPECIAL_MASK_CANT_BE_SUPER = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_BOSS | SPECIAL_BITS_SUPER_GRUMPY | SPECIAL_BITS_ICE | SPECIAL_BITS_TOTEM | SPECIAL_BITS_DELIVER;
	public static readonly int SPECIAL_MASK_CANT_BE_INFECTED = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_BOSS | SPECIAL_BITS_SUPER_GRUMPY | SPECIAL_BITS_GRUMPEE | SPECIAL_BITS_ICE | SPECIAL_BITS_DELIVER | SPECIAL_BITS_SLEEPEE | SPECIAL_BITS_FLEA | SPECIAL_BITS_TOTEM;
	public static readonly int SPECIAL_MASK_CANT_TOTEM_CHANGE = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_BOSS | SPECIAL_BITS_SUPER_GRUMPY | SPECIAL_BITS_ICE| SPECIAL_BITS_DELIVER | SPECIAL_BITS_SLEEPEE | SPECIAL_BITS_TOTEM;
	public static readonly int SPECIAL_MASK_CANT_BUBBLE_TARGET = SPECIAL_BITS_INVISIBLE_TOBOGGAN | SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_OUT_OF_BOUNDS | SPECIAL_BITS_BOSS | SPECIAL_BITS_SUPER_GRUMPY | SPECIAL_BITS_ICE| SPECIAL_BITS_DELIVER | SPECIAL_BITS_SLEEPEE | SPECIAL_BITS_TOTEM | SPECIAL_BITS_BUBBLE_GRUMPEE;
	public static readonly int SPECIAL_MASK_MAIN_GRAPHICS = SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_GRUMPEE | SPECIAL_BITS_DELIVER | SPECIAL_BITS_HAPPEE | SPECIAL_BITS_ICE | SPECIAL_BITS_BUBBLE_GRUMPEE;
	public static readonly int SPECIAL_MASK_OVERLAY_GRAPHICS = SPECIAL_BITS_FLEA;
	public static readonly int SPECIAL_MASK_TAKES_ADJACENT_DMG = SPECIAL_BITS_ICE | SPECIAL_BITS_TOTEM;

	public static readonly int SPECIAL_MASK_COLOR_OPTIONAL = SPECIAL_BITS_ICE;

	public const int COLOR_BITS_NONE = 0;
	public const int SPECIAL_BITS_NONE = 0;

	/// <summary>
	/// Indexes into the health arrays. Damage spends layers in this index order, and the count
	/// sizes both arrays.
	/// </summary>
	public const int EXTRADATA_HEALTH_ICE = 0;
	public const int EXTRADATA_HEALTH_SLEEP = 1;
	public const int EXTRADATA_HEALTH_TIMER = 2;
	public const int EXTRADATA_HEALTH_NORMAL = 3;
	public const int EXTRADATA_HEALTH_COUNT = 4;

	public const int TILE_GRAPHIC_WIDTH = 160;
	public const int TILE_GRAPHIC_HEIGHT = 146;
	public const int TILE_GRAPHIC_SIZE_SQ = TILE_GRAPHIC_WIDTH * TILE_GRAPHIC_HEIGHT;
	/// <summary>
	/// Halves of the graphic size: 80 and 73.
	/// </summary>
	public const int TILE_GRAPHIC_SIZE_H = (int)(TILE_GRAPHIC_WIDTH*0.5f);
	public const int TILE_GRAPHIC_SIZE_V = (int)(TILE_GRAPHIC_HEIGHT*0.5f);

	/// <summary>
	/// changeColor sets this and _ColorBits to the same value. A happy special widens only
	/// _ColorBits, so removeSpecial can rebuild the original color from this field.
	/// </summary>
	protected int _ActsAsColorBits;
	protected int _SpecialBits;

	protected int[] _MaxHealths;
	/// <summary>
	/// Per-layer maximum and current health, allocated in init; _HealthI is the layer that damage
	/// hits next.
	/// </summary>
	protected int[] _Healths;

	protected int _HealthI;
	protected bool _IsNewBomb;
	protected int _PosX;
	protected int _PosY;
	protected Rect _Area;
	/// <summary>
	/// -1 has every bit set, so before init this tile shares a color bit with any colored tile.
	/// </summary>
	protected int _ColorBits = -1;
	protected bool _TookAdjDamage;
	protected GridCellBG _CurrentCellBG;

	/// <summary>
	/// Squared so that distance checks can skip the square root: 12.25.
	/// </summary>
	protected const float BLAST_3_RADIUS_SQ = 3.5f*3.5f;

	/// <summary>
	/// Shared by all tiles; isInside reads only _STileOctCornerOfstNorm, which stays 0 until
	/// something assigns it.
	/// </summary>
	public static float _STileOctWH;
	public static float _STileOctWH_H;
	public static float _STileOctCornerOfst;
	public static float _STileOctCornerOfstNorm;

	public int SpecialBits{get{return _SpecialBits;}}
	public int PosX{get{return _PosX;}}
	public int PosY{get{return _PosY;}}
	
	/// <summary>
	/// With c as _STileOctCornerOfstNorm, the four tests accept exactly the offsets where
	/// |offX+offY| and |offX-offY| are both at most 2c, boundaries included, and no test bounds
	/// offX or offY alone. For example, with c = 0.5, (0.9, 0) is inside, while (0.6, 0.6) fails
	/// the last test because its sum, 1.2, exceeds 1.
	/// </summary>
	public bool isInside(float offX, float offY) 
	{

		if (offX+_STileOctCornerOfstNorm < -_STileOctCornerOfstNorm-offY) return false; //left high corner  y=-x
		if (-(offX-_STileOctCornerOfstNorm) < -_STileOctCornerOfstNorm-offY) return false; //right high corner y=x
		if (  offY-_STileOctCornerOfstNorm > (offX+_STileOctCornerOfstNorm)) return false; //left low corner y=x
		if (-(offX-_STileOctCornerOfstNorm) < (offY-_STileOctCornerOfstNorm)) return false; //right low corner y=-x

		return true;
	}
	

	public virtual bool wantsToBeTouched{get{return false;}}
	
	public bool predictionCollected{get;set;} 
	

	public bool tookAdjDamage 
	{
		get
		{
			return _TookAdjDamage;
		}
		set
		{
			_TookAdjDamage = value;
		}
	}
	
	/// <summary>
	/// Only init sets _Area; this changes position alone.
	/// </summary>
	public virtual void setNewPos(int x, int y)
	{
		_PosX = x;
		_PosY = y;
	}

	/// <summary>
	/// Writes the field directly instead of calling changeSpecial, so color and health layers are
	/// left as they were.
	/// </summary>
	public virtual void revive()
	{
		_TookAdjDamage = false;
		_SpecialBits = SPECIAL_BITS_NONE;
	}
	
	/// <summary>
	/// The arrays must exist before changeColor, because ensureHealths writes into them. Given
	/// healths fill both arrays, shorter input leaves the rest at 0, and CopyTo throws if more than
	/// four are passed. ensureHealths then overwrites the normal and sleep entries and may
	/// overwrite ice, so only the timer layer is always kept as given.
	/// </summary>
	public virtual void init(int x, int y, int colorBits, int specialBits, int[] healths = null)
	{
		_Area = new Rect(x, y, 1, 1);
		setNewPos(x, y);

		_HealthI = 0;
		
		_MaxHealths = new int[EXTRADATA_HEALTH_COUNT];
		_Healths = new int[EXTRADATA_HEALTH_COUNT];
		
		if (healths != null) 
		{
			healths.CopyTo(_MaxHealths,0);
			healths.CopyTo(_Healths,0);
		}
		changeColor(colorBits, specialBits);
	}
	
	/// <summary>
	/// Rebuilds the layers from the current bits. Sleep and ice take at least 1 from their maximum,
	/// which refills a damaged layer whenever this reruns. A tile whose only special is ice and
	/// whose color is 0 gets normal health 0, and its ice entry keeps whatever value it already
	/// had. The scan stops at the normal layer even when it is 0, so getHealth reads a valid slot.
	/// </summary>
	void ensureHealths() 
	{
		_MaxHealths[EXTRADATA_HEALTH_NORMAL] = _Healths[EXTRADATA_HEALTH_NORMAL] = 1;

		if((_SpecialBits & SPECIAL_BITS_SLEEPEE) != 0) 
		{
			var prevVal = _MaxHealths[EXTRADATA_HEALTH_SLEEP];
			_MaxHealths[EXTRADATA_HEALTH_SLEEP] = _Healths[EXTRADATA_HEALTH_SLEEP] = Mathf.Max(1,prevVal);
		} 
		else 
		{
			_MaxHealths[EXTRADATA_HEALTH_SLEEP] = _Healths[EXTRADATA_HEALTH_SLEEP] = 0;
		}
		
		
		if((_SpecialBits & SPECIAL_BITS_ICE) != 0) 
		{
			if(_SpecialBits == SPECIAL_BITS_ICE && _ColorBits == 0) 
			{
				_MaxHealths[EXTRADATA_HEALTH_NORMAL] = _Healths[EXTRADATA_HEALTH_NORMAL] = 0;
			} 
			else 
			{
				var prevVal = _MaxHealths[EXTRADATA_HEALTH_ICE];
				_MaxHealths[EXTRADATA_HEALTH_ICE] = _Healths[EXTRADATA_HEALTH_ICE] = Mathf.Max(1,prevVal);
			}
		} 
		else 
		{
			_MaxHealths[EXTRADATA_HEALTH_ICE] = _Healths[EXTRADATA_HEALTH_ICE] = 0;
		}
		
		_HealthI = EXTRADATA_HEALTH_ICE;
		
		while(_HealthI < EXTRADATA_HEALTH_COUNT-1 && _Healths[_HealthI] == 0) 
		{
			++_HealthI;
		}
	}
	
	/// <summary>
	/// updateGraphics runs before changeSpecial, so an override sees colorBits as passed, before
	/// they are cleared or widened.
	/// </summary>
	public virtual void changeColor(int colorBits, int specialType, int bits = int.MaxValue)
	{
		_ActsAsColorBits = _ColorBits = colorBits;
		_SpecialBits = specialType;
		
		updateGraphics(true);
		
		changeSpecial(specialType);
	}
	
	public virtual void updateGraphics(bool force = false)
	{
	}

	/// <summary>
	/// The colorless case wins when a happy flag is also set. Happy sets _ColorBits to every color,
	/// which makes matches() accept any colored neighbour. ensureHealths must run last because it
	/// reads both fields set here.
	/// </summary>
	public virtual void changeSpecial(int specialType)
	{
		_SpecialBits = specialType;
		if((specialType & SPECIAL_MASK_COLORLESS) != 0)
		{
			_ActsAsColorBits = _ColorBits = COLOR_BITS_NONE;
		}
		else if((specialType & SPECIAL_BITS_HAPPEE) != 0)
		{
			_ColorBits = COLOR_ALL;
		}
		
		ensureHealths();
	}
	
	public Rect getArea()
	{
		return _Area;
	}
	
	public bool specialMatches(int mask)
	{
		return (_SpecialBits & mask) != COLOR_BITS_NONE;
	}

	/// <summary>
	/// Starts again from _ActsAsColorBits and reruns the whole color path. For example, red plus
	/// happy has _ColorBits equal to COLOR_ALL, and removing HAPPEE calls changeColor(RED, 0),
	/// which leaves it plain red.
	/// </summary>
	public void removeSpecial(int mask)
	{
		changeColor(_ActsAsColorBits, (_SpecialBits & ~mask));
	}
	
	public int getSpecialBits()
	{
		return _SpecialBits;
	}
	
	public int getColorBits()
	{
		return _ColorBits;
	}
	
	public int getAllBits()
	{
		return _ColorBits | _SpecialBits;
	}
	
	
	public int getActsAsColorBits()
	{
		return _ActsAsColorBits;
	}

	public int getX()
	{
		return _PosX;
	}
	
	public int getY()
	{
		return _PosY;
	}
	
	public GridPos getCoordinates()
	{
		return new GridPos(_PosX, _PosY);
	}

	public bool isDroppable()
	{
		return !_IsNewBomb && (_SpecialBits & SPECIAL_MASK_DOESNT_DROP) == 0;
	}

	public bool canForceDropRateWith()
	{
		return (_SpecialBits & SPECIAL_MASK_CANT_FORCE_COLOR) == 0;
	}

	public bool throughDroppable()
	{
		// True for new bombs and for either toboggan flag.
		return isNewBomb() || (_SpecialBits & (SPECIAL_BITS_TOBOGGAN | SPECIAL_BITS_INVISIBLE_TOBOGGAN)) != 0;
	}
	
	public bool isNoSpecial()
	{
		return _SpecialBits == SPECIAL_BITS_NONE;
	}

	public virtual int getHealth()
	{
		// Returns 0 before init, while the arrays are null, and once reduceHealth has advanced
		// past every layer.
		if(_Healths == null || _HealthI >= _Healths.Length) return 0;
		
		return _Healths[_HealthI];
	}

	public virtual int getHealthPrc()
	{
		if(_Healths == null || _HealthI >= _Healths.Length) return 0;
		
		// An integer percentage that truncates, so 1 of 3 gives 33.
		return (_Healths[_HealthI]*100 / _MaxHealths[_HealthI]);
	}
	
	/// <summary>
	/// Needs init first, because _Healths is allocated there. Unlike ensureHealths, the scan can
	/// reach the array length. For example, with ice 1 and normal 1, the first hit moves to the
	/// normal layer, and the second moves to index 4, where getHealth reports 0.
	/// </summary>
	public virtual void reduceHealth(Chain chain, CollectType type)
	{
		if(_HealthI < _Healths.Length)
		{
			_Healths[_HealthI]--;
			
			while(_HealthI < _Healths.Length && _Healths[_HealthI] <= 0)
			{
				++_HealthI;
			}
		}
	}

	public virtual int affectedByChorusAmount
	{
		get{return 0;}	
	}
	
	public virtual bool InChain
	{
		get{return false;}	
	}
	
	public bool isNewBomb()
	{
		return _IsNewBomb;
	}

	public bool notAffectedByChorus()
	{
		// The ice check only matters when ice is combined with one of these flags: ice plus
		// delivery gives false.
		return (_SpecialBits & SPECIAL_MASK_INDESTRUCTABLE) != 0 && (_SpecialBits & SPECIAL_BITS_ICE) == 0;
	}


	public bool isNotConnectable()
	{
		return (_SpecialBits & SPECIAL_MASK_COLORLESS) != 0;
	}

	/// <summary>
	/// The tile's own cell is never in range. A super hit adds the four cells exactly two steps
	/// away on both axes. Otherwise the radius is 1, which isInRangePythagoras turns into squared
	/// distance 2.25, so the eight neighbours qualify but (2, 0) does not.
	/// </summary>
	public bool inRange(int victX, int victY, int gridW, int gridH, bool super)
	{
		int difX = victX - getX();
		int difY = victY - getY();

		if(difX == 0 && difY == 0)
		{
			return false;
		}

		if(super && difX*difX == 4 && difY*difY == 4)
		{
			return true;
		}

		return isInRangePythagoras(victX, victY, 1);
	}
	
	public int manhattanDistance(Tile b)
	{
		return manhattanDistance(b.getX(), b.getY(), _PosX, _PosY);
	}
	
	/// <summary>
	/// For example, (1, 2) to (4, 0) is 3 + 2 = 5.
	/// </summary>
	public static int manhattanDistance(int x, int y, int ax, int ay)
	{
		return Mathf.Abs(x - ax) + Mathf.Abs(y - ay);
	}
	
	public float pythagorasDistance(Tile b)
	{
		return pythagorasDistance(b.getX(), b.getY());
	}

	public float pythagorasDistance(float x, float y)
	{
		float xDiff = x - PosX;
		float yDiff = y - PosY;

		return Mathf.Sqrt(xDiff*xDiff + yDiff*yDiff);
	}

	/// <summary>
	/// Adds half a cell before squaring. For example, range 2 gives 6.25, so offset (2, 1) at 5 is
	/// inside and (2, 2) at 8 is not.
	/// </summary>
	public bool isInRangePythagoras(int x, int y, float range)
	{
		range += 0.5f;
		range *= range;

		float xDiff = x - PosX;
		float yDiff = y - PosY;

		return (xDiff*xDiff + yDiff*yDiff <= range);
	}

	/// <summary>
	/// True when the colors share a bit and neither tile carries a flag from
	/// SPECIAL_MASK_CANT_CHAIN. A colorless tile has color 0, so it never matches.
	/// </summary>
	public bool matches(TileBase other)
	{
		if(other == null)
		{
			return false;
		}

		//Do the bits match?
		bool stopMatch = (_ColorBits & other._ColorBits) != 0;

		//Can one of them chain?
		stopMatch &= ((_SpecialBits | other._SpecialBits) & SPECIAL_MASK_CANT_CHAIN) == 0;

		return stopMatch;
	}

	public bool goodForForcingMatch(TileBase toWhom)
	{
		if(toWhom == null)
		{
			return false;
		}

		// Only two tiles that have no specials and share no color bit pass; red and blue give
		// true, red and red give false.
		return (_ColorBits & toWhom._ColorBits) == 0 && (_SpecialBits | toWhom._SpecialBits) == 0;
	}

	/// <summary>
	/// Tests the segment from previous to this tile against chain segments i-1 to i for i up to
	/// Count-2. The final segment is never tested, and with fewer than three tiles the result is
	/// false. With four tiles, segments 0-1 and 1-2 are tested.
	/// </summary>
	public bool connectionIntersects(Chain chain, TileBase previous)
	{
		var lastX = previous.getX();
		var lastY = previous.getY();

		List<Tile> ctiles = chain.getTiles();
		int maxNum = ctiles.Count;

		for(int i = 1; i < maxNum-1; ++i)
		{
			TileBase aa = ctiles[i-1];
			TileBase bb = ctiles[i];

			if(Tools2D.lineSegmentsIntersect(lastX, lastY, PosX, PosY, aa.getX(), aa.getY(), bb.getX(), bb.getY()))
			{
				return true;
			}
		}

		return false;
	}

	public virtual int getW()
	{
		return 1;
	}

	public virtual int getH()
	{
		return 1;
	}
	
	/// <summary>
	/// These hooks do nothing here; they act only where a subclass overrides them.
	/// </summary>
	public virtual void destroy()
	{
	}

	public virtual void ResetToStatic()
	{

	}
	
	public virtual void markDropStartPos(int i, int i2, int h)
	{
	}
	
	public virtual void resetDamageStatus()
	{
	}
	
	public virtual void setColliderStatus()
	{
	}

	public virtual void disableCollider()
	{
	}

	public virtual void setCurrentBG(GridCellBG bg)
	{
		_CurrentCellBG = bg;
	}

	public GridCellBG getCurrentBG()
	{
		return _CurrentCellBG;
	}

	public int getCurrentBGType()
	{
		// Returns 0 when no background cell is set.
		if(_CurrentCellBG == null)
		{
			return 0;
		}

		return _CurrentCellBG.type;
	}
}
