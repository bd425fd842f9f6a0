/*
 * One-time tutorial that waits for a board spot from setCustomSpot, then masks that tile with an
 * instructor while the game is paused, and finishes on an OK press.
 */
using UnityEngine;

class TutorialModuleSuperify : TutorialModule
{
	public TutorialModuleSuperify(int level, int location) : base (level, location, string.Empty, "expmelody") {}
	
	#region "do" stuff
	
	protected override void advance()
	{
		base.advance();
		switch(_Step)
		{
		case 1:
			maskTiles(_CustomSpot.x, _CustomSpot.y, 0, 1, 1, 0, 1.5f);
			showInstructor(TextManager.Instance.getText("TID_lvl_002_txt_02"), 1, true, true, "withoutchar");
			GameScope.Instance.InGameScoreDesc.GetComponent<InGameScoreDesc>().Hide();
			break;
			
		case 2:
			hideHighlights(.3f);
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}
	
	public override bool pauseGame(int state)
	{
		return (_Step == 1);
	}
	
	public override void okPressed()
	{
		// The press counts only after 1.5 seconds in the current step.
		if( _StepTime > 1.5f)
		{
			advance();
		}
	}
	
	protected override bool isRepeating()
	{
		return false;
	}
	
	#endregion
	
	public override string getMaskName()
	{
		return "One";
	}
	
	public override void setCustomSpot(GridPos pos)
	{
		// Only the spot given at step 0 is kept; later calls are ignored.
		if( _Step == 0)
		{
			_CustomSpot = pos;
			advance();
		}
	}
}
