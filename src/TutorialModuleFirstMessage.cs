/// <summary>
/// Shows one instructor message with the constructor's text and character. A tap at step 1 moves
/// on, and OK at step 2 hides the message and saves completion.
/// </summary>
public class TutorialModuleFirstMessage: TutorialModule
{
	private string perso;
	public TutorialModuleFirstMessage (int level, int location, string texto, string personaje = "expmelody") : base (level, location, texto, personaje) 
	{
		perso = personaje;
	}
	
	protected override void advance ()
	{
		base.advance ();
		switch (_Step) 
		{
		case 1:
			showInstructor(_Texto, 0, true, false, perso);
			break;
		case 2:
			hideInstructor();
			saveAsCompleted();
			break;
		}
	}

	public override void saveAsCompleted ()
	{
		base.saveAsCompleted ();
		// After the base save, marks _Level as completed in prefs with 1 and clears the
		// TutorialManager gate for this level and location.
		saveCompletedToPrefs (_Level, 1);
		TutorialManager.instance.clearGate (_Level, _Location);
	}

	public override string getMaskName ()
	{
		return("tutorial_mask_01");
	}

	public override void reportTurnChange (int changedTo)
	{
		advance();
	}

	public override void screenTapped()
	{
		if (_Step == 1)
			advance();
	}

	public override void okPressed ()
	{
		if (_Step == 2)
				advance();
	}
}
