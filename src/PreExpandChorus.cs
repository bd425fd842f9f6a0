/*
 * Pre-game item that records the use and then sets the game's alwaysSuperChorus flag.
 */
using UnityEngine;

public class PreExpandChorus : PreGameConsumable
{
	public PreExpandChorus(com.valnoza.config.generated.ConsumablesEntry e) : base(e){}

	public override void apply(GameConnect game)
	{
		base.apply(game);
		game.alwaysSuperChorus = true;
	}
}
