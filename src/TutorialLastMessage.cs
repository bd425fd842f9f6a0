/// <summary>
/// Runs a closing tutorial message with a configurable character, DOREMI by default. At step 1, a
/// closing BannerGrandeFinal advances it, and every grand-finale report also calls advance. At step
/// 2 the game is paused and the message shows at LEFT_DOWN. It moves on either when OK is pressed
/// or once screenTimer sees _StepTime above 3. Step 3 hides the highlights and the instructor,
/// saves the tutorial as completed and cleans up.
/// </summary>
public class TutorialLastMessage : TutorialModule
{
	string _Character;

	public TutorialLastMessage(int level, int location, string texto, string character = TutorialInstructor.DOREMI)
		: base (level, location, texto, character)
	{
		_Character = character;
	}

	protected override void advance ()
	{
		base.advance ();
		switch (_Step)
		{
		case 2: 
			disableTilesExcept( null );
			showInstructor( _Texto, TutorialInstructor.LEFT_DOWN, true, false, _Character );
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

	public override void screenTimer ()
	{
		if (_StepTime > 3 && _Step == 2)
			advance();
	}
}
