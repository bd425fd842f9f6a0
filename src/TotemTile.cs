using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The metronome: a fixed tile of one colour that cannot be chained or collected. Every hit it
/// takes (a chain or chorus next to it, a chorus over it) charges it by one beat, the rattle
/// booster by its power. Once full, GameConnect.handleTotems picks up to six tiles, the totem
/// turns them into its colour and starts again from empty.
/// </summary>
public class TotemTile : Tile
{
	public const int MAX_CHARGE = 4;
	const float FIRE_TIME = 1f;
	const float CONVERT_DELAY = 0.5f;

	static readonly int[] NEIGHBOURS_X = new int[] { 0, 0, -1, 1 };
	static readonly int[] NEIGHBOURS_Y = new int[] { 1, -1, 0, 0 };

	TotemTileGraphics _TotemGraphics;
	int _Charge;
	int _FakeCharge;
	float _FireTimer;

	public TotemTile(TotemTileGraphics prefab)
	{
		_TotemGraphics = prefab;
		_Graphics = prefab;
		_Graphics.setTile(this);
	}

	public override void init(int x, int y, int color, int specialType, int[] healths = null)
	{
		_Charge = 0;
		_FakeCharge = 0;
		_FireTimer = 0;
		base.init(x, y, color, specialType, healths);
		showCharge();
	}

	/// <summary>
	/// Marks the neighbouring board cells whose chains charge the totem, under the grid's
	/// background. Called once the whole grid is filled.
	/// </summary>
	public void SetBGGraphics(GridRectangular grid)
	{
		_TotemGraphics.clearMarks();
		for(int i = 0; i < NEIGHBOURS_X.Length; i++)
		{
			int x = _PosX + NEIGHBOURS_X[i];
			int y = _PosY + NEIGHBOURS_Y[i];
			TileBase n = grid.getTile(x, y);
			if(n != null && !n.specialMatches(TileBase.SPECIAL_BITS_OUT_OF_BOUNDS))
			{
				_TotemGraphics.addMark(grid._BGParent, getGraphicsPos3Static(x, y));
			}
		}
	}

	/// <summary>
	/// The charge the chain being drawn would give, shown until RemoveFake.
	/// </summary>
	public void FakeCharge(int amount)
	{
		_FakeCharge = amount;
		showCharge();
	}

	public void RemoveFake()
	{
		FakeCharge(0);
	}

	public void BoosterCharge(int power)
	{
		charge(power);
	}

	public bool IsFullyCharged()
	{
		return _Charge >= MAX_CHARGE;
	}

	public bool IsAnimating()
	{
		return _FireTimer > 0;
	}

	/// <summary>
	/// Turns the victims into the totem's colour, each after a short shock, and empties the totem.
	/// </summary>
	public void ExplodeAndReset(List<Tile> victims)
	{
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_TOTEM_EXPLODE);
		_TotemGraphics.fire();
		int color = getColorBits();
		foreach(Tile victim in victims)
		{
			victim.convertColor = color;
			victim.currentAnim.changeState("Electroshock");
			victim.setAnimState(AnimState.ANIM_QUEEN_CHANGE_TYPE, CONVERT_DELAY);
		}
		_Charge = 0;
		_FakeCharge = 0;
		_FireTimer = FIRE_TIME;
		showCharge();
	}

	/// <summary>
	/// A hit charges instead of collecting, so the totem never dies. Boss abilities and bubbles do
	/// not charge it.
	/// </summary>
	public override void Collect(TileBase.CollectType collectType, Chain chain, float delay, bool super = false)
	{
		if(collectType == CollectType.BOSS_ABILITY || collectType == CollectType.BUBBLE)
		{
			return;
		}
		charge(1);
	}

	public override bool Update()
	{
		bool animating = base.Update();
		if(_FireTimer > 0)
		{
			_FireTimer -= Time.deltaTime;
		}
		return animating;
	}

	void charge(int amount)
	{
		_FakeCharge = 0;
		_Charge = Mathf.Min(_Charge + amount, MAX_CHARGE);
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_TOTEM_ELEMENT);
		showCharge();
	}

	void showCharge()
	{
		_TotemGraphics.showBeatsLeft(Mathf.Max(MAX_CHARGE - _Charge - _FakeCharge, 0));
	}
}
