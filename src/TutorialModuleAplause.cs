/*
 * Runs the applause consumable tutorial as a numbered step sequence. Each advance call moves _Step
 * forward, and the switch sets up masks, arrows and instructor text for the new step. Player
 * actions arrive through the override hooks: taps, popups opening or closing, button presses and
 * consumable tile selection. Each of these advances only when _Step matches the step waiting for
 * it. The item is free while the buy popup is open at steps 3 and 4. Steps 5 to 8 fake one
 * applause in stock so the player can use it without owning any.
 */
using UnityEngine;

public class TutorialModuleAplause : TutorialModuleConsuBase
{

    public TutorialModuleAplause(int level, int location) : base(level, location)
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
                showInstructor(TextManager.Instance.getText("TID_lvl_031_txt_01"), 0, true, false, "expmelody", false);
                break;
            case 3:
                hideInstructor();
                Vector3 pos = GameScope.Instance.BoosterButton3.transform.position;
                // Masks a 300 by 300 area around the third booster button and points the arrow at
                // it. Pressing applause here only hides the instructor, and reportPopupOpened
                // advances once the popup appears.
                maskPosition(pos.x, pos.y, 0f, 300, 300);
                arrowHighlight(pos, 45, false);
                break;
            case 4:
                hideArrow();
                hideHighlights();
                // Step 4 spotlights the popup's buy button, and closing the popup in either way
                // moves on.
                highlightBuyButton();
                break;
            case 5:
                disableTilesExcept();
                hideArrow();
                hideHighlights();
                maskTiles(0, 0, 0f, 0, 0, 1, 1);
                break;
            case 6:
                disableTilesExcept();
                pos = GameScope.Instance.BoosterButton3.transform.position;
                maskPosition(pos.x, pos.y, 0f, 300, 300);
                // The arrow sits slightly left of the button for the second pointing pass, and
                // pressing applause now advances to step 7.
                pos.x -= 0.05f;
                arrowHighlight(pos, 45, false);
                break;
            case 7:
                hideArrow();
                enableTiles();
                hideHighlights(0.1f);
                // Tiles are enabled again so the player can pick a target, and
                // reportConsuTileSelected advances from this step.
                showInstructor(TextManager.Instance.getText("TID_lvl_031_txt_02"), 0, false, false, "expmelody", false);
                break;
            case 8:
                disableTilesExcept();
                hideHighlights();
                // The arrow moves to the booster panel's yes button so the player confirms the
                // use.
                pos = GameScope.Instance.BoosterPanelButtonYes.transform.position;
                arrowHighlight(pos, 45, false);
                break;
            case 9:
                hideInstructor();
                enableTiles();
                hideArrow();
                hideHighlights();
                saveAsCompleted();
                break;
        }

    }

    public override void reportConsuTileSelected()
    {
        if (_Step == 7)
            advance();
    }

    public override void screenTapped()
    {
        if (_Step == 2)
            advance();
    }

    public override void reportPopupOpened(System.Type t)
    {
        if (_Step == 3)
            advance();
    }

    public override void reportPopupClosed(System.Type t)
    {
        if (_Step == 4)
            advance();

    }

    public override void reportPopupClosedOut(System.Type t)
    {
        if (_Step == 4)
            advance();
    }

    public override bool buyForFree(string id)
    {
        // These are steps 3 and 4 instead of the base's 2 and 3, because this sequence reaches the
        // shop one step later.
        return _Step == 3 || _Step == 4;
    }

    public override bool showFreePrice(string id)
    {
        return _Step == 3 || _Step == 4;
    }

    public override bool handleButton(string action)
    {
        if (_Step == 0 && action == "Play")
            return true;

        // The applause button is accepted at every step. It advances only at step 6, and at step 3
        // it just hides the instructor while the popup opens.
        if (action == "applause")
        {
            if (_Step == 3)
                hideInstructor();
            else if (_Step == 6)
                advance();
                
            return true;
        }

        // At step 8 the use confirmation is accepted without advancing here.
        if (_Step == 8 && action == "UseConsumable")
            return true;

        return base.handleButton(action);
    }

    public override bool consumableAllowed(ConsumableItem item)
    {
        // Every other consumable is refused for the whole tutorial.
        return item.getItemID() == "applause";
    }

    public override int fakeConsumableAmount(string itemID)
    {

        if (itemID == "applause")
        {
            // Returns 1 during steps 5 to 8 so the button shows one charge, -1 for applause
            // outside that window, and 0 for any other item.
            if (_Step >= 5 && _Step <= 8)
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

        // Step 4 shows the buy button under the wide five-cell mask, and every other step uses the
        // single-cell mask.
        if (_Step == 4)
            return "Straight Five";

        return "One";
    }
}
