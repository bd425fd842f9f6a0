/*
 * Offers one in-app pack product and shows its localized price on a single buy button. Every
 * frame, updateBuyButtons packs the blocking conditions into bit flags, and it rebuilds the button
 * or message only when they change. Buying locks the UI with the static _BuyLock, subscribes to
 * Payments events and starts the purchase. A completed purchase of this product adds 3 "mic" and 3
 * "extraMoves" to the inventory and sets two PlayerPrefs flags that the static highlight methods
 * read once. It also inserts a booster into the current game. Closing asks for confirmation first,
 * and confirming closes all popups and opens the out-of-moves popup.
 */
using com.valnoza.config.generated;

using System;
using UnityEngine;

public class HelpPackPopup : PopupBase
{
	private const string MARACA_HIGHLIGHTED = "help_pack_maraca_highlighted";

	private const string MOVES_5_HIGHLIGHTED = "help_pack_moves_5_highlighted";

	private const int GIVE_MARACAS_CONSUS = 3;

	private const int GIVE_MOREMOVES_BOOSTERS = 3;

	private const string HELP_PACK_PRODUCT_ID = "iap_help_pack";

	private const float REMAINING_PRICE_PCT = 0.3f;

	private const int BIT_SLOTS_FULL = 1;

	private const int BIT_NO_NEWTWORK = 2;

	private const int BIT_NO_UNIBILL = 4;

	/// <summary>
	/// Static, so it is shared by all instances. While it is true, updateBuyButtons and
	/// buyPackClicked do nothing.
	/// </summary>
	private static bool _BuyLock;

	public GameObject _StarterContentPanel;

	public GameObject _LockDownPanel;

	public GameObject _ErrorPanel;

	public GameObject _CompletePanel;

	public GameObject _NoConnectionPanel;

	public Transform _PrchaseSpinner;

	public UILabel _1Label;

	public UILabel _2Label;

	public UILabel _3Label;

	public UILabel _NoConnectionLabel;

	protected TextButton _BuyPackButton;

	private PurchasableItemMulti _ExtraSlotItem;

	/// <summary>
	/// Last error bits applied to the UI. It starts at 0, so a forced refresh is needed to show the
	/// first state.
	/// </summary>
	private int _SlotErrors;

	protected override void start()
	{
		initBG();
	}

	protected override void initBG()
	{
		base.initBG();
		base.showTopbar();
		StarterPackManager.instance.markPopupShown();
		_TitleLabel.text = TextManager.Instance.getText("TID_HELP_PACK_TITLE");

		_1Label.text = TextManager.Instance.getText("TID_HELP_PACK_ITEM_1");
		// Both reward labels take their numbers from the first StarterPackManager config entry.
		_2Label.text = TextManager.Instance.getText("TID_HELP_PACK_ITEM_2", new string[] { Config.Instance.StarterPackManager.All[0].HcPrize.ToString() });
		_3Label.text = TextManager.Instance.getText("TID_HELP_PACK_ITEM_3", new string[] { Config.Instance.StarterPackManager.All[0].ScPrize.ToString() });



		// Each message panel must have a child named "InfoLabe" holding its label.
		_LockDownPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_ONGOING");
		_LockDownPanel.SetActive(false);
		_ErrorPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_FAIL");
		_ErrorPanel.SetActive(false);
		_CompletePanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_SUCCESS");
		_CompletePanel.SetActive(false);
		_NoConnectionPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_DISCONNECTED");
		_NoConnectionPanel.SetActive(false);
		setButtons();
	}

	protected override void hideTopbar()
	{
	}

	public override void clean()
	{
		_BuyPackButton.interactiveObject.removeAllEventListeners();
		base.clean();
	}

	private void setButtons()
	{
		_ExtraSlotItem = Payments.getPurchasableItemWithId("iap_help_pack");
		string str = _ExtraSlotItem.localizedPriceString;
		_NoConnectionLabel.gameObject.SetActive(false);
		_BuyPackButton = new TextButton("HelpPackPopup.MiddleButton", str, false);
		_BuyPackButton.interactiveObject.removeAllEventListeners();
		_BuyPackButton.interactiveObject.addEventListener("OnClick", buyPackClicked);
		addButton(_BuyPackButton.gameObject, false);
		// A forced refresh shows either the price or the blocking message right away.
		updateBuyButtons(true);
		if (string.Empty.Equals(_BuyPackButton.text))
		{
			_BuyPackButton.text = "€$£¥";
		}
	}

	private void updateBuyButtons(bool force)
	{
		if (!_BuyLock)
		{
			// Bit 1 means no heart slot can be bought, bit 2 means no network, and bit 4 means
			// billing init failed or payments are unavailable. Offline with working billing gives
			// 2. Offline with failed billing gives 6.
			int errorBits = (!HeartManager.instance.canBuyHeartSlot() ? 1 : 0);
			errorBits |= ((!HandleServerRequestsHTTP.NetworkAccess) ? 2 : 0);
			errorBits |= ((GeneralManager.UnibillerInitState == UnibillState.UNIBILL_BILLER_INIT_FAILED || !OBJCPlugin.paymentsAvailable()) ? 4 : 0);
			if (force || errorBits != _SlotErrors)
			{
				// Values 0 and 1 both show the buy button, so a full slot alone does not block
				// buying.
				if (errorBits <= 1)
				{
					_BuyPackButton.gameObject.SetActive(true);
					_NoConnectionLabel.gameObject.SetActive(false);
					_ExtraSlotItem = Payments.getPurchasableItemWithId("iap_help_pack");
					string text = _ExtraSlotItem.localizedPriceString;
					_BuyPackButton.text = text;
				}
				else
				{
					_BuyPackButton.gameObject.SetActive(false);
					_NoConnectionLabel.gameObject.SetActive(true);
					// No network is checked before billing, so 6 shows the connection text. A
					// value of 4 alone shows the billing text.
					if ((errorBits & 2) != 0)
					{
						_NoConnectionLabel.text = TextManager.Instance.getText("TID_HELP_PACK_NO_CONNECTION");
					}
					else if ((errorBits & 4) != 0)
					{
						_NoConnectionLabel.text = TextManager.Instance.getText("TID_HELP_PACK_NO_UNIBILL");
					}
				}
				// Storing the bits means later unforced calls redraw only when a condition
				// changes.
				_SlotErrors = errorBits;
			}
		}
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		// Unity sends focus and pause messages, and both force a refresh so the state is correct
		// after the app returns.
		updateBuyButtons(true);
	}

	public void OnApplicationPause(bool p)
	{
		updateBuyButtons(true);
	}

	protected override void update()
	{
		if (_PrchaseSpinner.gameObject.activeInHierarchy)
		{
			_PrchaseSpinner.Rotate(Vector3.back * 500f * Time.deltaTime);
		}
		updateBuyButtons(false);
		base.update();
	}

	public void buyPackClicked(IBaseEvent baseEvent = null)
	{
		if (!_BuyLock)
		{
			if (!OBJCPlugin.paymentsAvailable())
			{
				// With payments unavailable, a forced refresh sets bit 4 and swaps the button for
				// the billing message.
				updateBuyButtons(true);
			}
			else if (GeneralManager.UnibillerInitState != UnibillState.UNIBILL_BILLER_INIT_FAILED)
			{
				InteractiveObject component = baseEvent.target.GetComponent<InteractiveObject>();
				if (component != null && _ExtraSlotItem != null)
				{
					LockDownForBuyMode();
					Payments.initiatePurchase(_ExtraSlotItem);
				}
			}
			else
			{
				showError();
			}
		}
	}

	private void LockDownForBuyMode()
	{
		hideShowBaseArt(false);
		_BuyPackButton.gameObject.SetActive(false);
		_LockDownPanel.SetActive(true);
		// From here until RemoveLockDownMode or hideAll, all button refreshes and clicks are
		// skipped.
		_BuyLock = true;
		addUnibillerListeners();
	}

	private void hideShowBaseArt(bool value)
	{
		_CloseButton.gameObject.SetActive(value);
	}

	private void RemoveLockDownMode()
	{
		if (_BuyPackButton != null)
		{
			// The buy button is shown again whatever the current error bits are.
			_BuyPackButton.gameObject.SetActive(true);
			_CompletePanel.SetActive(false);
			_LockDownPanel.SetActive(false);
			hideShowBaseArt(true);
			removeUnibillerListeners();
			_BuyLock = false;
		}
	}

	private void showError()
	{
		PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_ERROR"), 5f, null);
	}

	private void hideAll()
	{
		_BuyLock = false;
		removeUnibillerListeners();
		hideShowBaseArt(false);
		_BuyPackButton.gameObject.SetActive(false);
		_NoConnectionPanel.SetActive(false);
		_LockDownPanel.SetActive(false);
		_ErrorPanel.SetActive(false);
		_CompletePanel.SetActive(false);
	}

	private void addUnibillerListeners()
	{
		Payments.onPurchaseComplete += onPurchaseCompleteEvent;
		Payments.onPurchaseCancelled += onPurchaseCancelled;
		Payments.onPurchaseFailed += onPurchaseFailed;
	}

	private void removeUnibillerListeners()
	{
		Payments.onPurchaseComplete -= onPurchaseCompleteEvent;
		Payments.onPurchaseCancelled -= onPurchaseCancelled;
		Payments.onPurchaseFailed -= onPurchaseFailed;
	}

	private void onPurchaseCompleteEvent(string id)
	{
		// Only a completion for this pack's product id is handled. Other ids leave the lock and
		// listeners in place.
		if (id == "iap_help_pack")
		{
			removeUnibillerListeners();
			PlayerProfile.Instance.Inventory.add("mic", 3, true);
			PlayerProfile.Instance.Inventory.add("extraMoves", 3, true);
			hideAll();
			AudioManager.playOneShotTotal(AudioManager.ID_SFX_PURCHASE_SUCCESS);
			closePopup();
			PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_SUCCESS"), 0f, null);
			// These flags match the 3 items granted above. The static highlight methods below read
			// them once each.
			PlayerPrefs.SetInt(MOVES_5_HIGHLIGHTED, 3);
			PlayerPrefs.SetInt(MARACA_HIGHLIGHTED, 3);
			GameManager.instance.game.insertBooster(new Pre10ExtraMoves(Config.Instance.ConsumablesManager.FindById("10extraMoves")));
			GameManager.instance.game.updateConsuButtonContent(null);
		}
	}

	public override void closePressed()
	{
		// The confirm popup's close option calls endGame. The back option has no callback here, so
		// this popup stays open.
		ConfirmHelperCancelPopup confirmPopup = PopupManager.instance.openPopup<ConfirmHelperCancelPopup>("Popups/ConfirmHelperCancelPopup");
		confirmPopup.setParams(TextManager.Instance.getText("TID_CONFIRM_CANCEL_HELP_PACK_TITLE"), TextManager.Instance.getText("TID_CONFIRM_CANCEL_HELP_PACK_DESC"), string.Empty, TextManager.Instance.getText("TID_CONFIRM_CANCEL_HELP_PACK_BACK"), TextManager.Instance.getText("TID_CONFIRM_CANCEL_HELP_PACK_CLOSE"), null, new GenericPopupBase.popupCallback(endGame), null, null, false, null, true, null);
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_MENU_CLICK);
	}

	private void endGame(PopupBase p)
	{
		PopupManager.instance.closeAllPopups();
		PopupManager.instance.openPopup<OutOfMovesPopup>("Popups/OutOfMovesPopup");
	}

	private void onPurchaseFailed(string id)
	{
		// Listeners are detached before RemoveLockDownMode detaches them again. Removing a handler
		// that is not subscribed does nothing in C#.
		removeUnibillerListeners();
		showError();
		RemoveLockDownMode();
	}

	private void onPurchaseCancelled(string id)
	{
		removeUnibillerListeners();
		RemoveLockDownMode();
	}

	/// <summary>
	/// Reads the flag and resets it, so after a purchase the first call returns 3 and every later
	/// call returns 0.
	/// </summary>
	public static int highlightMoreMovesBooster()
	{
		int highlighted = PlayerPrefs.GetInt(MOVES_5_HIGHLIGHTED, 0);
		PlayerPrefs.SetInt(MOVES_5_HIGHLIGHTED, 0);
		return highlighted;
	}

	public static int highlightMaraca()
	{
		int highlighted = PlayerPrefs.GetInt(MARACA_HIGHLIGHTED, 0);
		PlayerPrefs.SetInt(MARACA_HIGHLIGHTED, 0);
		return highlighted;
	}
}
