/*
 * Goals banner that shows a localized title in its Requirements child and scales itself uniformly
 * by the screen width factor.
 */
using UnityEngine;

public class BannerGoals : BannerBase
{
    public ObjectivesButtonBanner[] _ObjectivesButtons;
    protected const int REQUIREMENT_SPACING = 300;

    UILabel _Label;

    void Awake()
    {
        Transform requirements = transform.FindChild("Requirements");
        _Label = requirements.FindChild("RequirementsLabel").gameObject.GetComponent<UILabel>();
		_Label.text = TextManager.Instance.getText("TID_GOALS_BANNER_TITLE");
        setObjectivesButtons();        
        // With this delay, a call to setDelay(0) closes the banner after a tenth of a second.
        _Delay = 0.1f;
    }

    public override void adjustOrientation()
    {
        gameObject.transform.localScale = new Vector3 (ScreenSizer.widthScale, ScreenSizer.widthScale, ScreenSizer.widthScale);
    }

    protected override void transitionInEnded()
    {
    }

    private void setObjectivesButtons()
    {
        
    }

}
