using System;
using System.Collections.Generic;
using UnityEngine;
using com.valnoza.config.generated;

/// <summary>
/// Progress against Config's Achievements table. Each entry counts one Type (with an optional Parameter,
/// e.g. the tile colour or consumable id) through the tiers of its Amounts; reaching a tier pays that tier's
/// Rewards in silver and shows an AchievementsPopper. Progress and tiers reached are kept in PlayerPrefs.
/// </summary>
public class Achievements
{
	private const string PREFS_PROGRESS_ = "Achievement_Progress_";
	private const string PREFS_TIER_ = "Achievement_Tier_";
	private const string POPPER_PREFAB = "AchievementPopper";

	private static Achievements _Instance;

	public static Achievements instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = new Achievements();
			}
			return _Instance;
		}
	}

	/// <summary>
	/// Adds amount to every achievement of this type whose parameter is unset or equal to the one given.
	/// </summary>
	public void accumulateBy(string type, string parameter = null, int amount = 1)
	{
		foreach (AchievementsEntry entry in matching(type, parameter))
		{
			setProgress(entry, getProgress(entry) + amount);
		}
	}

	/// <summary>
	/// Raises the progress of the matching achievements to value (e.g. the gold held); it never goes down.
	/// </summary>
	public void trySetToValue(string type, string parameter, int value)
	{
		foreach (AchievementsEntry entry in matching(type, parameter))
		{
			if (value > getProgress(entry))
			{
				setProgress(entry, value);
			}
		}
	}

	private List<AchievementsEntry> matching(string type, string parameter)
	{
		List<AchievementsEntry> found = new List<AchievementsEntry>();
		foreach (AchievementsEntry entry in Config.Instance.AchievementsManager.All)
		{
			if (entry.Type == type && (string.IsNullOrEmpty(entry.Parameter) || entry.Parameter == parameter))
			{
				found.Add(entry);
			}
		}
		return found;
	}

	private int getProgress(AchievementsEntry entry)
	{
		return PlayerPrefs.GetInt(PREFS_PROGRESS_ + entry.Id, 0);
	}

	/// <summary>
	/// Stores the progress, then pays every tier it has reached and shows the highest one.
	/// </summary>
	private void setProgress(AchievementsEntry entry, int progress)
	{
		PlayerPrefs.SetInt(PREFS_PROGRESS_ + entry.Id, progress);

		int[] amounts = parseInts(entry.Amounts);
		int[] rewards = parseInts(entry.Rewards);
		int firstTier = PlayerPrefs.GetInt(PREFS_TIER_ + entry.Id, 0);
		int tier = firstTier;
		int reachedAmount = 0;
		int paid = 0;
		while (tier < amounts.Length && progress >= amounts[tier])
		{
			int reward = tier < rewards.Length ? rewards[tier] : 0;
			SoftCurrencyManager.creditBalance(reward);
			Debug.Log("Achievements: " + entry.Id + " reached tier " + (tier + 1) + " (" + amounts[tier] + "), reward " + reward);
			reachedAmount = amounts[tier];
			paid += reward;
			tier++;
		}
		if (tier > firstTier)
		{
			PlayerPrefs.SetInt(PREFS_TIER_ + entry.Id, tier);
			showPopper(entry, reachedAmount, paid, tier);
		}
	}

	private void showPopper(AchievementsEntry entry, int amount, int reward, int tier)
	{
		AchievementsPopper prefab = Resources.Load<AchievementsPopper>(POPPER_PREFAB);
		if (prefab == null)
		{
			Debug.LogWarning("Achievements: no prefab " + POPPER_PREFAB);
			return;
		}
		AchievementsPopper popper = (AchievementsPopper)GameObject.Instantiate(prefab);
		popper.setReward(entry, amount, reward, tier);
	}

	/// <summary>
	/// "5,15, 35" gives {5, 15, 35}; a blank or unreadable part is skipped.
	/// </summary>
	private static int[] parseInts(string list)
	{
		List<int> values = new List<int>();
		if (!string.IsNullOrEmpty(list))
		{
			foreach (string part in list.Split(','))
			{
				int v;
				if (int.TryParse(part.Trim(), out v))
				{
					values.Add(v);
				}
			}
		}
		return values.ToArray();
	}
}
