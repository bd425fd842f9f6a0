using System;
using Xunit;

/// <summary>Job: hearts come back over time, also while the game is closed.</summary>
public class HeartTests
{
	[Fact]
	public void HeartsLostBeforeAStartComeBackOneEveryRechargePeriod()
	{
		using (var run = new HostRun())
		{
			// 2 of 5 hearts, the first missing one lost 65 minutes ago: two 30-minute periods have passed.
			run.SetPrefs((PrefsIDs.PREFS_GAME_INITIALIZED, 1), (PrefsIDs.LEVEL_PROGRESSION, "3,3"),
				(PrefsIDs.PREFS_HEART_AMOUNT, 2), (PrefsIDs.PREFS_HEART_AMOUNT_FULL, 5),
				(PrefsIDs.PREFS_HEART_IS_REGENERATING, 1),
				(PrefsIDs.PREFS_HEART_LOST_TIMESTAMP, DateTime.Now.AddMinutes(-65).Ticks.ToString()));
			run.Start();
			run.Send("wait 3");
			string top = run.Screen("UI Root/Camera/TopPanel/_HeartAmountLabel");
			run.Stop();
			Assert.Contains("label=\"4\"", top);
			Assert.Equal("4", run.Pref(PrefsIDs.PREFS_HEART_AMOUNT));
			// Each heart that came back counts towards the hearts achievement.
			Assert.Equal("2", run.Pref("Achievement_Progress_heartReload"));
		}
	}
}
