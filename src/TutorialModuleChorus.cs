/*
 * Chorus tutorial that waits for the first turn change, then another second, before it starts.
 * Until update sets ready, advance returns at once. Step 1 highlights a six-tile chain with a
 * minimum length of 6, and a report of -6 moves on to step 2. Step 2 pauses the game and shows the
 * instructor until OK or a tap. Step 3 completes this module and starts the chorus tutorial
 * through the tutorial manager.
 */
using UnityEngine;

public class TutorialModuleChorus : TutorialModule
{
    /// <summary>
    /// Across row 1 from column 1 to 3, up column 3 to row 3, then back to column 2.
    /// </summary>
    Vector2[] _FirstChain = new Vector2[] {  new Vector2(1, 1), new Vector2(2, 1), new Vector2(3, 1), new Vector2(3, 2), new Vector2(3, 3), new Vector2(2, 3)};

    /// <summary>
    /// Set once in update. Until then advance does nothing, so early turn changes and taps have no
    /// effect.
    /// </summary>
    private bool ready;

    public TutorialModuleChorus(int level, int location) : base(level, location, string.Empty, "expmelody")
    {
    }

    /// <summary>
    /// Marks that the first turn change happened. That turn change also restarts _StepTime, so the
    /// one-second wait counts from there.
    /// </summary>
    private bool initialized = false;

    public override void update()
    {
        // For example, after the first turn change resets _StepTime, the first update past 1
        // second at step 0 starts step 1.
        if (_Step == 0 && initialized && _StepTime > 1f)
        {
            ready = true;
            advance();
        }
        base.update();
    }

    protected override void advance()
    {
        if (!ready)
            return;

        base.advance();
        switch (_Step)
        {
            case 1:
                maskTiles(1, 1, 0f, 3, 3, 0f, 1f);
                highlightChain(_FirstChain);
                break;
            case 2:
                hideHighlights();
                showInstructor(TextManager.Instance.getText("TID_lvl_002_txt_01"), 3, true, true, "expmelody");
                break;
            case 3:
                hideInstructor();
                saveAsCompleted();
                TutorialManager.initTutorial(TutorialManager.TUTORIAL_CHORUS, TutorialManager.LOCATION_CHORUS,0);
                break;
        }
    }

    public override bool pauseGame(int state)
    {
        return _Step == 2;
    }

    public override int getMinimumChainLength()
    {
        // Only step 1 enforces six tiles, and every other step enforces none.
        if (_Step == 1)
            return 6;
        return 0;
    }

    public override void reportchainLength(int val)
    {
        // Once the current step has lasted past 1.5 seconds, reports at steps 3 or 5 also advance.
        if (_StepTime > 1.5f)
        {
            if (_Step == 3 || _Step == 5)
                advance();
        }
        if(_Step == 1 && val == -6)
        {
            advance();
        }
    }

    public override void reportTurnChange(int changedTo)
    {
        advance();
        if(!initialized)
        {
            initialized = true;
            _StepTime = 0f;
        }

    }

    public override void okPressed()
    {
        if (_Step == 2)
            advance();
    }

    public override bool delayChorusSFX()
    {
        return true;
    }

    protected override bool isRepeating()
    {
        return false;
    }

    public override void screenTapped()
    {
        if (_Step > 1)
            advance();
    }

    public override string getMaskName()
    {
        switch (_Step)
        {
            case 1: return "Connect 6_02";
        }

        return base.getMaskName();
    }
}
