// Stand-in for the Unibill billing plug-in's state, error, item and event types (no store is reachable here).
using System.Globalization;

/// <summary>How the biller came up; the non-stock values are the ones this game's copy had.</summary>
public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR,
	FAILED,
	UNIBILL_BILLER_INIT_FAILED
}

/// <summary>Errors the biller may report at start; the stand-in reports none.</summary>
public enum UnibillError
{
	SAMSUNGALREADYOWNED,
	SAMSUNGFAILURE
}

/// <summary>An item of the store, known by its id.</summary>
public class PurchasableItem
{
	internal PurchasableItem(string id, string aName, decimal price, string priceString)
	{
		Id = id;
		name = string.IsNullOrEmpty(aName) ? id : aName;
		priceInLocalCurrency = price;
		localizedPriceString = priceString ?? ("$" + price.ToString("0.00", CultureInfo.InvariantCulture));
	}

	public string Id { get; private set; }
	public string name { get; private set; }
	public decimal priceInLocalCurrency { get; private set; }
	public string localizedPriceString { get; private set; }

	public override string ToString()
	{
		return Id;
	}
}

/// <summary>A completed purchase.</summary>
public class PurchaseEvent
{
	internal PurchaseEvent(PurchasableItem item, string receipt)
	{
		PurchasedItem = item;
		Receipt = receipt;
	}

	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }
}

namespace Unibill
{
	/// <summary>Gives the plug-in's namespace (imported by the game, nothing used from it) a type.</summary>
	internal static class NamespaceMarker
	{
	}
}
