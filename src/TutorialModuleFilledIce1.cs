/*
 * Filled ice tutorial. Two four-tile arch-shaped chains are highlighted in turn under the
 * Inverted_V mask. Turn changes advance only through step 2. After the second chain is shown, only
 * a negative length report at step 3 moves on to step 4, which completes the tutorial.
 */
using UnityEngine;

public class TutorialModuleFilledIce1 : TutorialModule {

    /// <summary>
    /// Rises from row 5 at column 1 to row 6 across columns 2 and 3, then falls back to row 5 at
    /// column 4.
    /// </summary>
    Vector2[] _FirstChain = new Vector2[] {  new Vector2(1, 5), new Vector2(2, 6), new Vector2(3, 6), new Vector2(4, 5) };
    /// <summary>
    /// Same arch shape one row lower.
    /// </summary>
    Vector2[] _SecondChain = new Vector2[] { new Vector2(1, 4), new Vector2(2, 5), new Vector2(3, 5), new Vector2(4, 4) };

    public TutorialModuleFilledIce1(int level, int location) : base(level, location, string.Empty, "expmelody")
    {
    }

    protected override void advance()
    {
        base.advance();
        switch (_Step)
        {
            case 1:
                disableTilesExcept();
                maskTiles(0,0,0f,0,0,1,1);
                break;
            case 2:
                maskTiles(1, 4, 0f, 4, 3, 0f, 1f);
                highlightChain(_FirstChain);
                break;
            case 3:
                hideHighlights();
                maskTiles(1, 3, 0f, 4, 3, 0f, 1f);
                highlightChain(_SecondChain);
                break;
            case 4:
                hideInstructor();
                hideHighlights(0.1f);
                saveAsCompleted();
                break;
        }
    }

    public override void reportTurnChange(int changedTo)
    {
        // Limited to steps 0 to 2 so a turn change cannot skip past the second chain.
        if (_Step == 0 || _Step == 1 || _Step == 2 )
            advance();
    }

    public override int getMinimumChainLength()
    {
        return 4;
    }

    public override void reportchainLength(int val)
    {
        if (val < 0)
        {
            // A negative report hides the finger at any step, but advances only at step 3.
            hideFinger();
            if(_Step == 3)
                advance();
        }
    }

    public override string getMaskName()
    {
        return "Inverted_V";
    }
}
