/*
 * Pre-game item that turns tiles into supers and keeps them in _Highlighted for the intro
 * animation. When the tutorial supplies special coordinates, exactly those tiles are made super;
 * otherwise up to the config Power tiles are picked at random, first from tiles matching a level
 * objective, then from other tiles that may become super.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PreGrow : PreGameConsumable
{
	public PreGrow(com.valnoza.config.generated.ConsumablesEntry e) : base(e){}

	public override void apply(GameConnect game)
	{
		base.apply(game);

		if(TutorialManager.getSpecialCoordinates() != null)
		{
			_Highlighted = new List<Tile>();
			foreach(GridPos pos in TutorialManager.getSpecialCoordinates())
			{
			Tile tile = game.getGrid().getNonEmptyTile(pos.x,pos.y);
			_Highlighted.Add(tile);
			tile.makeSuper();
			}
		}
		else{
			Dictionary<int,int> objs = GameManager.instance.currentLevel.objectives;
			
			// Objective keys with a positive count are OR-ed into one mask; keys 2 and 8 give 10,
			// which is tested against both color and special bits.
			int bits = 0;
			foreach(var dictEntry in objs)
			{
				if(dictEntry.Value > 0 && dictEntry.Key > 0)
				{
					bits |= dictEntry.Key;
				}
			}
			
			_Highlighted = new List<Tile>();
			List<Tile> fitting = new List<Tile>();
			List<Tile> nonFitting = new List<Tile>();
			foreach(Tile tile in game.getGrid().getAllNonEmptyTiles()) 
			{
				if( tile != null && ((tile.getSpecialBits() & TileBase.SPECIAL_MASK_CANT_BE_SUPER) == 0 && 
			                   (((tile.getColorBits() & bits) > 0 || (tile.getSpecialBits() & bits) > 0))))
				{
					fitting.Add(tile);
				}
				else
				{
					if(tile != null && ((tile.getSpecialBits() & TileBase.SPECIAL_MASK_CANT_BE_SUPER) == 0))
					{
						nonFitting.Add(tile);
					}
				}
				
			}
			
			int power = _Conf.Power;
			// power is decremented in each loop test; with Power 3 and two fitting tiles, both are
			// used here and the second loop takes one more, while tiles that cannot be super are
			// in neither list.
			while(fitting.Count > 0 && (power-=1) >= 0)
			{
				int rand = UnityEngine.Random.Range(0,fitting.Count);
				Tile copyTo = fitting[rand];
				fitting.RemoveAt(rand);
				copyTo.makeSuper();
				_Highlighted.Add(copyTo);
			}
			while(nonFitting.Count > 0 && (power-=1) >= 0)
			{
				int rand = UnityEngine.Random.Range(0,nonFitting.Count);
				Tile copyTo = nonFitting[rand];
				nonFitting.RemoveAt(rand);
				copyTo.makeSuper();
				_Highlighted.Add(copyTo);
			}
		}
	}
}
