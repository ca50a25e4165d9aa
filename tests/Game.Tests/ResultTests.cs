using System.Linq;
using GameServer;
using Xunit;

namespace Game.Tests
{
	/// <summary>The result screen after a won quest battle: its pages from RESULT_INIT, the level-ups, and where it leads.</summary>
	[Collection("game")]
	public class ResultTests
	{
		[Fact]
		public void PagesShowTheWinAndAgainReturnsToQuest()
		{
			// The win's 40 EXP takes the user from 1490 over the level 6 line (1500).
			using (GameSession game = QuestTests.ToQuest(s => s.users[0].param.exp = 1490))
			{
				SeedUser user = game.Server.State.users[0];
				SeedUser companion = game.Server.State.FindUser(10003);
				int money = user.param.game_money;
				QuestTests.Sortie(game, 2);
				Won(game);

				// The companion (not a friend yet): a friend request reaches the server, then the next page.
				string labels = game.Labels();
				Assert.Contains("ResultWinFriend/m_FriendNameLavel: Marten", labels);
				Assert.Contains("ResultWinFriend/FriendPoint/Value: 5", labels);
				QuestTests.Open(game, "ResultWinFriendController", "OnPressSendButton");
				Assert.Contains(companion.friend_requests, r => r.user_id == user.param.user_id);
				Assert.Contains("Marten", game.Labels());
				QuestTests.Open(game, "AppDialog", "OnClickButtonYes");

				// The mission cleared with its reward; then EXP and money (no enemy fell, so no boxes).
				Assert.Contains("ResultClearReward/m_ItemNameLabel: Funds", game.Labels());
				QuestTests.Open(game, "ResultMissionRewardController", "OnPressNextButton");
				labels = game.Labels();
				Assert.Contains("ResultTrainingReward/m_UserExpLabel: 40", labels);
				Assert.Contains("ResultTrainingReward/m_MoneyLabel: 500", labels);
				Assert.Contains("ResultTrainingReward/NoItem: 獲得アイテムはありません", labels);
				QuestTests.Open(game, "ResultQuestRewardController", "OnPressNextButton");

				// The user's level before and after, as the server settled it.
				labels = game.Labels();
				Assert.Contains("ResultLevelUp/m_PreLevelLavel: 5", labels);
				Assert.Contains("ResultLevelUp/m_LevelLavel: 6", labels);
				Assert.Contains("最大弾薬が36になりました", labels);
				QuestTests.Open(game, "ResultUserLevelUpController", "OnPressNextButton");

				// The platoon page; 'again' goes back to the quest.
				Assert.True(game.WaitFor(() => game.Labels().Contains("ResultPlatoonInfo/Again/Label"), 300));
				game.Run("call ResultPlatoonInfoController OnPressContinueButton");
				Assert.True(game.WaitForScene("Quest", 600));
				Assert.Equal(6, user.param.level);
				Assert.Equal(money + 500 + 1000, user.param.game_money);
			}
		}

		[Fact]
		public void OnlyTheCrewThatRoseShowAsLevelUpsAndMyPageLeaves()
		{
			// Aoi (card 1, team 1) is 10 EXP short of level 2; the win gives the crew 20. The user does not level up.
			using (GameSession game = QuestTests.ToQuest(s => s.users[0].characters.First(c => c.card_id == 1).exp = 90))
			{
				QuestTests.Sortie(game, 0);
				Won(game);
				QuestTests.Open(game, "ResultMissionRewardController", "OnPressNextButton");
				QuestTests.Open(game, "ResultQuestRewardController", "OnPressNextButton");

				// No user level-up page: straight to the platoon, where team 1 plays Aoi's level-up and team 2 none.
				Assert.True(game.WaitFor(() => game.Labels().Contains("ResultPlatoonInfo/MyPage/Label"), 300));
				string labels = game.Labels();
				Assert.DoesNotContain("ResultLevelUp/", labels);
				Assert.Contains("01_ResultTeamInfo/Exist/LevelUp/Chara/m_LabelCharaName: Aoi", labels);
				Assert.Contains("01_ResultTeamInfo/Exist/LevelUp/Chara/Level: 2", labels);
				Assert.DoesNotContain("02_ResultTeamInfo/Exist/LevelUp", labels);

				// Team 1's crew: Aoi from 1 to 2, the others at their level.
				QuestTests.Open(game, "ResultTeamInfo#1", "SendMessage OnClick");
				labels = game.Labels();
				Assert.Contains("01_ResultCharaInfo/m_NameLael: Aoi", labels);
				Assert.Contains("01_ResultCharaInfo/LevelUp/Pre: 1", labels);
				Assert.Contains("01_ResultCharaInfo/LevelUp/Now: 2", labels);
				Assert.Contains("02_ResultCharaInfo/Default/Level: 1", labels);
				QuestTests.Open(game, "ResultCharaLevelUpController", "OnClickCloseButton");

				game.Run("call ResultPlatoonInfoController OnPressReturnMyPage");
				Assert.True(game.WaitForScene("Mypage", 600));
			}
		}

		[Fact]
		public void PvsWinPlaysThePromotionAndItsRewardThenGoesOn()
		{
			// 40 grade points: the first stage's win (10) reaches Sergeant (50), whose reward is Funds × 2000.
			using (GameSession game = GameSession.AtMypage(s => s.users[0].pvs_point = 40))
			{
				game.Run("call FooterController OnClickButton 2");
				Assert.True(game.WaitFor(() => game.Labels().Contains("PvpMenuTop/"), 600));
				QuestTests.Idle(game);
				QuestTests.Open(game, "PvpMenuTopController", "OnClickButton_Tournament");
				QuestTests.Open(game, "PvpMenuEventEntranceController", "OnClickButton_Join");
				game.Run("call PvpMenuConsumeMunitionController OnClickButton_1");
				Assert.True(game.WaitForScene("Battle", 600));
				Won(game);

				// The gauge fills to 50, the promotion's clip and then the reward's play out by their events, and Next shows.
				Assert.True(game.WaitFor(() => game.Labels().Contains("ResultPvs/Next/Label"), 900));
				string labels = game.Labels();
				Assert.Contains("ResultPvs/GradeUp/Now: Sergeant", labels);
				Assert.Contains("ResultPvs/Reward/Name: Funds", labels);
				MypageTests.Click(game, "Next");
				Assert.True(game.WaitFor(() => game.Labels().Contains("ResultWinFriend/"), 300));
			}
		}

		/// <summary>The battle won at once (as its end reports it), then the win cut-in tapped (NGUI sends it OnClick): the Result scene, settled.</summary>
		static void Won(GameSession game)
		{
			Assert.True(game.WaitFor(() => game.Labels().Contains("BattleStartMenu/Rule"), 600));
			game.Run("wait 30\ncall BattleScene NotifyBattleFinish Win");
			Assert.True(game.WaitFor(() => UnityEngine.Object.FindObjectOfType(typeof(CutinBattleFinish)) != null, 600));
			game.Run("wait 30\ncall CutinBattleFinish SendMessage OnClick");
			Assert.True(game.WaitForScene("Result", 600));
			QuestTests.Idle(game);
		}
	}
}
