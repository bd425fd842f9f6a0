/*
 * Consumable tutorial for the bubbleToHappee item. It points at the fifth booster button, lets the
 * player buy the item for free in the popup, then fakes one charge for use. Steps advance through
 * the inherited hooks and the button handler here. The inherited hooks are: popup opened at step
 * 2, popup closed at step 3, turn changes and fake consumable use. Step 6 limits the board to a
 * five-tile strip, and step 7 frees the board and completes the tutorial.
 */
using UnityEngine;

public class TutorialModuleBubbleToHappee : TutorialModuleConsuBase
{
    public TutorialModuleBubbleToHappee(int levelOrTutorialID, int location) : base(levelOrTutorialID, location)
    {
    }

    protected override void advance()
    {
        base.advance();

        switch(_Step)
        {
            case 1:
                disableTilesExcept();
                maskTiles();
                break;
            case 2:
                Vector3 pos = GameScope.Instance.BoosterButton5.transform.position;
                // Spotlights the booster button while the instructor explains; opening the popup
                // moves on.
                maskPosition(pos.x, pos.y, 0f, 300, 300);
                showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_7_1"), 0, false, false, "expmelody");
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
                pos = GameScope.Instance.BoosterButton5.transform.position;
                maskPosition(pos.x, pos.y, 0f, 300, 300);
                // The arrow sits slightly left of the button.
                pos.x -= 0.05f;
                arrowHighlight(pos, 45, false);
                break;
            case 6:
                disableTilesExcept();
                hideArrow();
                hideHighlights();
                maskTiles(1, 3, 0f, 5, 1, 0f, 1f);
                break;
            case 7:
                hideArrow();
                enableTiles();
                hideHighlights(1.5f);
                hideInstructor();
                saveAsCompleted();
                break;
        }
    }

    public override bool handleButton(string action)
    {
        if (_Step == 0 && action == "Play")
            return true;

        // At steps 2 and 5 the item button is accepted and only hides the instructor; this method
        // does not advance there.
        if (_Step == 2 || _Step == 5)
        {
            if (action == "bubbleToHappee")
            {
                hideInstructor();
                return true;
            }
        }

        // Confirming at step 3 advances directly, in addition to the base's popup close hooks.
        if (_Step == 3 && action == "UseConsumable")
        {
            advance();
            return true;
        }

        return base.handleButton(action);
    }

    public override string getMaskName()
    {
        if (_Step == 6)
            return "Straight Five";

        // Steps 3 and 6 use the five-cell strip mask, and all other steps use the single cell.
        if(_Step != 3)
            return "One";
        else
            return "Straight Five";
    }

    public override bool consumableAllowed(ConsumableItem item)
    {
        return item.getItemID() == "bubbleToHappee";
    }

    public override int fakeConsumableAmount(string itemID)
    {

        if (itemID == "bubbleToHappee")
        {
            // One fake charge only at steps 4 and 5, -1 for this item at other steps, and 0 for
            // any other item.
            if (_Step >= 4 && _Step <= 5)
                return 1;
            return -1;
        }
        else
        {
            return 0;
        }
    }
}
