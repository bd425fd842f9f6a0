/// <summary>
/// Teaches the mic consumable on BoosterButton1 through taps, popups and button actions. A tap ends
/// the step 2 message, and opening a popup at step 3 moves to the buy highlight. Closing that popup
/// at step 4 moves on, and during steps 3 and 4 purchases are free and show a free price. At step 5
/// any button action advances to step 6, which clears everything and saves.
/// </summary>
class TutorialModuleMicrophone : TutorialModuleConsuBase
{
	public TutorialModuleMicrophone (int levelOrTutorialID, int location) : base (levelOrTutorialID, location)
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
			showInstructor(TextManager.Instance.getText("TID_lvl_007_txt_01"), 2, false, false, Tutorial.TUTORIAL_NAME_EXPMELODY, false);
			break;
		case 3:
			hideInstructor(false);
			
			UnityEngine.Vector3 pos = GameScope.Instance.BoosterButton1.transform.position;
			maskPosition(pos.x, pos.y, 0, 300, 300);
			
			arrowHighlight(new UnityEngine.Vector2(pos.x, pos.y), 45, false);
			break;
		case 4:
			hideArrow();
			hideHighlights();
			highlightBuyButton();
			break;
		case 5:
			disableTilesExcept();
			UnityEngine.Vector3 pos5 = GameScope.Instance.BoosterButton1.transform.position;
			maskPosition(pos5.x, pos5.y, 0, 300, 300);
			arrowHighlight(new UnityEngine.Vector2(pos5.x, pos5.y), 45, false);
			break;
		case 6:
			hideArrow();
			enableTiles();
			hideHighlights(0.1f);
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}

	public override void screenTapped ()
	{
		if (_Step == 2)
			advance();
	}

	public override void reportPopupOpened (System.Type t)
	{
		if (_Step == 3)
			advance();
	}

	public override void reportPopupClosed (System.Type t)
	{
		if (_Step == 4)
			advance();
	}
	
	/// <summary>
	/// Closing out of the popup at step 4 advances just like a normal close.
	/// </summary>
	public override void reportPopupClosedOut (System.Type t)
	{
		if (_Step == 4)
			advance();
	}

	public override bool buyForFree(string id)
	{
		return(_Step == 3 || _Step == 4);
	}

	public override bool showFreePrice(string id)
	{
		return(_Step == 3 || _Step == 4);
	}

	public override bool handleButton(string action)
    {
		// Play is consumed at step 0, and mic actions at steps 3 and 6; at step 6 the mic action
		// also hides the instructor.
		if (_Step == 0 && action == "Play")
			{
				return(true);
			}
		
		if (_Step == 3 && action == "mic")
		{
			return(true);
		}
		else if (_Step == 6 && action == "mic")
		{
			hideInstructor(false);
			return(true);
		}
		if(_Step == 5)
		{
			advance();
			return(true);
		}
		return(base.handleButton(action));
    }

	public override bool consumableAllowed(ConsumableItem item)
	{
		return item.getItemID() == "mic";
	}
	
	public override int fakeConsumableAmount(string itemID)
	{
		// mic reports 1 during steps 5 and 6 and -1 otherwise; other items report 0.
		if (itemID == "mic")
		{
			if (_Step >= 5 && _Step <= 6)
			{
				return(1);
			}
			else
			{
				return(-1);
			}
		}
		return 0;
	}

    public override string getMaskName ()
    {
    	if (_Step == 4)
    		return("Straight Five");
      	return("One");
    }
}
