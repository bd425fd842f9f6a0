/*
 * Boss tutorial for the colour-changing ability. Step 1 shows an intro text, which a tap
 * dismisses. When the ability starts, the module jumps to step 11, which forwards at once to 12,
 * where the base unpauses and advances to 13. Step 13 shows a second text that taps clear.
 */
using UnityEngine;

public class TutorialModuleBossChangeColor : TutorialModuleBossBase
{
    public TutorialModuleBossChangeColor(int level, int location) : base(level, location)
    {
    }

    protected override void advance()
    {
        base.advance();
        switch (_Step)
        {
            case 1:
                showInstructor(TextManager.Instance.getText("TID_lvl_024_txt_01"), 2, true, true, "expmelodyasus");
                break;
            case 2:
                hideInstructor();
                break;
            case 11:
                // Skips straight past 11 so the base step 12 handling runs without waiting for OK.
                advance();
                break;
            case 13:
                showInstructor(TextManager.Instance.getText("TID_lvl_024_txt_02"), 2, true, true, "expmelodyasus", true, 3);
                break;
            case 14:
                hideInstructor();
                break;
        }
    }

    public override void reportBossAbilityStarting()
    {
        _Paused = true;
        _Step = 10;
        advance();
    }

    public override void screenTapped()
    {
        // Taps at 13 and 14 walk through the second text, since the base only advances 11 and 12
        // on OK.
        if (_Step == 1 || _Step == 14 || _Step == 13)
            advance();
    }
}
