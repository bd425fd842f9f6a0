/*
 * Shows a shop of item panels, links each shown panel to a product from Sales, and runs the
 * purchase through Payments. start builds one ShopItemButton per panel and binds its click to
 * buyClickHandler. It then sets the message texts and shows a no-connection or cannot-purchase
 * message if needed. A click checks that payments work, locks the UI with the static _BuyLock
 * flag, subscribes to the Payments events and starts the purchase. Completion closes the popup
 * with a success banner, failure closes it with an error banner, and cancel restores the panels.
 */
using System;
using com.valnoza.config.generated;
using UnityEngine;

public class HCShopPopup : PopupBase
{
	private const float HEIGHT_FULL = 0f;

	private const float HEIGHT_SMALL = 0f;

	private const float COMPLETE_TIME_WAIT = 3f;

	private const int ITEM_PANEL_COUNT_FIRST_TIME = 3;

	/// <summary>
	/// Static, so every instance of this popup shares it. While it is true, closePressed and
	/// buyClickHandler ignore input, and only hideAll or RemoveLockDownMode clear it.
	/// </summary>
	private static bool _BuyLock;

	public GameObject[] _ItemPanels;

	public GameObject[] _ParticleItems;

	public GameObject _LockDownPanel;

	public UILabel _BuyLockInfoLabel;

	public GameObject _ErrorPanel;

	public UILabel _ErrorInfoLabel;

	public GameObject _CompletePanel;

	public UILabel _CompleteInfoLabel;

	public GameObject _NoConnectionPanel;

	public UILabel _NoConnectionInfoLabel;

	public Transform _Spinner;

	private Tweener _OpenTween;

	private ShopItemButton[] shopItemList;

	/// <summary>
	/// Transform.Rotate reads this as Euler degrees, so multiplying by Time.deltaTime in update
	/// turns the spinner 500 degrees per second about the back axis.
	/// </summary>
	private static Vector3 spinnerRotationDirection = Vector3.back * 500f;

	protected override void start()
	{
		// Indexes match _ItemPanels. A null panel leaves a null slot here, and the loops below
		// index this array directly.
		shopItemList = new ShopItemButton[_ItemPanels.Length];
		for (int i = 0; i < _ItemPanels.Length; i++)
		{
			GameObject gameObject = _ItemPanels[i];
			if (gameObject != null)
			{
				// Panel index i looks for a child named with i + 1, so panel 0 uses "Buy_1" and
				// panel 2 uses "Buy_3".
				InteractiveObject interactiveObject = gameObject.transform.FindChild("Buy_" + (i + 1)).GetComponent<InteractiveObject>();
				ShopItemButton shopItemButton = new ShopItemButton(gameObject, interactiveObject);
				shopItemList[i] = shopItemButton;
				// A panel gets a click handler and a product only if there is network access,
				// billing init has not failed and the index is below the number of purchasable
				// items. With 2 items, panel 2 is shown but stays unbound.
				if (HandleServerRequestsHTTP.NetworkAccess && Payments.initState != UnibillState.UNIBILL_BILLER_INIT_FAILED && i < Payments.AllPurchasableItems.Count)
				{
					// buyClickHandler reads this id back to find the matching entry in
					// shopItemList.
					shopItemButton.interactiveObject.id = i;
					shopItemButton.interactiveObject.addEventListener("OnClick", buyClickHandler);
					Sales.PromoState pState = Sales.PromoState.INDEX_PROMO_NONE;
					PurchasableItemMulti item_id = Sales.instance.getProductForShopIndex(i, out pState);
					shopItemButton.setHCItem(item_id, pState);
				}
				// showCount returns 3, so panels 0 to 2 are shown and any later panel is hidden.
				// RemoveLockDownMode reapplies the same rule.
				bool value = i < showCount();
				gameObject.SetActive(value);
				if (!shopItemButton.IsPromoEnabled)
				{
					configureGoldCoinWithPromo(gameObject);
				}
			}
		}
		_BuyLockInfoLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_ONGOING");
		_LockDownPanel.SetActive(false);
		_ErrorInfoLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_FAIL");
		_ErrorPanel.SetActive(false);
		_CompleteInfoLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_SUCCESS");
		_CompletePanel.SetActive(false);
		_NoConnectionInfoLabel.text = TextManager.Instance.getText("TID_SHOP_PURCHASE_DISCONNECTED");
		_NoConnectionPanel.SetActive(false);
		// Network is checked first, so when both problems exist the disconnected message wins over
		// the cannot-purchase message.
		if (!HandleServerRequestsHTTP.NetworkAccess)
		{
			showNoConnection();
		}
		else if (GeneralManager.UnibillerInitState == UnibillState.UNIBILL_BILLER_INIT_FAILED || !OBJCPlugin.paymentsAvailable())
		{
			showCannotPurchase();
		}
		base.start();
		showTopbar();
		_TitleLabel.text = TextManager.Instance.getText("TID_TITLE_HC_SHOP");
		// All message panels are moved to the local origin so they overlap in one spot.
		positionMessageObjects();
	}

	private void configureGoldCoinWithPromo(GameObject itemPanel)
	{
	}

	protected int showCount()
	{
		return 3;
	}

	private void becameOpen()
	{
		for (int i = 0; i < shopItemList.Length; i++)
		{
			ShopItemButton shopItemButton = shopItemList[i];
			bool value = i < showCount();
			shopItemButton.main.SetActive(value);
		}
		positionMessageObjects();
	}

	protected override void update()
	{
		// activeInHierarchy is true only when the spinner and all its parents are active, which in
		// this popup means the lock-down panel is showing.
		if (_Spinner.gameObject.activeInHierarchy)
		{
			_Spinner.Rotate(spinnerRotationDirection * Time.deltaTime);
		}
		base.update();
	}

	protected void positionMessageObjects()
	{
		Vector3 localPosition = new Vector3(0f, 0f, 0f);
		_LockDownPanel.transform.localPosition = localPosition;
		_ErrorPanel.transform.localPosition = localPosition;
		_CompletePanel.transform.localPosition = localPosition;
		_NoConnectionPanel.transform.localPosition = localPosition;
	}

	protected override void hideTopbar()
	{
	}

	public override void closePressed()
	{
		// A close request during a purchase is ignored, so the popup cannot go away while the
		// Payments listeners are attached.
		if (!_BuyLock)
		{
			for (int i = 0; i < shopItemList.Length; i++)
			{
				shopItemList[i].interactiveObject.removeAllEventListeners();
				shopItemList[i].clean();
			}
			closePopup();
		}
	}

	private void buyClickHandler(IBaseEvent baseEvent = null)
	{
		if (!_BuyLock)
		{
			if (!OBJCPlugin.paymentsAvailable())
			{
				showCannotPurchase();
			}
			else if (GeneralManager.UnibillerInitState != UnibillState.UNIBILL_BILLER_INIT_FAILED)
			{
				InteractiveObject component = baseEvent.target.GetComponent<InteractiveObject>();
				// The id set in start maps the clicked object back to its panel. Ids at or beyond
				// the list length are ignored.
				if (component != null && component.id < shopItemList.Length)
				{
					PurchasableItemMulti purchasableItemMulti = shopItemList[component.id].getHCItem();
					// If the panel has no product, the click does nothing and no lock is taken.
					if (purchasableItemMulti != null)
					{
						LockDownForBuyMode();
						Payments.initiatePurchase(purchasableItemMulti);
					}
				}
			}
			else
			{
				showError();
			}
		}
	}

	/// <summary>
	/// Hides every panel and the close button, then sets the lock. Payments listeners are attached
	/// only here, so Payments events reach this popup only during a purchase it started.
	/// </summary>
	private void LockDownForBuyMode()
	{
		positionMessageObjects();
		for (int i = 0; i < shopItemList.Length; i++)
		{
			shopItemList[i].main.SetActive(false);
		}
		_LockDownPanel.SetActive(true);
		hideShowBaseArt(false);
		_BuyLock = true;
		addUnibillerListeners();
	}

	private void RemoveLockDownMode()
	{
		positionMessageObjects();
		// With no panels, nothing is restored and _BuyLock stays set.
		if (shopItemList.Length > 0)
		{
			for (int i = 0; i < shopItemList.Length; i++)
			{
				shopItemList[i].main.SetActive(i < showCount());
			}
			_CompletePanel.SetActive(false);
			_LockDownPanel.SetActive(false);
			hideShowBaseArt(true);
			removeUnibillerListeners();
			_BuyLock = false;
		}
	}

	private void hideShowBaseArt(bool value)
	{
		_CloseButton.gameObject.SetActive(value);
		_TitleLabel.enabled = value;
	}

	/// <summary>
	/// hideAll clears the lock and detaches the listeners before the popup closes. The banner gets
	/// 5f where the success banner gets 0f.
	/// </summary>
	private void showError()
	{
		hideAll();
		closePopup();
		PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_ERROR"), 5f, null);
	}

	/// <summary>
	/// Resets the lock and hides every panel and message. Both the error and success paths call it
	/// before closing.
	/// </summary>
	private void hideAll()
	{
		_BuyLock = false;
		removeUnibillerListeners();
		hideShowBaseArt(false);
		for (int i = 0; i < shopItemList.Length; i++)
		{
			shopItemList[i].main.SetActive(false);
		}
		_NoConnectionPanel.SetActive(false);
		_LockDownPanel.SetActive(false);
		_ErrorPanel.SetActive(false);
		_CompletePanel.SetActive(false);
	}

	private void showNoConnection()
	{
		positionMessageObjects();
		removeUnibillerListeners();
		for (int i = 0; i < shopItemList.Length; i++)
		{
			shopItemList[i].main.SetActive(false);
		}
		_LockDownPanel.SetActive(false);
		_ErrorPanel.SetActive(false);
		_CompletePanel.SetActive(false);
		_NoConnectionPanel.SetActive(true);
	}

	/// <summary>
	/// Reuses the no-connection panel with different text. The label keeps this text afterwards,
	/// because start only sets it once.
	/// </summary>
	private void showCannotPurchase()
	{
		positionMessageObjects();
		removeUnibillerListeners();
		for (int i = 0; i < shopItemList.Length; i++)
		{
			shopItemList[i].main.SetActive(false);
		}
		_LockDownPanel.SetActive(false);
		_ErrorPanel.SetActive(false);
		_CompletePanel.SetActive(false);
		_NoConnectionPanel.SetActive(true);
		_NoConnectionInfoLabel.text = TextManager.Instance.getText("TID_UNABLE_TO_PURCHASE");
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

	/// <summary>
	/// The purchased id is not checked, so any completed purchase while subscribed closes the
	/// popup.
	/// </summary>
	private void onPurchaseCompleteEvent(string id)
	{
		hideAll();
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_PURCHASE_SUCCESS);
		closePopup();
		PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_SUCCESS"), 0f, null);
	}

	private void onPurchaseFailed(string id)
	{
		showError();
	}

	/// <summary>
	/// A cancel returns to the normal panel view with the lock released, without closing.
	/// </summary>
	private void onPurchaseCancelled(string id)
	{
		RemoveLockDownMode();
	}
}
