/*
 * Tutorial shown after the level ends: it suppresses the grand finale and end banner and waits for
 * the grand finale banner to close. It then shows its text with the game paused until OK completes
 * it.
 */
using UnityEngine;
using System;

public class TutorialPostGrandeFinale : TutorialModule
{
	public TutorialPostGrandeFinale(int level, int location, string texto) : base (level, location, texto, "expmelody") { }

	
	#region "do" stuff
	
	protected override void advance()
	{
		Debug.LogWarning("POST GRAND FINALE" + _Step);
		base.advance();
		switch(_Step)
		{
			case 2:
				disableTilesExcept((Vector2[])null);
				showInstructor(_Texto, 0, true, true);
				break;

			case 3:
				hideHighlights(.3f);
				hideInstructor(true);
				saveAsCompleted();
				break;
		}
	}
	
	public override bool pauseGame(int state)
	{
		return (_Step == 2);
	}
	
	public override void okPressed()
	{
		if( _Step == 2 )
		{
			advance();
		}
	}
	
	#endregion

	public override bool allowGrandFinale()
	{
		return false;
	}
	
	public override bool endBannerAllowed()
	{
		return false;
	}
	
	public override int getMinimumChainLength()
	{
		return 0;
	}
	
	public override void reportLevelEnd()
	{
		// Level end advances regardless of step; the banner close only counts at step 1 and OK
		// only at step 2.
		advance();
	}
	
	public override void reportBannerClosing(Type type)
	{
		if( _Step == 1 && type.Equals(typeof(BannerGrandeFinal)))
		{
			advance();
		}
	}

	protected override bool isRepeating()
	{
		return false;
	}
}
