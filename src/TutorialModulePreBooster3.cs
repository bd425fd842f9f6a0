/*
 * Pre-game booster tutorial for the happees consumable, pointing at Button3 with its own step 1
 * text and instructor position 3 instead of the base 4.
 */
using UnityEngine;

public class TutorialModulePreBooster3 : TutorialModulePreBase
{
	public TutorialModulePreBooster3(int level, int location) : base (level, location) {}
	
	protected override int getPosition()
	{
		return 3;
	}
	
	protected override string getButtonName()
	{
		switch(_Step)
		{
			case 1: return "Button3";
		}
		
		return base.getButtonName();
	}
	
	protected override string getText()
	{
		switch(_Step)
		{
			case 1: return TextManager.Instance.getText("TID_lvl_039_txt_01");
		}
		
		return base.getText();
	}
	
	protected override string getConsuName()
	{
		return "happees";
	}
}
