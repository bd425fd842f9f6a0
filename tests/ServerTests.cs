/*
 * Each test gets a fresh instance, so the constructor runs per test: it starts the local server,
 * points the game's server URL setting at it, and builds the manager, UI root and camera objects
 * that requests run in. Send clears the shared _Reply and _Failed fields, hands the request to
 * HandleServerRequestsHTTP.sendRequest with callbacks that set them, then pumps frames until one
 * callback fires. Tests that need other callbacks call sendRequest themselves and wait until the
 * handler is no longer busy. Dispose clears the URL setting and stops the server.
 */
using System;
using com.valnoza.services;
using com.valnoza.services.account;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// The server jobs through HandleServerRequestsHTTP as the game sends them, with the server
/// stand-in in this process on a free loopback port.
/// </summary>
public class ServerTests : IDisposable
{
	readonly GameServer.Server _Server = new GameServer.Server();

	public ServerTests()
	{
		_Server.Start(0);
		Environment.SetEnvironmentVariable(ServerConfig.ENV_SERVER_URL, _Server.BaseUrl);
		InProcess.Start();
		InProcess.Build("Managers", typeof(HandleServerRequestsHTTP));
		GameObject uiRoot = InProcess.Build(GlobalScope.UI_ROOT_NAME);
		InProcess.Build("Camera", typeof(Camera)).transform.parent = uiRoot.transform;
	}

	public void Dispose()
	{
		// Clearing the variable keeps the next test from seeing this test's server address, whose
		// port differs each run.
		Environment.SetEnvironmentVariable(ServerConfig.ENV_SERVER_URL, null);
		_Server.Dispose();
	}

	ServiceResponse _Reply;
	bool _Failed;

	void Send(ServiceRequest request, bool usePassword = true)
	{
		// Reset first, or a reply left from an earlier Send would end the wait at once.
		_Reply = null;
		_Failed = false;
		HandleServerRequestsHTTP.sendRequest(request, r => _Reply = r, r => _Failed = true, usePassword);
		// If RunUntil gives up before either callback fires, the test fails here with "no answer".
		Assert.True(InProcess.RunUntil(() => _Reply != null || _Failed), "no answer");
	}

	[Fact]
	public void ServerTimeRoundTrip()
	{
		Send(new GetServerTimeRequest(), false);
		var reply = Assert.IsType<GetServerTimeResponse>(_Reply);
		DateTime serverTime;
		Assert.True(DateTime.TryParse(reply.dateString, out serverTime));
		// Duration makes the difference absolute, so the server clock may be up to one minute
		// ahead or behind.
		Assert.InRange((serverTime.ToUniversalTime() - DateTime.UtcNow).Duration().TotalMinutes, 0, 1);
	}

	[Fact]
	public void TheTestCallIsAnsweredWithItsOwnResponse()
	{
		Send(new TestTakesTimeRequest(), false);
		Assert.IsType<TestTakesTimeReponse>(_Reply);
	}

	[Fact]
	public void TheConfigPatchChangesTheLevelsItNames()
	{
		_Server.ConfigPatch = "{\"update\":false,\"config\":[{\"level\":5,\"moves\":7,\"goals\":[{\"BLUE\":4}]}]}";
		// The reply goes to the game's own patch handler, not into _Reply, so the wait is on the
		// busy flag instead of Send.
		HandleServerRequestsHTTP.sendRequest(new GetConfigRequest(), ConfigPatch.handleConfigPatch, r => { }, false);
		Assert.True(InProcess.RunUntil(() => !HandleServerRequestsHTTP.isBusy()));

		LevelInfo level = GeneralManager.GetLevelInfo(5);
		Assert.Equal(7, level.MovesRemaining);
		// ObjectiveTypes and ObjectiveValues are parallel arrays: BLUE's index in one finds its
		// count in the other.
		int blue = System.Array.IndexOf(level.ObjectiveTypes, "BLUE");
		Assert.Equal(4, level.ObjectiveValues[blue]);
		Assert.Equal(7, new Level(level).turnsAllowed);
	}

	/// <summary>Signs in the player on the server as the game's connect does; gives back its uid.</summary>
	string Connect(string fbId)
	{
		// No password exists yet, so the request goes out without one.
		Send(new FacebookConnectRequest("LOCAL_FB_TOKEN:" + fbId, new int[0]), false);
		var reply = Assert.IsType<FacebookConnectResponse>(_Reply);
		GeneralManager.SetPlayerUid(reply.uid);
		GeneralManager.SetPlayerPassword(reply.password);
		return reply.uid;
	}

	[Fact]
	public void AHeartSentToAFriendReachesTheFriendsInboxAndIsAcceptedThere()
	{
		string friendUid = Connect("20000000002");
		// The second connect leaves this player's uid and password stored, so the heart is sent
		// from it.
		string myUid = Connect("10000000001");

		var receivers = new JSONArray();
		receivers.Add("20000000002");
		FacebookConnectHandler.sendHeartsTo(receivers);
		Assert.True(InProcess.RunUntil(() => !HandleServerRequestsHTTP.isBusy()));

		Send(new GetInboxRequest(friendUid));
		var inbox = Assert.IsType<GetInboxReponse>(_Reply);
		// First the invite reward that joining brought the friend, then the heart.
		Assert.Equal(2, inbox._Inbox.Count);
		Assert.Equal(5, inbox._Inbox[0]["item_type"].AsInt);
		var message = new InboxMessage();
		message.messageId = inbox._Inbox[1]["msg_id"];
		message.messageType = inbox._Inbox[1]["item_type"].AsInt;
		message.senderId = inbox._Inbox[1]["sender_fb_id"];
		Assert.Equal(0, message.messageType);
		Assert.Equal("10000000001", message.senderId);

		Send(new UsedItemRequest(friendUid, message, true));
		var used = Assert.IsType<UsedItemReponse>(_Reply);
		Assert.Contains(message.messageId, used.succeededObjects);

		Send(new GetInboxRequest(friendUid));
		// Accepting the heart removes it, leaving only the invite reward.
		Assert.Equal(1, ((GetInboxReponse)_Reply)._Inbox.Count);
	}

	[Fact]
	public void WithoutNetworkTheErrorCallbackComesAtOnce()
	{
		// With no network, the error callback runs inside sendRequest, so no frames are pumped.
		Application.internetReachability = NetworkReachability.NotReachable;
		bool failed = false;
		HandleServerRequestsHTTP.sendRequest(new GetServerTimeRequest(), r => { }, r => failed = true, false);
		Assert.True(failed);
	}

	[Fact]
	public void AnErrorReplyGoesToTheErrorCallback()
	{
		// An unknown sender: the server answers with its error message type.
		var receivers = new JSONArray();
		receivers.Add("20000000002");
		Send(new SendItemRequest("no-such-uid", receivers, 0));
		Assert.True(_Failed);
	}

	[Fact]
	public void ARequestWithNoAnswerInFifteenSecondsGoesToTheErrorCallback()
	{
		// The delay is far longer than the fifteen-second limit, so only the timeout can end the
		// request.
		_Server.TestTakesTime = TimeSpan.FromSeconds(60);
		bool answered = false, failed = false;
		HandleServerRequestsHTTP.sendRequest(new TestTakesTimeRequest(), r => answered = true, r => failed = true, false);
		// The request is still pending right after it is sent, before any frame runs.
		Assert.True(HandleServerRequestsHTTP.isBusy());
		Assert.True(InProcess.RunUntil(() => !HandleServerRequestsHTTP.isBusy()));
		Assert.False(answered);
		Assert.True(failed);
		// The failure must come near the fifteen-second limit, with a few seconds of slack on
		// either side.
		Assert.InRange(Time.realtimeSinceStartup, 12f, 20f);
	}
}
