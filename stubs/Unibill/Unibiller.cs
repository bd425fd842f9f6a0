// Stand-in for the Unibill billing plug-in's Unibiller: every purchase answers unpaid; the virtual currency ledger is real.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Billing that answers unpaid: initiatePurchase always ends in onPurchaseFailed, unless a test has
/// explicitly approved the next purchase of that item with <see cref="TestOnlyApproveNextPurchase"/>.
/// The items are those registered by the host (the ids of the game's IAP table, in its order) before
/// Initialise. The currency ledger (one currency, "gold") is real and kept in PlayerPrefs under
/// "unibill.currency.&lt;id&gt;"; DebitBalance refuses an overdraft.
/// </summary>
public static class Unibiller
{
	private const string CURRENCY_KEY = "unibill.currency.";
	private const string PURCHASES_KEY = "unibill.purchases.";

	private static readonly List<PurchasableItem> _Items = new List<PurchasableItem>();
	private static readonly HashSet<string> _Approved = new HashSet<string>();
	private static readonly string[] _Currencies = { "gold" };

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseCancelled;

	public static bool Initialised { get; private set; }

	public static PurchasableItem[] AllPurchasableItems
	{
		get { return _Items.ToArray(); }
	}

	public static UnibillError[] Errors
	{
		get { return new UnibillError[0]; }
	}

	public static string[] AllCurrencies
	{
		get { return (string[])_Currencies.Clone(); }
	}

	/// <summary>Host: adds a store item (before Initialise); an id already known is left as it is.</summary>
	public static void RegisterItem(string id, string name = null, decimal price = 0m, string localizedPriceString = null)
	{
		if (find(id) == null)
			_Items.Add(new PurchasableItem(id, name, price, localizedPriceString));
	}

	/// <summary>Comes up at once with SUCCESS.</summary>
	public static void Initialise()
	{
		Initialised = true;
		if (onBillerReady != null)
			onBillerReady(UnibillState.SUCCESS);
	}

	/// <summary>Ends in onPurchaseFailed (no payment can be taken here), unless a test approved it.</summary>
	public static void initiatePurchase(PurchasableItem purchasable, string developerPayload = "")
	{
		if (purchasable != null && _Approved.Remove(purchasable.Id))
		{
			string key = PURCHASES_KEY + purchasable.Id;
			PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
			if (onPurchaseCompleteEvent != null)
				onPurchaseCompleteEvent(new PurchaseEvent(purchasable, "TEST_RECEIPT:" + purchasable.Id));
			return;
		}
		Debug.Log("Unibiller (stand-in): purchase of " + (purchasable != null ? purchasable.Id : "null") + " failed: billing is not available");
		if (onPurchaseFailed != null)
			onPurchaseFailed(purchasable);
	}

	/// <summary>
	/// Tests only: the next initiatePurchase of this item succeeds (onPurchaseCompleteEvent). Nothing
	/// in the game calls this; without it no purchase ever succeeds.
	/// </summary>
	public static void TestOnlyApproveNextPurchase(string id)
	{
		_Approved.Add(id);
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		return item == null ? 0 : PlayerPrefs.GetInt(PURCHASES_KEY + item.Id, 0);
	}

	public static decimal GetCurrencyBalance(string currencyIdentifier)
	{
		decimal balance;
		string text = PlayerPrefs.GetString(CURRENCY_KEY + currencyIdentifier, "0");
		return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out balance) ? balance : 0m;
	}

	public static void CreditBalance(string currencyIdentifier, decimal amount)
	{
		setBalance(currencyIdentifier, GetCurrencyBalance(currencyIdentifier) + amount);
	}

	/// <summary>False, leaving the balance as it is, when the balance is lower than the amount.</summary>
	public static bool DebitBalance(string currencyIdentifier, decimal amount)
	{
		decimal balance = GetCurrencyBalance(currencyIdentifier);
		if (amount > balance)
			return false;
		setBalance(currencyIdentifier, balance - amount);
		return true;
	}

	private static void setBalance(string currencyIdentifier, decimal balance)
	{
		PlayerPrefs.SetString(CURRENCY_KEY + currencyIdentifier, balance.ToString(CultureInfo.InvariantCulture));
	}

	private static PurchasableItem find(string id)
	{
		foreach (PurchasableItem item in _Items)
			if (item.Id == id)
				return item;
		return null;
	}
}
