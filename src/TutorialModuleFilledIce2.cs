/// <summary>
/// Guides three straight three-tile chains in order, advancing once on every turn change. Step 2
/// shows the instructor with _FirstChain. Step 3 repeats the same mask and highlight with the
/// instructor hidden. Steps 4 and 5 move to _SecondChain and _ThirdChain, and step 6 saves
/// completion. Negative chain reports only hide the finger.
/// </summary>
public class TutorialModuleFilledIce2: TutorialModule
{
	private UnityEngine.Vector2[] _FirstChain = new UnityEngine.Vector2[] 
	{new UnityEngine.Vector2 (4, 5),
	new UnityEngine.Vector2(5, 5),
	new UnityEngine.Vector2(6, 5)
	};

	private UnityEngine.Vector2[] _SecondChain = new UnityEngine.Vector2[] 
	{
		new UnityEngine.Vector2 (0, 5),
		new UnityEngine.Vector2 (1, 5),
		new UnityEngine.Vector2 (2, 5)
	};

	private UnityEngine.Vector2[] _ThirdChain = new UnityEngine.Vector2[] 
	{
		new UnityEngine.Vector2 (0, 3),
		new UnityEngine.Vector2 (1, 3),
		new UnityEngine.Vector2 (2, 3)
	};

	public TutorialModuleFilledIce2 (int level, int location) : base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY) 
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
				maskTiles(4,4,0,3,2,0,1);
				highlightChain(_FirstChain);
				showInstructor(TextManager.Instance.getText("TID_lvl_061_txt_01"));
				break;
			// Same mask and chain as step 2, so the first chain stays highlighted for another turn
			// after the instructor is hidden.
			case 3:
				hideInstructor();
				maskTiles(4,4,0,3,2,0,1);
				highlightChain(_FirstChain);
				break;
			case 4:
				maskTiles(0,4,0,3,2,0,1);
				highlightChain(_SecondChain);
				break;
			case 5:
				maskTiles(0,3,0,3,2,0,1);
				highlightChain(_ThirdChain);
				break;
			case 6:
				hideInstructor(false);
				hideHighlights(0.1f);
				saveAsCompleted();
				break;
		}
	}

	public override void reportTurnChange (int changedTo)
	{
		advance();
	}
	
	public override int getMinimumChainLength()
	{
		return 3;
	}
	
	public override void reportchainLength(int val)
	{
		if (val < 0)
			hideFinger();
	}

	public override string getMaskName ()
	{
		return("Straight Five");
	}

}
