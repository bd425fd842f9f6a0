/// <summary>
/// Walks the player through two straight three-tile chains, one step per turn change. On each turn
/// change, advance switches on _Step. It masks the board, highlights _FirstChain and then
/// _SecondChain, and in step 4 hides the highlights and saves completion. The minimum chain length
/// stays at 3 throughout.
/// </summary>
class TutorialModuleDoremi : TutorialModule
{
	/// <summary>
	/// Grid cells of the first highlighted chain; step 2 masks around (3,5), its first cell.
	/// </summary>
	private UnityEngine.Vector2[] _FirstChain = new UnityEngine.Vector2[] 
	{
		new UnityEngine.Vector2 (3, 5),
		new UnityEngine.Vector2 (4, 5),
		new UnityEngine.Vector2 (5, 5)
	};

	private UnityEngine.Vector2[] _SecondChain = new UnityEngine.Vector2[] 
	{
		new UnityEngine.Vector2 (4, 1),
		new UnityEngine.Vector2 (5, 1),
		new UnityEngine.Vector2 (6, 1)
	};

	public TutorialModuleDoremi (int level, int location) : base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY)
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
				maskTiles(3,5,0,3,1,0,1);
				highlightChain(_FirstChain);
				showInstructor(TextManager.Instance.getText("TID_lvl_033_txt_01"), 0, false);
				break;
			case 3:
				maskTiles(4,1,0,3,1,0,1);
				
				highlightChain(_SecondChain);
				hideInstructor(true);
				break;
			case 4:
				hideHighlights(0.1f);
				saveAsCompleted();
				break;
		}
	}

	public override void reportchainLength(int val)
	{
		// A negative chain report only hides the finger; steps still move on only through turn
		// changes.
		if (val < 0)
			hideFinger();
	}

	public override void reportTurnChange (int changedTo)
	{
		advance();
	}
	
	public override int getMinimumChainLength()
	{
		return 3;
	}

	public override string getMaskName ()
	{
		return("Straight Three");
	}
}
