using UnityEngine;

/// <summary>
/// Purchase tracking for the customer-relations service. The service is not part of this build, so each
/// event is written to the log as "CRM: ...".
/// </summary>
public static class CRM
{
	public static void trackPurchase(string state, PurchasableItem item)
	{
		Debug.Log("CRM: trackPurchase state=" + state + " item=" + itemId(item));
	}

	public static void trackUnityCloudPurchase(string state, PurchasableItem item, string receipt)
	{
		Debug.Log("CRM: trackUnityCloudPurchase state=" + state + " item=" + itemId(item) + " receipt=" + receipt);
	}

	private static string itemId(PurchasableItem item)
	{
		return item != null ? item.Id : "none";
	}
}
