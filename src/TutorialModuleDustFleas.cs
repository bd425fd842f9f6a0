/*
 * Dust fleas tutorial. After a blank masked step, only a five-tile row is enabled while the
 * instructor explains. OK reveals the chain highlight, and the next turn change completes the
 * tutorial at step 4. Every turn change advances, and the minimum chain length is 5.
 */
using UnityEngine;

public class TutorialModuleDustFleas : TutorialModule
{
    /// <summary>
    /// Row 3, from column 1 to 5.
    /// </summary>
    Vector2[] _FirstChain = new Vector2[] {  new Vector2(1, 3), new Vector2(2, 3), new Vector2(3, 3), new Vector2(4, 3), new Vector2(5, 3)};

    public TutorialModuleDustFleas(int level, int location) : base(level, location, string.Empty, "expmelody")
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
                disableTilesExcept(_FirstChain);
                showInstructor(TextManager.Instance.getText("TID_TUTORIAL_FLEA_DUST_1"), 0, true, true, "expmelody");
                maskTiles(1, 3, 0f, 5, 3, 0f, 1f);
                break;
            case 3:
                hideInstructor(true);
                highlightChain(_FirstChain);
                break;
            case 4:
                hideInstructor();
                hideHighlights(0.1f);
                saveAsCompleted();
                break;

        }
    }

    public override void okPressed()
    {
        if (_Step == 2)
            advance();
    }

    public override void reportTurnChange(int changedTo)
    {
        advance();
    }

    public override int getMinimumChainLength()
    {
        return 5;
    }

    public override void reportchainLength(int val)
    {
        // Negative lengths only hide the finger, and progress comes from turn changes.
        if (val < 0)
            hideFinger();
    }

    public override string getMaskName()
    {
        return "Straight Five";
    }
}
