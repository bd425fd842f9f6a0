using UnityEngine;
using com.valnoza.config.generated;
using System;
public class DailyRewarder
{
	private const int NEVER = 0;

	private const string LAST_AWARDED_LOCAL = "daily_reward_last_awarded_in_local";
	private const string LAST_AWARDED = "daily_reward_last_awarded_day";
	private const string CONSECUTIVE = "consecutive_days";

	private static DailyRewarder _Instance;

	private bool _Enabled;
	public bool enabled
	{
		get
		{
			return _Enabled;
		}
	}

	private DateTime _ServerTime = DateTime.MaxValue;

	private DateTime _LocalTime = DateTime.MaxValue;
	
	public DailyRewarder()
	{
	}

	public static DailyRewarder instance
	{
		get
		{
			if(_Instance == null)
			{
				_Instance = new DailyRewarder();
			}
			return _Instance;
		}
	}

	public void setTime(string serverTime)
	{
		DateTime time;
		if(DateTime.TryParse(serverTime, out time))
		{
			_ServerTime = time.ToUniversalTime();
			// Local time is kept only to schedule the next reward time; day counting uses server
			// time.
			_LocalTime = DateTime.Now;//not UTC we need local time we read it as UTC
			
			_Enabled = true;

			int consecutives = 0;
			hasDailyReward(ref consecutives);
		}
	}

	public bool hasDailyReward(ref int consecutives)//returns true if a daily reward is waiting to be collected
	{
		if(enabled == false)
		{
			return false;
		}

		// Day number counted from DateTime.MinValue in UTC server time, so the day boundary is the
		// same for every device.
		int days = (_ServerTime - DateTime.MinValue).Days;

		consecutives = PlayerPrefs.GetInt(CONSECUTIVE, 0);
		
		int lastAwarded = PlayerPrefs.GetInt(LAST_AWARDED, 0);
		
		// For example, days 740000 with lastAwarded 739999 gives sinceLast 1, a consecutive day; 2
		// or more breaks the streak.
		int sinceLast = days - lastAwarded;
		bool collected = sinceLast > 0;

		//we have hit the next threshold
		if(collected == true)
		{
			setNextTime();

			if(sinceLast == 1) //we just trsnitioned to a new day
			{
				consecutives++;
			}
			else//we skipped a day, for sure not consecutive
			{
				consecutives = 0;
			}
		}

		// A new player or a skipped day restarts the record at today, so only today's reward
		// remains reachable and nothing is collectable now.
		if(lastAwarded == NEVER || sinceLast > 1)// user skipped a day, or never collected before
		{
			consecutives = 0;
			//we want to overwrite the last day when we enter here, this means that the user is either new OR login on a day they have skipped. they can only collect today.
			collected = false;
			
			PlayerPrefs.SetInt(LAST_AWARDED, days);
			PlayerPrefs.SetInt(CONSECUTIVE, consecutives);
		}
		else if(sinceLast == 0)//never get's here if we haven't just marked it as collected
		{
			collected = false;
		}

		return collected;
	}

	public void markCollected()
	{
		if(enabled == false)
		{
			return;
		}

		int days = (_ServerTime - DateTime.MinValue).Days;

		int consecutives = PlayerPrefs.GetInt(CONSECUTIVE, 0);
		
		int lastAwarded = PlayerPrefs.GetInt(LAST_AWARDED, NEVER);
		
		int sinceLast = days - lastAwarded;
		bool collected = sinceLast > 0;
		
		if(collected == true)//We are collecting for today
		{
			PlayerPrefs.SetInt(LAST_AWARDED, days);
			
			setNextTime();
			
			if(sinceLast == 1)
			{
				consecutives++;
			}

			// The streak resets after a break or once it would pass 6, so it cycles through 0 to
			// 6.
			if(sinceLast != 1 || consecutives > 6)//we have broken the chain or reached the end
			{
				consecutives= 0;
			}
			
			PlayerPrefs.SetInt(CONSECUTIVE, consecutives);
		}
	}

	public static int getReward(int consecutives)
	{
		DailyRewardsEntry entry = Config.Instance.DailyRewardsManager.All[0];
		
		// A streak of 1 earns only Daily; a streak of 7 gives 6 bonus steps plus DaySevenBonus.
		consecutives = Mathf.Max(consecutives - 1, 0);//first day is base. rest (6) are for sequential bonus
		
		return entry.Daily + (entry.ConsecutivePerDayBonus * consecutives) + (consecutives == 6 ? entry.DaySevenBonus : 0);
	}

	public bool getNextTime(out DateTime t)
	{
		return Utils.loadDateTime(LAST_AWARDED_LOCAL, out t);
	}

	private void setNextTime()
	{
		// The next reward time is stored in device local time, one day after the moment the server
		// time was received.
		Utils.saveDateTime(LAST_AWARDED_LOCAL, _LocalTime + new TimeSpan(1, 0, 0, 0));//next day, we use local time to avoid .tick out of bounds problems on mac
	}
}
