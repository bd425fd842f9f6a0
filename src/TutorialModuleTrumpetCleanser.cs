/*
 * Consumable tutorial for the soundbox booster around BoosterButton5: mask and instructor, a buy
 * button highlight, then an arrow at the booster and completion at step 6. Only soundbox may be
 * used, and its count is faked as 1 at steps 4 and 5 and -1 otherwise.
 */
using UnityEngine;

public class TutorialModuleTrumpetCleanser : TutorialModuleConsuBase
{
	public TutorialModuleTrumpetCleanser(int level, int location) : base (level, location) {}
	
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
			Vector3 pos = GameScope.Instance.BoosterButton5.transform.position;
			maskPosition(pos.x, pos.y, 0, 300, 300);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_5_1"), 0, false);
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
			Vector3 obj = GameScope.Instance.BoosterButton5.transform.position;
			maskPosition(obj.x, obj.y, 0, 300, 300);
			// Shifting the copied position 0.05 left places the arrow beside the booster without
			// moving the mask.
			obj.x-=.05f;
			arrowHighlight(obj, 45, false);
			break;

		case 6:
			hideArrow();
			enableTiles();
			hideHighlights(.1f);
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}
	#endregion
	
	public override bool handleButton(string action)
	{
		if( _Step == 0 && action == "Play")
		{
			return true;
		}
		
		// Soundbox presses at steps 2 and 5 only hide the instructor and are claimed; they do not
		// advance.
		if( _Step == 2 || _Step == 5)
		{
			if( action == "soundbox")
			{
				hideInstructor(false);
				return true;
			}
		}
		
		// At step 3 a UseConsumable action advances and is claimed.
		if( _Step == 3 && action == "UseConsumable" )
		{
			advance();
			return true;
		}
		
		return base.handleButton (action);
	}
	
	public override bool consumableAllowed(ConsumableItem item)
	{
		return item.getItemID() == "soundbox";
	}
	
	public override int fakeConsumableAmount(string itemID)
	{
		if( itemID == "soundbox")
		{
			if( _Step >= 4 && _Step <= 5)
			{
				return 1;
			}
			return -1;
		}
		return 0;
	}
}
