// Stand-in for the GCM (Google Cloud Messaging) Android push plug-in: nothing registers and no message arrives.
using System;
using System.Collections.Generic;

/// <summary>Accepts the set-up calls and does nothing; no push message is ever delivered.</summary>
public static class GCM
{
	public static void Initialize()
	{
	}

	public static void Register(params string[] senderIds)
	{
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
	}

	public static void SetUnregisteredCallback(Action<string> onUnregistered)
	{
	}

	public static void SetDeleteMessagesCallback(Action<int> onDeleteMessages)
	{
	}
}
