/*
 * Each test writes prefs for a returning player, starts the host, and sends scripted clicks, waits
 * and drags. A drag is found by Board.ChainOfThree from a screen dump of the grid, so the test
 * does not depend on where the tiles fall. The moves label and the prefs file are read back to
 * check the result. Stop must come before any prefs check, so the file is read only after the
 * process has exited.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// A level's jobs from the start: the map's level button, the pre-game popup's Play, then turns
/// dragged on the board the screen shows.
/// </summary>
public class GameTests
{
	const string MOVES = "UI Root/Camera/TopLeft/Tambourine/_TurnsValueLabel";

	/// <summary>
	/// A player with levels 1 and 2 done (or all, where power-ups must be unlocked), about to play
	/// level 3 (id 2: a score goal, no tutorial).
	/// </summary>
	static HostRun Player(params (string key, object value)[] extra)
	{
		return Player(2, extra);
	}

	/// <summary>
	/// done sets how many levels count as complete, each with 3 stars, so it also sets which map
	/// buttons lead to playable levels.
	/// </summary>
	static HostRun Player(int done, params (string key, object value)[] extra)
	{
		var run = new HostRun();
		// For example, done = 2 gives "3,3", and start_award_last_stars becomes 6.
		string stars = string.Join(",", System.Linq.Enumerable.Repeat("3", done));
		// daily_reward_last_awarded_day is written as today's UTC day count since
		// DateTime.MinValue.
		run.SetPrefs((PrefsIDs.PREFS_GAME_INITIALIZED, 1), (PrefsIDs.LEVEL_PROGRESSION, stars), ("start_award_last_stars", 3 * done),
			("last_boss_level_reward", done - 1), ("starter_pack_POPUP_SHOWN", 1),
			("daily_reward_last_awarded_day", (System.DateTime.UtcNow - System.DateTime.MinValue).Days));
		// This runs after the defaults, and SetPrefs overwrites existing keys, so an extra pair
		// with the same key replaces the default.
		run.SetPrefs(extra);
		return run;
	}

	/// <summary>
	/// Button3 opens level 3, which is id 2; the waits give the map, the popup and the game scene
	/// time to appear.
	/// </summary>
	static readonly string[] PlayLevel3 =
	{
		"wait 3", "click UI Root/NGUIMapStaticPanel/MapView1(Clone).Button3", "wait 1",
		"click UI Root/Camera/PreGamePopup/PlayButton", "wait 6",
	};

	/// <summary>
	/// Unlike HostRun.Play, this leaves the process running, so the test can read screens and send
	/// more lines before calling Stop.
	/// </summary>
	static void Start(HostRun run)
	{
		run.Start();
		foreach (string line in PlayLevel3)
			run.Send(line);
	}

	static string Moves(HostRun run)
	{
		// If no label= line matches, the failed match's group value is an empty string, so a
		// missing label fails the equality checks and does not throw here.
		return Regex.Match(run.Screen(MOVES), "label=\"(\\d+)\"").Groups[1].Value;
	}

	/// <summary>Drags a chain of three found on the board, and lets the turn play out.</summary>
	static void PlayAChain(HostRun run)
	{
		// A null result means the dump held no three same-coloured neighbours; the assert makes
		// that a test failure instead of sending "null".
		string chain = Board.ChainOfThree(run.Screen("UI Root/Camera/Grid"));
		Assert.NotNull(chain);
		run.Send(chain);
		run.Send("wait 4");
	}

	[Fact]
	public void AChainOfThreeIsCollectedScoredAndCostsAMove()
	{
		using (var run = Player())
		{
			Start(run);
			// Level id 2 starts with 20 turns.
			Assert.Equal("20", Moves(run));
			PlayAChain(run);
			Assert.Equal("19", Moves(run));
			run.Stop();
			// The tiles collected count towards the colour achievements.
			Assert.Contains(run.Prefs("Achievement_Progress_").Values, v => v == "3");
		}
	}

	[Fact]
	public void InLandscapeAChainOverTheDrawnTilesCostsAMove()
	{
		using (var run = Player())
		{
			Start(run);
			// The grid is read after the resize, so the drag uses the tile centres as laid out in
			// landscape.
			run.Send("size 1136 640");
			run.Send("wait 2");
			PlayAChain(run);
			Assert.Equal("19", Moves(run));
			run.Stop();
		}
	}

	[Fact]
	public void BackingUpToTwoTilesCollectsNothingAndCostsNoMove()
	{
		using (var run = Player())
		{
			Start(run);
			// Split gives drag, ax, ay, bx, by, cx, cy; so "drag 100 200 200 200 300 200" becomes
			// "drag 100 200 200 200 300 200 200 200", ending on the second tile.
			string[] chain = Board.ChainOfThree(run.Screen("UI Root/Camera/Grid")).Split(' ');
			// Through the three tiles, then back onto the second: the third leaves the chain.
			run.Send(string.Join(" ", chain) + " " + chain[3] + " " + chain[4]);
			run.Send("wait 4");
			// 20 is still the starting count, so no move was spent.
			Assert.Equal("20", Moves(run));
			run.Stop();
		}
	}

	[Fact]
	public void AWonLevelSavesItsStarsAndScoreAndNextGoesBackToTheMap()
	{
		using (var run = Player())
		{
			Start(run);
			run.Send("key W");
			run.Send("wait 12");
			Assert.Contains("PostGamePopupWin", run.Screen("UI Root/Camera/PostGamePopupWin"));
			run.Send("click UI Root/Camera/PostGamePopupWin/NextButton");
			run.Send("wait 4");
			run.Stop();
			// Three entries: levels 1 and 2 from the setup, plus the level just won.
			Assert.Equal(3, run.Pref(PrefsIDs.LEVEL_PROGRESSION).Split(',').Length);
			// Index 2 is the entry for level id 2, the level just played.
			Assert.NotEqual("0", run.Pref(PrefsIDs.LEVEL_HIGHSCORE).Split(',')[2]);
			Assert.Contains("Finished Loading Async. Scene: Map", run.Output);
		}
	}

	[Fact]
	public void TheFifthLevelWonReachesTheFirstTierOfLevelsWon()
	{
		// Four levels done and a levelWon count of 4, so winning level 5 takes the count to 5,
		// which the log reports as tier 1.
		using (var run = Player(4, ("Achievement_Progress_levelWon", 4)))
		{
			run.Play("wait 3", "click UI Root/NGUIMapStaticPanel/MapView1(Clone).Button5", "wait 1",
				"click UI Root/Camera/PreGamePopup/PlayButton", "wait 6", "key W", "wait 12");
			Assert.Equal("5", run.Pref("Achievement_Progress_levelWon"));
			Assert.Contains("Achievements: levelWon reached tier 1", run.Output);
		}
	}

	[Fact]
	public void OutOfMovesGivingUpLosesAHeart()
	{
		using (var run = Player())
		{
			Start(run);
			// Key L and the chain that follows bring up the OutOfMovesPopup that the later click
			// expects.
			run.Send("key L");
			run.Send("wait 1");
			PlayAChain(run);
			run.Send("wait 4");
			run.Send("click UI Root/Camera/OutOfMovesPopup/CloseButton");
			run.Send("wait 3");
			run.Stop();
			// One heart fewer than the starting count, as in the map's lost-heart key test;
			// LevelFailed2 is keyed by level id 2.
			Assert.Equal("4", run.Pref(PrefsIDs.PREFS_HEART_AMOUNT));
			Assert.Equal("1", run.Pref("LevelFailed2"));
		}
	}

	[Fact]
	public void OutOfMovesMoreMovesAreBoughtForGold()
	{
		using (var run = Player(("unibill.currency.gold", "500")))
		{
			Start(run);
			run.Send("key L");
			run.Send("wait 1");
			PlayAChain(run);
			run.Send("wait 4");
			run.Send("click UI Root/Camera/OutOfMovesPopup/BuyButton");
			run.Send("wait 2");
			// Five moves is what the buy added after the last one was used.
			Assert.Equal("5", Moves(run));
			run.Stop();
			// Ten gold for five more moves this early in the game.
			Assert.Equal("490", run.Pref("unibill.currency.gold"));
		}
	}

	[Fact]
	public void APowerUpOwnedIsUsedAndOneNotOwnedIsBoughtForGold()
	{
		// All 80 levels done and two mics owned; no discoball or gold pref is written here.
		using (var run = Player(80, ("mic", 2)))
		{
			Start(run);
			// Booster1 spends one of the two mics, and Booster2, with none owned, goes through the
			// ConfirmXCPopup buy.
			run.Send("click UI Root/Camera/BottomRight/PowerUps/Booster1");
			run.Send("wait 4");
			run.Send("click UI Root/Camera/BottomRight/PowerUps/Booster2");
			run.Send("wait 2");
			run.Send("click UI Root/Camera/ConfirmXCPopup/MiddleButton");
			run.Send("wait 2");
			run.Stop();
			Assert.Equal("1", run.Pref("mic"));
			Assert.Equal("3", run.Pref("discoball"));
			Assert.Equal("10", run.Pref("unibill.currency.gold"));
		}
	}

	[Fact]
	public void PreGameBoostersChosenAreSpentAndGiveExtraMoves()
	{
		// All three pre-game boosters are owned twice, and each of the three buttons is selected
		// once before Play.
		using (var run = Player(80, ("grow", 2), ("extraMoves", 2), ("happees", 2)))
		{
			run.Start();
			run.Send("wait 3");
			run.Send("click UI Root/NGUIMapStaticPanel/MapView1(Clone).Button3");
			run.Send("wait 1");
			for (int i = 1; i <= 3; i++)
				run.Send("click UI Root/Camera/PreGamePopup/Boosters/Button" + i);
			run.Send("click UI Root/Camera/PreGamePopup/PlayButton");
			run.Send("wait 8");
			// 25 is level id 2's 20 turns plus five from the extraMoves booster.
			Assert.Equal("25", Moves(run));
			run.Stop();
			Assert.Equal("1", run.Pref("extraMoves"));
			Assert.Equal("1", run.Pref("grow"));
		}
	}

	[Fact]
	public void LevelElevensBoosterTutorialRunsFromItsButtonThroughTheBuyToPlay()
	{
		using (var run = Player(10))
		{
			run.Start();
			run.Send("wait 3");
			// With ten levels done, Button11 is the next level to play, and its tutorial opens on
			// the pre-game popup.
			run.Send("click UI Root/NGUIMapStaticPanel/MapView1(Clone).Button11");
			run.Send("wait 3");
			Assert.Contains("label=\"Pick a booster before you play.", run.Screen("UI Root/Camera/TutorialParent"));
			run.Send("click UI Root/Camera/PreGamePopup/Boosters/Button1");
			run.Send("wait 2");
			run.Send("click UI Root/Camera/ConfirmXCPopup/MiddleButton");
			run.Send("wait 3");
			Assert.Contains("label=\"Selected boosters are used when you press Play.\"", run.Screen("UI Root/Camera/TutorialParent"));
			run.Send("click UI Root/Camera/PreGamePopup/PlayButton");
			run.Send("wait 8");
			run.Stop();
			// The tutorial_completed key carries the level id, 10, not the button number 11.
			Assert.Equal("1", run.Pref("tutorial_completed_10"));
			Assert.Contains("Analytics: UseBooster id=grow", run.Output);
		}
	}

	[Fact]
	public void LevelNineteensDiscoBallTutorialFadesInAndRunsThroughTheFreeBuyToItsUse()
	{
		using (var run = Player(18, ("tutorial_completed_-4", 128), ("MapTimes", 1)))
		{
			// Booster2 is clicked twice: first it leads to the buy popup, then, after the buy, to
			// its use, which the one-point drag and BoosterPanel Yes complete.
			const string BOOSTER = "click UI Root/Camera/BottomRight/PowerUps/Booster2";
			run.Play("wait 3", "click UI Root/NGUIMapStaticPanel/MapView1(Clone).Button19", "wait 1",
				"click UI Root/Camera/PreGamePopup/PlayButton", "wait 7", BOOSTER, "wait 2",
				"click UI Root/Camera/ConfirmXCPopup/MiddleButton", "wait 4", BOOSTER, "wait 2",
				"drag 320 538 320 538", "wait 2", "click UI Root/Camera/BoosterPanel/Yes", "wait 4");
			Assert.Contains("Analytics: UsePowerup id=discoball", run.Output);
			Assert.Equal("3", run.Pref("discoball"));
			Assert.Equal("4", run.Pref("tutorial_completed_18"));
		}
	}

	[Fact]
	public void TheFirstLaunchTeachesTheFirstChainsOnLevelOne()
	{
		// With no prefs, the host boots straight into level one, so the drags use fixed tile
		// centres instead of Board.ChainOfThree; the second drag passes through four tiles.
		using (var run = new HostRun())
		{
			run.Start();
			run.Send("wait 6");
			run.Send("drag 231 538 320 619 409 700");
			run.Send("wait 8");
			run.Send("drag 143 538 231 538 320 457 409 457");
			run.Send("wait 9");
			Assert.Equal("13", Moves(run));
			run.Stop();
		}
	}
}
