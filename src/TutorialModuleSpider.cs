/*
 * Scripted tutorial that first points at the objective counter with an arrow, then has the player
 * make two vertical five-tile chains. A tap leaves the objective step, and turn changes advance
 * through step 3. A finished chain at step 4 ends it.
 */
using UnityEngine;

public class TutorialModuleSpider : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]
	{
		#region positions
		new Vector2(4,4),
		new Vector2(4,3),
		new Vector2(4,2),
		new Vector2(4,1),
		new Vector2(4,0)
		#endregion
	};
	private Vector2[] _SecondChain = new Vector2[]
	{
		#region positions
		new Vector2(0,4),
		new Vector2(0,3),
		new Vector2(0,2),
		new Vector2(0,1),
		new Vector2(0,0)
		#endregion
	};
	
	public TutorialModuleSpider(int level, int location) : base (level, location, string.Empty, "expmelody") {}
	
	#region "do" stuff
	
	protected override void advance()
	{
		base.advance();
		Debug.LogWarning(_Step);
		switch(_Step)
		{
		case 1:
			disableTilesExcept((Vector2[])null);
			maskTiles(0, 0, 0, 0, 0, 1, 1);
			break;

		case 2:
			disableTilesExcept((Vector2[])null);
			// Vector3 is a struct, so shifting obj.x after the mask moves only the arrow target,
			// 0.05 to the right of the counter.
			Vector3 obj = GameScope.Instance.ObjectiveCount1.transform.position;
			maskPosition(obj.x, obj.y, 0, 280, 280);
			obj.x+= .05f;
			arrowHighlight(obj, 230, true);
			showInstructor(TextManager.Instance.getText("TID_lvl_025_txt_01"), 0, true, false, "expmelody", true, null);
			break;
		
		case 3:
			hideArrow();
			maskTiles(4, 0, 90, 6, 1);
			highlightChain(_FirstChain);
			hideInstructor(true);
			break;

		case 4:
			maskTiles(0, 0, 90, 6, 1);
			highlightChain(_SecondChain);
			break;

		case 5:
			hideHighlights(.1f);
			saveAsCompleted();
			break;
		}
	}
	
	#endregion
	
	#region reporting
	public override void reportTurnChange(int changedTo)
	{
		// Turn changes stop advancing at step 4, so only a finished chain in reportchainLength
		// leaves that step.
		if( _Step < 4 )
		{
			advance();
		}
	}
	
	public override void screenTapped()
	{
		if( _Step == 2 )
		{
			advance();
		}
	}

	public override int getMinimumChainLength()
	{
		// Five tiles are required through step 4, matching both chains; afterwards it returns 0.
		if( _Step <= 4)
		{
			return 5;
		}
		else
		{
			return 0;
		}
	}

	public override void reportchainLength(int val)
	{
		if( val < 0 )
		{
			hideFinger();
			if( _Step == 4 )
			{
				advance();
			}
		}
	}
	#endregion

	public override string getMaskName()
	{
		switch(_Step)
		{
			case 2:
				return "One";
			case 3:
				return "Straight cinco";
			case 4:
				return "Straight cinco";
			default:
				return base.getMaskName();
		}
	}
}
