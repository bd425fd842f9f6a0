/*
 * Shop popup that trades gold for silver currency. start wires one button per item panel whose
 * zero-based index matches a config entry id. The click handler either opens a confirmation popup
 * or sends the player to the gold shop. doPurchase then credits silver and debits gold.
 * _GoingToBuyItem carries the chosen entry from the click to the confirmation callback. The static
 * _BuyLock makes clicks do nothing while it is set.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class SCShopPopup : PopupBase {
  private const float COMPLETE_TIME_WAIT = 3f;
  /// <summary>
  /// Static, so its value is shared by all instances and outlives the popup; RemoveLockDownMode and
  /// hideAll are what clear it.
  /// </summary>
  private static bool _BuyLock = false;
  public GameObject[] _ItemPanels;
  public GameObject _LockDownPanel;
  public UILabel _BuyLockInfoLabel;
  public GameObject _ErrorPanel;
  public UILabel _ErrorInfoLabel;
  public GameObject _CompletePanel;
  public UILabel _CompleteInfoLabel;
  public GameObject _NoConnectionPanel;
  public UILabel _NoConnectionInfoLabel;
  public Transform _Spinner;
  public GameObject _Sparkle_3;
  private ShopItemButtonSoft[] shopItemList;

  private static Vector3 spinnerRotationDirection = Vector3.back * 500.0f;
  private SoftCurrencyEntry _GoingToBuyItem;

  protected override void start() {
    shopItemList = new ShopItemButtonSoft[_ItemPanels.Length];
    for (int i = 0; i < _ItemPanels.Length; i++) {
      GameObject main = _ItemPanels[i];

      if (main != null) {
        // Each panel needs a child named Buy_ plus its one-based index, e.g. panel 0 holds Buy_1;
        // without that child this line throws.
        InteractiveObject obj = main.transform.FindChild("Buy_" + (i + 1)).GetComponent<InteractiveObject>();
        ShopItemButtonSoft button = new ShopItemButtonSoft(main, obj);
        shopItemList[i] = button;

        // Panel 2 sells config entry id 2; a panel without an entry still gets a button but no id
        // and no click listener.
        SoftCurrencyEntry soft = Config.Instance.SoftCurrencyManager.FindById(i);

        if (soft != null) {
          button.interactiveObject.id = i;
          button.interactiveObject.addEventListener("OnClick", buyClickHandler);
          button.setSCItem(soft);
          addButton(button.interactiveObject.gameObject, false);
        }
      }
    }

    _BuyLockInfoLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_ONGOING");
    _ErrorInfoLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_FAIL");
    _CompleteInfoLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_SUCCESS");
    _NoConnectionInfoLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_DISCONNECTED");

    _NoConnectionPanel.SetActive(false);
    _LockDownPanel.SetActive(false);
    _CompletePanel.SetActive(false);
    _ErrorPanel.SetActive(false);

    base.start();
    showTopbar();
    _TitleLabel.text = TextManager.Instance.getText("TID_TITLE_SC_SHOP");
  }

  protected override void update() {
    if (_Spinner.gameObject.activeInHierarchy) {
      _Spinner.Rotate(SCShopPopup.spinnerRotationDirection * Time.deltaTime);
    }
    base.update();
  }

  override protected void hideTopbar() {
  }

  public override void closePressed() {
    // Listeners are dropped before closing so buttons stop calling back into this popup.
    for (int i = 0; i < shopItemList.Length; i++) {
      shopItemList[i].interactiveObject.removeAllEventListeners();
      shopItemList[i].clean();
    }
    closePopup();
  }

  private void buyClickHandler(IBaseEvent baseEvent = null) {
    if (_BuyLock) {
      return;
    }

    InteractiveObject obj = baseEvent.target.GetComponent<InteractiveObject>();

    // The id check guards the array index into shopItemList.
    if (obj != null && obj.id < shopItemList.Length) {
      _GoingToBuyItem = shopItemList[obj.id].getSCItem();

      if (_GoingToBuyItem != null) {
        // An equal balance is enough: with 100 gold and a price of 100 the confirmation opens.
        if (Payments.GetGoldBalance() >= _GoingToBuyItem.GoldPrice) {
          Debug.Log("I have enough money. Open buy consumable...");
          ConfirmXCPopup popup = PopupManager.instance.openPopup<ConfirmXCPopup>("Popups/ConfirmItemPopup");

          popup.setParams(TextManager.Instance.getText(_GoingToBuyItem.Tid),
            TextManager.Instance.getText(_GoingToBuyItem.Description),
            _GoingToBuyItem.CurrencyIcon,
            null, null, null, null,
            TextManager.Instance.getText("TID_BUY_FOR"),
            doPurchase, true, new string[] { _GoingToBuyItem.GoldPrice.ToString() }, true, "UIAtlases/CurrencyAtlas");

          // The base version is called directly because this class overrides hideTopbar to do
          // nothing.
          base.hideTopbar();
        } else {
          // Cleared so no stale entry stays selected while the gold shop opens.
          _GoingToBuyItem = null;
          PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
        }
      }
    }
  }

  private void doPurchase(PopupBase p) {
    // Relies on the click handler having set _GoingToBuyItem for this confirmation.
    Analytics.BuySilver(_GoingToBuyItem.Amount.ToString());
    Debug.Log("__" + (_GoingToBuyItem.Id + 1));
    // Silver rises by the entry's amount and gold falls by its price, e.g. an entry of 500 for 10
    // gold adds 500 and takes 10.
    SoftCurrencyManager.creditBalance(_GoingToBuyItem.Amount);
    Payments.DebitBalance(Payments.currencyGoldIdentifier, _GoingToBuyItem.GoldPrice);

    _GoingToBuyItem = null;

    AudioManager.playOneShotTotal(AudioManager.ID_SFX_PURCHASE_SUCCESS);
    // Both the confirmation popup and this shop close before the success banner appears.
    p.closePopup();
    closePopup();
    PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_SUCCESS"), 0f, null);
  }

  private void LockDownForBuyMode() {
    for (int i = 0; i < shopItemList.Length; i++) {
      shopItemList[i].main.SetActive(false);
    }
    _LockDownPanel.SetActive(true);
    hideShowBaseArt(false);
    _BuyLock = true;
  }

  private void RemoveLockDownMode() {
    // With no item panels nothing changes, including the lock.
    if (shopItemList.Length > 0) {
      for (int i = 0; i < shopItemList.Length; i++) {
        shopItemList[i].main.SetActive(true);
      }
      _CompletePanel.SetActive(false);
      _LockDownPanel.SetActive(false);
      hideShowBaseArt(true);
      _BuyLock = false;
    }
  }

  #region Error functions

  private void hideShowBaseArt(bool value) {
    _CloseButton.gameObject.SetActive(value);
    _TitleLabel.enabled = value;
  }

  /// <summary>
  /// hideAll releases the lock before closing, so a later shop instance does not start locked.
  /// </summary>
  private void showError() {
    hideAll();
    closePopup();
    PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_ERROR"), 5f, null);
  }

  private void hideAll() {
    _BuyLock = false;
    hideShowBaseArt(false);

    for (int i = 0; i < shopItemList.Length; i++) {
      shopItemList[i].main.SetActive(false);
    }
    _NoConnectionPanel.SetActive(false);
    _LockDownPanel.SetActive(false);
    _ErrorPanel.SetActive(false);
    _CompletePanel.SetActive(false);
  }

  /// <summary>
  /// Unlike hideAll, this leaves the lock, the close button and the title untouched.
  /// </summary>
  private void showNoConnection() {
    for (int i = 0; i < shopItemList.Length; i++) {
      shopItemList[i].main.SetActive(false);
    }
    _LockDownPanel.SetActive(false);
    _ErrorPanel.SetActive(false);
    _CompletePanel.SetActive(false);
    _NoConnectionPanel.SetActive(true);
  }

  #endregion
}
