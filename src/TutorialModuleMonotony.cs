/*
 * Scripted tutorial with two guided chains and a look at the boss health display. advance() sets
 * masks and highlights per step. Every turn change advances, and a finished chain of the expected
 * length advances from steps 2 and 4.
 */
using UnityEngine;

public class TutorialModuleMonoTony : TutorialModule
{
	
	public Vector3 boss;

	private Vector2[] _FirstChain = new Vector2[]
	{
		#region positions
		new Vector2(2f,6f),
		new Vector2(3f,6f),
		new Vector2(4f,6f),
		#endregion
	};
	
	private Vector2[] _SecondChain = new Vector2[]
	{
		#region positions
		new Vector2(2f,1f),
		new Vector2(3f,2f),
		new Vector2(4f,2f),
		new Vector2(5f,1f),
		#endregion
	};
	
	public TutorialModuleMonoTony(int level, int location) : base (level, location, string.Empty, "expmelody")
	{
		
	}
	
	#region "do" stuff
	
	protected override void advance()
	{
		base.advance();
		switch(_Step)
		{
		case 1:
			maskTiles(2, 2, 0, 0, 0, 1, 1);
			showInstructor(TextManager.Instance.getText("TID_lvl_004_txt_01"), 0);
			break;
		case 2:
			maskTiles(2, 6, 0, 3, 1); //HACK: hardcoded for horizontal chains of 3
			highlightChain(_FirstChain);
			break;

		case 3:
			hideHighlights();
			hideInstructor(false);
			// The boss position is kept in a field because step 5 masks the same spot without
			// looking it up again.
			boss =GameScope.Instance.BossHealth.transform.position;
			maskPosition(boss.x , boss.y , 0, 400, 400);
			break;

		case 4:
			maskTiles(2, 1, 0, 4, 2);
			highlightChain(_SecondChain);
			break;
		case 5:
			hideHighlights();
			maskPosition(boss.x , boss.y , 0, 400, 400);
			break;
		case 6:
			hideHighlights(1);
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}
	
	#endregion
	
	#region reporting
	
	public override void reportTurnChange(int changedTo)
	{
		advance();
	}

	public override int getMinimumChainLength()
	{
		// The four-tile chain of step 4 needs a minimum of 4; all other steps use 3.
		if( _Step == 4 )
		{
			return 4;
		}
		return 3;
	}

	public override void reportchainLength(int val)
	{
		// Only -3 at step 2 and -4 at step 4 advance, matching the lengths of _FirstChain and
		// _SecondChain.
		if( _Step == 2 )
		{
			if( val == -3)
			{
				advance();
			}
		}
		else if( _Step == 4 )
		{
			if( val == -4 )
			{
				advance();
			}
		}
	}
	#endregion
	
	public override string getMaskName()
	{
		if( _Step == 5 ) return "One";
		if( _Step == 4 ) return "Diagonal_corner_8tiles";
		if( _Step == 3) return "One";
		return "Straight Three";
	}
}
