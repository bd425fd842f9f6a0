/*
 * Consumable tutorial for the notes booster: it masks BoosterButton4 with an instructor and
 * highlights the buy button. It then shows an arrow at the booster and finishes after a use
 * explanation. Only notes can be used, and its count is faked per step.
 */
using UnityEngine;

public class TutorialModuleTriangle : TutorialModuleConsuBase
{
	public TutorialModuleTriangle(int level, int location) : base (level, location) {}
	
	#region "do" stuff
	
	protected override void advance()
	{
		base.advance();
		switch(_Step)
		{
		case 1:
			disableTilesExcept((Vector2[])null);
			maskTiles(0, 0, 0, 0, 0, 1, 1);
			break;
		case 2:
			Vector3 pos = GameScope.Instance.BoosterButton4.transform.position;
			maskPosition(pos.x, pos.y, 0, 300, 300);
			showInstructor(TextManager.Instance.getText("TID_lvl_079_txt_01"), 0, false);
			break;
			
		case 3:
			hideHighlights(0);
			highlightBuyButton();
			break;
			
		case 4:
			disableTilesExcept((Vector2[])null);
			hideArrow();
			hideHighlights(0);
			maskTiles(0, 0, 0, 0, 0, 1, 1);
			break;
			
		case 5:
			disableTilesExcept((Vector2[])null);
			Vector3 obj = GameScope.Instance.BoosterButton4.transform.position;
			maskPosition(obj.x, obj.y, 0, 300, 300);
			obj.x-=.05f;
			arrowHighlight(obj, 45, false);
			break;
		
		case 6:
			hideArrow();
			enableTiles();
			hideHighlights(.1f);
			showInstructor(TextManager.Instance.getText("TID_mm_powerup_04_txt"), 0, false);
			break;

		case 7:
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}
	#endregion
	
	public override bool handleButton(string action)
	{
		// At step 0 the Play press returns true without advancing.
		if( _Step == 0 && action == "Play")
		{
			return true;
		}
		else if( action == "notes")
		{
			if( _Step == 2)
			{
				hideInstructor(false);
			}
			else if( _Step == 5 )
			{
				advance();
			}
			return true;
		}
		else if( _Step == 6 && action == "UseConsumable")
		{
			return true;
		}
		
		return base.handleButton (action);
	}
	
	public override bool consumableAllowed(ConsumableItem item)
	{
		return item.getItemID() == "notes";
	}

	public override int fakeConsumableAmount(string itemID)
	{
		if( itemID == "notes")
		{
			// Shows one notes item from step 4 to 7 and -1 at other steps; other items report 0.
			if( _Step >= 4 && _Step <= 7)
			{
				return 1;
			}
			return -1;
		}
		return 0;
	}
}
