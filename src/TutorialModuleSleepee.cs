/*
 * Scripted tutorial that shows an instructor, then highlights two horizontal three-tile chains in
 * turn. Steps advance on every turn change, while a finished chain only hides the finger.
 */
using UnityEngine;

class TutorialModuleSleepee : TutorialModule
{
	/// <summary>
	/// Listed right to left, so maskTiles at step 2 starts from (0,5), the leftmost tile, not the
	/// first entry.
	/// </summary>
	private Vector2[] _FirstChain = new Vector2[]
	{
		#region positions
		new Vector2(2,5),
		new Vector2(1,5),
		new Vector2(0,5)
		#endregion
	};
	private Vector2[] _SecondChain = new Vector2[]
	{
		#region positions
		new Vector2(3,4),
		new Vector2(4,4),
		new Vector2(5,4)
		#endregion
	};
	
	public TutorialModuleSleepee(int level, int location) : base (level, location, string.Empty, "expmelody") {}
	
	#region "do" stuff
	
	protected override void advance()
	{
		base.advance();
		switch(_Step)
		{
		case 1:
			disableTilesExcept((Vector2[])null);
			maskTiles(0, 0, 0, 0, 0, 1, 1);
			showInstructor(TextManager.Instance.getText("TID_lvl_051_txt_01"), 0, false);
			break;
		case 2:
			maskTiles(0, 5, 0, 3, 1); //HACK: hardcoded for horizontal chains of 3
			highlightChain(_FirstChain);
			break;
		case 3:
			maskTiles(3, 4, 0, 3, 1); //HACK: hardcoded for horizontal chains of 3
			highlightChain(_SecondChain);
			hideInstructor(true);
			break;
		case 4:
			hideHighlights(.1f);
			saveAsCompleted();
			break;
		}
	}
	
	#endregion
	
	#region reporting
	
	public override void reportTurnChange(int changedTo)
	{
		advance();
	}

	public override int getMinimumChainLength()
	{
		return 3;
	}
	
	public override void reportchainLength(int val)
	{
		// Negative values only hide the finger; progress depends on reportTurnChange.
		if( val < 0 )
		{
			hideFinger();
		}
	}
	#endregion

	public override string getMaskName()
	{
		return "Straight Three";
	}
}
