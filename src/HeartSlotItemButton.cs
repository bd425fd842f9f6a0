/*
 * A shop button filled from a PurchasableItemMulti, showing its upper-cased name as the amount and
 * its localized price as the cost.
 */
using System;
using UnityEngine;

public class HeartSlotItemButton : ShopItemButton
{
    public HeartSlotItemButton(GameObject gameobj, InteractiveObject interactiveObject) : base(gameobj, interactiveObject)
	{
	}

    public override void setHCItem(PurchasableItemMulti item, Sales.PromoState state)
    {
        _HCItem = item;
        _AmountLabel.text = _HCItem.name.ToUpper();
        _CostLabel.text = _HCItem.localizedPriceString;
        // An empty price falls back to a fixed string of currency symbols.
        if (_CostLabel.text == string.Empty)
        {
            _CostLabel.text = "€$£¥";
        }
        _MainObj.SetActive(true);
	}
}
