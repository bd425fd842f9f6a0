/*
 * Pre-game item that adds the config Power to the game's turns once the shared highlight animation
 * reports finished; _Applied stops the turns being added again on later update calls.
 */
using UnityEngine;

class PreExtraMoves : PreGameConsumable
{
	public PreExtraMoves(com.valnoza.config.generated.ConsumablesEntry e) : base(e){}

	
	bool _Applied;
	
	public override string getItemID()
	{
		return _Conf.Id;
	}
	
	
	public override void apply(GameConnect game)
	{
		base.apply(game);
	}
	public override bool updatePregameHighlight()
	{
		bool finished = base.updatePregameHighlight();
		if(!finished)
		{
			
		}
		else
		{
			if(!_Applied)
			{
				GameManager.instance.game.addTurns(_Conf.Power);
				_Applied = true;
			}
		}
		return finished;
	}

}
