/*
 * Popup that sells the starter pack as a real-money purchase. initBG fills the labels and creates
 * the buy button. Every frame, update rechecks heart slots, network access and payment
 * availability, dimming the heart text or swapping the buy button for a reason label. A click
 * locks the popup, subscribes to the Payments purchase events and starts the purchase. The
 * complete, failed and cancelled handlers then unsubscribe and either close with a success banner,
 * show the error banner or restore the popup. The static _BuyLock freezes clicks and button
 * refreshes while a purchase is pending.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;
using com.valnoza.config.generated;

public class StarterPackPopup : PopupBase {
  private const string STARTER_PACK_PRODUCT_ID = "iap_starter_pack";
  private const float REMAINING_PRICE_PCT = 0.3f;
  /// <summary>
  /// Bit flags combined in updateBuyButtons; slots-full only swaps the heart text, while either of
  /// the other two bits hides the buy button.
  /// </summary>
  private const int BIT_SLOTS_FULL   = 1 << 0;
  private const int BIT_NO_NEWTWORK  = 1 << 1;
  private const int BIT_NO_UNIBILL  = 1 << 2;

  private static bool _BuyLock = false;

  public GameObject _Titlego;
  public GameObject _StarterContentPanel;
  public GameObject _LockDownPanel;
  public UILabel _LockDownLabel;
  public GameObject _ErrorPanel;
  public UILabel _ErrorPanelLabel;
  public GameObject _CompletePanel;
  public UILabel _CompletePanelLabel;
  public GameObject _NoConnectionPanel;
  public UILabel _NoConnectionPanelLabel;
  public Transform _PrchaseSpinner;
  public UILabel _PercentLabel;
  public UILabel _DescLabel;
  public UILabel _HeartLabel;
  public UILabel _HeartLabelCantBuy;
  public UISprite _HeartIcon;
  public UILabel _GoldLabel;
  public UILabel _SilverLabel;
  public UILabel _NoConnectionLabel;
  protected TextButton _BuyPackButton;
  private PurchasableItemMulti _ExtraSlotItem;
  /// <summary>
  /// Flags from the last refresh, so later frames redo the UI only when a flag changes.
  /// </summary>
  private int _SlotErrors = 0;
  private string _FormatString = "#.#0";

  /// <summary>
  /// Calls initBG instead of base.start.
  /// </summary>
  protected override void start() {
    initBG();
  }

  protected override void initBG() {
    base.initBG();
    this.showTopbar();
    StarterPackManager.instance.markPopupShown();

    if (StarterPackManager.instance.isStarterPack()) {
      _TitleLabel.text = TextManager.Instance.getText("TID_STARTER_PACK_TITLE");
    } else {
      _TitleLabel.text = TextManager.Instance.getText("TID_STARTER_PACK_TITLE");
    }
    _PercentLabel.text = TextManager.Instance.getText("TID_STARTER_PACK_BUTTON_TEXT");
    _DescLabel.text = StarterPackManager.instance.getRemainingTimeString();
    _HeartLabel.text = TextManager.Instance.getText("TID_STARTER_PACK_HEART");
    _HeartLabelCantBuy.text = TextManager.Instance.getText("TID_HEART_BUY_EXTRA_CANT_BUY");
    // Both prize amounts come from the first starter pack config entry.
    _GoldLabel.text = TextManager.Instance.getText("TID_STARTER_PACK_GOLD", new string[] { com.valnoza.config.generated.Config.Instance.StarterPackManager.All[0].HcPrize.ToString() });
    _SilverLabel.text = TextManager.Instance.getText("TID_STARTER_PACK_SILVER", new string[] { com.valnoza.config.generated.Config.Instance.StarterPackManager.All[0].ScPrize.ToString() });
    _LockDownLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_ONGOING");
    _LockDownPanel.SetActive(false);
    _ErrorPanelLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_FAIL");
    _ErrorPanel.SetActive(false);
    _CompletePanelLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_SUCCESS");
    _CompletePanel.SetActive(false);
    _NoConnectionPanelLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_DISCONNECTED");
    _NoConnectionPanel.SetActive(false);
    setButtons();
  }

  private void setButtons() {
    _ExtraSlotItem = Payments.getPurchasableItemWithId(STARTER_PACK_PRODUCT_ID);
    string priceLocal = _ExtraSlotItem.localizedPriceString;
    _NoConnectionLabel.enabled = false;

    //Buy button
    _BuyPackButton = new TextButton("StarterPackPopup.MiddleButton", priceLocal, false);
    // Existing listeners are cleared so that only buyPackClicked remains attached.
    _BuyPackButton.interactiveObject.removeAllEventListeners();
    _BuyPackButton.interactiveObject.addEventListener("OnClick", this.buyPackClicked);
    this.addButton(_BuyPackButton.gameObject, false);
    setOldPrice(priceLocal);
    // Forcing the first refresh applies the UI even when the error flags still equal the initial
    // zero.
    updateBuyButtons(true);
    if (string.IsNullOrEmpty(_BuyPackButton.text))
      _BuyPackButton.text = "€$£¥";
  }

  protected override void hideTopbar() {

  }

  public override void clean() {
    _BuyPackButton.interactiveObject.removeAllEventListeners();
    base.clean();
  }

  private void setOldPrice(string priceLocal) {
    try {
      // Takes the first run of digits, commas and dots, e.g. 1,99, parses it with the comma read
      // as a decimal point, and divides by 0.3 for a higher list price, so 1.99 becomes about
      // 6.63.
      var temp = Regex.Match(priceLocal, @"([\d,.]+)", RegexOptions.CultureInvariant).Value;
      var priceValue = float.Parse(temp.Replace(",", "."));
      priceValue = priceValue / REMAINING_PRICE_PCT ;
      var preData = priceLocal.Replace(temp, priceValue.ToString(_FormatString));
      
      if (priceLocal.Contains(","))
        preData.Replace(".", ",");
    } catch (Exception e) {
      Debug.LogWarning("Couldn't parse price & sign from localized price: " + priceLocal + " " + e);
    }
  }

  private void updateBuyButtons(bool force) {
    // While a purchase is locked the buttons are left as they are.
    if (!_BuyLock) {
      int currentErrors = 0;
      currentErrors = currentErrors | (!HeartManager.instance.canBuyHeartSlot()? BIT_SLOTS_FULL : 0);
      currentErrors = currentErrors | (!HandleServerRequestsHTTP.NetworkAccess ? BIT_NO_NEWTWORK : 0);
      // Example: no network and payments unavailable give 2 | 4 = 6.
      currentErrors = currentErrors | (GeneralManager.UnibillerInitState ==  UnibillState.FAILED || !OBJCPlugin.paymentsAvailable() ? BIT_NO_UNIBILL : 0);
      
      if (force || currentErrors != _SlotErrors) {
        if ((currentErrors & BIT_SLOTS_FULL) > 0) {
          _HeartLabel.enabled = false;
          _HeartLabelCantBuy.enabled = true;
          changeAlpha(_HeartIcon, 0.5f);
        } else {
          _HeartLabelCantBuy.enabled = false;
          _HeartLabel.enabled = true;
          changeAlpha(_HeartIcon, 1.0f);              
        }

        // Values 0 and 1 mean at most the slots-full flag is set, so the pack can still be bought.
        if (currentErrors <= BIT_SLOTS_FULL) {
          _BuyPackButton.gameObject.SetActive(true);
          _NoConnectionLabel.enabled = false;
          // The product is looked up again so the button shows the current localized price.
          _ExtraSlotItem = Payments.getPurchasableItemWithId(STARTER_PACK_PRODUCT_ID);
          string priceLocal = _ExtraSlotItem.localizedPriceString;
          _BuyPackButton.text = priceLocal;
          if (string.IsNullOrEmpty(_BuyPackButton.text))
            _BuyPackButton.text = "€$£¥";
        } else {
          if (_BuyPackButton == null)
            Debug.Log("BUY PACK BUTTON NULL");
          _BuyPackButton.gameObject.SetActive(false);
          _NoConnectionLabel.enabled = true;
          
          // The network message wins when both flags are set.
          if ((currentErrors & BIT_NO_NEWTWORK) != 0) {
            _NoConnectionLabel.text = TextManager.Instance.getText("TID_STARTER_PACK_NO_CONNECTION");
          } else if ((currentErrors & BIT_NO_UNIBILL) != 0) {
            _NoConnectionLabel.text = TextManager.Instance.getText("TID_STARTER_PACK_NO_UNIBILL");
          }
        }
        _SlotErrors = currentErrors;
      }        
    }
  }

  private void changeAlpha(UIWidget uiWidget, float alpha) {
    Color c = uiWidget.color;
    c.a = alpha;
    uiWidget.color = c;
  }

  /// <summary>
  /// Focus and pause changes force a refresh, since connectivity and payment state may differ on
  /// return.
  /// </summary>
  void OnApplicationFocus(bool focusStatus) {
    updateBuyButtons(true);
  }

  public void OnApplicationPause(bool p) {
    updateBuyButtons(true);
  }

  protected override void update() {
    if (_PrchaseSpinner.gameObject.activeInHierarchy) {
      _PrchaseSpinner.Rotate(Vector3.back * 500.0f * Time.deltaTime);
    }
    updateBuyButtons(false);
    _DescLabel.text = StarterPackManager.instance.getRemainingTimeString();
    base.update();
  }

  private void buyPackClicked(IBaseEvent baseEvent = null) {

    if (!_BuyLock) {

      // Unavailable payments only trigger a refresh, which hides the buy button; a failed payments
      // init instead closes the popup with an error banner.
      if (!OBJCPlugin.paymentsAvailable()) {
        updateBuyButtons(true);
        return;
      }

      if (GeneralManager.UnibillerInitState == UnibillState.FAILED) {
        showError();
        return;
      }
      InteractiveObject obj = baseEvent.target.GetComponent<InteractiveObject>();

      if (obj != null && _ExtraSlotItem != null) {
        // Locks and subscribes before starting the purchase, so the result events already have a
        // listener.
        LockDownForBuyMode();
   
        Payments.initiatePurchase(_ExtraSlotItem);
      }
    }
  }

  private void LockDownForBuyMode() {
    hideShowBaseArt(false);
    _BuyPackButton.gameObject.SetActive(false);
    _LockDownPanel.SetActive(true);
    _BuyLock = true;
    addUnibillerListeners();
  }

  private void hideShowBaseArt(bool value) {
    _CloseButton.gameObject.SetActive(value);
    _TitleLabel.gameObject.SetActive(value);
    _TitleLabel.enabled = value;
    _Titlego.SetActive(value);
    _PercentLabel.gameObject.SetActive(value);
    _DescLabel.gameObject.SetActive(value);
    _StarterContentPanel.SetActive(value);
  }

  private void RemoveLockDownMode() {
    // Without a buy button nothing is restored and the lock stays set.
    if (_BuyPackButton != null)  {
      _BuyPackButton.gameObject.SetActive(true);
      _CompletePanel.SetActive(false);
      _LockDownPanel.SetActive(false);
      hideShowBaseArt(true);
      removeUnibillerListeners();
      _BuyLock = false;
    }
  }


  #region Error cases

  private void showError() {
    hideAll();
    closePopup();
    PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_ERROR"), 5f, null);
  }

  private void hideAll() {
    // Releases the lock and unsubscribes; removing a handler that isn't attached is a no-op for C#
    // events.
    _BuyLock = false;
    removeUnibillerListeners();
    hideShowBaseArt(false);
    _BuyPackButton.gameObject.SetActive(false);
    _NoConnectionPanel.SetActive(false);
    _LockDownPanel.SetActive(false);
    _ErrorPanel.SetActive(false);
    _CompletePanel.SetActive(false);
  }
  #endregion

  #region Unibiller funcitons

  private void addUnibillerListeners() {
    Payments.onPurchaseComplete += onPurchaseCompleteEvent;
    Payments.onPurchaseCancelled += onPurchaseCancelled;
    Payments.onPurchaseFailed += onPurchaseFailed;
  }

  private void removeUnibillerListeners() {
    Payments.onPurchaseComplete -= onPurchaseCompleteEvent;
    Payments.onPurchaseCancelled -= onPurchaseCancelled;
    Payments.onPurchaseFailed -= onPurchaseFailed;
  }

  private void onPurchaseCompleteEvent(string id) {
    // Other product ids are ignored and the listeners stay attached.
    if (id == STARTER_PACK_PRODUCT_ID) {
      StarterPackManager.instance.buyStarterPack();
      removeUnibillerListeners();
      // The pack also adds one heart slot.
      HeartManager.instance.addHeartSlot();
      hideAll();
      AudioManager.playOneShotTotal(AudioManager.ID_SFX_PURCHASE_SUCCESS);
      closePopup();
      PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_SUCCESS"), 0f, null);
    }
  }

  private void onPurchaseFailed(string id) {
    removeUnibillerListeners();
    showError();
  }

  private void onPurchaseCancelled(string id) {
    removeUnibillerListeners();
    // Cancelling restores the normal popup so the player can try again.
    RemoveLockDownMode();
  }

  #endregion
}
