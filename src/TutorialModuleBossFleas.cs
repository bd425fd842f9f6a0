/*
 * Boss tutorial that keeps the inherited flow and only adds an instructor text at step 11, shown
 * when the boss ability starts and passed with the OK press.
 */
using UnityEngine;

public class TutorialModuleBossFleas : TutorialModuleBossBase
{
    public TutorialModuleBossFleas(int level, int location) : base(level, location)
    {
    }

    protected override void advance()
    {
        base.advance();
        switch (_Step)
        {
            case 11:
                showInstructor(TextManager.Instance.getText("TID_TUTORIAL_BOSS_ABILITY_FLEAS"), 2, true, true, "expmelody");
                break;

        }
    }
}
