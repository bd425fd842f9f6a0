/*
 * Boss tutorial for the grumpify ability that adds one instructor text at step 11, with a
 * different instructor face, while the base OK handling moves on from it.
 */
using UnityEngine;

public class TutorialModuleBossGrumpify : TutorialModuleBossBase
{
    public TutorialModuleBossGrumpify(int level, int location) : base(level, location)
    {
    }

    protected override void advance()
    {
        base.advance();
        switch (_Step)
        {
            case 11:
                showInstructor(TextManager.Instance.getText("TID_lvl_060_txt_01"), 2, true, true, "explord");
                break;

        }
    }
}
