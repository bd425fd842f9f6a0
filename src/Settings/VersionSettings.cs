/*
 * Reads and writes the game version as "major.minor.build" plus an integer version code, both
 * stored in the Resources asset "versions". UpdateGameVersion sets both keys and saves the file to
 * disk at once.
 */
using System;
using UnityEngine;

namespace Settings
{
	public class VersionSettings : GameProperties
	{
		private const string FormatVersion = "{0}.{1}.{2}";
		private const string KeyVersion = "game.version";
		private const string KeyVersionCode = "game.version.code";

		public static readonly VersionSettings Instance = new VersionSettings();
        
		public VersionSettings() : base("versions")
		{
		}

        public void ReloadFile()
        {
            LoadFile();
        }

        public Version GetGameVersion()
		{
			var value = GetStringProperty(KeyVersion);
			var version = ParseVersion(value);
			return version;
		}

		public void UpdateGameVersion(Version version, int codeVersion, string header = null)
		{
			var versionString = string.Format(FormatVersion, version.Major, version.Minor, version.Build);
			Set(KeyVersion, versionString);
			Set(KeyVersionCode, codeVersion.ToString());
			Save(header);
		}

		public int GetCodeVersion()
		{
			// 0 when the key is missing or not an integer.
			var codeVersion = GetIntProperty(KeyVersionCode, 0);
			return codeVersion;
		}

		public Version ParseVersion(string v)
		{
			// Uses the first three values from GetDotSeparatedIntegers and ignores any extra ones;
			// fewer than three yields null.
			var all = MapperUtils.GetDotSeparatedIntegers(v);

			var count = MapperUtils.Count(all);
			if(count >= 3)
			{
				return new Version(all[0], all[1], all[2]);
			}

			return null;
		}
	}
}
