/*
 * Guides the player through two six-tile chains under a minimum chain length of 6. For each chain,
 * only the first tile is enabled and highlighted at first. Once a chain of length 1 is reported,
 * the whole path is enabled. A reported length of 0 rolls the step back so the same chain is set
 * up again, and a negative length hides the finger. Every turn change advances, so the first chain
 * leads to the second and the second leads to completion at step 6.
 */
using UnityEngine;

public class TutorialModuleBuzzer : TutorialModule
{
    /// <summary>
    /// Up column 5 from row 2 to row 6, then one step left to column 4.
    /// </summary>
    Vector2[] _FirstChain = new Vector2[] {  new Vector2(5, 2), new Vector2(5, 3), new Vector2(5, 4), new Vector2(5, 5), new Vector2(5, 6), new Vector2(4, 6)};

    /// <summary>
    /// Mirrors the first chain: down column 1 from row 6 to row 2, then right to column 2.
    /// </summary>
    Vector2[] _SecondChain = new Vector2[] { new Vector2(1, 6), new Vector2(1, 5), new Vector2(1, 4), new Vector2(1, 3), new Vector2(1, 2), new Vector2(2, 2) };

    public TutorialModuleBuzzer(int level, int location) : base(level, location, string.Empty, "expmelody")
    {
    }

    protected override void advance()
    {
        base.advance();
        Debug.LogWarning(_Step);
        switch (_Step)
        {
            case 1:

                disableTilesExcept();
                maskTiles();
                showInstructor(TextManager.Instance.getText("TID_lvl_041_txt_01"), 0, false, false, "expmelody");

                break;
            case 2:

                maskTiles(5, 2, 90f, 5, 3, 0f, 1f);
                highlightChain(_FirstChain);
                disableTilesExcept(new GridPos(5,2));
                break;
            case 3:
                hideInstructor(true);
                disableTilesExcept(_FirstChain);
                break;
            case 4:

                disableTilesExcept();
                maskTiles(1, 6, 270f, 5, 3, 0f, 1f);
                highlightChain(_SecondChain);
                disableTilesExcept(new GridPos(1, 6));

                break;
            case 5:
                disableTilesExcept(_SecondChain);
                break;
            case 6:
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
        }

        else if ((_Step == 2 || _Step == 4) && val == 1)
        {
            advance();
        }
        else if (val == 0)
        {
            if(_Step == 3)
            {
                // Setting the step back one before the chain's start step lets the following
                // advance rebuild that chain. From 3 it returns to step 2, and from 5 to step 4.
                _Step = 1;
            }else if (_Step == 5)
            {
                _Step = 3;
            }

            advance();
        }

        
    }

    public override void reportTurnChange(int changedTo)
    {
        advance();
    }

    public override int getMinimumChainLength()
    {
        return 6;
    }

    protected override int CalculateHoleGraphicWidth(int w)
    {
			// Hole graphic width is 146 units per tile across and height is 160 per tile down, so
			// 5 tiles give 730 by 800.
			return 146*w;
    }

		protected override int CalculateHoleGraphicHeight(int h)
		{
			return 160*h;
		}

    public override string getMaskName()
    {
        switch(_Step)
        {
            // The start steps add the left turn to the shape, and every other step uses the plain
            // five-cell strip.
            case 2: return "Straight Five & Left";
            case 4: return "Straight Five & Left";
            default: return "Straight Five";
        }
    }
}
