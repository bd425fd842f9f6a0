/*
 * Timed consumable that paints a musical-aura background on free cells in the 3x3 square around
 * the chosen position and clears it again after one turn. canBeUsed scans the whole grid for a
 * usable source and a free target, highlight previews the same 3x3 cells apply will try, and apply
 * records every cell it changed in _Positions. newTurn counts _TurnsToGo down and, on reaching
 * zero, removes the aura from those cells and refreshes their tiles; hasDuration returns true for
 * this item.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicalAuraQuaver : ConsumableItem
{
	const float					COLLECT_DELAY = 2.0f;
	List<GridPos>				_Positions;
	int							_TurnsToGo;

	public MusicalAuraQuaver(com.valnoza.config.generated.ConsumablesEntry e) : base(e)
	{

	}
	/// <summary>
	/// The masks grow stricter: cells skipped for background, then cells that cannot be a source
	/// (adding ice and totem), then cells that cannot be a target (adding toboggan).
	/// </summary>
	static int					_NoBGBits = TileBase.SPECIAL_MASK_MULTITILE | TileBase.SPECIAL_BITS_INVISIBLE_TOBOGGAN | TileBase.SPECIAL_BITS_OUT_OF_BOUNDS;
	static int					_NoSourceBits = _NoBGBits | TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_TOTEM;
	static int					_NoTargetBits = _NoSourceBits | TileBase.SPECIAL_BITS_TOBOGGAN;
	public override bool apply()
	{
		base.apply();
		// A fresh list each use, so newTurn clears only cells from the latest apply.
		_Positions = new List<GridPos>();
		//All selected tiles within 3x3 square get BG.
		bool success = false;
		
		for(int i = 0; i < _Grid.getGridW(); i ++)
		{
			for(int j = 0 ; j < _Grid.getGridH(); j ++)
			{
				// The whole grid is scanned and filtered to cells within one step of _Position on
				// both axes; with _Position (0,0) only (0,0), (1,0), (0,1) and (1,1) pass, so
				// corners and edges yield fewer cells.
				if(Mathf.Abs(i - _Position.x) <= 1 && Mathf.Abs(j - _Position.y) <= 1)
				{
					TileBase tile = _Grid.getTile(i,j);
					GridCellBG bg = _Grid.getCellBG(i, j);
					// Only cells with no background or background type 0 are painted; a cell is
					// skipped when its tile matches any no-target bit, while an empty cell still
					// qualifies.
					if(bg == null || bg.type == 0)
					{
						if( tile == null || !tile.specialMatches(_NoTargetBits))
						{
							// A cell counts as changed only when setBGType reports success, and
							// only those cells are recorded for later removal.
							if(_Grid.setBGType(TileBase.BG_BITS_MUSICAL_AURA, i, j, true))
							{
								success = true;
								_Positions.Add(new GridPos(i,j));
								if(tile != null)
								{
									// The tile is handed the updated background; only a Tile then
									// redraws its graphics.
									tile.setCurrentBG(_Grid.getCellBG(i,j));
									if(tile is Tile)
									{
										((Tile)tile).updateGraphics(true);
									}
								}
							}
						}
					}
				}
			}
		}
		if(success)
		{
			// One turn of duration; when nothing was painted _TurnsToGo is left unchanged.
			_TurnsToGo = 1;
		}
		return success;
	}

	public override bool canBeUsed(GameConnect game) 
	{
		// _Grid is taken from the passed game, so this check works before setGame has been called.
		_Grid = game.getGrid();
		bool sourceFound = false;
		bool targetFound = false;
		for(int i = 0; i < _Grid.getGridW(); i ++)
		{
			for(int j = 0 ; j < _Grid.getGridH(); j ++)
			{
				TileBase tile = _Grid.getTile(i,j);
				GridCellBG bg = _Grid.getCellBG(i, j);
				bool noCell = (bg == null || bg.type == 0);
				//Must have at least one tile around that could be used.
				if(!sourceFound && noCell && canBeSource(new GridPos(i,j)))
				{
					sourceFound = true;
				}
				//Must have at least one place where the effect could be placed.
				if(!targetFound && noCell)
				{
					if(tile == null || (!tile.specialMatches(_NoTargetBits)))
					{
						targetFound = true;
					}
				}
				// Returns as soon as both a source and a target have been found anywhere on the
				// grid; they need not be the same cell.
				if(targetFound && sourceFound)
				{
					return true;
				}
			}
		}
		return false;
	}

	public override void highlight()
	{
		List<GridPos> positions = new List<GridPos>();
		for(int i = 0; i < _Grid.getGridW(); i ++)
		{
			for(int j = 0 ; j < _Grid.getGridH(); j ++)
			{
				if(Mathf.Abs(i - _Position.x) <= 1 && Mathf.Abs(j - _Position.y) <= 1)
				{
					TileBase tile = _Grid.getTile(i,j);
					GridCellBG bg = _Grid.getCellBG(i, j);
					if(bg == null || bg.type == 0)
					{
						if( tile == null || !tile.specialMatches(_NoTargetBits))
						{
							positions.Add(new GridPos(i,j));
						}
					}
				}
			}
		}
		// Shows the cells apply will attempt, though apply can still skip a cell if setBGType
		// refuses it.
		_Game.paintHighLightPos(positions,2);
	}

	public override bool canBeSource(GridPos pos)
	{
		
		// Positions outside the grid are never a source.
		if(_Grid.isInside(pos))
		{
			TileBase other = _Grid.getTile(pos);
			return other != null && !other.specialMatches(_NoSourceBits);
		}
		return false;
	}

	public override void update()
	{
	}

	public override void playEffect()
	{
		GameObject visual = PowerUpsPool.Instance.GetQuaver();
		visual.SetActive(true);
		visual.transform.localPosition = new Vector3(0f,-200f,0f);
		AudioManager.PlayPowerupSound(AudioManager.ID_SFX_CONSUMABLE_QUAVER);
	}
	
	public override bool hasDuration()
	{
		return true;
	}
	
	public override bool newTurn()
	{
		// Pre-decrement: with _TurnsToGo 1 the first call drops it to 0 and clears the aura; later
		// calls go negative, enter the branch again and, with the list empty, just return true.
		if(--_TurnsToGo <= 0)
		{
			foreach(GridPos pos in _Positions)
			{
				//Remove from cellBG
				GridCellBG bg = _Grid.getCellBG(pos.x, pos.y);
				if(bg != null)
				{
					bg.removeType(TileBase.BG_BITS_MUSICAL_AURA);
				}
				
				//Update tile
				
				Tile tile = _Grid.getNonEmptyTile(pos.x, pos.y);
				if(tile != null)
				{
					tile.setCurrentBG(_Grid.getCellBG(pos.x, pos.y));
					tile.updateGraphics(true);
				}
				
			}
			_Positions.Clear();
			return true;
		}
		return false;
	}
}
