// Stand-in for the GCM (Google Cloud Messaging) Android push plug-in: registration answers with a local id; a message comes only from the host.
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the callbacks; Register answers at once through the registered callback with a local
/// registration id (no push service is reached). A push message is one the host hands in
/// (HostDeliverMessage), delivered to the message callback as the plug-in would.
/// </summary>
public static class GCM
{
	private static Action<string> _OnRegistered;
	private static Action<Dictionary<string, object>> _OnMessage;

	public static void Initialize()
	{
	}

	public static void Register(params string[] senderIds)
	{
		if (_OnRegistered != null)
			_OnRegistered("local-registration");
	}

	public static void ShowToast(string message)
	{
		UnityEngine.Debug.Log("GCM toast: " + message);
	}

	public static void SetErrorCallback(Action<string> onError)
	{
	}

	public static void SetMessageCallback(Action<Dictionary<string, object>> onMessage)
	{
		_OnMessage = onMessage;
	}

	/// <summary>The host's side: a push message arrives with its title and text.</summary>
	public static void HostDeliverMessage(string title, string message)
	{
		if (_OnMessage != null)
			_OnMessage(new Dictionary<string, object> { { "title", title }, { "message", message } });
	}

	public static void SetRegisteredCallback(Action<string> onRegistered)
	{
		_OnRegistered = onRegistered;
	}

	public static void SetUnregisteredCallback(Action<string> onUnregistered)
	{
	}

	public static void SetDeleteMessagesCallback(Action<int> onDeleteMessages)
	{
	}
}
