/*
 * Boss heal tutorial. Step 1 shows an intro text and step 2 hides it, and step 11 is reached when
 * the heal ability starts.
 */
using UnityEngine;

public class TutorialModuleBossHeal : TutorialModuleBossBase
{
    public TutorialModuleBossHeal(int level, int location) : base(level, location)
    {
    }

    protected override void advance()
    {
        base.advance();

        switch (_Step)
        {
            case 1:
                showInstructor(TextManager.Instance.getText("TID_lvl_040_txt_01"), 0, true,false,"expmelodyasus",true);
                break;
            case 2:
                hideInstructor();
                break;
        }
    }

    public override void reportTurnChange(int changedTo)
    {
        // Unlike the base, every turn change advances, whatever the step.
        advance();
    }

    public override void screenTapped()
    {
        // Taps also pass step 11, alongside the base OK press.
        if (_Step == 1 || _Step == 2 || _Step == 11)
            advance();
    }
}
