/// <summary>
/// Explains the heart timer and how to get more hearts, and starts at construction because the
/// constructor calls advance itself. Step 1 masks the heart time label in the top panel, and step 2
/// masks the refill button or the ask button. Any handled button at step 2 leads to step 3, which
/// hides everything, turns the popup fade background back on and saves.
/// </summary>
public class TutorialModuleHearts: TutorialModule
{
	/// <summary>
	/// Set when GetHeartsPopup or FBRequestHeartsSpamPopup is reported open; nothing here clears
	/// it, and OK advances only once it is set and _StepTime exceeds 1.
	/// </summary>
	private bool _PopupOpen ;
	private const string TIME_PANEL = "HeartTime";
    private const string BUY_BUTTON = "BuyRefillButton";
    private const string ASK_BUTTON = "AskButton";

	public TutorialModuleHearts (int level, int location) : base (level, location, System.String.Empty, Tutorial.TUTORIAL_NAME_EXPMELODY) 
	{
		advance();
	}
	
	protected override void advance ()
	{
		base.advance ();
		switch (_Step) 
		{
			case 1:
				UnityEngine.Vector3 pos = GeneralManager.instance.topPanel.heartTimeLabel.transform.position;
                maskPosition(pos.x - 0.01f, pos.y, 0, 370, 140);
			
				showInstructor(TextManager.Instance.getText("TID_TUTORIAL_HEARTS_1"), 0, true, true);
				break;
			case 2:
                // "More hearts" has no refill button; its ask button is pointed at instead.
                UnityEngine.GameObject button = UnityEngine.GameObject.Find(BUY_BUTTON) ?? UnityEngine.GameObject.Find(ASK_BUTTON);
                UnityEngine.Vector3 pos2 = button.transform.position;
				maskPosition(pos2.x, pos2.y, 0, 320, 170);
				hideInstructor(true);
				showInstructor(TextManager.Instance.getText("TID_TUTORIAL_HEARTS_2"), 0, true, true);
				break;
			case 3:
				hideHighlights(0.3f);
				hideInstructor(false);
				toogleActivePopupFadeBG(true);	
				saveAsCompleted();
				break;
		}
	}

	/// <summary>
	/// Changes the fade background only while a popup is current and the fade background exists.
	/// </summary>
	private void toogleActivePopupFadeBG(bool actived)
	{
		PopupBase current = PopupManager.instance.getCurrent();
		if(current != null)
		{
			if(PopupManager.instance.GetFadeBG() != null)
				PopupManager.instance.GetFadeBG().SetActive(actived);
		}
	}

	public override void reportPopupOpened (System.Type t)
	{
		if (t == typeof(GetHeartsPopup) || t == typeof(FBRequestHeartsSpamPopup))
		{
			_PopupOpen = true;
		}
	}

	public override void reportTopBarDown ()
	{
		UnityEngine.Vector3 pos = GeneralManager.instance.topPanel.heartTimeLabel.transform.position;
		// With the top bar down, re-masks the label 0.085 to its right with a 350 by 250 mask.
		maskPosition(pos.x + 0.085f, pos.y, 0, 350, 250);
	}

	public override void okPressed ()
	{
		if (_PopupOpen && _StepTime > 1f)
			advance();
	}

	public override bool handleButton(string action)
    {
		// At step 2 any action is consumed and advances, whatever its name; at other steps nothing
		// is handled.
		if (_Step == 2)
		{
			advance();
			return(true);
		}
		else return(false);
	}

	public override string getMaskName ()
	{
		return("Straight Eight");
	}

	protected override bool isRepeating()
	{
		return(false);
	}
}
