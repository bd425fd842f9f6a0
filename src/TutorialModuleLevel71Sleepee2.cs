/// <summary>
/// Guides two three-tile corner chains that share the cell (3,6). Turn changes at steps 0 to 2
/// advance. Step 2 shows _FirstChain with its message, and the turn change after it brings up
/// _SecondChain. At step 3 only a negative chain report advances, and step 4 then saves completion.
/// </summary>
public class TutorialModuleLevel71Sleepee2: TutorialModule
{
	private UnityEngine.Vector2[] _FirstChain = new UnityEngine.Vector2[] 
	{
		new UnityEngine.Vector2 (2, 5),
		new UnityEngine.Vector2 (2, 6),
		new UnityEngine.Vector2 (3, 6)
	};
	
	/// <summary>
	/// Starts at (3,6), the last cell of _FirstChain.
	/// </summary>
	private UnityEngine.Vector2[] _SecondChain = new UnityEngine.Vector2[] 
	{
		new UnityEngine.Vector2 (3, 6),
		new UnityEngine.Vector2 (4, 6),
		new UnityEngine.Vector2 (4, 5)
	};
	
	public TutorialModuleLevel71Sleepee2 (int level, int location): base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY) 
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
            hideHighlights();
			maskTiles(3,6,180,2,2,0,1);
			highlightChain(_FirstChain);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_DOUBLE_SLEEPEE_1"));
			break;
		case 3:
            hideHighlights();
			maskTiles(4,5,90,2,2,0,1);
			highlightChain(_SecondChain);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_DOUBLE_SLEEPEE_2"));
			break;
		case 4:
			saveAsCompleted();
			hideInstructor(false);
			hideHighlights(0.1f);
			break;
		}
	}
	
	public override void reportTurnChange (int changedTo)
	{
		// From step 3 on, turn changes are ignored, so the second chain ends only through
		// reportchainLength.
		if (_Step == 0 || _Step == 1 || _Step == 2)
			advance();
	}
	
	public override int getMinimumChainLength()
	{
		return 3;
	}

	public override void reportchainLength(int val)
	{
		if (_Step == 3 && val < 0)
			advance();
	}

	public override string getMaskName ()
	{
		return("Straight Corner");
	}

}
