/*
 * Pre-game item that, once the shared highlight animation finishes while no popup or banner is
 * showing, resumes the ended game with the config Power. _Applied makes the resume happen once
 * even if the update keeps being called.
 */
using UnityEngine;

class Pre10ExtraMoves : PreGameConsumable
{
	public Pre10ExtraMoves(com.valnoza.config.generated.ConsumablesEntry e) : base(e){}

	
	bool _Applied;
	
	public override string getItemID()
	{
		return _Conf.Id;
	}
	
	
	public override void apply(GameConnect game)
	{
	}
	
	public override bool updatePregameHighlight()
	{
		bool finished = false;
		if (!PopupManager.instance.isPopupOpen() && !PopupManager.instance.isBannerVisible()){
			finished = base.updatePregameHighlight();
			if(!finished)
			{
				
			}
			else
			{
				if(!_Applied)
				{
				GameManager.instance.game.resumeEnded(_Conf.Power);
				_Applied = true;
				}
			}
		}
		return finished;
	}
}
