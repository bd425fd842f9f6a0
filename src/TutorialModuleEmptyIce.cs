/*
 * Empty ice tutorial. Two four-tile rows are highlighted one after the other, and each turn change
 * moves on. Step 4 completes the tutorial and calls clean. The minimum chain length is 4, and
 * negative length reports hide the finger.
 */
using UnityEngine;

public class TutorialModuleEmptyIce : TutorialModule
{

    /// <summary>
    /// Row 4, columns 1 to 4.
    /// </summary>
    Vector2[] _FirstChain = new Vector2[] {  new Vector2(1, 4), new Vector2(2, 4), new Vector2(3, 4), new Vector2(4, 4) };
    /// <summary>
    /// Row 3 directly below, same columns.
    /// </summary>
    Vector2[] _SecondChain = new Vector2[] { new Vector2(1, 3), new Vector2(2, 3), new Vector2(3, 3), new Vector2(4, 3) };

    public TutorialModuleEmptyIce(int level, int location) : base(level, location, string.Empty, "expmelody")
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
                // Step 1 locks the board and shows the instructor over an empty mask, and the next
                // turn change starts the first row.
                showInstructor(TextManager.Instance.getText("TID_lvl_006_txt_01"), 0, true, false, "expmelody");
                break;
            case 2:
                maskTiles(1, 4, 0f, 4, 2, 0f, 1f);
                highlightChain(_FirstChain);
                break;
            case 3:
                hideInstructor(true);
                maskTiles(1, 2, 0f, 4, 2, 0f, 1f);
                highlightChain(_SecondChain);
                break;
            case 4:
                hideHighlights(0.1f);
                saveAsCompleted();
                clean();
                break;
        }

    }

    public override void reportTurnChange(int changedTo)
    {
        // Every turn change advances, so making each highlighted chain moves the sequence along.
        advance();
    }

    public override int getMinimumChainLength()
    {
        return 4;
    }

    public override void reportchainLength(int val)
    {
        if (val < 0)
            hideFinger();
    }

    public override string getMaskName()
    {
        return "Straight Eight";
    }
}
