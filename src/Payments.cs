/*
 * Wraps the Unibill billing library: init creates the gold currency manager, starts Unibill and
 * wraps each of its purchasable items, and onInitialised records the resulting state.
 * initiatePurchase stores the single in-flight item in PurchaseItem and subscribes the Unibill
 * callbacks. Whichever of complete, cancelled or failed fires then raises the matching public
 * event, reports analytics and CRM tracking, and calls removeListeners to clear that item. Gold
 * credits and debits go through the currency manager. A completed purchase marks the player as
 * paying in PlayerPrefs and reports to Sales.
 */
using UnityEngine;
using Unibill;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class Payments
{
	/// <summary>
	/// Raised with the purchased item's Id; critical internal errors raise onPurchaseFailed with
	/// "Unknown" instead.
	/// </summary>
	public static event Action<String> onPurchaseComplete;
	public static event Action<String> onPurchaseCancelled;
	public static event Action<String> onPurchaseFailed;
	
	private const String PAYMENTS_LOG = "Payments: ";
	private const String CRITICAL_ERROR_ITEM = "ERROR: Purchase Item Is NULL!";
	private const String CRITICAL_ERROR_UNKNOWN = "ERROR: Unknown Internal Critical Error!!!";

	private const String KEY_PAYING_CUSTOMER = "Paying_Customer";
	/// <summary>
	/// Starts at CRITICAL_ERROR so initiatePurchase refuses everything until onInitialised stores a
	/// better state.
	/// </summary>
	private static UnibillState _currentState = UnibillState.CRITICAL_ERROR;
	
	private static IGoldCurrencyManager goldCurrencyManager;
	private static List<PurchasableItemMulti> allPurchasableItems;
	/// <summary>
	/// Holds the purchase in flight. While it is non-null initiatePurchase starts no other, and the
	/// Unibill callbacks read its Id and name.
	/// </summary>
	private static PurchasableItemMulti PurchaseItem = null;
	
	/// <summary>
	/// onBillerReady is subscribed before Initialise, so even a ready callback raised from within
	/// Initialise reaches onInitialised. AllPurchasableItems and every lookup over it need this to
	/// have run, since the list is created here.
	/// </summary>
	public static void init () {
		goldCurrencyManager = new GoldCurrencyManager();
		Unibiller.onBillerReady += onInitialised;
		Unibiller.Initialise ();
		
		allPurchasableItems = new List<PurchasableItemMulti>();
		
		//init purchasable items
		for(int i = 0; i < Unibiller.AllPurchasableItems.Length; i++) {
			PurchasableItemMulti p = new PurchasableItemMulti();
			p.UnibillPurchasable = Unibiller.AllPurchasableItems[i];
			allPurchasableItems.Add(p);
		}
	}
	
	/// <summary>
	/// True if Unibill's error list holds either of the two error codes checked here; false for an
	/// empty list.
	/// </summary>
	public static bool mightHaveIAPRestrictions () {
		foreach (var error in Unibiller.Errors) {
			if (error == UnibillError.SAMSUNGALREADYOWNED || error == UnibillError.SAMSUNGFAILURE) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// On a critical error the handler stays subscribed, so a later onBillerReady can still update
	/// the state. Any other result unsubscribes it, logs any errors and calls
	/// GeneralManager.CheckAndAddStartGold.
	/// </summary>
	private static void onInitialised(UnibillState result) {
		Debug.Log ("Unibill has onInitialised state  " +result);
		initState = result;
		if( result != UnibillState.CRITICAL_ERROR ) {
			Debug.Log ("Unibill has Initialised");
			Unibiller.onBillerReady -= onInitialised; 
			
			if( result == UnibillState.SUCCESS_WITH_ERRORS ) {
				foreach (var error in Unibiller.Errors) {
					Debug.Log("-- Unibiller Error: " + error);
				}
			}
			
			GeneralManager.CheckAndAddStartGold();
		}
	}
	
	public static UnibillState initState {
		get { 
			return _currentState;
		}
		set { _currentState = value; }
	}
	
	/// <summary>
	/// Logs and returns an empty string if init has not created the currency manager.
	/// </summary>
	public static string currencyGoldIdentifier {
		get {
			if( goldCurrencyManager != null )
				return goldCurrencyManager.CurrencyIdentifier;
			
			Debug.LogError("Error: goldCurrencyManager is null");
			return string.Empty;
		}
	}
	
	public static bool Initialised {
		get { return Unibiller.Initialised; }
	}
	
	public static int GetGoldBalance () {
		if( goldCurrencyManager != null )
			return goldCurrencyManager.getBalance();
		
		Debug.LogError("Error: goldCurrencyManager is null");
		return 0;
	}
	
	/// <summary>
	/// Only gold can be debited. The decimal is truncated to int, so 2.9 debits 2, and the result
	/// is the manager's own success flag. The soft currency identifier throws
	/// NotImplementedException; any other identifier, or a missing manager, logs and returns false.
	/// </summary>
	public static bool DebitBalance (string identifier, decimal amount)
	{
		if( goldCurrencyManager != null ) {
			if( identifier == goldCurrencyManager.CurrencyIdentifier ) {
				return goldCurrencyManager.DebitBalance((int)amount);
			}
			else if( identifier == SoftCurrencyManager.CurrencyIdentifier ) {
				throw new NotImplementedException("Silver Debit Not Implemented");
			}
			
			Debug.LogError("Could not Debit amount: " + amount + " Could not find currency: " + identifier);
		}
		else {
			Debug.LogError("Error: goldCurrencyManager is null");
		}
		
		return false;
	}
	
	/// <summary>
	/// Mirrors DebitBalance, but returns true for gold once the manager exists and then pushes the
	/// new balance to the STASH_COINS achievement.
	/// </summary>
	public static bool CreditBalance (string identifier, decimal amount)
	{
		if( goldCurrencyManager != null ) {
			if( identifier == goldCurrencyManager.CurrencyIdentifier ) {
				goldCurrencyManager.CreditBalance((int)amount);
				Achievements.instance.trySetToValue("STASH_COINS", null, GetGoldBalance());
				return true;
			}
			else if( identifier == SoftCurrencyManager.CurrencyIdentifier ) {
				throw new NotImplementedException("Silver Credit Not Implemented in Payments");
			}
			
			Debug.LogError("Could not Credit amount: " + amount + " Could not find currency: " + identifier);
		}
		else {
			Debug.LogError("Error: goldCurrencyManager is null");
		}
		
		return false;
	}
	
	/// <summary>
	/// A purchase starts only when Unibill is initialised without a critical error, no purchase is
	/// in flight and the native plugin reports payments available. Otherwise, as with a null item,
	/// onPurchaseFailed fires with "Unknown" and the listeners are reset.
	/// </summary>
	public static void initiatePurchase(PurchasableItemMulti item) {
		if(item == null) {
			onCriticalInternalError(CRITICAL_ERROR_ITEM);
			return;
		}
		
		if(Initialised && initState != UnibillState.CRITICAL_ERROR && PurchaseItem == null && OBJCPlugin.paymentsAvailable())
		{
			Debug.Log(PAYMENTS_LOG + "initiatePurchase with item: " + item.name);
			PurchaseItem = item;

			// Listeners are added per purchase and removed when it ends, so each Unibill callback
			// is handled for the item stored just above.
			addListeners();
			Unibiller.initiatePurchase(item.UnibillPurchasable, "DEVELOPER_PAYLOAD_PLACEHOLDER");
		}
		else {
			onCriticalInternalError(CRITICAL_ERROR_UNKNOWN);
		}
	}

	
	private static void addListeners() {
		Unibiller.onPurchaseCompleteEvent += onUnibillPurchaseCompleteEvent;
		Unibiller.onPurchaseCancelled += onUnibillPurchaseCancelled;
		Unibiller.onPurchaseFailed += onUnibillPurchaseFailed;
	}
	
	/// <summary>
	/// Also clears PurchaseItem, so it must run last in each callback, because the handlers read
	/// PurchaseItem.Id and name until then.
	/// </summary>
	private static void removeListeners() {
		PurchaseItem = null;
		Unibiller.onPurchaseCompleteEvent -= onUnibillPurchaseCompleteEvent;
		Unibiller.onPurchaseCancelled -= onUnibillPurchaseCancelled;
		Unibiller.onPurchaseFailed -= onUnibillPurchaseFailed;
	}
	
	private static void onCriticalInternalError(string errorMessage) {
		Debug.LogError(PAYMENTS_LOG + errorMessage);
		if(onPurchaseFailed != null)
			onPurchaseFailed("Unknown");
		removeListeners();
	}
	
	/// <summary>
	/// Order: analytics and revenue, then the public onPurchaseComplete event, then purchaseSuccess
	/// sets the paying flag and reports the sale, then CRM tracking and the achievement balance
	/// update.
	/// </summary>
	private static void onUnibillPurchaseCompleteEvent(PurchaseEvent e) {
		Debug.Log(PAYMENTS_LOG + "onUnibillPurchaseCompleteEvent. id: " + PurchaseItem.Id + " name:" + PurchaseItem.name);
		logToAnalytics(e.PurchasedItem);
		Debug.Log("Unibill: onPurchaseComplete item: " + e.PurchasedItem + ", Current amount: " + Unibiller.GetPurchaseCount (e.PurchasedItem) + 
		          " LocalizedPriceString: " + e.PurchasedItem.localizedPriceString);
		
		Debug.Log(PAYMENTS_LOG + "Unibill Receipt: " + e.Receipt);
	
		string signature = null;
		// Only Android sends a signature with the revenue event; other platforms pass null.
		if(Application.platform == RuntimePlatform.Android) {
			signature = "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER";
		}
		
		Analytics.SendRevenue(PurchaseItem.Id, 1, e.PurchasedItem.priceInLocalCurrency, e.Receipt, signature);
		
		Analytics.BuyAttempt(PurchaseItem.Id, "Complete");
		if(onPurchaseComplete != null) 
			onPurchaseComplete(PurchaseItem.Id);
		purchaseSuccess();
		CRM.trackPurchase("attempt", PurchaseItem.UnibillPurchasable);
		CRM.trackPurchase("completed_not_validated", PurchaseItem.UnibillPurchasable);
		CRM.trackUnityCloudPurchase("completed_not_validated", PurchaseItem.UnibillPurchasable, null);
		Achievements.instance.trySetToValue("STASH_COINS", null, GetGoldBalance());

		removeListeners ();
	}
	
	/// <summary>
	/// Checks run in order and the first substring match wins, so an Id holding both "gold" and
	/// "heart" is logged as gold; Ids matching none are not logged.
	/// </summary>
	private static void logToAnalytics(PurchasableItem item) {
		if(item.Id.Contains("gold")) {
			Analytics.BuyGold(item.name);
		}
		else if(item.Id.Contains("starter")) {
			Analytics.BuyStarterPack();
		}
		else if(item.Id.Contains("heart")) {
			Analytics.BuyExtraHeart();
		}
		else if(item.Id.Contains("help")) {
			Analytics.BuyHelpPack();
		}
	}
	
	/// <summary>
	/// The failure and cancel handlers follow the same pattern. Each raises its public event with
	/// the stored item's Id, sends CRM an attempt plus the outcome, records BuyAttempt with the Id
	/// Unibill passed, and resets.
	/// </summary>
	private static void onUnibillPurchaseFailed(PurchasableItem item) {
		Debug.LogError(PAYMENTS_LOG + "onUnibillPurchaseFailed: " + PurchaseItem.name);
		if(onPurchaseFailed != null) 
			onPurchaseFailed(PurchaseItem.Id);
		
		CRM.trackPurchase("attempt", PurchaseItem.UnibillPurchasable);
		CRM.trackPurchase("failed", PurchaseItem.UnibillPurchasable);
		Analytics.BuyAttempt(item.Id, "Fail");

		removeListeners ();
	}
	
	private static void onUnibillPurchaseCancelled(PurchasableItem item) {
		Debug.Log(PAYMENTS_LOG + "onUnibillPurchaseCancelled: " + PurchaseItem.name);
		if(onPurchaseCancelled != null) 
			onPurchaseCancelled(PurchaseItem.Id);

		CRM.trackPurchase("attempt", PurchaseItem.UnibillPurchasable);
		CRM.trackPurchase("cancel", PurchaseItem.UnibillPurchasable);
		Analytics.BuyAttempt(item.Id, "Cancel");

		removeListeners ();
	}
	
	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so players with no completed purchase read
	/// as non-paying.
	/// </summary>
	public static bool isPayingCustomer() {
		return (PlayerPrefs.GetInt(KEY_PAYING_CUSTOMER) == 1);
	}
	
	private static void purchaseSuccess() {
		Sales.instance.reportSale(PurchaseItem.Id);
		PlayerPrefs.SetInt(KEY_PAYING_CUSTOMER, 1);
	}
	
	public static List<PurchasableItemMulti> AllPurchasableItems {
		get { return allPurchasableItems; }
	}
	
	/// <summary>
	/// Linear scan by exact Id; returns null when nothing matches.
	/// </summary>
	public static PurchasableItemMulti getPurchasableItemWithId(string id) {
		for (int i = 0; i < allPurchasableItems.Count; i++) {
			PurchasableItemMulti ic = allPurchasableItems [i];
			if (ic != null && ic.Id.Equals (id)) {
				return allPurchasableItems[i];
			}
		}

		return null;
	}
}

/// <summary>
/// Thin wrapper whose name, price string and Id read through UnibillPurchasable, so that field must
/// be set before they are used.
/// </summary>
public class PurchasableItemMulti {
	public const string TYPE_CONSUMABLE = "Consumable";
	public const string TYPE_NON_CONSUMABLE = "Non-Consumable";
	public const string TYPE_HEART = "Heart";
	public const string TYPE_GOLD = "Gold";
	
	public PurchasableItem UnibillPurchasable;
	
	public string name {
		get { return UnibillPurchasable.name; }
	}
	
	public string localizedPriceString {
		get { return UnibillPurchasable.localizedPriceString; }
	}
	
	public string Id {
		get { return UnibillPurchasable.Id; }
	}
	
	/// <summary>
	/// Fixed at 1 for every item.
	/// </summary>
	public int count {
		get { return 1; }
	}
}
