// Stand-in for Unity's UnityEngine.Application, RuntimePlatform, NetworkReachability and SystemLanguage (engine not available here).
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// The running player: an Android device on a local network, in English. Scenes are the ones
	/// registered with EngineHost.RegisterScene. internetReachability and systemLanguage are
	/// plain fields that tests may set.
	/// </summary>
	public static class Application
	{
		internal static string _LoadedLevelName = "";
		internal static int _LoadedLevel = -1;

		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static SystemLanguage systemLanguage = SystemLanguage.English;

		public static string loadedLevelName { get { return _LoadedLevelName; } }

		public static int loadedLevel { get { return _LoadedLevel; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static bool isEditor { get { return false; } }

		public static string version { get; set; } = "1.0";

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The folder of EngineHost.PrefsFile, else a folder under the temp folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = string.IsNullOrEmpty(EngineHost.PrefsFile)
					? Path.Combine(Path.GetTempPath(), "game-persistent")
					: Path.GetDirectoryName(Path.GetFullPath(EngineHost.PrefsFile));
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		/// <summary>Loads a registered scene over a few frames (see EngineHost); null if unknown.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return EngineHost.BeginLoad(levelName);
		}

		/// <summary>Only asks the host to stop (EngineHost.QuitRequested).</summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		internal static void Reset()
		{
			_LoadedLevelName = "";
			_LoadedLevel = -1;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			systemLanguage = SystemLanguage.English;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Hungarian = 18,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42,
	}
}
