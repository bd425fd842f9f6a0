// Stand-in for the game's server (the real one is not available): the console start of GameServer.Server.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Usage: GameServer [PORT] [--port PORT] [--config-patch FILE] [--test-delay SECONDS] [--min-client-version N] [--clock-offset HOURS]. Listens on
	/// http://127.0.0.1:PORT/ (default 8080) until Ctrl+C.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = Server.DEFAULT_PORT;
			Server server = new Server();
			server.Log = Console.Out;
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				if (arg == "--port" && i + 1 < args.Length)
				{
					port = int.Parse(args[++i]);
				}
				else if (arg == "--config-patch" && i + 1 < args.Length)
				{
					server.ConfigPatch = File.ReadAllText(args[++i]);
				}
				else if (arg == "--min-client-version" && i + 1 < args.Length)
				{
					server.MinimumClientVersion = int.Parse(args[++i]);
				}
				else if (arg == "--clock-offset" && i + 1 < args.Length)
				{
					server.ClockOffset = TimeSpan.FromHours(double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture));
				}
				else if (arg == "--test-delay" && i + 1 < args.Length)
				{
					server.TestTakesTime = TimeSpan.FromSeconds(double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture));
				}
				else if (int.TryParse(arg, out int p))
				{
					port = p;
				}
				else
				{
					Console.Error.WriteLine("usage: GameServer [PORT] [--port PORT] [--config-patch FILE] [--test-delay SECONDS] [--min-client-version N] [--clock-offset HOURS]");
					return 2;
				}
			}

			server.Start(port);
			Console.WriteLine("GameServer listening on " + server.BaseUrl + " (Ctrl+C to stop)");
			ManualResetEventSlim stop = new ManualResetEventSlim(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
			stop.Wait();
			server.Stop();
			return 0;
		}
	}
}
