/// <summary>
/// Points out a leaf tile with one instructor message. The first turn change disables and masks the
/// board, the next masks the tile at (3,3) and shows the message, and OK at step 2 hides everything
/// and saves completion.
/// </summary>
public class TutorialModuleLeaf : TutorialModule
{
	public TutorialModuleLeaf (int level, int location) : base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY) 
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
			maskTiles(3,3,0,1,1,0,1);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_LEAVES_1"), 0, true, true);
			break;
		case 3:
			hideHighlights(0.3f);
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}

	public override void reportTurnChange (int changedTo)
	{
		advance();
	}

	public override void reportLevelEnd()
	{
		base.reportLevelEnd();
	}

	public override void okPressed()
	{
		if (_Step == 2)
		{
			advance();
		}
	}

	public override int getMinimumChainLength()
	{
		return 0;
	}

	public override string getMaskName ()
	{
		switch (_Step)
		{
		// Step 2 uses a one-tile mask and step 3 a straight three; other steps fall back to the
		// base name.
		case 2: return("One");
		case 3: return("Straight Three");
		default: return(base.getMaskName());
		}
	}
}
