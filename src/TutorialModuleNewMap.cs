/*
 * Shows the given text on the first step and lets the OK button dismiss it by advancing once.
 */
using UnityEngine;

public class TutorialModuleNewMap : TutorialModule
{
	public TutorialModuleNewMap(int level, int location, string texto) : base (level, location, texto, "expmelody") {}

	protected override void advance()
	{
		base.advance();
		switch( _Step )
		{
		case 1:
			showInstructor(_Texto, 0, true, true);
			break;
		}
	}
	
	public override void okPressed()
	{
		if( _Step == 1)
		{
			advance();
		}
	}
}
