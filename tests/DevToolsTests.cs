/*
 * Each test starts the host from prefs that mark the game as initialised, with three levels done
 * and the starter pack popup already shown, so the host opens on the map. The test then sends
 * keys, taps, drags or a new screen size, and checks the screen dump or the saved prefs.
 */
using Xunit;

/// <summary>
/// The developer tools, a screen size change and the back key, from the start on the map of a
/// returning player.
/// </summary>
public class DevToolsTests
{
	static HostRun MapPlayer()
	{
		var run = new HostRun();
		// LEVEL_PROGRESSION holds one comma-separated entry per level done, so "3,3,2" means three
		// levels.
		run.SetPrefs((PrefsIDs.PREFS_GAME_INITIALIZED, 1), (PrefsIDs.LEVEL_PROGRESSION, "3,3,2"), ("starter_pack_POPUP_SHOWN", 1));
		return run;
	}

	[Fact]
	public void TheLostHeartCheatKeyTakesAHeart()
	{
		using (var run = MapPlayer())
		{
			string output = run.Play("wait 3", "key O", "wait 1", "screen UI Root/Camera/TopPanel/_HeartAmountLabel");
			Assert.Contains("_HeartAmountLabel @(", output);
			Assert.Contains("label=\"4\"", output);
			Assert.Equal("4", run.Pref(PrefsIDs.PREFS_HEART_AMOUNT));
		}
	}

	[Fact]
	public void TenTapsOnTheHiddenButtonShowTheBuildInfoAndCloseHidesIt()
	{
		using (var run = MapPlayer())
		{
			// The ten taps go in one batch of lines, all sent before any wait.
			var lines = new System.Collections.Generic.List<string> { "wait 3" };
			for (int i = 0; i < 10; i++)
				lines.Add("click Managers/HiddenBuildInfoButton");
			lines.AddRange(new[] { "wait 1", "screen GUI", "drag 320 150 320 150", "wait 1", "screen GUI" });
			string output = run.Play(lines.ToArray());
			// If the second IndexOf finds nothing after the first match, CLOSE was in the first
			// screen dump only, so the one-point drag at 320,150 closed the panel.
			int shown = output.IndexOf("GUI \"CLOSE\"");
			Assert.True(shown > 0);
			Assert.Contains("GUI \"Hidden Build Info", output);
			Assert.Equal(-1, output.IndexOf("GUI \"CLOSE\"", shown + 1));
		}
	}

	[Fact]
	public void TurningTheScreenLaysTheMapOutAgain()
	{
		using (var run = MapPlayer())
		{
			string output = run.Play("wait 3", "size 1136 640", "wait 1", "screen UI Root/Camera/HudCamera/TotalStars");
			Assert.Contains("TotalStars @(421,564)", output);
		}
	}
}
