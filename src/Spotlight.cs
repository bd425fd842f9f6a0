/*
 * Consumable that makes the chosen tile super, provided it is not already super and has no
 * can't-be-super bit. setTarget stores the tile, highlight then marks only that tile when it
 * qualifies, and apply repeats the same test before converting it. canBeSource accepts only tiles
 * that are already super.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spotlight : ConsumableItem
{
	const float					COLLECT_DELAY = 1.0f;

	public Spotlight(com.valnoza.config.generated.ConsumablesEntry e) : base(e)
	{
		
	}

	public override bool apply()
	{
		base.apply();
		if(_SelectedTile != null && !_SelectedTile.super && ((_SelectedTile.getSpecialBits() & TileBase.SPECIAL_MASK_CANT_BE_SUPER) == 0))
			{
			_SelectedTile.makeSuper(1.2f);
			_SelectedTile.HighlightGonnaExplode(false);
			return true;
			}
		return false;
	}

	public override void highlight()
	{
		List<Tile> positions = new List<Tile>();
		foreach(TileBase t in _Grid.getTiles())
		{
			if( t != null && t is Tile)
			{
				Tile other = t as Tile;
				if(tileQualifies(other))
				{
					positions.Add(other);
				}
			}
		}
		_Game.paintHighLight(positions,2);
	}

	bool tileQualifies(Tile other)
	{
		// highlight compares every tile against _SelectedTile, so at most one tile is painted.
		return _SelectedTile != null && !_SelectedTile.super && ((_SelectedTile.getSpecialBits() & TileBase.SPECIAL_MASK_CANT_BE_SUPER) == 0) && _SelectedTile == other;
	}

	public override void update()
	{
		
		
	}

	public override void playEffect()
	{
		GameObject visual = Resources.Load("Booster1") as GameObject;
		visual = GameObject.Instantiate(visual) as GameObject;
		visual.transform.parent = GlobalScope.UIRoot.transform;
		visual.transform.localScale = Vector3.one;
		// The effect is placed at the selected tile's position, so _SelectedTile must be set
		// first.
		visual.transform.localPosition = _SelectedTile.position;
	}

	public override bool canBeSource (GridPos pos)
	{
		TileBase target = _Grid.getTile(pos);
		
		return target != null && target is Tile && ((Tile)target).super 
			&& !target.specialMatches(TileBase.SPECIAL_MASK_MULTITILE | TileBase.SPECIAL_MASK_NO_CONSU_TARGET);
	}
}
