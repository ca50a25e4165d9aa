using System;
using System.IO;
using System.Linq;
using GameServer;
using LantaTec;
using Xunit;

namespace Game.Tests
{
	/// <summary>PvP: password rooms joined by the server's stand-in opponent, the PvP battle's turn polling, the refusals.</summary>
	[Collection("game")]
	public class PvpTests
	{
		/// <summary>My Page, then footer 2 to the PvP top.</summary>
		static GameSession ToPvpTop(Action<Seed> seed = null)
		{
			GameSession game = GameSession.AtMypage(seed);
			game.Run("call FooterController OnClickButton 2");
			Assert.True(game.WaitFor(() => game.Labels().Contains("PvpMenuTop/"), 600));
			game.Run("wait 30");
			return game;
		}

		/// <summary>Practice → personal battle → host: the password and rule window, the password typed and OK pressed.</summary>
		static void HostPasswordRoom(GameSession game, string password)
		{
			game.Run("call PvpMenuTopController OnClickButton_Practice\nwait 30\ncall PvpMenuSelectTypeController OnClickButton_Personal\nwait 30");
			game.Run("call PvpMenuSelectPersonController OnClickButton_Right\nwait 10\ncall UIInput set_value \"" + password + "\"");
			game.Run("call PvpMenuPasswordConditionController OnClickSelectRoleTypeFlag\ncall PvpMenuPasswordConditionController OnClickOK\nwait 10");
		}

		[Fact]
		public void PasswordRoomIsJoinedByTheStandInAndBothReadyStartThePvpBattleWithTheChosenPlatoon()
		{
			using (GameSession game = ToPvpTop())
			{
				// Platoon 2 (one tank) chosen on the PvP top.
				QuestTests.Open(game, "CmnPlatoonInfo", "OnClickButtonPlatoonSelect");
				QuestTests.Open(game, "CmnPlatoonSelectTab#2", "OnPressPassiiveTab");
				QuestTests.Open(game, "CmnPlatoonSelectController", "OnPressDecideButton");
				Assert.Contains("PvpMenuTop/CmnPlatoonInfo/Name: 第2部隊", game.Labels());
				HostPasswordRoom(game, "abcd");
				// The stand-in joins at an entry poll; the VS window shows it and the room's settings.
				Assert.True(game.WaitFor(() => game.Labels().Contains("PvpMenuVs/Rival/Name: "), 300));
				string labels = game.Labels();
				Assert.Contains("PvpMenuVs/Player/Name: Commander", labels);
				Assert.Contains("PvpMenuVs/Info/Password/Value: abcd", labels);
				Assert.Contains("PvpMenuVs/Info/Rule: フラッグ戦", labels);

				game.Run("call PvpMenuVSController OnClickButton_OK");
				Assert.True(game.WaitForScene("Battle", 600));
				Assert.Equal(3, RuntimeData.CreateRoomType);
				Assert.NotEqual(0, RuntimeData.CurrentBattleId);

				// The battle fields platoon 2's one tank.
				Assert.True(game.WaitFor(() => game.Labels().Contains("BattleStartMenu/Start"), 600));
				labels = game.Labels();
				Assert.Contains("m_PanzerRoot/BattlePanzerL1/m_LabelName: Type-A Light", labels);
				Assert.DoesNotContain("m_PanzerRoot/BattlePanzerL2/", labels);
			}
		}

		/// <summary>Runs the commands and returns what the game logged meanwhile (each request: "Requst: url").</summary>
		static string Logged(Action run)
		{
			TextWriter old = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try
			{
				run();
			}
			finally
			{
				Console.SetOut(old);
			}
			return log.ToString();
		}

		[Fact]
		public void PvpBattleTurnsGoThroughSendPollAndCompleteToAResult()
		{
			using (GameSession game = ToPvpTop(s => s.pvp_battle.turn_limit = 2))
			{
				HostPasswordRoom(game, "abcd");
				Assert.True(game.WaitFor(() => game.Labels().Contains("PvpMenuVs/Rival/Name: "), 300));
				game.Run("call PvpMenuVSController OnClickButton_OK");
				Assert.True(game.WaitForScene("Battle", 600));
				SeedUser me = game.Server.State.users[0];
				int battleId = RuntimeData.CurrentBattleId;
				string log = Logged(() => {
					Assert.True(game.WaitFor(() => game.Labels().Contains("BattleStartMenu/Start"), 600));
					game.Run("call BattleStartMenuController OnClickButtonStart");
					// Each turn: the player's orders are sent, the stand-in's come back by polling, both complete the turn.
					Func<bool> ended = () => me.pvp_history.Any(h => h.battle_id == battleId);
					while (game.WaitFor(() => ended() || BattleManager.isOperationPhase, 1500) && !ended())
					{
						game.Run("call BattleOperationMenuController OnClickButtonReady\nwait 10");
					}
				});
				PvpHistory result = me.pvp_history.Single(h => h.battle_id == battleId);
				Assert.Contains(game.Server.State.users, u => u != me && u.param.user_id == result.rival_user_id);
				Assert.Contains(result.result, new[] { 1, 2, 3 });
				foreach (string action in new[] { "Ready", "WaitReadyPolling", "SendCommand", "CommandPolling", "CompleteTurn", "WaitFinishTurnPolling", "Result" })
				{
					Assert.Contains("pvp/battle/" + action + "/", log);
				}
			}
		}

		[Fact]
		public void ShortPasswordsAndAPlatoonOverTheEventCostLimitAreRefused()
		{
			using (GameSession game = ToPvpTop(s => s.pvs_event.data.cost_limit = 1))
			{
				// Hosting with 3 characters: the message, and the window stays (no room is made).
				HostPasswordRoom(game, "abc");
				string labels = game.Labels();
				Assert.Contains("パスワードは4文字以上で入力してください", labels);
				Assert.Contains("PvpMenuWindowStageMake/Title", labels);
				Assert.DoesNotContain("PvpMenuVs/", labels);

				// Joining with an empty password: the same refusal, the password window stays.
				game.Run("call AppDialog OnClickButtonYes\nwait 10\ncall PvpMenuPasswordConditionController OnClickClose\nwait 10");
				game.Run("call PvpMenuSelectPersonController OnClickButton_Left\nwait 10\ncall UIInput set_value \"\"\ncall PvpMenuPasswordController OnClickOK\nwait 10");
				labels = game.Labels();
				Assert.Contains("パスワードは4文字以上で入力してください", labels);
				Assert.Contains("PvpMenuWindowPassword/Title", labels);
				Assert.DoesNotContain("PvpMenuSelectRival/", labels);

				// The event: the platoon's cost over the limit asks to choose another platoon instead of the stage choice.
				game.Run("call FooterController OnClickButton 2");
				Assert.True(game.WaitFor(() => game.Labels().Contains("PvpMenuTop/"), 600));
				game.Run("call PvpMenuTopController OnClickButton_Tournament");
				Assert.True(game.WaitFor(() => game.Labels().Contains("PvpMenuEventEntrance/EventInfo/Enable/CostValue: 1"), 300));
				game.Run("call PvpMenuEventEntranceController OnClickButton_Join\nwait 30");
				labels = game.Labels();
				Assert.Contains("この部隊のまま参加しますか？", labels);
				Assert.DoesNotContain("PvpMenuConsumeMunition/", labels);
			}
		}
	}
}
