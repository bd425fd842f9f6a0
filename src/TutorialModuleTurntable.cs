/*
 * Short tutorial that shows an instructor, then masks the first objective counter with an arrow,
 * and finally completes, re-enables tiles and cleans up. Every turn change advances, and a tap at
 * step 2 advances after half a second.
 */
using UnityEngine;

public class TutorialModuleTurntable : TutorialModule
{
	public TutorialModuleTurntable(int level, int location) : base (level, location, string.Empty, "expmelody") {}
	
	#region "do" stuff
	
	protected override void advance()
	{
		base.advance();
		switch(_Step)
		{
		case 1:
			disableTilesExcept((Vector2[])null);
			showInstructor(TextManager.Instance.getText("TID_lvl_009_txt_02"), 0, true, true);
			maskTiles(0, 0, 0, 0, 0, 1, 1);
			break;
		case 2:
			Vector3 obj = GameScope.Instance.ObjectiveCount1.transform.position;
			maskPosition(obj.x, obj.y, 0, 230, 230);
			// Only the copied point moves: the arrow sits 0.07 right of the counter the mask is
			// centred on.
			obj.x+= .07f;
			arrowHighlight(obj, 220, true);
			break;
		case 3:
			hideInstructor(true);
			hideArrow();
			saveAsCompleted();
			enableTiles();
			clean();
			break;
		}
	}
	
	public override void screenTapped()
	{
		if( _Step == 2 && _StepTime > .5f)
		{
			advance();
		}
	}
	
	#endregion

	#region reporting
	public override void reportTurnChange(int changedTo)
	{
		advance();
	}
	#endregion

	public override string getMaskName()
	{
		if( _Step == 2 ) return "One";
		return "Straight Three";
	}
}
