/*
 * Drooler tutorial. After a masked pause, the instructor explains in two texts. At step 3 a
 * six-tile vertical chain is highlighted and only its tiles stay enabled. A length of 1 at step 3
 * moves to step 4. A negative length there hides the finger and moves to step 5, which frees the
 * board and completes the tutorial. A length of 0 at any step resets to step 2 and advances, so
 * the chain is set up again at step 3.
 */
using UnityEngine;

public class TutorialModuleDrooler : TutorialModule
{

    /// <summary>
    /// Column 1, from row 5 down to row 0.
    /// </summary>
    private Vector2[] _FirstChain = new Vector2[] {  new Vector2(1, 5), new Vector2(1, 4), new Vector2(1, 3), new Vector2(1, 2), new Vector2(1, 1), new Vector2(1, 0)};

    /// <summary>
    /// Kept from step 2 so step 3 can replace its text instead of opening a new instructor.
    /// </summary>
    private TutorialInstructor instructor;

    public TutorialModuleDrooler(int level, int location) : base(level, location, string.Empty, "expmelody")
    {
    }

    protected override void advance()
    {
        base.advance();
        switch (_Step)
        {
            case 1:

                disableTilesExcept();
                maskTiles();

                break;
            case 2:
                maskTiles(2, 1, 0f, 2, 1, 0f, 1f);
                instructor = showInstructor(TextManager.Instance.getText("TID_TUTORIAL_BUBBLE_GRUMPEE_1"), 4, true, true, "expmelody");
                Vector3 pos = instructor.melodyHolderRight.localPosition;
                // Shifts the right-hand holder 60 units right of where it was placed.
                pos.x += 60;
                instructor.melodyHolderRight.localPosition = pos;
                break;
            case 3:
                instructor.SetText(TextManager.Instance.getText("TID_TUTORIAL_BUBBLE_GRUMPEE_2"), 4);
                maskTiles(1, 0, 90f, 6, 1, 0f, 1f);
                highlightChain(_FirstChain);
                disableTilesExcept(_FirstChain);
                break;
            case 4:

                break;
            case 5:
                hideInstructor();
                hideHighlights(0.1f);
                enableTiles();
                saveAsCompleted();
                break;
        }
    }

    public override void reportchainLength(int val)
    {
        if (val < 0)
        {
            hideFinger();
            if (_Step == 4)
                advance();
        }
        else if (val == 1)
        {
            if (_Step == 3)
                advance();
        }
        else if (val == 0)
        {
            _Step = 2;
            advance();
        }
        
    }

    public override string getMaskName()
    {
        // Step 2 spotlights a three-tile strip, and step 3 uses the eight-cell strip around the
        // chain.
        if (_Step == 2)
            return "Straight Three";
        if (_Step == 3)
            return "Straight Eight";

        return "Straight Five";
    }

    public override void reportTurnChange(int changedTo)
    {
        advance();
    }

    public override int getMinimumChainLength()
    {
        return 6;
    }

    public override void okPressed()
    {
        if (_Step == 2)
            advance();
    }
}
