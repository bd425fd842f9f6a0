// Stand-in for Unity's UnityEngine.SystemInfo (engine not available here).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// The device's description, read from the machine the host runs on.
	/// </summary>
	public static class SystemInfo
	{
		/// <summary>
		/// 40 hex digits derived from the machine name and the prefs file, so it stays the same
		/// across starts with the same prefs, and a second prefs file is a second device.
		/// </summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string seed = Environment.MachineName + "|" + (EngineHost.PrefsFile ?? string.Empty);
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string deviceModel { get { return "Host " + Environment.OSVersion.Platform; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }

		/// <summary>Megabytes.</summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

		/// <summary>Megabytes; no graphics device here.</summary>
		public static int graphicsMemorySize { get { return 0; } }
	}
}
