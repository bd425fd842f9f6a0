/// <summary>
/// Teaches a six-tile chain along _FirstChain, then shows a chorus message while the game is
/// paused. Every turn change advances. At step 2, only a chain report of -6 or lower advances; step
/// 3 waits for OK, and pauseGame holds steps 3 and 4.
/// </summary>
public class TutorialModuleLevel3: TutorialModule
{
	/// <summary>
	/// Six cells forming a hook: three across row 3, up column 4, then back to (3,5).
	/// </summary>
	private UnityEngine.Vector2[] _FirstChain = new UnityEngine.Vector2[] 
	{
		new UnityEngine.Vector2 (2, 3),
		new UnityEngine.Vector2 (3, 3),
		new UnityEngine.Vector2 (4, 3),
		new UnityEngine.Vector2 (4, 4),
		new UnityEngine.Vector2 (4, 5),
		new UnityEngine.Vector2 (3, 5)
	};
	
	public TutorialModuleLevel3 (int level, int location) : base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY) 
	{
	}
	
	protected override void advance ()
	{
		base.advance ();
		switch (_Step) 
		{
		case 1:
			maskTiles(2,2,0,0,0,1,1);
			break;
		case 2:
			maskTiles(2,3,0,3,3,0,1);
			highlightChain(_FirstChain);
			showInstructor(TextManager.Instance.getText("TID_lvl_002_txt_01"));
			break;
		case 3:
			hideHighlights(0.3f);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CHORUS_2"), 0, true, true);
			break;
		case 4:
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}

	public override bool pauseGame(int state)
    {
        return(_Step == 3 || _Step == 4);
    }

	public override void okPressed ()
	{
		if (_Step == 3)
		{
			advance();
		}
	}

	public override string getMaskName ()
	{
		return("Connect 6_02");
	}

	public override void reportTurnChange (int changedTo)
	{
		advance();
	}
	
	public override void reportchainLength(int val)
	{
		if (_Step == 2)
		{
			if (val <= -6)
				advance();
		}
	}
	
	public override int getMinimumChainLength()
	{
		// A minimum of 6 matches the six-tile chain taught here.
		return 6;
	}
}
