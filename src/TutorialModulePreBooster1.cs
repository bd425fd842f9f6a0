/*
 * Pre-game booster tutorial for the grow consumable, pointing at Button1 with its own step 1 text
 * and allowing the start banner; later steps use the base class behaviour.
 */
using UnityEngine;

public class TutorialModulePreBooster1 : TutorialModulePreBase
{
	public TutorialModulePreBooster1(int level, int location) : base (level, location) {}

	protected override string getButtonName()
	{
		switch(_Step)
		{
			case 1: return "Button1";
		}
		
		return base.getButtonName();
	}
	
	protected override string getText()
	{
		switch(_Step)
		{
			case 1: return TextManager.Instance.getText("TID_lvl_011_txt_01");
		}
		
		return base.getText();
	}
	
	public override void saveAsCompleted()
	{
		base.saveAsCompleted();
	}

	protected override string getConsuName()
	{
		return "grow";
	}

	public override bool startBannerAllowed() {
		return true;
	}
}
