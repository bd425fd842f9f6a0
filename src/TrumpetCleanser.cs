/*
 * Consumable needing no target that clears fleas from every flea-marked tile on the grid. apply
 * scans the non-empty tiles, calls removeFleas on each match and returns true only if at least one
 * tile had fleas.
 */
using UnityEngine;
using System.Collections.Generic;

class TrumpetCleanser : ConsumableItem
{

	public TrumpetCleanser(com.valnoza.config.generated.ConsumablesEntry e) : base(e)
	{

	}


	public override bool apply()
	{
		List<Tile> tiles = _Game.getGrid().getAllNonEmptyTiles();
		bool applied = false;
		for(int i = 0; i < tiles.Count; i ++)
		{
			Tile tile = tiles[i];
			if(tile != null && tile.specialMatches(TileBase.SPECIAL_BITS_FLEA))
			{
				tile.removeFleas(true, 2.0f);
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
		return other != null && other.specialMatches(TileBase.SPECIAL_BITS_FLEA);
	}


	public override void update()
	{
		
		
	}

	public override void playEffect()
	{
		// The effect prefab is loaded by name from Resources and spawned at the UI root's centre
		// at unit scale.
		GameObject visual = Resources.Load("Booster5") as GameObject;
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
