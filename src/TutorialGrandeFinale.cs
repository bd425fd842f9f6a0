/// <summary>
/// Runs a short tutorial around the grand finale. At step 1, a closing BannerGrandeFinal advances
/// it, and every grand-finale report also calls advance. At step 2 the game is paused, tiles are
/// disabled and the DOREMI instructor shows the text until OK is pressed. Step 3 hides the
/// highlights and the instructor, saves the tutorial as completed and cleans up.
/// </summary>
public class TutorialGrandeFinale : TutorialModule
{
	public TutorialGrandeFinale(int level, int location, string texto)
		: base (level, location, texto, TutorialInstructor.MELODY)
	{
	}

	protected override void advance ()
	{
		base.advance ();
		switch (_Step)
		{
		case 2: 
			disableTilesExcept( null );
			showInstructor( _Texto, 0, true, true, TutorialInstructor.DOREMI );
			break;
		case 3: 
            hideHighlights( 0.3f );
			hideInstructor( false );
            saveAsCompleted();
            clean();
			break;
		} 
	}

	public override bool pauseGame ( int state )
    {
		return _Step == 2;
	}

	public override void okPressed()
	{
		if (_Step == 2) advance ();
	}

	public override	bool allowGrandFinale()
	{
		return true;
	}
	
	public override int getMinimumChainLength()
	{
		return 0;
	}
	
	public override void reportGrandFinale()
	{
		advance();
	}

	public override void reportBannerClosing (System.Type type)
	{
		if (_Step == 1)
		{
			if (type.Equals(typeof(BannerGrandeFinal)))
			{
				advance();
			}
		}
	}

	protected override bool isRepeating()
	{
		return true;
	}
}
