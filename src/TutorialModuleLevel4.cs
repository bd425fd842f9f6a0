/// <summary>
/// Points at the Tambourine with one message. Step 1 disables and masks the board, and step 2 masks
/// the Tambourine with an arrow 0.06 to its right. OK at step 2 clears the arrow and highlights and
/// saves completion.
/// </summary>
public class TutorialModuleLevel4: TutorialModule
{
	public TutorialModuleLevel4 (int level, int location) : base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY) 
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
			UnityEngine.Vector3 pos = GameScope.Instance.Tambourine.transform.position;
			maskPosition(pos.x, pos.y, 0, 500, 500);
			pos.x = pos.x + 0.06f;
			arrowHighlight(new UnityEngine.Vector2(pos.x, pos.y), 230, true);

			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_REQUIRED_AND_MOVES"), 0, true, true);
			break;
		case 3:
			hideArrow();
			hideHighlights(0.3f);
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}
	
	public override string getMaskName ()
	{
		return("One");
	}

	public override void reportTurnChange (int changedTo)
	{
		// Only the turn change at step 0 advances.
		if(_Step == 0)
			advance();
	}
	
	public override void okPressed ()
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
}
