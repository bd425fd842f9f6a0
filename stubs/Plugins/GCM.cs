// Stand-in for the GCM (Google Cloud Messaging) Android push plug-in: registration answers with a local id; no message arrives.
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the callbacks; Register answers at once through the registered callback with a local
/// registration id (no push service is reached), and no push message is ever delivered.
/// </summary>
public static class GCM
{
	private static Action<string> _OnRegistered;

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
