/*
 * Decides when the starter pack offer is open and what buying it grants. A start date is saved
 * once, for a player with no completed level. From it timeLeft derives the offer windows: Duration
 * long at the start, again from day 7, then every 14 days from day 21. _Bought closes all windows,
 * and getNextStart and getNextEnd give the next opening and one hour before a closing.
 */
using System;
using UnityEngine;
using com.valnoza.config.generated;

/// <summary>
/// Singleton class containing all the logic behind the Starter Pack purchase button.
/// </summary>
public class StarterPackManager
{

	private readonly TimeSpan _FirstRepeat = new TimeSpan (7, 0, 0, 0);
	private readonly TimeSpan _SecondRepeat = new TimeSpan (14, 0, 0, 0);
	private readonly TimeSpan _WarningBefore = new TimeSpan (1, 0, 0);

	private const int NEVER = 0;
	
	private const string PREFS_KEY_STARTER_PACK_BOUGHT = "starter_pack_bought";
	private const string PREFS_KEY_STARTER_PACK_UNAVAILABLE = "starter_pack_unavailable";
	private const string PREFS_KEY_STARTER_PACK_DATE = "starter_pack_date";
	private const string PREFS_KEY_STARTER_PACK_POPUP_SHOWN = "starter_pack_POPUP_SHOWN";
	
	private static StarterPackManager _Instance;
	private DateTime _StartDate;
	private TimeSpan _Duration;
	private bool _Bought;
	
	public StarterPackManager ()
	{
		_Duration = new TimeSpan (Config.Instance.StarterPackManager.All [0].DurationHours, 0, 0);
		bool startdateLoaded = loadDateTime (PREFS_KEY_STARTER_PACK_DATE, out _StartDate);
		// A player with progress and no saved date keeps the default start date, which timeLeft
		// and the getNext methods treat as never available.
		if (startdateLoaded == false && GeneralManager.lastCompletedLevelID == -1) {
			_StartDate = DateTime.Now;
			saveDateTime (PREFS_KEY_STARTER_PACK_DATE, _StartDate);
			_Bought = false;
		}
		else {
			if (PlayerPrefs.GetInt (PREFS_KEY_STARTER_PACK_BOUGHT, 0) == 1) {
				_Bought = true;
			}
			else {
				TimeSpan timePassed = (getNow () - _StartDate);
				if (timePassed < _Duration) {
					if (PlayerPrefs.GetInt (PREFS_KEY_STARTER_PACK_UNAVAILABLE, 0) == 1) {	//el promo se termino antes de tiempo pq arrivo a rootmap
						_Bought = true;
					}
				}
			}
		}
	}
	
	public static StarterPackManager instance {
		get {
			if (_Instance == null) {
				_Instance = new StarterPackManager ();
			}
			return _Instance;
		}
	}

	void markUnavailable (bool bought)
	{
		if (bought) {
			_Bought = true;
		}

		GameObject salesButtonGO = GameObject.Find ("SalesButton");
		if (salesButtonGO != null) {
			SalesButton salesButton = salesButtonGO.GetComponent<SalesButton> ();
			if (salesButton != null)
				salesButton.reposition ();
		}

		// The unavailable flag on its own does not change _Bought now; it matters only when the
		// next instance is built inside the first window.
		PlayerPrefs.SetInt (PREFS_KEY_STARTER_PACK_UNAVAILABLE, 1);
	}
	
	public bool shouldShowPopup ()
	{
		return available () && PlayerPrefs.GetInt (PREFS_KEY_STARTER_PACK_POPUP_SHOWN, 0) == 0;
	}
	
	public void markPopupShown ()
	{
		PlayerPrefs.SetInt (PREFS_KEY_STARTER_PACK_POPUP_SHOWN, 1);
	}

	public void buyStarterPack ()
	{
		HeartManager.instance.addHeartSlot ();
		Payments.CreditBalance (Payments.currencyGoldIdentifier, Config.Instance.StarterPackManager.All [0].HcPrize);
		SoftCurrencyManager.creditBalance (Config.Instance.StarterPackManager.All [0].ScPrize);
		
		markUnavailable (true);
	}

	public bool available ()
	{
		if (_Bought) {
			return false;
		}
		if (timeLeft() > TimeSpan.Zero) {
			return true;
		}
		return false;
	}
	
	private DateTime getNow ()
	{
		return DateTime.Now;
	}
	
	private TimeSpan timeLeft ()
	{
		// MinValue stands for no offer; being negative, it makes available return false.
		if (_Bought || _StartDate == DateTime.MinValue) {
			return TimeSpan.MinValue;
		}
		
		TimeSpan sinceStart = getNow () - _StartDate;
		if (sinceStart < TimeSpan.Zero) {
			return TimeSpan.MinValue;
		}
		
		// With a 48 hour Duration: at 30 h this returns 18 h; at day 8 it returns 24 h; at day 22
		// the second subtraction leaves 1 day, so it returns 24 h; at day 10 it returns MinValue;
		// at day 25 the result is negative, so the offer is unavailable.
		if (sinceStart < _Duration) {
			return _Duration - sinceStart;
		}
		if (sinceStart > _FirstRepeat) {
			sinceStart -= _FirstRepeat;
			if (sinceStart > TimeSpan.Zero && sinceStart < _Duration) {
				return _Duration - sinceStart;
			}

			sinceStart -= _SecondRepeat;
			if (sinceStart > TimeSpan.Zero) {
				sinceStart = TimeSpan.FromTicks (sinceStart.Ticks % _SecondRepeat.Ticks);
				return _Duration - sinceStart;
			}
		}
		
		return TimeSpan.MinValue;
	}

	public string getRemainingTimePlusLeftString ()
	{
		if (available ()) {
			TimeSpan left = timeLeft ();
			if (left.TotalHours >= 1) {
				// Rounds up to a whole unit: 5.2 hours shows 6 and 30.5 minutes shows 31; when
				// unavailable the literal 0 is returned.
				return TextManager.Instance.getText ("TID_promo_hours_plural", new string[] { "" + ((int)left.TotalHours + 1) });
			} 
			return TextManager.Instance.getText ("TID_promo_minutes_plural", new string[] { "" + ((int)left.TotalMinutes +1) });
		}
		return "0";
	}
	
	public string getRemainingTimeString ()
	{
		if (available ()) {
			TimeSpan left = timeLeft ();
			if (left.TotalHours >= 1) {
				return TextManager.Instance.getText ("TID_starter_pack_desc_hours", new string[] { "" + ((int)left.TotalHours + 1) });
			} 
			return TextManager.Instance.getText ("TID_starter_pack_desc_minutes", new string[] { "" + ((int)left.TotalMinutes +1) });
		}
		return "0";
	}
	
	public bool isStarterPack ()
	{
		// True only while less than Duration has passed since the start date, or when the start
		// date lies ahead.
		return (getNow () - _StartDate) < _Duration;
	}
	
	
	public bool getNextEnd (out DateTime when)
	{
		when = DateTime.MinValue;
		
		if (_Bought || _StartDate == DateTime.MinValue) {
			return false;
		}
		
		DateTime now = getNow ();
		TimeSpan sinceStart = now - _StartDate;
		if (sinceStart < TimeSpan.Zero) {
			return false;
		}
		
		// Reports one hour before the first window closes, then one hour before the day-7 window
		// closes.
		if (now < _StartDate + _Duration - _WarningBefore) {
			when = _StartDate + _Duration - _WarningBefore;
			return true;
		}
		if (now < _StartDate + _FirstRepeat + _Duration - _WarningBefore) {
			when = _StartDate + _FirstRepeat + _Duration - _WarningBefore;
			return true;
		}
		
		sinceStart -= _FirstRepeat;
		// Later ends follow 14-day steps: at day 10, 3 days past day 7 leaves 11, so when is the
		// day-21 start plus Duration minus one hour.
		if (sinceStart > _SecondRepeat) {
			sinceStart = TimeSpan.FromTicks (sinceStart.Ticks % _SecondRepeat.Ticks);
		}
		TimeSpan timeLeft = _SecondRepeat - sinceStart;
		when = now + timeLeft + _Duration - _WarningBefore;
		return true;
	}
	
	public bool getNextStart (out DateTime when)
	{
		when = DateTime.MinValue;
		
		if (_Bought || _StartDate == DateTime.MinValue) {
			return false;
		}
		
		DateTime now = getNow ();
		TimeSpan sinceStart = now - _StartDate;
		if (sinceStart < TimeSpan.Zero) {
			return false;
		}
		
		if (now < _StartDate + _FirstRepeat) {
			when = _StartDate + _FirstRepeat;
			return true;
		}

		sinceStart -= _FirstRepeat;
		if (sinceStart > _SecondRepeat) {
			sinceStart = TimeSpan.FromTicks (sinceStart.Ticks % _SecondRepeat.Ticks);
		}
		// At day 10 this gives now plus 11 days, the start of the day-21 window.
		when = now + (_SecondRepeat - sinceStart);

		return true;
	}
	
	private void saveDateTime (string prefID, DateTime when)
	{
		// Stored as the decimal string of ToBinary so that loadDateTime can rebuild it with
		// FromBinary.
		PlayerPrefs.SetString (prefID, when.ToBinary ().ToString ());
	}
	
	private bool loadDateTime (string id, out DateTime time)
	{
		time = new DateTime ();
		string timeStampString = string.Empty;
		try {
			timeStampString = PlayerPrefs.GetString (id);
			// A missing key reads as an empty string and counts as no saved date; a malformed
			// value logs the FormatException and also returns false with a default time.
			if (string.Empty.Equals (timeStampString)) {
				return false;
			}
			time = DateTime.FromBinary (Convert.ToInt64 (timeStampString));
			return true;
		}
		catch (FormatException e) {
			Debug.LogError (e + ". ID: " + id + " as String " + timeStampString);
		}
		return false;
	}
}
