using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using LantaTec;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	/// <summary>The result screen after a quest battle (J9): its pages from RESULT_INIT, and the scene each way on leads to.</summary>
	[Collection("game")]
	public class ResultTests
	{
		readonly ITestOutputHelper m_Out;
		public ResultTests(ITestOutputHelper output) { m_Out = output; }

		[Fact]
		public void Dev()
		{
			using (GameSession game = QuestTests.ToQuest())
			{
				QuestTests.Sortie(game, true);
				Won(game);
				File.AppendAllText("/tmp/qtest/r.txt", "\n=====\n" + game.Labels());
				game.Run("call ResultWinFriendController OnPressNextButton\nwait 30");
				File.AppendAllText("/tmp/qtest/r.txt", "\n=====\n" + game.Labels());
				game.Run("call ResultMissionRewardController OnPressNextButton\nwait 30");
				File.AppendAllText("/tmp/qtest/r.txt", "\n=====\n" + game.Labels());
				game.Run("tap\nwait 5\ncall ResultQuestRewardController OnPressNextButton\nwait 60");
				File.AppendAllText("/tmp/qtest/r.txt", "\n=====\n" + game.Labels());
				File.AppendAllText("/tmp/qtest/r.txt", "\n=====\n" + game.Output.ToString().Substring(Math.Max(0, game.Output.ToString().Length - 6000)));
			}
		}

		/// <summary>The battle won at once (as its end would report it), then the win cut-in tapped: the Result scene.</summary>
		internal static void Won(GameSession game)
		{
			SeedUser user = game.Server.State.users[0];
			Assert.True(game.WaitFor(() => game.Labels().Contains("BattleStartMenu/Rule"), 600));
			game.Run("wait 30\ncall BattleScene NotifyBattleFinish Win");
			Assert.True(game.WaitFor(() => (CutinBattleFinish)UnityEngine.Object.FindObjectOfType(typeof(CutinBattleFinish)) != null, 600));
			game.Run("wait 30");
			CutinBattleFinish cutin = (CutinBattleFinish)UnityEngine.Object.FindObjectOfType(typeof(CutinBattleFinish));
			typeof(CutinBattleFinish).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cutin, null);
			Assert.True(game.WaitForScene("Result", 600));
			game.Run("wait 60");
		}
	}
}
