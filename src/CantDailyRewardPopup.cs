/*
 * Fills a fixed notice popup's title, description and OK button with localized strings by text ID,
 * after the base background setup.
 */
using UnityEngine;

public class CantDailyRewardPopup : PopupBase {
    public UILabel _Desc;
    public UILabel _ButtonLabel;
    protected override void initBG(){
        base.initBG();
        _TitleLabel.text = TextManager.Instance.getText ("TID_CANT_DAILY_REWARD_TITLE");
        _Desc.text = TextManager.Instance.getText ("TID_CANT_DAILY_REWARD_DESC");
        _ButtonLabel.text= TextManager.Instance.getText ("TID_OK");
    }

}
