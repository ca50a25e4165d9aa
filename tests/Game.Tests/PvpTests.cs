using System;
using System.Linq;
using GameServer;
using LantaTec;
using Xunit;

namespace Game.Tests
{
	/// <summary>PvP (J15, J16): password rooms joined by the server's stand-in opponent, the PvP battle's turn polling, the refusals.</summary>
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
		public void PasswordRoomIsJoinedByTheStandInAndBothReadyStartThePvpBattle()
		{
			using (GameSession game = ToPvpTop())
			{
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
