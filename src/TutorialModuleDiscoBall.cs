/*
 * Consumable tutorial for the disco ball. The player is pointed to the second booster button and
 * buys it for free in the popup. With one faked charge, the player then presses the button, picks
 * a tile and confirms. Each hook advances only at its step: the base popup hooks at 2 and 3, the
 * disco ball button at 5, and tile selection at 6. Confirming at step 7 is accepted here, any fake
 * consumable use advances through the base, and step 8 completes the tutorial.
 */
using UnityEngine;

public class TutorialModuleDiscoBall : TutorialModuleConsuBase
{
    /// <summary>
    /// A 2 by 2 block covering columns 2 and 3, rows 3 and 4.
    /// </summary>
    Vector2[] _Center = new Vector2[] { new Vector2(2, 3), new Vector2(2, 4), new Vector2(3, 3), new Vector2(3, 4)};

    public TutorialModuleDiscoBall(int level, int location) : base(level, location)
    {
    }

    protected override void advance()
    {
        base.advance();

        switch (_Step)
        {
            case 1:
                disableTilesExcept();
                maskTiles(0, 0, 0f, 0, 0, 1, 1);
                break;
            case 2:
                Vector3 pos = GameScope.Instance.BoosterButton2.transform.position;
                // Spotlights the booster button. Pressing disco ball here only hides the
                // instructor, and the base advances when the popup opens.
                maskPosition(pos.x, pos.y, 0f, 300, 300);
                arrowHighlight(pos, 45, false);
                break;
            case 3:
                hideHighlights();
                highlightBuyButton();
                break;
            case 4:
                disableTilesExcept();
                hideArrow();
                hideHighlights();
                maskTiles();
                break;
            case 5:
                disableTilesExcept();
                pos = GameScope.Instance.BoosterButton2.transform.position;
                maskPosition(pos.x, pos.y, 0f, 300, 300);
                arrowHighlight(pos, 45, false);
                pos.x -= 0.05f;
                break;
            case 6:
                hideArrow();
                hideHighlights();
                // The instructor asks for a tile, and reportConsuTileSelected moves on from here.
                showInstructor(TextManager.Instance.getText("TID_lvl_019_txt_01"), 0, true, false, "expmelody", false);
                break;
            case 7:
                hideInstructor();
                disableTilesExcept();
                hideHighlights();
                // The arrow now points at the panel's yes button for confirming.
                pos = GameScope.Instance.BoosterPanelButtonYes.transform.position;
                arrowHighlight(pos, 45, false);
                break;
            case 8:
                enableTiles();
                hideArrow();
                hideHighlights();
                saveAsCompleted();
                break;
        }
    }

    public override void reportConsuTileSelected()
    {
        if (_Step == 6)
            advance();
    }

    public override bool handleButton(string action)
    {
        if (_Step == 0 && action == "Play")
            return true;

        if (action == "discoball")
        {
            // The disco ball button is accepted at every step but advances only at step 5.
            if (_Step == 2)
                hideInstructor();
            else if (_Step == 5)
                advance();
            return true;
        }

        if (_Step == 7 && action == "UseConsumable")
            return true;

        return base.handleButton(action);
    }

    public override bool consumableAllowed(ConsumableItem item)
    {
        return item.getItemID() == "discoball";
    }

    public override int fakeConsumableAmount(string itemID)
    {

        if (itemID == "discoball")
        {
            // One fake charge from step 4 through 7, -1 for the disco ball otherwise, and 0 for
            // other items.
            if (_Step >= 4 && _Step <= 7)
                return 1;
            return -1;
        }
        else
        {
            return 0;
        }
    }

    public override string getMaskName()
    {

        // Step 3 shows the buy button under the five-cell mask, and every other step uses the
        // single cell.
        if (_Step == 3)
            return "Straight Five";

        return "One";
    }

}
