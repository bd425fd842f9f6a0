/*
 * Banner that writes its text into a main label and, when one is assigned, a second cache label.
 */
using UnityEngine;

public class BannerWithText : BannerBase
{
    public UILabel _Label;
    public UILabel _CacheLabel;
	

    public override void setText(string s)
    {
        _Label.text = s;
        if (_CacheLabel != null)
        {
            _CacheLabel.text = s;
        }

    }
    public override void adjustOrientation()
    {
        base.adjustOrientation();
    }
}
