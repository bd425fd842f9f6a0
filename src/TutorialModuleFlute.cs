/// <summary>
/// Teaches the spots consumable on BoosterButton5 through button actions and the buy-button
/// highlight. Step 2 masks the booster button and shows the instructor. Step 3 highlights the buy
/// button until UseConsumable arrives. Step 5 points an arrow at the button again, and step 6 masks
/// a wider tile area before step 7 saves. Only spots may be used, and its amount is reported as 1
/// during steps 4 and 5 and -1 at other steps.
/// </summary>
class TutorialModuleFlute : TutorialModuleConsuBase
{
	public TutorialModuleFlute (int levelOrTutorialID, int location) : base (levelOrTutorialID, location)
	{
	}

	protected override void advance ()
	{
		base.advance ();
		switch (_Step) 
		{
		case 1:
			disableTilesExcept();
			maskTiles(0,0,0,0,0,1,1);
			break;
		case 2:
			UnityEngine.Vector3 pos = GameScope.Instance.BoosterButton5.transform.position;
			maskPosition(pos.x, pos.y, 0, 300, 300);
			
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_6_1"), 0, false);
			break;
		case 3:
            hideHighlights();
			highlightBuyButton();
			break;
		case 4:
			disableTilesExcept();
			hideArrow();
			hideHighlights();
			maskTiles(0,0,0,0,0,1,1);
			break;
		case 5:
			disableTilesExcept();
			UnityEngine.Vector3 pos5 = GameScope.Instance.BoosterButton5.transform.position;
            maskPosition(pos5.x, pos5.y, 0, 300, 300);
            
			arrowHighlight(new UnityEngine.Vector2(pos5.x-0.05f, pos5.y), 45, false);
			break;
		case 6:
			disableTilesExcept();
			hideArrow();
			hideHighlights();
			maskTiles(1,1,0,5,5,0,1);
				break;
		case 7:
			hideArrow();
			enableTiles();
			hideHighlights(1);
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}

	public override bool handleButton(string action)
    {
		{
			// At step 0 the Play action is consumed here.
			if (_Step == 0 && action == "Play")
				{
					return(true);
				}

			// A spots action at step 2 or 5 only hides the instructor and is consumed; this method
			// does not advance on it.
			if (_Step == 2 && action == "spots" || _Step == 5 && action == "spots")
			{
				hideInstructor(false);
				return(true);
			}
			else if (_Step == 3 && action == "UseConsumable")
			{
				advance();
				return(true);
			}
		}
		return(base.handleButton(action));
    }
    
    public override string getMaskName ()
    {
    	if (_Step == 6)
    		{
				return("Big2");
			}
    	if (_Step == 3)
    		{
    			return("Straight Five");
    		}
      	return("One");
    }

    public override bool consumableAllowed(ConsumableItem item)
	{
		return item.getItemID() == "spots";
	}
	
	public override int fakeConsumableAmount(string itemID)
	{
		if (itemID == "spots")
		{
			if (_Step >= 4 && _Step <= 5)
			{
				return(1);
			}
			else
			{
				return(-1);
			}
		}
		// Any item other than spots reports 0.
		return 0;
	}
}
