// Stand-in of the game's server: the command that starts it (GameServer [port] [seed.json]).
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string baseDir = AppContext.BaseDirectory;
			int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort(Path.Combine(baseDir, "Resources", "Settings", "NetworkSetting.json"));
			string seed = args.Length > 1 ? args[1] : Path.Combine(baseDir, "seed.json");

			var server = new Server();
			server.Start(port, seed);
			Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/ (seed " + seed + ")");

			// Runs until standard input closes or says "quit", or the process is stopped.
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
			}
			if (line == null)
			{
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
			server.Stop();
			return 0;
		}

		/// <summary>
		/// The port of the first 127.0.0.1 URL in the client's NetworkSetting asset, else 18080.
		/// </summary>
		public static int DefaultPort(string networkSettingPath)
		{
			if (File.Exists(networkSettingPath))
			{
				Match m = Regex.Match(File.ReadAllText(networkSettingPath), @"127\.0\.0\.1:(\d+)");
				if (m.Success)
				{
					return int.Parse(m.Groups[1].Value);
				}
			}
			return 18080;
		}
	}
}
