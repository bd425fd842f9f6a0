/*
 * Runs a time-limited promotion on one shop slot, keyed by the last purchase Payments reports that
 * is not a heart or starter item. reportSale stores the purchase time and shop index in
 * PlayerPrefs, and timeLeft derives the remaining window from them. The window repeats at seven
 * days and then every fourteen days until a promo item is bought. getProductForShopIndex swaps in
 * promo products for the sale slot and the slot after it. getNextStart and getNextEnd give the
 * next window start and one hour before the next end. The persisted values load lazily through
 * caching properties whose setters write back at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class Sales
{
	private const string KEY_SALE_TIME = "sale_time";
	private const string KEY_SALE_SHOP_INDEX = "sale_id";
	private const string KEY_SALE_PURCHASED = "sale_id_purchased";

	/// <summary>
	/// The value doubles as the index into a slot's product triple: 0 for the base item, 1 for the
	/// sale slot, 2 for the slot after it.
	/// </summary>
	public enum PromoState {
		INDEX_PROMO_NONE,
		INDEX_PROMO_10, 
		INDEX_PROMO_15,
	};

	private static Sales _Instance = null;
	private int _LastSaleIndex = -1;
	private DateTime _LastSaleTime = DateTime.MinValue;
	private bool _PromoHasBeenSold = false;
	/// <summary>
	/// Window length in hours from the first SalesManager config entry; the two repeats mark when
	/// the window reopens after the original sale.
	/// </summary>
	private readonly TimeSpan _Duration = new TimeSpan(Config.Instance.SalesManager.All[0].DurationHours, 0, 0);
	private readonly TimeSpan _FirstRepeat = new TimeSpan(7, 0, 0, 0);
	private readonly TimeSpan _SecondRepeat = new TimeSpan(14, 0, 0, 0);
	/// <summary>
	/// getNextEnd reports a time this far before a window closes.
	/// </summary>
	private readonly TimeSpan _WarningBefore = new TimeSpan(1, 0, 0);
	private static Dictionary<int, int[]> _ProductsMap;
	/// <summary>
	/// Each flag is set once its value has been read from or written to PlayerPrefs, so later reads
	/// skip storage.
	/// </summary>
	private static bool _TimeCached = false;
	private static bool _IndexCached = false;
	private static bool _IndexPromoCached = false;
	private DateTime lastSaleTime {
		get {
			if(!_TimeCached) {
				_LastSaleTime = DateTime.MinValue;
				Utils.loadDateTime(KEY_SALE_TIME, out _LastSaleTime);
				_TimeCached = true;
			}
			return _LastSaleTime; 
		}
		set { 
			_LastSaleTime = value;
			Utils.saveDateTime(KEY_SALE_TIME, _LastSaleTime); 
			_TimeCached = true;
		}
	}

	private int lastSaleIndex {
		get {
			if(!_IndexCached) {
				_LastSaleIndex = PlayerPrefs.GetInt(KEY_SALE_SHOP_INDEX, -1);
				_IndexCached = true;
			}
			return _LastSaleIndex;
		}
		set {
			_LastSaleIndex = value;
			PlayerPrefs.SetInt(KEY_SALE_SHOP_INDEX, _LastSaleIndex);
			_IndexCached = true;
		}
	}
	
	private bool promoHasBeenSold {
		get {
			if(!_IndexPromoCached) {
				// Stored as 1 or -1; a missing key reads as -1, so false.
				_PromoHasBeenSold = (PlayerPrefs.GetInt(KEY_SALE_PURCHASED, -1) == 1 ? true : false);
				_IndexPromoCached = true;
			}
			return _PromoHasBeenSold;
		}
		set {
			_PromoHasBeenSold = value;
			PlayerPrefs.SetInt(KEY_SALE_PURCHASED, _PromoHasBeenSold ? 1: -1);
			_IndexPromoCached = true;
		}
	}

	public Sales ()
	{
		// Maps a shop slot to three positions in Payments.AllPurchasableItems: the base, PROMO_10
		// and PROMO_15 versions. Slot 2, for example, uses items 2, 7 and 12.
		_ProductsMap = new Dictionary<int, int[]>();
		_ProductsMap.Add(0, new int[] {0, 5, 10} ); //0
		_ProductsMap.Add(1, new int[] {1, 6, 11} ); //1
		_ProductsMap.Add(2, new int[] {2, 7, 12} ); //2
		_ProductsMap.Add(3, new int[] {3, 8, 13} ); //3
		_ProductsMap.Add(4, new int[] {4, 9, 14} ); //4

		load();
	}
	
	public static Sales instance { 
		get { 
			if(_Instance == null) {
				_Instance = new Sales();
			}
			return _Instance; 
		} 
	}

	public bool hasSale()
	{
		// A MinValue start time means no sale was started, or it was cleared.
		if(lastSaleTime == DateTime.MinValue) {
			return false;
		}
		return timeLeft() > TimeSpan.Zero;
	}

	private DateTime getNow()
	{
		return DateTime.Now;
	}

	/// <summary>
	/// A negative elapsed time and every no-sale case return TimeSpan.MinValue, never zero. Past
	/// the first window, repeats apply only while no promo was bought. With a 24-hour duration: 7d
	/// 5h becomes 5h, leaving 19h; 21d 2h becomes 14d 2h, wraps to 2h and leaves 22h; 10d becomes
	/// 3d, which gives a negative result and so no sale.
	/// </summary>
	private TimeSpan timeLeft()
	{
		TimeSpan elapsed = getNow() - lastSaleTime;
		if(elapsed < TimeSpan.Zero) {
			return TimeSpan.MinValue;
		}
		if(elapsed <= _Duration) {
			return _Duration - elapsed;
		}

		if(!promoHasBeenSold && lastSaleIndex > -1) {
			if(elapsed >= _FirstRepeat) {
				elapsed -= _FirstRepeat;
				elapsed = TimeSpan.FromTicks(elapsed.Ticks % _SecondRepeat.Ticks);
			}
			return _Duration - elapsed;
		}

		return TimeSpan.MinValue;
	}

	public string getRemainingTimeString() 
	{
		if(hasSale()) {
			TimeSpan o = timeLeft();
			// Adds one after truncating, so 2h 30m shows 3 hours and 30m 12s shows 31 minutes.
			if(o.TotalHours >= 1) {
				return TextManager.Instance.getText("TID_promo_hours_plural", new string[]{((int)o.TotalHours + 1).ToString()} );
			}
			return TextManager.Instance.getText("TID_promo_minutes_plural", new string[]{((int)o.TotalMinutes + 1).ToString()} );
		}
		return "0";
	}
	
	public string getRemainingTimeHHMMSS()
	{
		if(hasSale()) {
			TimeSpan o = timeLeft();
			// TotalHours keeps windows over a day in the hour field, for example 30:05:09.
			string time = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)o.TotalHours, o.Minutes, o.Seconds);
			return time;
		}
		return "00:00:00";
	}

	/// <summary>
	/// With the sale on slot 2, slot 2 returns item 7, slot 3 returns item 13 and slot 4 returns
	/// item 4. Slots missing from the map, or ids past the item list, return null; with no map, the
	/// slot indexes the list directly.
	/// </summary>
	public PurchasableItemMulti getProductForShopIndex(int shopIndex, out PromoState state) 
	{
		state = PromoState.INDEX_PROMO_NONE; 
		if(_ProductsMap == null) {
			return Payments.AllPurchasableItems[shopIndex];
		}
		bool sales = hasSale();
		int id = -1;
		int[] values = null;
		if(_ProductsMap.TryGetValue(shopIndex, out values)) {
			if(sales && shopIndex == lastSaleIndex) {
				state = PromoState.INDEX_PROMO_10;
			}
			else if(sales && shopIndex == lastSaleIndex + 1) {
				state = PromoState.INDEX_PROMO_15;
			}
			id = values[(int)state];
		}
		if(id >=0 && id < Payments.AllPurchasableItems.Count) {
			return Payments.AllPurchasableItems[id];
		}
		return null;
	}

	public void reportSale(string itemID)
	{
		// Upper-casing makes the heart and starter checks case-insensitive; those purchases never
		// touch the sale.
		string check = itemID.ToUpper();
		if(check.Contains("HEART") || check.Contains("STARTER")) {
			return;
		}
		int id = getShopIndexForItem(itemID);
		if(hasSale()) {
			// Buying the sale slot, or the one after it, while the sale runs stops further
			// repeats.
			if(lastSaleIndex >= 0 && (id == lastSaleIndex || id == lastSaleIndex + 1)) {
				promoHasBeenSold = true;
			}
		}
		else {
			PlayerPrefs.SetInt("PromoShown", 0);
		}
		// Any mapped purchase restarts the window now on its own slot; an unmapped one clears the
		// sale.
		if(id >= 0) {
			lastSaleTime = getNow();
			lastSaleIndex = id;
		}
		else {
			lastSaleTime = DateTime.MinValue;
			lastSaleIndex = -1;
		}
	}

	/// <summary>
	/// Returns the map key whose triple holds the item's list position, so position 11 gives slot
	/// 1; returns -1 if the Id or the position is not found.
	/// </summary>
	private int getShopIndexForItem(string id)
	{
		for(int i=0; i<Payments.AllPurchasableItems.Count; i++) {
			if(Payments.AllPurchasableItems[i].Id == id) {
				if(_ProductsMap == null) {
					return i;
				}
				foreach(var pair in _ProductsMap) {
					for(int j=0; j<pair.Value.Length; j++) {
						if(pair.Value[j] == i) {
							return pair.Key;
						}
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the base version of the item's slot: position 11 maps to slot 1, whose first entry
	/// is item 1.
	/// </summary>
	public PurchasableItemMulti getNoPromoItem(string id)
	{
		for(int i=0; i<Payments.AllPurchasableItems.Count; i++) {
			if(Payments.AllPurchasableItems[i].Id == id) {
				if(_ProductsMap == null) {
					return Payments.AllPurchasableItems[i];
				}
				foreach(var pair in _ProductsMap) {
					for(int j=0; j<pair.Value.Length; j++) {
						if(pair.Value[j] == i) {
							return Payments.AllPurchasableItems[pair.Value[0]];
						}
					}
				}
			}
		}
		return null;
	}
	
	public void load()
	{
		// With no stored index, any stored time is reset so that hasSale reads false.
		if(lastSaleIndex == -1) {
			lastSaleTime = DateTime.MinValue;
		}
	}

	/// <summary>
	/// Returns one hour before the end of the current window if more than that remains, otherwise
	/// before the end of the next repeat; returns false when no repeat is pending. Example, 10 days
	/// after the sale with no promo bought: 10d minus 7d leaves 3d, the next window starts 11d from
	/// now, and the result is now + 11d + duration - 1h.
	/// </summary>
	public bool getNextEnd(out DateTime when)
	{
		when = DateTime.MinValue;
		TimeSpan remaining = timeLeft();
		if(remaining > TimeSpan.Zero && remaining > _WarningBefore) {
			when = getNow() + remaining - _WarningBefore;
			return true;
		}
		else if(!promoHasBeenSold && lastSaleIndex > -1) {
			TimeSpan elapsed = getNow() - lastSaleTime;
			// Before the first repeat's warning point, the result is fixed relative to the sale
			// start.
			if(elapsed < (_FirstRepeat + _Duration - _WarningBefore)) {
				when = lastSaleTime + _FirstRepeat + _Duration - _WarningBefore;
				return true;
			}
			elapsed -= _FirstRepeat;
			if(elapsed > _SecondRepeat) {
				elapsed = TimeSpan.FromTicks(elapsed.Ticks % _SecondRepeat.Ticks);
			}
			TimeSpan toStart = _SecondRepeat - elapsed;
			when = getNow() + toStart + _Duration - _WarningBefore;
			return true;
		}
		when = DateTime.MinValue;
		return false;
	}

	/// <summary>
	/// Uses the same repeat arithmetic as getNextEnd without the duration and warning offsets;
	/// returns false once the promo is bought or no slot is stored.
	/// </summary>
	public bool getNextStart(out DateTime when)
	{
		when = DateTime.MinValue;
		if(!promoHasBeenSold && lastSaleIndex > -1) {
			TimeSpan elapsed = getNow() - lastSaleTime;
			if(elapsed < _FirstRepeat) {
				when = lastSaleTime + _FirstRepeat;
				return true;
			}
			elapsed -= _FirstRepeat;
			if(elapsed > _SecondRepeat) {
				elapsed = TimeSpan.FromTicks(elapsed.Ticks % _SecondRepeat.Ticks);
			}
			TimeSpan toStart = _SecondRepeat - elapsed;
			when = getNow() + toStart;
			return true;
		}
		when = DateTime.MinValue;
		return false;
	}

}
