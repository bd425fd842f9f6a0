/*
 * Turns every tile carrying the bubble-grumpee special bit into a happee in one use, with no
 * target to pick. apply scans the grid's non-empty tiles, plays a change animation on each match
 * and swaps its special; needsPointer and canBeSource both return false.
 */
using UnityEngine;
using System.Collections.Generic;

public class BubbleToHappee : ConsumableItem
{

	public BubbleToHappee(com.valnoza.config.generated.ConsumablesEntry e) : base(e)
	{

	}


	/// <summary>
	/// Returns true only if at least one tile was converted, so a grid with no matching tile
	/// reports the item as not applied.
	/// </summary>
	public override bool apply()
	{
		List<Tile> tiles = _Game.getGrid().getAllNonEmptyTiles();
		bool applied = false;
		for(int i = 0; i < tiles.Count; i ++)
		{
			Tile tile = tiles[i];
			if(tile != null && tileQualifies(tile))
				{
					
						tile.setAnimState( Tile.AnimState.ANIM_QUEEN_CHANGE_TYPE, 1.5f );
						tile.changeSpecial(TileBase.SPECIAL_BITS_HAPPEE);
						applied = true;
				}
		}

		return applied;
	}

	public override void highlight()
	{
	}

	bool tileQualifies(Tile other)
	{
		return other != null && other.specialMatches(TileBase.SPECIAL_BITS_BUBBLE_GRUMPEE);
	}


	public override void update()
	{
		
		
	}

	public override void playEffect()
	{
		GameObject visual = Resources.Load("Booster8") as GameObject;
		visual = GameObject.Instantiate(visual) as GameObject;
		visual.transform.parent = GlobalScope.UIRoot.transform;
		visual.transform.localScale = Vector3.one;
		visual.transform.localPosition = Vector3.zero;
	}

	public override bool needsPointer()
	{
		return false;
	}

	public override bool canBeSource (GridPos pos)
	{
		return false;
	}
}
