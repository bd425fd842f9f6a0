/*
 * Each test runs the host as a separate process through HostRun, sends it input lines, and checks
 * what it printed and the prefs it saved; the first test runs it twice on one prefs file.
 */
using Xunit;

/// <summary>Job: boot to the first scene, and a later start with the progress kept.</summary>
public class BootTests
{
	[Fact]
	public void FirstLaunchGoesToTheFirstLevelAndALaterOneToTheMap()
	{
		using (var run = new HostRun())
		{
			string first = run.Play("wait 3");
			Assert.Contains("Finished Loading Async. Scene: GameMode", first);
			Assert.Equal("1", run.Pref(PrefsIDs.PREFS_GAME_INITIALIZED));
			Assert.Contains("GCM Registered!!! local-registration", first);
			Assert.Equal("100", run.Pref(PrefsIDs.START_GOLD_ADDED_AMOUNT));

			// This is the same HostRun, so this start reads the prefs that the first run left
			// behind.
			string second = run.Play("wait 3");
			Assert.Contains("Finished Loading Async. Scene: Map", second);
			Assert.DoesNotContain("CreditBalance", second);
		}
	}

	[Fact]
	public void APushMessageBecomesANotification()
	{
		using (var run = new HostRun())
		{
			string output = run.Play("wait 3", "push Hearts are full | Come back and play", "wait 1");
			Assert.Contains("Notification 5: Hearts are full - Come back and play", output);
		}
	}
}
