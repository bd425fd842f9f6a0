/*
 * Pre-game booster tutorial for the extraMoves consumable, pointing at Button2 with its own step 1
 * text; all other steps follow the base class.
 */
using UnityEngine;

public class TutorialModulePreBooster2 : TutorialModulePreBase
{
	public TutorialModulePreBooster2(int level, int location) : base (level, location) {}

	protected override string getButtonName()
	{
		switch(_Step)
		{
			case 1: return "Button2";
		}
		
		return base.getButtonName();
	}
	
	protected override string getText()
	{
		switch(_Step)
		{
			case 1: return TextManager.Instance.getText("TID_lvl_023_txt_01");
		}
		
		return base.getText();
	}

	protected override string getConsuName()
	{
		return "extraMoves";
	}

}
