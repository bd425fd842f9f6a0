using System.Text.RegularExpressions;
using Xunit;

/// <summary>The special tiles' jobs from the start, on the levels that hold them.</summary>
public class SpecialTileTests
{
	/// <summary>A player with every level done, playing the level again (its tutorial seen).</summary>
	static HostRun Veteran(int levelId, int map = 1)
	{
		var run = new HostRun();
		string stars = string.Join(",", System.Linq.Enumerable.Repeat("3", 80));
		run.SetPrefs((PrefsIDs.PREFS_GAME_INITIALIZED, 1), (PrefsIDs.LEVEL_PROGRESSION, stars), ("start_award_last_stars", 240),
			("last_boss_level_reward", 79), ("starter_pack_POPUP_SHOWN", 1), ("tutorial_completed_" + levelId, 511),
			("daily_reward_last_awarded_day", (System.DateTime.UtcNow - System.DateTime.MinValue).Days));
		run.Start();
		run.Send("wait 3");
		run.Send("click UI Root/NGUIMapStaticPanel/MapView" + map + "(Clone).Button" + (levelId + 1));
		run.Send("wait 1");
		run.Send("click UI Root/Camera/PreGamePopup/PlayButton");
		run.Send("wait 6");
		return run;
	}

	static string Goal(HostRun run)
	{
		return Regex.Match(run.Screen("UI Root/Camera/TopRight/Objectives/Objective1/_ScoreLabel"), "label=\"(\\d+)\"").Groups[1].Value;
	}

	[Fact]
	public void ChainsBesideTheIceBreakItTowardsTheGoal()
	{
		// Level 10 (id 9): seven cells of ice on the bottom row; the row above it is at screen y 295.
		using (var run = Veteran(9))
		{
			Assert.Equal("7", Goal(run));
			for (int turn = 0; turn < 5 && Goal(run) == "7"; turn++)
			{
				string chain = Board.ChainOfThree(run.Screen("UI Root/Camera/Grid"), 295);
				if (chain == null)
					chain = Board.ChainOfThree(run.Screen("UI Root/Camera/Grid"));
				run.Send(chain);
				run.Send("wait 4");
			}
			Assert.True(int.Parse(Goal(run)) < 7);
			run.Stop();
		}
	}

	[Fact]
	public void AuraBadgesAreDrawnBesideTheirTilesInPortraitAndLandscape()
	{
		// Level 55 (id 54, on the third map): nine musical-aura cells, each with an "x2" badge.
		using (var run = Veteran(54, 3))
		{
			foreach (string size in new[] { null, "size 1136 640" })
			{
				if (size != null)
				{
					run.Send(size);
					run.Send("wait 2");
				}
				string screen = run.Screen("UI Root/Camera");
				var tiles = Board.Tiles(screen);
				var badges = Regex.Matches(screen, @"Multiplier2\(Clone\)/Img @\((-?\d+),(-?\d+)\)");
				Assert.Equal(9, badges.Count);
				// The badge's offset (80, -73) in the grid's units: 44, -40 on the portrait screen,
				// 39, -36 once the grid is scaled for landscape.
				int dx = size == null ? 44 : 39, dy = size == null ? -40 : -36;
				foreach (Match b in badges)
					Assert.Contains(tiles, t => System.Math.Abs(t.x + dx - int.Parse(b.Groups[1].Value)) <= 1 && System.Math.Abs(t.y + dy - int.Parse(b.Groups[2].Value)) <= 1);
			}
			run.Stop();
		}
	}

	[Fact]
	public void EveryBossBattleWonCountsButALevelWonAgainDoesNot()
	{
		using (var run = Veteran(23))
		{
			run.Send("key W");
			run.Send("wait 12");
			run.Stop();
			Assert.Equal("1", run.Pref("Achievement_Progress_bossDefeat"));
			Assert.Null(run.Pref("Achievement_Progress_levelWon"));
		}
	}

	[Fact]
	public void ChainsWearTheSuperGrumpyDown()
	{
		// Level 48 (id 47, on the third map): a super grumpy that every colour hurts.
		using (var run = Veteran(47, 3))
		{
			string health = run.Screen("UI Root/Camera/TopLeft/BossHealth/label");
			Assert.Contains("label=\"100%\"", health);
			run.Send(Board.ChainOfThree(run.Screen("UI Root/Camera/Grid")));
			run.Send("wait 5");
			Assert.NotEqual(health, run.Screen("UI Root/Camera/TopLeft/BossHealth/label"));
			run.Stop();
		}
	}

	[Fact]
	public void ChainsOfTheBossColoursWearTheBossDown()
	{
		// Level 24 (id 23): the first boss, whose colour is yellow.
		using (var run = Veteran(23))
		{
			string health = run.Screen("UI Root/Camera/TopLeft/BossHealth/label");
			Assert.Contains("label=\"100%\"", health);
			for (int turn = 0; turn < 8 && run.Screen("UI Root/Camera/TopLeft/BossHealth/label") == health; turn++)
			{
				string board = run.Screen("UI Root/Camera/Grid");
				run.Send(Board.ChainOfThree(board, null, "YELLOW") ?? Board.ChainOfThree(board));
				run.Send("wait 5");
			}
			Assert.NotEqual(health, run.Screen("UI Root/Camera/TopLeft/BossHealth/label"));
			run.Stop();
		}
	}
}
