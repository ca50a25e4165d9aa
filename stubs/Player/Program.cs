// Stand-in for the Unity player executable: `Player [--data DIR] [--resources DIR] [--frames N]` (data folder also from PLAYER_DATA).
using System;
using System.IO;

namespace Player
{
	static class Program
	{
		static int Main(string[] args)
		{
			string data = Environment.GetEnvironmentVariable("PLAYER_DATA") ?? Path.Combine("run", "data");
			string resources = null;
			int frames = int.MaxValue;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--data": data = args[i + 1]; break;
					case "--resources": resources = args[i + 1]; break;
					case "--frames": frames = int.Parse(args[i + 1]); break;
					default: Console.Error.WriteLine("usage: Player [--data DIR] [--resources DIR] [--frames N]"); return 2;
				}
			}
			var host = new PlayerHost();
			host.Start(resources, data);
			host.Run(Console.In, frames);
			return 0;
		}
	}
}
