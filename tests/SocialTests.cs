/*
 * Drives a scripted game client run (HostRun) against a GameServer.Server created per test
 * instance, then checks the client's prefs, its printed output and the server's request log. The
 * constructor starts a fresh server for each test and Dispose shuts it down, so accounts, items,
 * clock offset and minimum version set by one test never reach another. Player points a run at
 * that server, gives it a Facebook identity, optional friends and saved progress, and marks
 * startup popups as already handled. Connect and Then put the Facebook connect steps ahead of a
 * test's own script. The log is a StringWriter read with ToString after play, so assertions see
 * every request logged up to that point.
 */
using System;
using Xunit;

/// <summary>
/// The server's jobs from the start: the server time, the old-client notice, Facebook connect with
/// the account kept on the server, friends, the inbox and road block keys; the host as a process,
/// the server stand-in in this one.
/// </summary>
public class SocialTests : IDisposable
{
	/// <summary>
	/// Clicked first; the buttons under its SideBar child are then clicked by path.
	/// </summary>
	const string SIDE_BAR = "UI Root/Camera/HudCamera/SettingsButtonMap";
	readonly GameServer.Server _Server = new GameServer.Server();
	readonly System.IO.StringWriter _ServerLog = new System.IO.StringWriter();

	public SocialTests()
	{
		// Assigned before Start so that every request the server handles lands in the log.
		_Server.Log = _ServerLog;
		_Server.Start(0);
	}

	public void Dispose()
	{
		_Server.Dispose();
	}

	/// <summary>
	/// Stars and scores are comma-separated per level in level order; friends are comma-separated
	/// "id:name" pairs, and when null FB_FRIENDS is left unset. The daily reward is marked as given
	/// today, counted as whole days since DateTime.MinValue in UTC.
	/// </summary>
	HostRun Player(string fbId, string name, string stars, string scores, string friends = null)
	{
		var run = new HostRun();
		run.Env["GAME_SERVER_URL"] = _Server.BaseUrl;
		run.Env["FB_USER_ID"] = fbId;
		run.Env["FB_USER_NAME"] = name;
		if (friends != null)
			run.Env["FB_FRIENDS"] = friends;
		run.SetPrefs((PrefsIDs.PREFS_GAME_INITIALIZED, 1), (PrefsIDs.LEVEL_PROGRESSION, stars), (PrefsIDs.LEVEL_HIGHSCORE, scores),
			("starter_pack_POPUP_SHOWN", 1), ("daily_reward_last_awarded_day", (DateTime.UtcNow - DateTime.MinValue).Days));
		return run;
	}

	/// <summary>The side bar's Facebook button, then the invite offer that greets a connected player closed.</summary>
	static readonly string[] Connect =
	{
		"wait 4", "click " + SIDE_BAR, "wait 1", "click " + SIDE_BAR + "/SideBar/FacebookButton", "wait 5",
		"click UI Root/Camera/InviteSpamPopup/CloseButton", "wait 1",
	};

	/// <summary>
	/// Builds a new list each call, so the shared Connect array is never changed.
	/// </summary>
	static string[] Then(params string[] lines)
	{
		var all = new System.Collections.Generic.List<string>(Connect);
		all.AddRange(lines);
		return all.ToArray();
	}

	[Fact]
	public void TheStartGetsTheServerTimeAndAnOldClientIsToldToUpdate()
	{
		// Set above the client's own version, as the popup assertion expects.
		_Server.MinimumClientVersion = 2;
		using (var run = Player("111", "Alice", "3,3,2", "1000,2000,1500"))
		{
			string output = run.Play("wait 4", "screen UI Root/Camera/ClientVersionErrorPopup");
			Assert.Contains("get_server_time_request", _ServerLog.ToString());
			Assert.Contains("get_config_patch_request", _ServerLog.ToString());
			Assert.Contains("UI Root/Camera/ClientVersionErrorPopup", output);
		}
	}

	[Fact]
	public void TheRoadBlocksTimerRunsOnTheServersClock()
	{
		// The server's clock runs 30 hours ahead: a road block ending 40 hours from now on the
		// device has 10 hours left by the server, and once a few seconds pass the whole hours
		// shown drop to 09.
		_Server.ClockOffset = TimeSpan.FromHours(30);
		// Joining 24 nulls gives 23 commas; each becomes "3," and a final "3" is added, so 24
		// levels at three stars. Replacing "3" with "1000" gives 24 scores of 1000.
		string done = string.Join(",", new string[24]).Replace(",", "3,") + "3";
		using (var run = Player("111", "Alice", done, done.Replace("3", "1000")))
		{
			// 72 is 24 levels times 3 stars, and 23 is the last level's id. The daily reward day
			// is counted on the clock moved 30 hours ahead, in step with the server.
			run.SetPrefs(("start_award_last_stars", 72), ("last_boss_level_reward", 23), ("roadBlock_Active_23", 1),
				("roadBlock_Time_Remaining_23", DateTime.Now.AddHours(40).ToBinary().ToString()),
				("daily_reward_last_awarded_day", (DateTime.UtcNow.AddHours(30) - DateTime.MinValue).Days));
			// A drag that starts and ends on the same point, 320,568, acts as a tap there.
			string output = run.Play("wait 4", "drag 320 568 320 568", "wait 2", "screen UI Root/Camera/RoadBlockPopup/_HoursContentLabel");
			// Ten hours left by the server's clock (forty by the device's).
			Assert.Contains("_HoursContentLabel @(320,568) label=\"09\"", output);
		}
	}

	[Fact]
	public void AFirstConnectSendsTheScoreOfEveryLevelDone()
	{
		// The stars add up to 12 and level ids count from 0, so the fifth level is id 4, which the
		// two prefs below name.
		using (var run = Player("777", "Gus", "3,3,3,2,1", "1000,2000,1500,1200,900"))
		{
			run.SetPrefs(("start_award_last_stars", 12), ("last_boss_level_reward", 4));
			run.Play(Connect);
			// [^>]* keeps the match inside the request, before the logged "->" answer; the quotes
			// around the score are optional.
			Assert.Matches("fb_connect_request [^>]*\\{\"4\":\"?900\"?\\}", _ServerLog.ToString());
			// One connect request, not a second one from the profile's answer.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(_ServerLog.ToString(), "fb_connect_request"));
		}
	}

	[Fact]
	public void ConnectMergesTheServersProgressAndDisconnectForgetsTheAccount()
	{
		// The server holds three levels' scores while the device has only the first, at 500; after
		// connecting the device's scores equal the server's.
		_Server.AddAccount("111", "Alice", 1000, 2000, 1500);
		using (var run = Player("111", "Alice", "1", "500"))
		{
			run.Play(Then("click " + SIDE_BAR, "wait 1", "click " + SIDE_BAR + "/SideBar/FacebookButton", "wait 2",
				"click UI Root/Camera/DisconnectPopup/LeftButton", "wait 3"));
			Assert.Contains("fb_connect_request", _ServerLog.ToString());
			Assert.Equal("1000,2000,1500", run.Pref(PrefsIDs.LEVEL_HIGHSCORE));
			// The disconnect sends the scores of the three levels now done (the request, before "->").
			string disconnect = System.Linq.Enumerable.Last(_ServerLog.ToString().Split('\n'), l => l.Contains("update_and_get_account_info_request"));
			Assert.Matches("^[^>]*\\{\"2\":\"?1500\"?\\}", disconnect);
			// After disconnect the player id is emptied and Logout is set to 1.
			Assert.Equal("", run.Pref("PlayerUid"));
			Assert.Equal("1", run.Pref("Logout"));
		}
	}

	[Fact]
	public void TheInviteOfferInvitesTheFriendsChosen()
	{
		using (var run = Player("111", "Alice", "3,3,2", "1000,2000,1500", "222:Bob,555:Eve"))
		{
			string output = run.Play("wait 4", "click " + SIDE_BAR, "wait 1", "click " + SIDE_BAR + "/SideBar/FacebookButton", "wait 5",
				"click UI Root/Camera/InviteSpamPopup/FBConnectButton", "wait 2", "click UI Root/Camera/InvitePopup/CheckBox",
				"click UI Root/Camera/InvitePopup/ActionButton", "wait 2");
			// Both listed friends, Bob and Eve, appear as recipients.
			Assert.Contains("\"to\":[\"222\",\"555\"]", output);
			Assert.Contains("Analytics: Invitation", output);
		}
	}

	[Fact]
	public void AFriendsFirstConnectBringsAnInviteRewardThatPaysSilver()
	{
		_Server.AddAccount("111", "Alice");
		// Bob's run connects and is disposed before Alice's run starts, so his connect is already
		// on the server when Alice opens her inbox.
		using (var bob = Player("222", "Bob", "3", "1000"))
			bob.Play(Connect);
		using (var run = Player("111", "Alice", "3,3,2", "1000,2000,1500"))
		{
			run.Play(Then("click " + SIDE_BAR, "wait 1", "click " + SIDE_BAR + "/SideBar/InboxButton", "wait 3",
				"click UI Root/Camera/InboxPopup/InboxList/1/_AcceptButton", "wait 3"));
			// 150 for the connect achievement, 100 for the invite reward.
			Assert.Equal("250", run.Pref("Silver_Balance"));
		}
	}

	[Fact]
	public void FriendsScoresShowInThePreGamePopup()
	{
		// Bob's single score, 1500, is on the first level, the one opened below.
		_Server.AddAccount("222", "Bob", 1500);
		using (var run = Player("111", "Alice", "3,3,2", "1000,2000,1500"))
		{
			string output = run.Play(Then("click UI Root/NGUIMapStaticPanel/MapView1(Clone).Button1", "wait 3",
				"screen UI Root/Camera/PreGamePopup/FriendsHighscores/UsersList"));
			Assert.Contains("get_fb_top_scores_at_level_request", _ServerLog.ToString());
			int bob = output.IndexOf("label=\"Bob\"");
			// Bob's name is found first, so he is listed above Alice.
			Assert.True(bob > 0 && output.IndexOf("label=\"1500\"") > 0 && bob < output.IndexOf("label=\"Alice\""));
		}
	}

	[Fact]
	public void AHeartInTheInboxIsAcceptedAndAskingForHeartsReachesTheFriend()
	{
		_Server.AddAccount("111", "Alice");
		_Server.AddAccount("222", "Bob");
		// The call returns true once the item is queued; type 0 is the item the test later
		// accepts, taking hearts from 3 to 4.
		Assert.True(_Server.SendItem("222", "111", 0));
		using (var run = Player("111", "Alice", "3,3,2", "1000,2000,1500", "222:Bob"))
		{
			// Three hearts, and the heart shop's tutorial seen.
			run.SetPrefs((PrefsIDs.PREFS_HEART_AMOUNT, 3), ("tutorial_completed_-1", 2));
			run.Play(Then("click " + SIDE_BAR, "wait 1", "click " + SIDE_BAR + "/SideBar/InboxButton", "wait 3",
				"click UI Root/Camera/InboxPopup/InboxList/1/_AcceptButton", "wait 3",
				"click UI Root/Camera/TopPanel/_AddHeartButton", "wait 2", "click UI Root/Camera/GetHeartsPopup/AskButton", "wait 2"));
			Assert.Equal("4", run.Pref(PrefsIDs.PREFS_HEART_AMOUNT));
			Assert.Contains("used_items_request", _ServerLog.ToString());
			Assert.Matches("send_item_request .*\"item_type\":\"1\"", _ServerLog.ToString());
		}
	}

	[Fact]
	public void TheHeartsTutorialOverMoreHeartsRunsToItsEndThenAskingReachesTheFriend()
	{
		_Server.AddAccount("111", "Alice");
		using (var run = Player("222", "Bob", "3,3,2", "1000,2000,1500", "111:Alice"))
		{
			// No hearts, and the hearts tutorial never seen: connecting brings "More hearts" and the tutorial.
			run.SetPrefs((PrefsIDs.PREFS_HEART_AMOUNT, 0), (PrefsIDs.PREFS_HEART_IS_REGENERATING, 1),
				(PrefsIDs.PREFS_HEART_LOST_TIMESTAMP, DateTime.Now.Ticks.ToString()));
			// Started and fed line by line, so screens can be checked between steps.
			run.Start();
			foreach (string line in new[] { "wait 6", "click UI Root/Camera/FBConnectForHeartsSpamPopup/FBConnectButton", "wait 8" })
				run.Send(line);
			Assert.Contains("label=\"Losing a level costs a heart.\"", run.Screen("UI Root/Camera/TutorialParent"));
			run.Send("drag 320 568 320 568");
			run.Send("wait 2");
			Assert.Contains("label=\"Hearts come back over time, or ask your friends!\"", run.Screen("UI Root/Camera/TutorialParent"));
			run.Send("drag 320 568 320 568");
			run.Send("wait 2");
			Assert.DoesNotContain("fog", run.Screen("UI Root/Camera/TutorialGridParent"));
			run.Send("click UI Root/Camera/FBRequestHeartsSpamPopup/AskButton");
			run.Send("wait 3");
			Assert.DoesNotContain("FBRequestHeartsSpamPopup @", run.Screen("UI Root/Camera/FBRequestHeartsSpamPopup"));
			// Stop returns the run's output, which must hold no exception marker.
			Assert.DoesNotContain("[exception]", run.Stop());
			// The same value the other heart test presets as "tutorial seen".
			Assert.Equal("2", run.Pref("tutorial_completed_-1"));
			Assert.Matches("send_item_request .*\"item_type\":\"1\"", _ServerLog.ToString());
		}
	}

	[Fact]
	public void ThreeFriendsKeysOpenTheRoadBlock()
	{
		string done = string.Join(",", new string[24]).Replace(",", "3,") + "3";
		using (var run = Player("333", "Carol", done, done.Replace("3", "1000")))
		{
			run.SetPrefs(("start_award_last_stars", 72), ("last_boss_level_reward", 23), ("roadBlock_Active_23", 1),
				("roadBlock_Time_Remaining_23", DateTime.Now.AddHours(20).ToBinary().ToString()));
			// Carol's account must exist before her friends send her keys.
			_Server.AddAccount("333", "Carol");
			foreach (string friend in new[] { "111", "222", "444" })
			{
				_Server.AddAccount(friend, "Friend" + friend);
				Assert.True(_Server.SendItem(friend, "333", 2)); // 2: a key, the answer to a key request
			}
			// Rows 1 to 3 are the three keys; accepting all of them clears the block on level id
			// 23.
			run.Play(Then("click " + SIDE_BAR, "wait 1", "click " + SIDE_BAR + "/SideBar/InboxButton", "wait 3",
				"click UI Root/Camera/InboxPopup/InboxList/1/_AcceptButton", "wait 2",
				"click UI Root/Camera/InboxPopup/InboxList/2/_AcceptButton", "wait 2",
				"click UI Root/Camera/InboxPopup/InboxList/3/_AcceptButton", "wait 3"));
			Assert.Equal("0", run.Pref("roadBlock_Active_23"));
		}
	}
}
