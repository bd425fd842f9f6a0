/*
 * Shows a sale promotion with its texts, a live countdown from Sales.instance and a button that
 * opens the hard-currency shop. initBG fills the labels and wires the button. update refreshes the
 * countdown every frame.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class PromoPopup : PopupBase {

    public UILabel _Desc;
    public UILabel _RemainingTime;
    public UILabel _Time;
    public UILabel _Prc1;
    public UILabel _Prc2;

    TextButton _MiddleButton;


    protected override void initBG() {
        base.initBG();
        _TitleLabel.text = TextManager.Instance.getText("TID_PROMO_TITLE");
        _Desc.text = TextManager.Instance.getText("TID_PROMO_DESC") + "\n" + TextManager.Instance.getText("TID_PROMO_DESC2");
        _RemainingTime.text = TextManager.Instance.getText("TID_remaining_time");

        _Prc1.text = TextManager.Instance.getText("TID_PROMO_10");
        _Prc2.text = TextManager.Instance.getText("TID_PROMO_15");

        // The button is created with empty text and its text is set right after from the promo
        // button string.
        _MiddleButton = new TextButton("PromoPopup.MiddleButton", string.Empty, false);
        _MiddleButton.interactiveObject.addEventListener("OnClick", openShop);

        //button Text
        _MiddleButton.text = TextManager.Instance.getText("TID_PROMO_POPUP_BUTTON");
        addButton(_MiddleButton.gameObject, false);
        _Time.text = Sales.instance.getRemainingTimeHHMMSS();
    }

    protected override void update()
    {
        base.update();
        _Time.text = Sales.instance.getRemainingTimeHHMMSS();
    }

    void openShop(IBaseEvent baseEvent)
    {
        // The shop popup opens before this popup closes, so the shop is already open when the
        // promo closes.
        PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
        closePressed();
    }
}
