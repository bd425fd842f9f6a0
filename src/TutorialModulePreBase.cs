/*
 * Shared script for the pre-game booster tutorials: it points at a button, has the player pick a
 * consumable, buy it for free in the confirm popup, then press Play. Subclasses supply the step 1
 * button and text, the consumable name and the instructor position through the virtual getters.
 * Steps move on from handleButton, okPressed and the popup reports. fakeConsumableAmount and
 * buyForFree make the item look missing before step 4 and free at step 4.
 */
using System;
using UnityEngine;
using com.valnoza.config.generated;

public class TutorialModulePreBase : TutorialModule
{
	/// <summary>
	/// Position of the last masked button; steps 2 and 4 reuse the one found at steps 1 and 3.
	/// </summary>
	protected Vector3 _Pos;
	
	public TutorialModulePreBase(int level, int location) : base (level, location, string.Empty, "expmelody") {}
	
	#region "do" stuff

	protected override void advance()
	{
		base.advance();
		switch(_Step)
		{
		case 1:
			_Pos = GameObject.Find(getButtonName()).transform.position;
			maskPosition(_Pos.x, _Pos.y + 0.005f, 0, 250, 250);
			showInstructor(getText(), getPosition(), true, false);
			break;
			
		case 2:
			maskPosition(_Pos.x - 0.005f, _Pos.y + 0.005f, 0, 0, 2);
			break;
			
		case 3:
			_Pos = GameObject.Find(getButtonName()).transform.position;
			// Mask offset and size scale with ScreenSizer.smallWidthScale; at 0.5 that gives a
			// 0.25 y offset and an 800 by 700 mask.
			maskPosition(_Pos.x, _Pos.y + .5f*ScreenSizer.smallWidthScale, 0, (int) (1600f*ScreenSizer.smallWidthScale), (int) (1400f*ScreenSizer.smallWidthScale));
			hideInstructor(false);
			break;
			
		case 4:
			maskPosition(_Pos.x - 0.005f, _Pos.y + 0.005f, 0, 0, 2);
			break;
			
		case 5:
			_Pos = GameObject.Find(getButtonName()).transform.position;
			showInstructor(getText(), 1, true, false, "withoutchar");
			maskPosition(_Pos.x, _Pos.y, 0, 500, 190);
			break;
			
		case 6:
			hideHighlights(.3f);
			hideInstructor(false);
			break;
		}
	}
	
	#endregion
	
	public override string getMaskName()
	{
		if( _Step == 5 ) return "Straight Three";
		if( _Step == 3 || _Step == 4 ) return "Straight Five";
		return "One";
	}
	
	public override void okPressed()
	{
		if( _Step == 2 || _Step == 4 || _Step == 5 )
		{
			advance();
		}
	}
	
	public override void reportPopupOpened(Type t)
	{
		if( t == typeof(PreGamePopup) || t == typeof(ConfirmXCPopup) )
		{
			advance();
		}
	}
	
	public override void reportPopupClosed(Type t)
	{
		// Closing the pre-game popup always cleans the tutorial manager, but saves completion only
		// past step 4.
		if( t == typeof(PreGamePopup))
		{
			if( _Step > 4 )
			{
				saveAsCompleted();
			}
			
			TutorialManager.clean();
		}
	}
	
	public override void reportPopupClosedOut(Type t)
	{
		if( t == typeof(ConfirmXCPopup) && _Step > 3 )
      {
			advance();
		}
	}
	
	public override bool handleButton(string action)
	{
		// Steps 1, 3 and 5 accept only their own button, claim the press and advance; step 0
		// returns false and the remaining steps defer to the base handler.
		if( _Step == 0 )
		{
			return false;
		}
		else if( _Step == 1 )
		{
			if( action == getConsuName() )
			{
				advance();
				return true;
			}
			else
			{
				return false;
			}
		}
		else if( _Step == 3 )
		{
			if( action == "MiddleButton")
			{
				advance();
				return true;
			}
			else
			{
				return false;
			}
		}
		else if( _Step == 5 )
		{
			if( action == "Play" )
			{
				advance();
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return base.handleButton(action);
		}
	}
	
	public override int fakeConsumableAmount(string itemID)
	{
		if( itemID == getConsuName() )
		{
			// Returns -1 before step 4 and 1 from then on, for the tutorial's consumable only;
			// other items get 0.
			return ( _Step < 4 ? -1 : 1 );
		}
		return 0;
	}
	
	protected virtual string getText()
	{
		switch(_Step)
		{
			case 3: return TextManager.Instance.getText("TID_TUTORIAL_BOOSTER_BUY_INFO");
			case 5: return TextManager.Instance.getText("TID_TUTORIAL_BOOSTER_PRE_INFO");
		}
		return null;
	}
	
	public override bool showFreePrice(string id)
	{
		return (id == getConsuName());
	}
	
	public override bool buyForFree(string id)
	{
		return ( _Step == 4 && id == getConsuName());
	}
	
	protected virtual string getConsuName()
	{
		return null;
	}
	
	protected virtual int getPosition()
	{
		return 4;
	}
	
	protected virtual string getButtonName()
	{
		switch(_Step)
		{
			case 3: return "MiddleButton";
			case 5: return "PlayButton";
		}
		return null;
	}
	
	public override bool preventTopBarInPopup()
	{
		return true;
	}
	
	protected override bool isRepeating()
	{
		return false;
	}

	public override int fakeConsumableBundle1Amount(ConsumablesEntry entry)
	{
		// Returns 3 while PlayerPrefs holds 0 or no value under freeConsumable plus the entry's
		// Id, otherwise 1.
		return PlayerPrefs.GetInt("freeConsumable" + entry.Id, 0).Equals(0) ? 3 : 1;
	}
}
