// Test helper: one run of the program as its start joins it: the server stand-in (in process, on the
// port the NetworkSetting asset names) and the player host on a fresh data folder, driven by the
// player's own typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameServer;
using Player;
using Xunit;

namespace Game.Tests
{
	/// <summary>The engine stand-in is one per process: sessions run one at a time.</summary>
	[CollectionDefinition("game", DisableParallelization = true)]
	public class GameCollection
	{
	}

	public sealed class GameSession : IDisposable
	{
		public readonly Server Server = new Server();
		public readonly StringWriter Output = new StringWriter();
		public readonly PlayerHost Player;
		public readonly string DataDir;
		static GameSession s_Current;

		/// <param name="serverUp">false: no server answers (the network error path)</param>
		/// <param name="seed">changes to the server's seed state before the game starts</param>
		/// <param name="dataDir">an existing data folder (a save from an earlier session)</param>
		public GameSession(bool serverUp = true, Action<Seed> seed = null, string dataDir = null)
		{
			// One session at a time: one a failed test left open is closed first (its server holds the port).
			if (s_Current != null)
			{
				s_Current.Dispose();
			}
			s_Current = this;
			ResetGameStatics();
			DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-data-").FullName;
			if (serverUp)
			{
				string baseDir = AppContext.BaseDirectory;
				Server.Start(GameServer.Program.DefaultPort(Path.Combine(baseDir, "Resources", "Settings", "NetworkSetting.json")), Path.Combine(baseDir, "seed.json"));
				if (seed != null)
				{
					seed(Server.State);
				}
			}
			Player = new PlayerHost(Output);
			try
			{
				Player.Start(null, DataDir);
			}
			catch
			{
				Server.Stop();
				throw;
			}
		}

		static List<KeyValuePair<FieldInfo, object>> s_Statics;

		/// <summary>
		/// The game's static fields as they were at the first session: a process holds one run of the game, so
		/// each later session starts from them again (a scene parameter left by the last session, say).
		/// </summary>
		static void ResetGameStatics()
		{
			if (s_Statics == null)
			{
				s_Statics = new List<KeyValuePair<FieldInfo, object>>();
				foreach (Type t in typeof(AppScene).Assembly.GetTypes())
				{
					if (t.ContainsGenericParameters)
					{
						continue;
					}
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsLiteral && !f.IsInitOnly)
						{
							s_Statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
						}
					}
				}
				return;
			}
			foreach (var pair in s_Statics)
			{
				pair.Key.SetValue(null, pair.Value);
			}
		}

		/// <summary>A data folder whose sign-in account is the one the seed's player (Commander) is linked to.</summary>
		public static string SeedAccountData()
		{
			string dir = Directory.CreateTempSubdirectory("game-data-").FullName;
			File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"Zalvanor.UserId\":\"local-0001\",\"Zalvanor.Key\":\"00112233445566778899aabbccddeeff\"}");
			return dir;
		}

		/// <summary>The seed's player started from the title and logged in to My Page, as a user would.</summary>
		public static GameSession AtMypage(Action<Seed> seed = null)
		{
			var game = new GameSession(seed: seed, dataDir: SeedAccountData());
			try
			{
				game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300);
				game.Run("call TitleTopController OnClickButton");
				Assert.True(game.WaitForScene("Mypage", 1800));
				Assert.True(game.WaitFor(() => game.Labels().Contains("MypageTop/"), 300));
				return game;
			}
			catch
			{
				game.Dispose();
				throw;
			}
		}

		/// <summary>The app closed and started again on the same save, and the title's start button tapped; returns where its output begins.</summary>
		public int Restart()
		{
			int mark = Output.ToString().Length;
			Player.Start(null, DataDir);
			Assert.True(WaitFor(() => Labels().Contains("TitleTop/Start"), 300));
			Run("call TitleTopController OnClickButton");
			return mark;
		}

		/// <summary>Runs the player's typed commands, one a line; returns what they printed.</summary>
		public string Run(string commands)
		{
			int start = Output.GetStringBuilder().Length;
			foreach (string line in commands.Split('\n'))
			{
				if (line.Trim().Length > 0)
				{
					Player.Execute(line.Trim());
				}
			}
			return Output.GetStringBuilder().ToString(start, Output.GetStringBuilder().Length - start);
		}

		/// <summary>Runs frames until the condition holds (true) or maxFrames pass (false).</summary>
		public bool WaitFor(Func<bool> condition, int maxFrames = 900)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				Player.RunFrames(1);
			}
			return condition();
		}

		public bool WaitForScene(string scene, int maxFrames = 900)
		{
			return WaitFor(() => Player.Scene == scene, maxFrames);
		}

		/// <summary>The text of every active label (the player's `labels`).</summary>
		public string Labels()
		{
			return Run("labels");
		}

		public void Dispose()
		{
			Server.Stop();
		}
	}
}
