/*
 * Works out pending rewards for stars earned and boss levels completed since the last collection,
 * using two watermarks kept in PlayerPrefs. GetRewards only reports, MarkCollected advances both
 * watermarks to current progress, and OverrideProgress sets them directly. The two star intervals
 * are read from Config no later than the first use of the type, so the config must be loaded by
 * then.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class ProgressRewarder {

	private const int NEVER = 0;
	
	private const string LAST_REWARD_STARS_KEY = "start_award_last_stars";
	
	private const string LAST_REWARD_BOSS_LEVEL_KEY = "last_boss_level_reward";
	
	private static readonly int REWARD_1_INTERVAL = Config.Instance.ProgressRewardsManager.All [0].Interval1;
	private static readonly int REWARD_2_INTERVAL = Config.Instance.ProgressRewardsManager.All [0].Interval2;
	
	private static ProgressRewarder _Instance;
	
	public static ProgressRewarder instance {
		get {
			if (_Instance == null) {
				_Instance = new ProgressRewarder ();
			}
			return _Instance;
		}
	}
	
	public bool GetRewards (ref int starRewards1, ref int starRewards2, ref int bossRewards)
	{
		int lastStarsReward = PlayerPrefs.GetInt (LAST_REWARD_STARS_KEY, 0);
		int lastBossLevelReward = PlayerPrefs.GetInt (LAST_REWARD_BOSS_LEVEL_KEY, 0);
		
		GeneralManager._StarRatingArray = null;
		GeneralManager.countTotalStars ();
        int stars = GeneralManager.instance.getTotalStarsAmount ();
		
		// Counts interval boundaries crossed since the last collection: with an interval of 10, a
		// stored 15 stars and 32 now, 32/10 - 15/10 = 3 - 1 = 2.
		starRewards1 = stars / REWARD_1_INTERVAL - lastStarsReward / REWARD_1_INTERVAL;
		starRewards2 = stars / REWARD_2_INTERVAL - lastStarsReward / REWARD_2_INTERVAL;
		
		int maxLevel = GeneralManager.lastCompletedLevelID;
		// Scans levels after the stored boss watermark up to the last completed one, counting
		// those whose first objective is BOSS; bossRewards is added to rather than set, so callers
		// must pass 0.
		for (int i = lastBossLevelReward + 1; i < GeneralManager.LevelCount && i <= maxLevel; i++) {
			if ("BOSS".Equals (GeneralManager.GetLevelInfo (i).ObjectiveTypes [0])) {
				bossRewards += 1;
				lastBossLevelReward = i;
			}
		}

		return (starRewards1 + starRewards2 + bossRewards) > 0;
	}
	
	public void MarkCollected ()
	{
		int lastStarsReward = PlayerPrefs.GetInt (LAST_REWARD_STARS_KEY, 0);
		int lastBossLevelReward = PlayerPrefs.GetInt (LAST_REWARD_BOSS_LEVEL_KEY, 0);
		
		GeneralManager._StarRatingArray = null;
		GeneralManager.countTotalStars ();
        int stars = GeneralManager.instance.getTotalStarsAmount ();

		int maxLevel = GeneralManager.lastCompletedLevelID;

		int bossRewards = 0;
        
		for (int i = lastBossLevelReward + 1; i < GeneralManager.LevelCount && i <= maxLevel; i++) {
			if ("BOSS".Equals (GeneralManager.GetLevelInfo (i).ObjectiveTypes [0])) {
				bossRewards += 1;
				lastBossLevelReward = i;
			}
		}

		PlayerPrefs.SetInt (LAST_REWARD_STARS_KEY, stars);
		PlayerPrefs.SetInt (LAST_REWARD_BOSS_LEVEL_KEY, lastBossLevelReward);
	}

	public void OverrideProgress(int farthest, int stars) {

		PlayerPrefs.SetInt (LAST_REWARD_STARS_KEY, stars);
		PlayerPrefs.SetInt (LAST_REWARD_BOSS_LEVEL_KEY, farthest);
	}
}
