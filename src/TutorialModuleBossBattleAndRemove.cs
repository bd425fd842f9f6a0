/*
 * Boss battle tutorial that guides the player through two three-tile chains, pointing out the
 * objective counter and the boss health bar between them. Turn changes, screen taps and chain
 * reports advance the step, and each hook acts only at the steps it is meant for. The boss
 * position is read at step 4 and reused for the mask at step 6. From step 10 the inherited boss
 * ability handling takes over, and step 11 adds instructor text.
 */
using UnityEngine;

public class TutorialModuleBossBattleAndRemove : TutorialModuleBossBase
{
    /// <summary>
    /// Boss health bar position, read at step 4. Step 6 masks the same spot without reading it
    /// again.
    /// </summary>
    public Vector3 boss;

    /// <summary>
    /// A vertical line in column 0, from row 4 down to row 2.
    /// </summary>
    private Vector2[] _FirstChain = new Vector2[] { new Vector2(0, 4), new Vector2(0, 3), new Vector2(0, 2)};
    /// <summary>
    /// A horizontal line in row 0, across columns 3 to 5.
    /// </summary>
    private Vector2[] _SecondChain = new Vector2[] { new Vector2(3, 0), new Vector2(4, 0), new Vector2(5, 0) };

    public TutorialModuleBossBattleAndRemove(int level, int location) : base(level, location)
    {
    }

    public override bool startBannerAllowed()
    {
        // Suppresses the start banner that the boss base allows.
        return false;
    }

    protected override void advance()
    {
        base.advance();

        switch (_Step)
        {
            case 1:
                disableTilesExcept();

                maskTiles(0,0,0f,0,0);

                showInstructor(TextManager.Instance.getText("TID_lvl_008_txt_01"), 2, true, false, "expmelodyasus", true);
                break;
            case 2:
                {
                    disableTilesExcept();

                    Vector3 pos = GameScope.Instance.ObjectiveCount1.transform.position;
                    
                    maskPosition(pos.x, pos.y, 0f, 200, 200);

                    // Nudges the arrow right of the counter before pointing it.
                    pos.x += 0.05f;

                    arrowHighlight(pos, 230, true);
                }
                break;
            case 3:
                {
                    hideArrow();
                    hideHighlights();
                    maskTiles(0, 2, 90f, 3, 1, 0f, 1f);
                    highlightChain(_FirstChain);
                }
                break;
            case 4:
                {
                    hideInstructor(true);
                    hideHighlights();

                    boss = GameScope.Instance.BossHealth.transform.position;

                    maskPosition(boss.x, boss.y, 0f, 400, 400);
                }
                break;
            case 5:
                hideHighlights();
                maskTiles(3, 0, 0f, 3, 1, 0f, 1f);
                highlightChain(_SecondChain);
                break;
            case 6:
                hideHighlights();
                disableTilesExcept();

                maskPosition(boss.x, boss.y, 0f, 400, 400);

                break;
            case 7:
                // Step 7 releases the board for free play until the boss ability jumps the
                // sequence to step 11.
                enableTiles();
                hideHighlights(0.3f);
                break;
            case 11:
                hideHighlights(0.1f);
                showInstructor(TextManager.Instance.getText("TID_lvl_008_txt_02"), 2, true, false, "expmelodyasus", true);
                break;
        }
    }

    public override void reportTurnChange(int changedTo)
    {
        // Advances the intro steps (0 to 4) and steps 6 and 7. Step 5 is left out, so there only
        // the chain report moves on.
        if (_Step < 5 || _Step == 7 || _Step == 6 )
            advance();
    }

    public override void reportchainLength(int val)
    {

        if (_Step == 5 || _Step == 3)
        {
            // Only a negative value advances, and only at the two guided chain steps.
            if (val < 0)
                advance();
        }
    }

    public override string getMaskName()
    {
        // Steps that spotlight a single UI element use the one-cell mask, while the chain steps
        // use the three-cell strip.
        if (_Step == 2 || _Step == 6 || _Step == 4)
            return "One";

        return "Straight Three";
    }

    public override bool allowGrandFinale()
    {
        return true;
    }

    public override void screenTapped()
    {
        // Taps move on from steps that only display something: the objective, the boss health, and
        // the ability text at 11 and 12.
        if (_Step == 2 || _Step == 4 || _Step == 6 || _Step == 11 || _Step == 12)
            advance();
    }
}
