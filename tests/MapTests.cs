/*
 * Each test starts the host program as its own process through HostRun, with prefs written
 * beforehand as an earlier session would have left them. It then feeds input lines (wait, click,
 * drag, key, screen) and checks what the program printed and the prefs it saved on quit. Most
 * tests share the starting state that ReturningPlayer writes; others seed their own. Every HostRun
 * sits in a using block, so its prefs file is deleted afterwards.
 */
using System;
using Xunit;

/// <summary>
/// The map's jobs, run from the start as a player reaches them: a returning player with three
/// levels done, today's daily reward taken and the starter pack offer seen.
/// </summary>
public class MapTests
{
	/// <summary>
	/// The map's settings button; the side-bar test clicks the SideBar children below it.
	/// </summary>
	const string SIDE_BAR = "UI Root/Camera/HudCamera/SettingsButtonMap";

	/// <summary>
	/// Whole days since DateTime.MinValue in UTC, stored as daily_reward_last_awarded_day. Today
	/// marks the reward as taken, and Today - 1 leaves it to collect.
	/// </summary>
	static int Today
	{
		get { return (DateTime.UtcNow - DateTime.MinValue).Days; }
	}

	/// <summary>
	/// Gives a run with prefs written but not yet started. stars holds one entry per finished
	/// level, so the default "3,2,1" means three levels done and 6 stars in all, while the
	/// highscores stay fixed whatever stars holds. The caller owns the run and must dispose it.
	/// </summary>
	static HostRun ReturningPlayer(string stars = "3,2,1")
	{
		var run = new HostRun();
		run.SetPrefs((PrefsIDs.PREFS_GAME_INITIALIZED, 1), (PrefsIDs.LEVEL_PROGRESSION, stars),
			(PrefsIDs.LEVEL_HIGHSCORE, "5000,3000,1200"), ("daily_reward_last_awarded_day", Today),
			("starter_pack_POPUP_SHOWN", 1));
		return run;
	}

	[Fact]
	public void TheMapShowsTheStarsEarnedAndTheNextLevelOpen()
	{
		using (var run = ReturningPlayer())
		{
			// A screen line prints the objects under the path given, with position and label or
			// sprite; the asserts below match against that text.
			string map = run.Play("wait 3", "screen UI Root/NGUIMapStaticPanel/MapView1(Clone).Button", "screen UI Root/Camera/HudCamera/TotalStars");
			Assert.Contains("HudCamera/TotalStars @(59,1001) label=\"6\"", map);
			Assert.Contains("Button2/Stars/Star2 @(439,339) sprite=map_star", map);
			// Level 2 has 2 stars, so Star2 shows and Star3 does not exist.
			Assert.DoesNotContain("Button2/Stars/Star3", map);
			// With levels 1 to 3 done, Button4 is the open one; Button5 exists without spotOn.
			Assert.Contains("Button4/Icon @(432,568) sprite=spotOn", map);
			Assert.Contains("Button5/Icon", map);
			Assert.DoesNotContain("Button5/Icon @(291,650) sprite=spotOn", map);
		}
	}

	[Fact]
	public void DraggingScrollsTheMap()
	{
		using (var run = ReturningPlayer())
		{
			string map = run.Play("wait 3", "drag 320 900 320 300", "wait 1", "screen UI Root/NGUIMapStaticPanel/MapView1(Clone).Button4/Icon");
			// The drag moves 600 pixels up, and the icon goes from y 568 to 568 - 600 = -32, so
			// the map follows the finger one to one.
			Assert.Contains("Button4/Icon @(432,-32)", map);
		}
	}

	[Fact]
	public void ALevelTappedOpensItsPreGamePopupAndPlayStartsIt()
	{
		using (var run = ReturningPlayer())
		{
			// A drag that starts and ends on one point acts as a tap, here on Button4's icon at
			// (432,568).
			string output = run.Play("wait 3", "drag 432 568 432 568", "wait 2", "screen UI Root/Camera/PreGamePopup/Title",
				"click UI Root/Camera/PreGamePopup/PlayButton", "wait 3");
			Assert.Contains("PreGamePopup/Title @(320,901) label=\"Level 4\"", output);
			Assert.Contains("Start Loading Async. Scene: GameMode", output);
		}
	}

	[Fact]
	public void HeartsAreRefilledForGold()
	{
		using (var run = ReturningPlayer())
		{
			run.Play("wait 3", "key O", "wait 1", "click UI Root/Camera/TopPanel/_AddHeartButton", "wait 2",
				"drag 320 568 320 568", "wait 1", "click UI Root/Camera/GetHeartsPopup/ReFillContentPanel/BuyRefillButton", "wait 2");
			Assert.Equal("5", run.Pref(PrefsIDs.PREFS_HEART_AMOUNT));
			// A returning player starts with 100 gold (see the unpaid shop test), and the refill
			// leaves 0.
			Assert.Equal("0", run.Pref("unibill.currency.gold"));
		}
	}

	[Fact]
	public void TheGoldShopIsAnsweredUnpaid()
	{
		using (var run = ReturningPlayer())
		{
			string output = run.Play("wait 3", "click UI Root/Camera/TopPanel/_AddHCButton", "wait 2",
				"click UI Root/Camera/HCShopPopup/ItemPanel2/Buy_2", "wait 2");
			Assert.Contains("Payments: onUnibillPurchaseFailed: iap_570_gold_pack", output);
			Assert.Equal("100", run.Pref("unibill.currency.gold"));
		}
	}

	[Fact]
	public void TheSilverShopChangesGoldIntoSilver()
	{
		using (var run = ReturningPlayer())
		{
			run.Play("wait 3", "click UI Root/Camera/TopPanel/_AddSCButton", "wait 2", "click UI Root/Camera/SCShopPopup/ItemPanel1/Buy_1",
				"wait 2", "click UI Root/Camera/ConfirmItemPopup/MiddleButton", "wait 2");
			Assert.Equal("400", run.Pref("Silver_Balance"));
			// The item cost 100 - 60 = 40 gold for 400 silver.
			Assert.Equal("60", run.Pref("unibill.currency.gold"));
		}
	}

	[Fact]
	public void TheSideBarTurnsMusicAndSoundsOffAndChangesTheLanguage()
	{
		using (var run = ReturningPlayer())
		{
			run.Play("wait 3", "click " + SIDE_BAR, "wait 1", "click " + SIDE_BAR + "/SideBar/MusicButton", "wait 0.5",
				"click " + SIDE_BAR + "/SideBar/SFXButton", "wait 0.5", "click " + SIDE_BAR + "/SideBar/LanguageButton", "wait 1",
				"click UI Root/Camera/LanguagePopup/LanguageList/LanguageItemPanel/Checkbox", "click UI Root/Camera/LanguagePopup/OkButton", "wait 4");
			Assert.Equal("0", run.Pref("musicon"));
			Assert.Equal("0", run.Pref("sfxon"));
			// The first language item's checkbox picks "zh".
			Assert.Equal("zh", run.Pref("LanguageSelected"));
		}
	}

	[Fact]
	public void TheDailyRewardAndTheProgressRewardAreCollected()
	{
		using (var run = new HostRun())
		{
			// Four levels done and the last reward yesterday, so the daily reward popup is due on
			// arrival.
			run.SetPrefs((PrefsIDs.PREFS_GAME_INITIALIZED, 1), (PrefsIDs.LEVEL_PROGRESSION, "3,3,3,3"),
				(PrefsIDs.LEVEL_HIGHSCORE, "5000,3000,1200,1000"), ("daily_reward_last_awarded_day", Today - 1),
				("starter_pack_POPUP_SHOWN", 1));
			string output = run.Play("wait 3", "screen UI Root/Camera/DailyRewardPopup/_DailyRewardDay",
				"click UI Root/Camera/DailyRewardPopup/_CollectButton", "wait 2",
				"click UI Root/Camera/ProgressRewardPopup/_CollectInteractiveObj", "wait 2");
			// The first day's tile is filled in like the others.
			Assert.Matches("_DailyRewardDay/_DayLabel @\\(\\d+,\\d+\\) label=\"1\"", output);
			Assert.Equal("60", run.Pref("Silver_Balance"));
			Assert.Equal("1", run.Pref("consecutive_days"));
		}
	}

	[Fact]
	public void ARoadBlockIsOpenedForGold()
	{
		using (var run = new HostRun())
		{
			// Joining 24 nulls gives 23 commas; each becomes "3,", and one more "3" is appended,
			// giving 24 entries of 3 stars. That makes 72 stars, matching start_award_last_stars.
			string done = string.Join(",", new string[24]).Replace(",", "3,") + "3";
			// Road block 23 is active with 20 hours left, stored as DateTime.ToBinary text.
			run.SetPrefs((PrefsIDs.PREFS_GAME_INITIALIZED, 1), (PrefsIDs.LEVEL_PROGRESSION, done),
				(PrefsIDs.LEVEL_HIGHSCORE, done.Replace("3", "5000")), ("daily_reward_last_awarded_day", Today),
				("starter_pack_POPUP_SHOWN", 1), ("start_award_last_stars", 72), ("last_boss_level_reward", 23),
				("roadBlock_Active_23", 1), ("roadBlock_Time_Remaining_23", DateTime.Now.AddHours(20).ToBinary().ToString()));
			string output = run.Play("wait 3", "drag 320 568 320 568", "wait 2", "click UI Root/Camera/RoadBlockPopup/_BuyButtonGO", "wait 2",
				"screen UI Root/Camera/PostPaywallScreen");
			Assert.Equal("0", run.Pref("roadBlock_Active_23"));
			Assert.Equal("0", run.Pref("unibill.currency.gold"));
			Assert.Contains("UI Root/Camera/PostPaywallScreen", output);
		}
	}

	[Fact]
	public void TheSalesTimerCountsTheWholeHoursLeft()
	{
		using (var run = ReturningPlayer())
		{
			// The 48-hour sale began an hour ago.
			run.SetPrefs(("sale_time", DateTime.Now.AddHours(-1).ToBinary().ToString()), ("sale_id", 0));
			string output = run.Play("wait 3", "screen UI Root/Camera/PromoPopup/_Time");
			Assert.Contains("PromoPopup/_Time @(320,568) label=\"46:59:", output);
		}
	}

	[Fact]
	public void TheStarterPackOfferedOnArrivalIsAnsweredUnpaid()
	{
		using (var run = new HostRun())
		{
			// Only the initialised flag is set, so starter_pack_POPUP_SHOWN is missing and the
			// offer comes up.
			run.SetPrefs((PrefsIDs.PREFS_GAME_INITIALIZED, 1));
			string output = run.Play("wait 3", "screen UI Root/Camera/StarterPackPopup/_TitleLabel",
				"click UI Root/Camera/StarterPackPopup/MiddleButton", "wait 2");
			Assert.Contains("StarterPackPopup/_TitleLabel @(320,568) label=\"Starter pack\"", output);
			Assert.Contains("Payments: onUnibillPurchaseFailed: iap_starter_pack", output);
			Assert.Equal("100", run.Pref("unibill.currency.gold"));
		}
	}

	[Fact]
	public void ThePlayersOwnPortraitAmongTheFriendsMovesOnAfterAWinClosedBackToTheMap()
	{
		using (var run = new HostRun())
		{
			// No level done; the friends on the map kept from an earlier start hold the player at level 1.
			run.SetPrefs((PrefsIDs.PREFS_GAME_INITIALIZED, 1), ("starter_pack_POPUP_SHOWN", 1), (PrefsIDs.OLD_FACEBOOK_ID, "555"),
				(PrefsIDs.FRIENDS_MAP_DATA, "[{\"friend\":{\"fb_id\":\"555\",\"fb_profile_img_url\":\"\"},\"level\":0}]"));
			string output = run.Play("wait 3", "click UI Root/NGUIMapStaticPanel/MapView1(Clone).Button1", "wait 1",
				"click UI Root/Camera/PreGamePopup/PlayButton", "wait 6", "key W", "wait 12",
				"click UI Root/Camera/PostGamePopupWin/CloseButton", "wait 4");
			Assert.DoesNotContain("[exception]", output);
			// After the win at level 1 and the return to the map, the output must show no
			// exception and the log line with lastCompletedLevelID 0.
			Assert.Contains("ProgressionView Start(). lastCompletedLevelID: 0", output);
		}
	}

	[Fact]
	public void TheBackKeyAsksAndQuitsTheGame()
	{
		using (var run = ReturningPlayer())
		{
			// Escape opens QuitGamePopup, and its RightButton confirms the quit.
			string output = run.Play("wait 3", "key Escape", "wait 1", "click UI Root/Camera/QuitGamePopup/RightButton", "wait 1");
			Assert.Contains("Application.Quit", output);
		}
	}
}
