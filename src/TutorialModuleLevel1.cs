/// <summary>
/// Runs the first-level tutorial through a diagonal three-tile chain, the objectives panel, a
/// four-tile chain and the Tambourine. Steps 2 and 4 wait for chains of exactly three and four
/// tiles. Steps 3 and 5 point an arrow at the UI and advance on OK, on a tap or chain report after
/// 1.5 s, or on screenTimer after 4 s. Turn changes drive all other steps. Objectives stay hidden
/// before step 3, the score shows from step 5, and reaching the level end finishes the tutorial
/// early.
/// </summary>
public class TutorialModuleLevel1: TutorialModule
{
	/// <summary>
	/// Objective counter cached at construction; step 3 masks it using its parent's z rotation and
	/// points an arrow at it.
	/// </summary>
	private UnityEngine.GameObject _Obj2;

	private UnityEngine.Vector2[] _FirstChain = new UnityEngine.Vector2[] 
	{
        new UnityEngine.Vector2 (2, 4),
        new UnityEngine.Vector2 (3, 5),
        new UnityEngine.Vector2 (4, 6)
	};

	private UnityEngine.Vector2[] _SecondChain = new UnityEngine.Vector2[] 
	{
        new UnityEngine.Vector2 (1, 4),
        new UnityEngine.Vector2 (2, 4),
        new UnityEngine.Vector2 (3, 3),
		new UnityEngine.Vector2 (4, 3)
	};

	public TutorialModuleLevel1 (int level, int location) : base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY)
	{
		_Obj2 = GameScope.Instance.ObjectiveCount2;
	}
	
	protected override void advance ()
	{
		base.advance ();

		UnityEngine.Vector3 pos;

		switch (_Step) 
		{
			case 1:
				GameScope.Instance.UIRoot.GetComponent<InGameView>().hideObjectives();
				disableTilesExcept();
				maskTiles(2,2,0,0,0,1,1);
				break;
			case 2:
				maskTiles(2,4,0,3,3,0,1);
				highlightChain(_FirstChain);
				showInstructor(TextManager.Instance.getText("TID_LVL_001_TXT_01"));
				break;
			case 3:
				hideInstructor();
				hideHighlights();
				disableTilesExcept();
				
				// Fades the objectives in and notifies TutorialManager once the fade completes.
				GameScope.Instance.UIRoot.GetComponent<InGameView>().fadeInObjectives(()=>{
					TutorialManager.objectivesFadedIn();
												  });
				pos = _Obj2.transform.position;
				maskPosition(pos.x, pos.y, _Obj2.transform.parent.rotation.eulerAngles.z, 800, 300);
				// Shifts the arrow right of the counter; a counter at x 0.5 puts the arrow at
				// 0.56.
				pos.x = pos.x + 0.06f;
				arrowHighlight(new UnityEngine.Vector2(pos.x,pos.y), 230, true);
				break;
			case 4:
				hideHighlights();
				disableTilesExcept();
				hideArrow();
				maskTiles(1,3,0,4,2,0,1);
				highlightChain(_SecondChain);
				break;
			case 5:
				hideHighlights();
				disableTilesExcept();
				pos = GameScope.Instance.Tambourine.transform.position;
				maskPosition(pos.x, pos.y, 0, 964, 500);
				pos.x = pos.x + 0.15f;
				pos.y = pos.y - 0.09f;
				arrowHighlight(new UnityEngine.Vector2(pos.x, pos.y), 230, true);
				break;
			case 6:
				enableTiles();
				hideArrow();
				hideHighlights(0.3f);
				hideInstructor(false);
				saveAsCompleted();
			clean();
				break;
		}



	}

	public override bool showScore()
	{
		return(_Step > 4);
	}

	public override void okPressed ()
	{
		if (_Step == 3 || _Step == 4 || _Step == 5)
		{
			advance();
		}
	}

	public override void screenTapped ()
	{
		if (_StepTime > 1.5f)
		{
			if (_Step == 3 || _Step == 5)
				advance();
		}
	}

	public override void screenTimer()
	{
		if (_StepTime > 4f)
		{
			if (_Step == 3 || _Step == 5)
				advance();
		}
	}

	public override void reportTurnChange (int changedTo)
	{
		// Turn changes never end steps 3 and 5, which wait for OK, a tap or the timer instead.
		if (_Step != 3 && _Step != 5)
			advance();
	}

	public override void reportLevelEnd()
	{
		base.reportLevelEnd();
		hideHighlights(0.3f);
		hideInstructor(false);
		saveAsCompleted();
		clean();
	}

	public override int getMinimumChainLength()
	{
		// Only step 4 enforces a minimum length, matching its four-tile chain.
		if (_Step == 4)
			return 4;
		return 0;
	}

	public override bool hideObjectives()
	{
		return(_Step < 3);
	}

	public override void reportchainLength(int val)
	{
		// Before 1.5 s, chain reports at steps 3 and 5 are ignored. The exact checks, -3 at step 2
		// and -4 at step 4, apply in both branches.
		if (_StepTime > 1.5f)
		{
			if (_Step == 3 || _Step == 5)
			{
				advance();
			}
			else if (_Step == 2)
			{
				if (val == -3)
					advance();
			}
			else if (_Step == 4)
			{
				if (val == -4)
					advance();
			}
		}
		else{
			if (_Step == 2)
			{
				if (val == -3)
					advance();
			}
			else if (_Step == 4)
			{
				if (val == -4)
					advance();
			}
		}
	}

	public override string getMaskName()
	{
		switch (_Step)
		{
			case 2: return("Diagonal Three");
			case 3: return("One");
			case 4: return("semi_straight_long_01");
			case 5: return("One");
			default: return(base.getMaskName());
		}
	}
}
