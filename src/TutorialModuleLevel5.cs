/// <summary>
/// Shows one message over a masked board area after the first turn change and saves completion on
/// OK at step 2. Completion is also written to prefs and clears the TutorialManager gate. The grand
/// finale is allowed, and the module does not repeat.
/// </summary>
public class TutorialModuleLevel5: TutorialModule
{
	public TutorialModuleLevel5 (int level, int location) : base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY)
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
			maskTiles(2,2,0,3,4,0,1);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_SUPER_MONSTER_1"), 0, true, true);
			break;
		case 3:
			hideHighlights(0.3f);
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}

	public override void saveAsCompleted()
	{
		base.saveAsCompleted();
		// Marks _Level completed in prefs with 1 after the base save.
		saveCompletedToPrefs(_Level, 1);
		TutorialManager.instance.clearGate(_Level, _Location);
	}

	public override string getMaskName ()
	{
		return("tutorial_mask_01");
	}

	public override void reportTurnChange (int changedTo)
	{
		if (_Step == 0)
			advance();
	}

	public override void okPressed ()
	{
		if (_Step == 2)
			advance();
	}

	public override bool allowGrandFinale()
	{
		return(true);
	}

	public override int getMinimumChainLength()
	{
		return 0;
	}

	public override GridPos[] getSpecialCoordinates()
	{
		// Four fixed grid positions, built as a new array on each call.
		return(new GridPos[]{new GridPos(2,3),new GridPos(4,2), new GridPos(2,5), new GridPos(4,4)});
	}

	protected override bool isRepeating()
	{
		return(false);
	}
}
