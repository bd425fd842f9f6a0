// Stand-in for Unity's UnityEngine.Debug (engine not available here).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Log messages go to standard output; warnings, errors and exceptions with a prefix
	/// ("[warning] ", "[error] ", "[exception] ").
	/// </summary>
	public static class Debug
	{
		/// <summary>True: the game's debug paths (DeveloperDebug's keys and the like) are on.</summary>
		public static bool isDebugBuild { get; set; } = true;

		public static void Log(object message)
		{
			Console.Out.WriteLine(Text(message));
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("[warning] " + Text(message));
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine("[error] " + Text(message));
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Console.Out.WriteLine("[exception] " + exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		private static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
