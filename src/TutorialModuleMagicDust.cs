/// <summary>
/// Shows one message over a masked board area, and every turn change advances. The first turn
/// change disables and masks the board, and the next one masks the area with the message. OK at
/// step 2 re-enables tiles, hides everything and saves completion.
/// </summary>
public class TutorialModuleMagicDust: TutorialModule
{
	
	public TutorialModuleMagicDust (int level, int location) : base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY) 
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
			maskTiles(0,2,0,5,3,0,1);
			showInstructor(TextManager.Instance.getText("TID_lvl_071_txt_01"), 0, true, true);
			break;
		case 3:
            enableTiles();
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

	public override string getMaskName ()
	{
		return("Straight Eight");
	}

	public override void okPressed ()
	{
		if (_Step == 2)
			advance();
	}
}
