// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Saved settings, kept in EngineHost.PrefsFile (JSON: key to [kind, value]), read the first
	/// time they are used and written on every change and on Save, so a second start sees the
	/// first one's values. A getter of another kind than the one stored gives the default.
	/// </summary>
	public static class PlayerPrefs
	{
		private const string IntKind = "int";
		private const string FloatKind = "float";
		private const string StringKind = "string";

		private static readonly object _Lock = new object();
		private static Dictionary<string, string[]> _Values;
		private static string _LoadedFrom;

		private static Dictionary<string, string[]> Values
		{
			get
			{
				if (_Values == null || _LoadedFrom != EngineHost.PrefsFile)
				{
					_LoadedFrom = EngineHost.PrefsFile;
					_Values = null;
					if (!string.IsNullOrEmpty(_LoadedFrom) && File.Exists(_LoadedFrom))
					{
						try
						{
							_Values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(_LoadedFrom));
						}
						catch (JsonException e)
						{
							Debug.LogWarning("PlayerPrefs: unreadable " + _LoadedFrom + ": " + e.Message);
						}
					}
					if (_Values == null)
					{
						_Values = new Dictionary<string, string[]>();
					}
				}
				return _Values;
			}
		}

		private static string Get(string key, string kind)
		{
			lock (_Lock)
			{
				string[] entry;
				return key != null && Values.TryGetValue(key, out entry) && entry.Length == 2 && entry[0] == kind ? entry[1] : null;
			}
		}

		private static void Set(string key, string kind, string value)
		{
			lock (_Lock)
			{
				Values[key] = new string[] { kind, value };
				Write();
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, IntKind);
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, IntKind, value.ToString(CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, FloatKind);
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, FloatKind, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, StringKind) ?? defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, StringKind, value ?? "");
		}

		public static bool HasKey(string key)
		{
			lock (_Lock)
			{
				return key != null && Values.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (_Lock)
			{
				if (key != null && Values.Remove(key))
				{
					Write();
				}
			}
		}

		public static void DeleteAll()
		{
			lock (_Lock)
			{
				Values.Clear();
				Write();
			}
		}

		public static void Save()
		{
			lock (_Lock)
			{
				Write();
			}
		}

		/// <summary>Writes through a temporary file, so a crash leaves the old file whole.</summary>
		private static void Write()
		{
			string file = EngineHost.PrefsFile;
			if (string.IsNullOrEmpty(file) || _Values == null)
			{
				return;
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			Directory.CreateDirectory(dir);
			string tmp = file + ".tmp";
			File.WriteAllText(tmp, JsonSerializer.Serialize(_Values));
			File.Move(tmp, file, true);
		}

		/// <summary>Forgets the values read; they are read again from PrefsFile when next used.</summary>
		internal static void Reset()
		{
			lock (_Lock)
			{
				_Values = null;
				_LoadedFrom = null;
			}
		}
	}
}
