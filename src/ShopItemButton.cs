using UnityEngine;

/// <summary>
/// One gold pack panel of the gold shop: the pack's name, its store price and, while a sale runs
/// on it, the promo badge. The panel's children are looked up by name ("AmountLabel",
/// "CostLabel", optional "Promo"); the buy button's InteractiveObject is handed in.
/// </summary>
public class ShopItemButton
{
	/// <summary>
	/// Shown when the store has no price string yet, so the price label is never blank.
	/// </summary>
	protected const string NO_PRICE = "€$£¥";

	protected GameObject _MainObj;
	protected InteractiveObject _InteractiveObject;

	protected PurchasableItemMulti _HCItem;
	protected Sales.PromoState _PromoState = Sales.PromoState.INDEX_PROMO_NONE;

	protected UILabel _AmountLabel;
	protected UILabel _CostLabel;
	protected GameObject _PromoBadge;

	public ShopItemButton(GameObject main, InteractiveObject interactiveObject)
	{
		_MainObj = main;
		_InteractiveObject = interactiveObject;

		_AmountLabel = findLabel(main, "AmountLabel");
		_CostLabel = findLabel(main, "CostLabel");
		Transform promo = main.transform.FindChild("Promo");
		if (promo != null)
		{
			_PromoBadge = promo.gameObject;
			_PromoBadge.SetActive(false);
		}
	}

	public GameObject main
	{
		get { return _MainObj; }
	}

	public InteractiveObject interactiveObject
	{
		get { return _InteractiveObject; }
	}

	/// <summary>
	/// A null item (no product for this panel) clears the labels.
	/// </summary>
	public virtual void setHCItem(PurchasableItemMulti item, Sales.PromoState state)
	{
		_HCItem = item;
		_PromoState = item != null ? state : Sales.PromoState.INDEX_PROMO_NONE;

		if (_AmountLabel != null)
		{
			_AmountLabel.text = item != null ? item.name.ToUpper() : string.Empty;
		}
		if (_CostLabel != null)
		{
			_CostLabel.text = item != null ? item.localizedPriceString : string.Empty;
			if (item != null && string.IsNullOrEmpty(_CostLabel.text))
			{
				_CostLabel.text = NO_PRICE;
			}
		}
		if (_PromoBadge != null)
		{
			_PromoBadge.SetActive(IsPromoEnabled);
		}
	}

	public PurchasableItemMulti getHCItem()
	{
		return _HCItem;
	}

	public bool IsPromoEnabled
	{
		get { return _PromoState != Sales.PromoState.INDEX_PROMO_NONE; }
	}

	/// <summary>
	/// Drops the references; the caller removes the listeners first.
	/// </summary>
	public void clean()
	{
		_HCItem = null;
		_AmountLabel = null;
		_CostLabel = null;
		_PromoBadge = null;
		_InteractiveObject = null;
	}

	protected static UILabel findLabel(GameObject main, string childName)
	{
		Transform child = main.transform.FindChild(childName);
		return child != null ? child.GetComponent<UILabel>() : null;
	}
}
