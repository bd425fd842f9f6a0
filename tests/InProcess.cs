using System;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The engine stand-in in the test's own process: a fresh world with the host's setup and prefs
/// in a file of the test's own, and frames run until a condition holds.
/// </summary>
public static class InProcess
{
	public static string PrefsFile;

	public static void Start()
	{
		EngineHost.Reset();
		if (PrefsFile != null)
			File.Delete(PrefsFile);
		PrefsFile = Path.Combine(Path.GetTempPath(), "inprocess-" + Guid.NewGuid().ToString("N") + ".json");
		SceneBuilders.Setup(AppContext.BaseDirectory, PrefsFile);
	}

	/// <summary>An object built as the host builds them: inactive until its components are added.</summary>
	public static GameObject Build(string name, params Type[] components)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components)
			go.AddComponent(t);
		go.SetActive(true);
		return go;
	}

	/// <summary>Runs frames (a few milliseconds apart, so loopback replies arrive) until done or the frames run out.</summary>
	public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (done())
				return true;
			EngineHost.Frame(1f / 60f);
			Thread.Sleep(5);
		}
		return done();
	}
}
