using System;
using System.IO;
using System.Linq;
using GameServer;
using LantaTec;
using Xunit;

namespace Game.Tests
{
	/// <summary>The quest (J6): area, stage, stage check, platoon and companion, the checks before a sortie, the sortie.</summary>
	[Collection("game")]
	public class QuestTests
	{
		/// <summary>The seed's player logged in to My Page, then footer 1 (Quest) with the area list shown.</summary>
		internal static GameSession ToQuest(Action<Seed> seed = null)
		{
			string dir = Directory.CreateTempSubdirectory("game-data-").FullName;
			File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"Zalvanor.UserId\":\"local-0001\",\"Zalvanor.Key\":\"00112233445566778899aabbccddeeff\"}");
			var game = new GameSession(seed: s => {
				foreach (Seed.SeedStage st in s.stages.Where(x => x.stage.limit_tank != null && x.stage.limit_tank.Length == 0)) st.stage.limit_tank = null;
				seed?.Invoke(s);
			}, dataDir: dir);
			game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300);
			game.Run("call TitleTopController OnClickButton");
			Assert.True(game.WaitForScene("Mypage", 1800));
			game.Run("call FooterController OnClickButton 1");
			Assert.True(game.WaitFor(() => game.Labels().Contains("QuestAreaItem0/m_AreaNameLabel"), 600));
			Idle(game);
			return game;
		}

		/// <summary>Frames until the scene takes taps again: input unlocked and no window opening or closing, for 10 frames.</summary>
		internal static void Idle(GameSession game)
		{
			int still = 0;
			Assert.True(game.WaitFor(() => {
				still = DrariLia.SceneBase.Instance is AppScene scene && !scene.IsLockInput()
					&& scene.GetComponentsInChildren<DrariLia.WindowBase>().All(w => !w.IsOpening && !w.IsClosing) ? still + 1 : 0;
				return still >= 10;
			}, 900));
		}

		/// <summary>The first area, its first stage, optionally the first companion, then the sortie: the Battle scene.</summary>
		internal static void Sortie(GameSession game, bool friend)
		{
			game.Run("call QuestAreaSelectItem#1 OnClickButton");
			Idle(game);
			File.WriteAllText("/tmp/qtest/l1.txt", game.Labels());
			game.Run("call QuestStageSelectItem#1 OnClickButton");
			Idle(game);
			if (friend)
			{
				game.Run("call QuestStageCheckController OnClickFriendButton");
				Idle(game);
				game.Run("call FriendUserListItem#1 OnClickButton");
				Idle(game);
			}
			game.Run("call QuestStageCheckController OnClickButtonAttackReady");
			bool ok = game.WaitForScene("Battle", 600);
			File.WriteAllText("/tmp/qtest/l2.txt", game.Labels());
			File.WriteAllText("/tmp/qtest/game.txt", game.Output.ToString());
			Assert.True(ok);
		}
	}
}
