/*
 * Shared base for consumable tutorials. It advances on every turn change and every fake consumable
 * use. It advances from step 2 when a popup opens and from step 3 when it closes. Items are free
 * at steps 2 and 3. highlightBuyButton spotlights the popup's buy button for subclasses.
 */
using UnityEngine;

public class TutorialModuleConsuBase : TutorialModule {

    public TutorialModuleConsuBase(int level, int location) : base(level, location, string.Empty, "expmelody")
	{
	}

	protected void highlightBuyButton()
	{
        Vector3 pos = GameObject.Find("MiddleButton").transform.position;

        // Lifts the mask 0.5 units above the button and sizes it 1600 by 1400, all scaled by
        // ScreenSizer.smallWidthScale. At a scale of 0.5 that gives 800 by 700 with a 0.25 lift.
        maskPosition(pos.x, pos.y + 0.5f*ScreenSizer.smallWidthScale, 0f, (int)(1600* ScreenSizer.smallWidthScale), (int)(1400 * ScreenSizer.smallWidthScale));
        arrowHighlight(pos, 180, true);
    }

    protected override bool isRepeating()
    {
        return false;
    }

    public override void reportTurnChange(int changedTo)
    {
        advance();
    }

    public override bool buyForFree(string id)
    {
        return _Step == 3 || _Step == 2;
    }

    public override bool showFreePrice(string id)
    {
        return _Step == 3 || _Step == 2;
    }

    public override string getMaskName()
    {
        if (_Step == 3)
            return "Straight Five";

        return "One";
    }

    public override bool allowGrandFinale()
    {
        return true;
    }

    public override void useFakeConsumable()
    {
        base.useFakeConsumable();
        advance();
    }

    public override void reportPopupOpened(System.Type t)
    {
        if (_Step == 2)
            advance();
    }

    public override void reportPopupClosed(System.Type t)
    {
        if (_Step == 3)
            advance();

    }

    public override void reportPopupClosedOut(System.Type t)
    {
        if (_Step == 3)
            advance();
    }

    public override int fakeConsumableBundle1Amount(com.valnoza.config.generated.ConsumablesEntry entry)
    {
        // Offers 3 while the freeConsumable PlayerPrefs key for this Id is unset or 0, and 1 once
        // it holds any other value.
        return PlayerPrefs.GetInt("freeConsumable" + entry.Id, 0).Equals(0) ? 3 : 1;
    }
}
