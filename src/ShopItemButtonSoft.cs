using UnityEngine;
using com.valnoza.config.generated;

/// <summary>
/// One silver pack panel of the silver shop: its name, the amount of silver, the price in gold and
/// the pack's icon. The panel's children are looked up by name ("NameLabel", "AmountLabel",
/// "CostLabel", "Icon"; each optional); the buy button's InteractiveObject is handed in.
/// </summary>
public class ShopItemButtonSoft
{
	protected GameObject _MainObj;
	protected InteractiveObject _InteractiveObject;

	protected SoftCurrencyEntry _SCItem;

	protected UILabel _NameLabel;
	protected UILabel _AmountLabel;
	protected UILabel _CostLabel;
	protected UISprite _Icon;

	public ShopItemButtonSoft(GameObject main, InteractiveObject interactiveObject)
	{
		_MainObj = main;
		_InteractiveObject = interactiveObject;

		_NameLabel = findChild<UILabel>(main, "NameLabel");
		_AmountLabel = findChild<UILabel>(main, "AmountLabel");
		_CostLabel = findChild<UILabel>(main, "CostLabel");
		_Icon = findChild<UISprite>(main, "Icon");
	}

	public GameObject main
	{
		get { return _MainObj; }
	}

	public InteractiveObject interactiveObject
	{
		get { return _InteractiveObject; }
	}

	public void setSCItem(SoftCurrencyEntry item)
	{
		_SCItem = item;

		if (_NameLabel != null)
		{
			_NameLabel.text = TextManager.Instance.getText(item.Tid);
		}
		if (_AmountLabel != null)
		{
			_AmountLabel.text = item.Amount.ToString("n0");
		}
		if (_CostLabel != null)
		{
			_CostLabel.text = item.GoldPrice.ToString();
		}
		if (_Icon != null)
		{
			_Icon.spriteName = item.CurrencyIcon;
		}
	}

	public SoftCurrencyEntry getSCItem()
	{
		return _SCItem;
	}

	/// <summary>
	/// Drops the references; the caller removes the listeners first.
	/// </summary>
	public void clean()
	{
		_SCItem = null;
		_NameLabel = null;
		_AmountLabel = null;
		_CostLabel = null;
		_Icon = null;
		_InteractiveObject = null;
	}

	private static T findChild<T>(GameObject main, string childName) where T : Component
	{
		Transform child = main.transform.FindChild(childName);
		return child != null ? child.GetComponent<T>() : null;
	}
}
