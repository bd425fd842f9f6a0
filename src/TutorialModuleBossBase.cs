/*
 * Shared base for boss tutorials. When the boss reports its ability starting, the module pauses
 * the game and jumps to step 11, and OK presses at steps 11 and 12 carry it on. Step 12 clears the
 * pause and hides the overlay, then advances straight on to 13. Step 15 marks the tutorial
 * complete.
 */
using UnityEngine;

public class TutorialModuleBossBase : TutorialModule
{
    protected bool _Paused;

    public TutorialModuleBossBase(int level, int location) : base(level, location, string.Empty, "expmelody")
    {
    }

    protected override void advance()
    {
        base.advance();
        switch (_Step)
        {
            case 12:
                _Paused = false;

                Debug.Log("ATAQUE");

                hideHighlights(0.3f);
                hideInstructor();
                advance();
                break;
            case 15:
                saveAsCompleted();
                break;
        }
    }

    public override void reportTurnChange(int changedTo)
    {
        if (_Step < 2)
            advance();
    }

    public override bool consumableAllowed(ConsumableItem item)
    {
        return true;
    }

    public override bool startBannerAllowed()
    {
        return true;
    }

    public override void reportBossAbilityStarting()
    {
        _Paused = true;
        // Setting 10 before advancing makes the next step 11, wherever the intro had reached.
        _Step = 10;
        advance();
    }

    public override bool pauseGame(int state)
    {

        // Stays true from the ability start until step 12 clears it.
        return _Paused;
    }

    public override void okPressed()
    {
        if (_Step == 11 || _Step == 12)
            advance();
    }

    public override bool allowGrandFinale()
    {
        return true;
    }
}
