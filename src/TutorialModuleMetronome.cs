/*
 * Scripted board tutorial that walks the player through four three-tile chains. Each advance()
 * call switches on _Step after base.advance() and sets the tile mask, instructor and highlighted
 * chain. update() moves on from the pause steps by time. reportTurnChange and reportchainLength
 * move on from the chain steps, and getMaskName picks the mask shape for the current step.
 */
using UnityEngine;

public class TutorialModuleMetronome : TutorialModule
{
	/// <summary>
	/// At each chain step, the first two maskTiles arguments equal the first tile of the chain it
	/// highlights, e.g. (3,1) at step 4; vertical chains use angle 90.
	/// </summary>
	private Vector2[] _FirstChain = new Vector2[]
	{
		#region positions
		new Vector2(3f,1f),
		new Vector2(3f,2f),
		new Vector2(3f,3f),
		#endregion
	};
	
	private Vector2[] _SecondChain = new Vector2[]
	{
		#region positions
		new Vector2(0f,3f),
		new Vector2(1f,3f),
		new Vector2(2f,3f),
		#endregion
	};
	
	private Vector2[] _ThirdChain = new Vector2[]
	{
		#region positions
		new Vector2(1f,0f),
		new Vector2(1f,1f),
		new Vector2(1f,2f),
		#endregion
	};
	
	/// <summary>
	/// The only bent chain, (2,1),(2,0),(3,0), is masked at 270 degrees with 2,2 and the Straight
	/// Corner shape.
	/// </summary>
	private Vector2[] _FourthChain = new Vector2[]
	{
		#region positions
		new Vector2(2f,1f),
		new Vector2(2f,0f),
		new Vector2(3f,0f),
		#endregion
	};
	
	public TutorialModuleMetronome(int level, int location) : base (level, location, string.Empty, "expmelody") {}
	
	public override void update ()
	{
		base.update ();
		// Step 2 waits over 2 seconds, and the in-between steps 5, 7 and 9 over 1.5 seconds,
		// before advancing on their own.
		switch(_Step)
		{
			case 2:
				if( _StepTime > 2)
				{
					advance();
				}
				break;
			case 5:
			case 7:
			case 9:
				if( _StepTime > 1.5f)
				{
					advance();
				}
				break;
		}
	}
	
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
			maskTiles(2, 2, 0, 1, 1);
			break;
		case 3:
			maskTiles(1, 1, 0, 3, 3);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_TOTEM_1"), 0, true, true);
			break;
		case 4:
			hideInstructor(true);
			maskTiles(3, 1, 90, 3, 1);
			highlightChain(_FirstChain);
			break;
		case 5:
			disableTilesExcept((Vector2[])null);
			maskTiles(2, 2, 0, 1, 1);
			break;
		case 6:
			maskTiles(0, 3, 0, 3, 1); //HACK: hardcoded for horizontal chains of 3
			highlightChain(_SecondChain);
			break;
		case 7:
			disableTilesExcept((Vector2[])null);
			maskTiles(2, 2, 0, 1, 1);
			break;
		case 8:
			maskTiles(1, 0, 90, 3, 1);
			highlightChain(_ThirdChain);
			break;
		case 9:
			disableTilesExcept((Vector2[])null);
			maskTiles(2, 2, 0, 1, 1);
			break;
		case 10:
			maskTiles(2, 1, 270, 2, 2);
			highlightChain(_FourthChain);
			break;
		case 11:
			hideInstructor(false);
			hideHighlights(.1f);
			saveAsCompleted();
			break;
		}
	}
	
	#endregion
	
	#region reporting
	public override void reportTurnChange(int changedTo)
	{
		// Any turn change advances except at step 5, which only the 1.5-second timer in update()
		// leaves.
		if( _Step != 5 )
		{
			advance();
		}
	}

	public override int getMinimumChainLength()
	{
		return 3;
	}
	
	public override void reportchainLength(int val)
	{
		// A negative value hides the finger and ends a chain step (4, 6, 8 or 10); at other steps
		// it only hides the finger.
		if( val < 0 )
		{
			hideFinger();
			if( _Step == 4 || _Step == 6 || _Step == 8 || _Step == 10 )
			{
				advance();
			}
		}
	}
	
	public override void okPressed()
	{
		// The OK press counts only after more than one second in step 3.
		if( _Step == 3 && _StepTime > 1)
		{
			advance();
		}
	}
	#endregion
	
	public override string getMaskName()
	{
		switch(_Step)
		{
			case 3:
				return "plus_01";
			case 2:
			case 5:
			case 7:
			case 9:
				return "One";
			case 10:
				return "Straight Corner";
			default:
				return "Straight Three";
		}
	}
}
