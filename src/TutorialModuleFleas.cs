/// <summary>
/// Teaches fleas through a sequence that mixes taps, chains, a timer and OK. Step 2 waits for a
/// tap, and step 3 waits for a finished chain along _FirstChain. Step 4 moves on by itself once
/// _StepTime passes 2. Step 5 gives the tile at (2,1) fleas, pauses the game and waits for OK or
/// another chain. Turn changes drive only the steps up to 2, and infection is always refused.
/// </summary>
public class TutorialModuleFleas : TutorialModule
{

	private UnityEngine.Vector2[] _FirstChain = new UnityEngine.Vector2[]{new UnityEngine.Vector2(1f,4f), new UnityEngine.Vector2(2f,4f), new UnityEngine.Vector2(3f,4f)};

	public TutorialModuleFleas (int level, int location) : base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY)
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
            hideHighlights();
			maskTiles(1,4,0,3,1,0,1);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_FLEA_1"));
			break;
		case 3:
            hideHighlights();
            maskTiles(1,4,0,3,1,0,1);
			highlightChain(_FirstChain);	
			break;
		case 4:
            disableTilesExcept();
            hideHighlights();
			maskTiles(1,1,0,1,1,0,1);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_FLEA_2"), 0, true, true);
			break;
		case 5:
			enableTiles();
			// Gives fleas only when the tile lacks the flea bit, so a tile already carrying fleas
			// is left as is.
			Tile t = GameManager.instance.game.getGrid().getNonEmptyTile(2,1);
			if (!t.specialMatches(TileBase.SPECIAL_BITS_FLEA))
			{
				t.giveFleas();
			}
			hideHighlights();
			maskTiles(1,1,0,2,1,0,1);
				break;
		case 6:
			hideInstructor(false);
			saveAsCompleted();
            hideHighlights(1);
			break;
		}
	}
	
	public override void update ()
	{
		base.update ();

		if (_Step == 4 && _StepTime > 2)
				advance();
	}

	public override bool allowInfect()
	{
		return false;
	}

	public override bool pauseGame(int state)
    {
        return(_Step == 5);
    }

	public override void screenTapped ()
	{
		if (_Step == 2) 
		{
			hideInstructor(true);
			advance();
		}
	}

	public override void okPressed ()
	{
		if (_Step == 5) 
		{
			advance();
		}
	}

	public override void reportTurnChange (int changedTo)
	{
		if(_Step <= 2)
			advance();
	}
	
	public override int getMinimumChainLength()
	{
		return 3;
	}

	public override void reportchainLength(int val)
	{
		if ((_Step == 3 || _Step == 5) && val < 0)
			advance();
	}

	public override string getMaskName ()
	{
		// Step 4 uses a one-tile mask around (1,1); every other step uses the straight-three mask.
		if(_Step == 4)
		{
			return("One");
		}
		else
		{
			return("Straight Three");
		}
	}

	/// <summary>
	/// Any custom spot advances one step, whatever the current step is.
	/// </summary>
	public override void setCustomSpot(GridPos pos)
	{
		{
			base.setCustomSpot(pos);
			advance();
		}
	}
}
