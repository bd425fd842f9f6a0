using System;
using UnityEngine;
using com.valnoza.config.generated;

/// <summary>
/// The player's lives. The slots start at Tuning's HeartSlotsBeginning and can be bought up to HeartSlotsMax;
/// a missing heart comes back every HeartRechargeMins, timed by TimeManager.Now(). State lives in PlayerPrefs
/// (PrefsIDs' heart keys) and regeneration is worked out from the saved time stamp whenever it is asked for,
/// so hearts also come back while the game is closed.
/// </summary>
public class HeartManager
{
	private static HeartManager _Instance;

	private int _Hearts;
	private int _Slots;
	private bool _Regenerating;
	private DateTime _RegenStart;
	/// <summary>
	/// Set while a level runs with full hearts: a heart lost at its end starts regenerating from the start of play.
	/// </summary>
	private DateTime? _PlayingStartedFull;

	public static HeartManager instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = new HeartManager();
			}
			return _Instance;
		}
	}

	private HeartManager()
	{
		TuningEntry tuning = Tuning;
		_Slots = Math.Clamp(PlayerPrefs.GetInt(PrefsIDs.PREFS_HEART_AMOUNT_FULL, tuning.HeartSlotsBeginning), tuning.HeartSlotsBeginning, Math.Max(tuning.HeartSlotsBeginning, tuning.HeartSlotsMax));
		_Hearts = Math.Clamp(PlayerPrefs.GetInt(PrefsIDs.PREFS_HEART_AMOUNT, _Slots), 0, _Slots);
		_Regenerating = PlayerPrefs.GetInt(PrefsIDs.PREFS_HEART_IS_REGENERATING, 0) == 1;
		long ticks;
		if (!long.TryParse(PlayerPrefs.GetString(PrefsIDs.PREFS_HEART_LOST_TIMESTAMP, string.Empty), out ticks) || ticks <= 0 || ticks > DateTime.MaxValue.Ticks)
		{
			ticks = TimeManager.Now().Ticks;
		}
		_RegenStart = new DateTime(ticks);
		if (_Hearts < _Slots && !_Regenerating)
		{
			startRegenerating(TimeManager.Now());
		}
		save();
	}

	private static TuningEntry Tuning
	{
		get { return Config.Instance.TuningManager.All[0]; }
	}

	private static TimeSpan RechargeTime
	{
		get { return TimeSpan.FromMinutes(Math.Max(1, Tuning.HeartRechargeMins)); }
	}

	/// <summary>
	/// Adds the hearts that came back since the time stamp; the stamp moves on by whole recharge periods so
	/// the part of a period already waited is kept.
	/// </summary>
	private void regenerate()
	{
		if (!_Regenerating)
		{
			return;
		}
		if (_Hearts >= _Slots)
		{
			stopRegenerating();
			save();
			return;
		}
		DateTime now = TimeManager.Now();
		if (now < _RegenStart)
		{
			// The clock went back: restart the period rather than wait for the lost time.
			_RegenStart = now;
			save();
			return;
		}
		long periods = (now - _RegenStart).Ticks / RechargeTime.Ticks;
		if (periods <= 0)
		{
			return;
		}
		_Hearts = (int)Math.Min(_Slots, _Hearts + periods);
		_RegenStart = _RegenStart.AddTicks(periods * RechargeTime.Ticks);
		if (_Hearts >= _Slots)
		{
			stopRegenerating();
		}
		save();
	}

	private void startRegenerating(DateTime from)
	{
		_Regenerating = true;
		_RegenStart = from;
	}

	private void stopRegenerating()
	{
		_Regenerating = false;
	}

	/// <summary>
	/// Every heart gained since the last save (regenerated, refilled, given or with a slot) counts
	/// towards the hearts achievement.
	/// </summary>
	private void save()
	{
		int gained = _Hearts - PlayerPrefs.GetInt(PrefsIDs.PREFS_HEART_AMOUNT, _Hearts);
		PlayerPrefs.SetInt(PrefsIDs.PREFS_HEART_AMOUNT, _Hearts);
		if (gained > 0)
		{
			Achievements.instance.accumulateBy("GAIN_HEARTS", null, gained);
		}
		PlayerPrefs.SetInt(PrefsIDs.PREFS_HEART_AMOUNT_FULL, _Slots);
		PlayerPrefs.SetInt(PrefsIDs.PREFS_HEART_IS_REGENERATING, _Regenerating ? 1 : 0);
		PlayerPrefs.SetString(PrefsIDs.PREFS_HEART_LOST_TIMESTAMP, _RegenStart.Ticks.ToString());
	}

	public int getHeartsRemaining()
	{
		regenerate();
		return _Hearts;
	}

	public bool isHeartsFull()
	{
		regenerate();
		return _Hearts >= _Slots;
	}

	/// <summary>
	/// True once a heart slot beyond the starting ones has been bought.
	/// </summary>
	public bool isUsingExtraHearts()
	{
		return _Slots > Tuning.HeartSlotsBeginning;
	}

	public bool canBuyHeartSlot()
	{
		return _Slots < Tuning.HeartSlotsMax;
	}

	/// <summary>
	/// A bought slot comes with its heart.
	/// </summary>
	public void addHeartSlot()
	{
		regenerate();
		if (!canBuyHeartSlot())
		{
			Debug.LogWarning("HeartManager: all " + _Slots + " heart slots are already owned");
			return;
		}
		_Slots++;
		_Hearts++;
		if (_Hearts >= _Slots)
		{
			stopRegenerating();
		}
		save();
	}

	/// <summary>
	/// One heart, e.g. a friend's gift; never beyond the slots.
	/// </summary>
	public void addHeart()
	{
		regenerate();
		if (_Hearts < _Slots)
		{
			_Hearts++;
			if (_Hearts >= _Slots)
			{
				stopRegenerating();
			}
			save();
		}
	}

	/// <summary>
	/// A lost level costs a heart. If the hearts were full, regeneration starts now, or at the start of
	/// the level when it began with full hearts.
	/// </summary>
	public void removeHeart()
	{
		regenerate();
		if (_Hearts <= 0)
		{
			return;
		}
		if (!_Regenerating)
		{
			startRegenerating(_PlayingStartedFull ?? TimeManager.Now());
		}
		_Hearts--;
		_PlayingStartedFull = null;
		save();
	}

	public void fillHearts()
	{
		_Hearts = _Slots;
		stopRegenerating();
		save();
	}

	public void playingStarted()
	{
		_PlayingStartedFull = isHeartsFull() ? TimeManager.Now() : (DateTime?)null;
	}

	public void playingEnded()
	{
		regenerate();
	}

	/// <summary>
	/// Time until the next heart as m:ss (h:mm:ss from an hour up); 0:00 when full.
	/// </summary>
	public string getTimeRemainingString()
	{
		regenerate();
		if (!_Regenerating)
		{
			return "0:00";
		}
		TimeSpan left = _RegenStart.Add(RechargeTime) - TimeManager.Now();
		if (left < TimeSpan.Zero)
		{
			left = TimeSpan.Zero;
		}
		if (left.TotalHours >= 1)
		{
			return string.Format("{0}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
		}
		return string.Format("{0}:{1:00}", left.Minutes, left.Seconds);
	}

	/// <summary>
	/// Debug key: lose a heart at once.
	/// </summary>
	public void cheatLostHeart()
	{
		removeHeart();
	}

	/// <summary>
	/// Debug key: let the current road block run out at once.
	/// </summary>
	public void cheatRoadBlock()
	{
		if (GeneralManager.isCurrentlyRoadBlocked())
		{
			GeneralManager.removeCurrentRoadblock("expired");
		}
	}
}
