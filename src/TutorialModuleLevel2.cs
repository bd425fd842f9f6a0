/// <summary>
/// Highlights a four-tile chain on the first turn change and keeps the grand finale off. Later
/// steps are driven by OK at steps 2 and 4 and by collecting the wrong colour at step 3, with no
/// further setup in the switch.
/// </summary>
public class TutorialModuleLevel2 : TutorialModule
{
	private UnityEngine.Vector2[] _FirstChain = new UnityEngine.Vector2[] 
	{
		new UnityEngine.Vector2 (1, 2),
		new UnityEngine.Vector2 (2, 2),
		new UnityEngine.Vector2 (3, 1),
		new UnityEngine.Vector2 (4, 1)
	};
	
	public TutorialModuleLevel2 (int level, int location) : base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY) 
	{
	}
	
	protected override void advance ()
	{
		base.advance ();

		switch (_Step) 
		{
		case 1:
			highlightChain(_FirstChain);
			break;
		}
	}
	
	public override string getMaskName ()
	{
		return("Straight Three");
	}

	public override void reportTurnChange (int changedTo)
	{
		if (_Step == 0)
			advance();
	}

	public override void okPressed ()
	{
		if (_Step == 2 || _Step == 4)
		{
			advance();
		}
	}

	public override void collectedWrongColour ()
	{
		if (_Step == 3)
			advance();
	}

	public override bool allowGrandFinale()
	{
		return(false);
	}

	public override int getMinimumChainLength()
	{
		return 0;
	}

}
