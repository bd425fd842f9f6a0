/*
 * Consumable needing no target that charges every totem on the grid by the config Power. apply
 * walks the grid's totem list, skipping null entries, and returns true if at least one totem was
 * charged, false for an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

class TotemRattle : ConsumableItem
{

	public TotemRattle(com.valnoza.config.generated.ConsumablesEntry e) : base(e)
	{

	}


	public override bool apply()
	{
		List<TotemTile> tiles = _Game.getGrid().totems;
		bool applied = false;
		for(int i = 0; i < tiles.Count; i ++)
		{
			TileBase tile = tiles[i];
			if(tile != null && tile is TotemTile)
				{
					((TotemTile)tile).BoosterCharge(_Conf.Power);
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
		return other != null && other is TotemTile;
	}


	public override void update()
	{
		
		
	}

	public override void playEffect()
	{
		// The effect prefab is loaded by name and spawned at the UI root's centre at unit scale.
		GameObject visual = Resources.Load("Booster6") as GameObject;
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
