/*
 * Collects every grid tile that qualifies against the selected tile: it must share that tile's
 * colour, or share it together with one of the SPECIAL_MATCHES bits. Each collected tile uses a
 * two-second MAGIC delay. highlight previews the same set through the same tileQualifies test, and
 * canBeSource limits which tiles may be picked.
 */
using System.Collections.Generic;
using UnityEngine;
using com.valnoza.config.generated;


public class Drums : ConsumableItem
{
	private const float COLLECT_DELAY = 2.0f;
	/// <summary>
	/// Only these special bits count toward a special match in tileQualifies.
	/// </summary>
	private readonly int SPECIAL_MATCHES = (TileBase.SPECIAL_BITS_GRUMPEE | TileBase.SPECIAL_BITS_BUBBLE_GRUMPEE | TileBase.SPECIAL_BITS_HAPPEE);
	
	
	public Drums (ConsumablesEntry e) : base(e)
	{
	}
	
	/// <summary>
	/// Returns true if at least one tile was collected. With no selected tile nothing is collected,
	/// but the adjacent-damage flags below are still cleared.
	/// </summary>
	public override bool apply ()
	{
		base.apply();
		
		bool pass = false;
		if(_SelectedTile != null) {
			foreach(Tile tile in _Grid.getAllNonEmptyTiles()) {
				if(tileQualifies(tile)) {
					tile.HighlightGonnaExplode(false);
					_Game.collectTile(tile, TileBase.CollectType.MAGIC, COLLECT_DELAY, false);
					
					// Zero health after collecting means the tile is gone, so its damaged
					// neighbours are collected too, as ADJACENT, on the same delay.
					if(tile.getHealth() == 0) { 
						List<Tile> damaged = _Grid.getAdjacentDamaged(tile.getX(), tile.getY(), false);
						if(damaged != null) {
							for(int j = 0; j < damaged.Count; j++) {
								_Game.collectTile(damaged[j], TileBase.CollectType.ADJACENT, COLLECT_DELAY, false);
							}
						}
					}
					
					pass = true;
				}
			}
		}
		
		//reset damage overrides
		foreach(TileBase t in _Grid.getTiles()) {
			// This runs over every grid slot, not just qualifying ones, so no tile keeps
			// tookAdjDamage set after apply returns.
			if(t != null) {
				t.tookAdjDamage = false;
			}
		}
		
		return pass;
	}
	
	public override void highlight ()
	{
		List<Tile> tilesToHilite = new List<Tile>();
		foreach(TileBase b in _Grid.getTiles()) {
			if(b != null && (b as TileBase is Tile)) {
				Tile t = (b as TileBase as Tile);
				if(tileQualifies(t)) {
					tilesToHilite.Add(t);
				}
			}
		}
		_Game.paintHighLight(tilesToHilite, 2);
		_Game.updateConsuPrediction(tilesToHilite);
	}
	
	public override bool canBeSource(GridPos pos)
	{
		TileBase t = _Grid.getTile(pos);
		return t != null && !t.specialMatches(TileBase.SPECIAL_MASK_MULTITILE|TileBase.SPECIAL_MASK_NO_CONSU_TARGET|TileBase.SPECIAL_BITS_HAPPEE|TileBase.SPECIAL_BITS_TOTEM);
	}
	
	/// <summary>
	/// Example: with source colour 4, a plain colour-4 tile qualifies by colour alone. Two
	/// colourless tiles (colour 0) qualify only if both carry a SPECIAL_MATCHES bit. Tiles matching
	/// SPECIAL_MASK_NO_DRUM_VICTIMS are always excluded.
	/// </summary>
	private bool tileQualifies(Tile other)
	{
		int sourceColor = _SelectedTile.getColorBits ();
		int sourceSpecial = _SelectedTile.getSpecialBits ();
		int otherColor = other.getColorBits ();
		int otherSpecial = other.getSpecialBits ();
		bool specialHit = otherColor > 0 && sourceColor == otherColor;
		bool specialMatch = (otherSpecial & sourceSpecial & SPECIAL_MATCHES) > 0 && sourceColor == otherColor;
		bool res = _SelectedTile != null && other != null && ( specialHit || specialMatch ) && !other.specialMatches(TileBase.SPECIAL_MASK_NO_DRUM_VICTIMS);

		return res;
	}
	
	public override void update() 
	{ 
	}
	
	public override void playEffect()
	{
		GameObject newApplause = PowerUpsPool.Instance.GetApplause();
		newApplause.SetActive(true);
		newApplause.transform.localPosition = new Vector3(0.0f, -200.0f, 0.0f);
		
		AudioManager.PlayPowerupSound(AudioManager.ID_SFX_CONSUMABLE_APPLAUSE);
	}
}
