/*
 * Pre-game item that converts up to the config Power random tiles into happees, choosing only
 * tiles with none of the NON_CHANGEABLES special bits, and keeps them in _Highlighted for the
 * intro animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PreHappees : PreGameConsumable
{
	public PreHappees(com.valnoza.config.generated.ConsumablesEntry e) : base(e){}
	
	private static readonly int NON_CHANGEABLES = 
		
		TileBase.SPECIAL_BITS_INVISIBLE_TOBOGGAN | TileBase.SPECIAL_BITS_OUT_OF_BOUNDS |  
			
			TileBase.SPECIAL_BITS_SUPER_GRUMPY | TileBase.SPECIAL_BITS_DELIVER | 
			
			TileBase.SPECIAL_BITS_HAPPEE |
			
			TileBase.SPECIAL_BITS_TOBOGGAN | TileBase.SPECIAL_BITS_TOTEM |
			
			TileBase.SPECIAL_BITS_BOSS | TileBase.SPECIAL_BITS_ICE;
			
			
	public override void apply(GameConnect game)
	{
			base.apply(game);
				
				_Highlighted = new List<Tile>();
				List<Tile> candidates = new List<Tile>();
				foreach(Tile tile in game.getGrid().getAllNonEmptyTiles()) 
				{
					if( tile != null && (tile.getSpecialBits() & (NON_CHANGEABLES)) == 0 )
					{
						candidates.Add(tile);
					}				
				}
				int power = _Conf.Power;
				// Each pick is removed from candidates, so no tile is chosen twice; with fewer
				// candidates than Power, all of them are converted.
				while((power-=1) >= 0 && candidates.Count > 0)
				{
					int rand = UnityEngine.Random.Range(0,candidates.Count);
					Tile tile = candidates[rand];
					candidates.RemoveAt(rand);
					tile.changeSpecial(TileBase.SPECIAL_BITS_HAPPEE);
					_Highlighted.Add(tile);
				}
	}
}
