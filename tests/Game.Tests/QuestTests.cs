using System;
using System.Linq;
using GameServer;
using LantaTec;
using Xunit;

namespace Game.Tests
{
	/// <summary>The quest: area, stage, stage check, platoon and companion, the checks before a sortie, the sortie.</summary>
	[Collection("game")]
	public class QuestTests
	{
		[Fact]
		public void SortieAfterRecoveringStaminaWithPlatoonAndCompanionEntersTheServersRoomAndAgainAfterALossReturns()
		{
			using (GameSession game = ToQuest(s => {
				s.users[0].stage_progress = new[] { 101, 102, 103 }.Select(id => new StageProgress { stage_id = id, play_count = 1, clear_count = 1, mission_no_clear = 1 }).ToArray();
				s.users[0].param.stamina = 2;
				s.users[0].param.stamina_recover_value = 0;
			}))
			{
				SeedUser user = game.Server.State.users[0];
				int soul = user.param.real_money;
				Open(game, "QuestAreaSelectItem#2");
				Open(game, "QuestStageSelectItem#1");
				string labels = game.Labels();
				Assert.Contains("QuestStageCheck/m_StageNameLabel: Snowfield", labels);
				Assert.Contains("QuestStageCheck/m_ActionPointLabel: 10", labels);
				Assert.Contains("QuestStageCheck/CostLimit/Label: コスト40以下", labels);

				// The platoon window on the cost-limited stage: an empty platoon gets the incomplete-platoon dialog;
				// platoon 2 chosen, the server keeps the choice.
				Open(game, "CmnPlatoonInfo", "OnClickButtonPlatoonSelect");
				Open(game, "CmnPlatoonSelectTab#3", "OnPressPassiiveTab");
				Open(game, "CmnPlatoonSelectController", "OnPressDecideButton");
				Assert.Contains("m_LabelTitle: 隊長車の編成が完了していません", game.Labels());
				Open(game, "AppDialog", "OnClickButtonYes");
				Open(game, "CmnPlatoonSelectTab#2", "OnPressPassiiveTab");
				Open(game, "CmnPlatoonSelectController", "OnPressDecideButton");
				Assert.Equal(2, user.setting.select_platoon_no);
				Assert.Contains("CmnPlatoonInfo/Name: 第2部隊", game.Labels());

				// The companion list from the server; the second one (not a friend) goes along.
				Open(game, "QuestStageCheckController", "OnClickFriendButton");
				Assert.Contains("QuestFriendItem1/m_uiUserName: Marten", game.Labels());
				Open(game, "FriendUserListItem#2");

				// Too little ammunition: soul pays for a refill, then the sortie goes ahead.
				Open(game, "QuestStageCheckController", "OnClickButtonAttackReady");
				Assert.Contains("m_LabelTitle: 弾薬不足", game.Labels());
				Open(game, "AppDialog", "OnClickButtonYes");
				Assert.Contains("m_LabelTitle: 回復完了", game.Labels());
				Assert.Equal(soul - game.Server.State.stamina_vmoney_value, user.param.real_money);
				Assert.Equal(user.param.stamina_max, user.param.stamina);
				Open(game, "AppDialog", "OnClickButtonYes");

				game.Run("call QuestStageCheckController OnClickButtonAttackReady");
				Assert.True(game.WaitForScene("Battle", 600));
				Assert.Equal(user.param.stamina_max - 10, user.param.stamina);
				Assert.Equal(1, user.stage_progress.First(p => p.stage_id == 201).play_count);
				Assert.NotEqual(0, RuntimeData.CurrentBattleId);

				// The battle lost and the continue declined: the result's 'again' goes back to the quest.
				Assert.True(game.WaitFor(() => game.Labels().Contains("BattleStartMenu/Rule"), 600));
				game.Run("wait 30\ncall BattleScene NotifyBattleFinish Lose");
				Assert.True(game.WaitFor(() => game.Labels().Contains("BattleContinue/Info1"), 600));
				game.Run("call BattleContinueDialogController OnClickButtonNo");
				Assert.True(game.WaitFor(() => game.Labels().Contains("BattleContinueCancel/Message"), 300));
				game.Run("call BattleContinueCancelDialogController OnClickButtonYes");
				Assert.True(game.WaitForScene("Result", 600));
				Idle(game);
				Open(game, "ResultWinFriendController", "OnPressNextButton");
				Open(game, "ResultQuestRewardController", "OnPressNextButton");
				Assert.True(game.WaitFor(() => game.Labels().Contains("ResultPlatoonInfo/Again/Label"), 300));
				Assert.DoesNotContain("[exception]", game.Run("call ResultPlatoonInfoController OnPressContinueButton"));
				Assert.True(game.WaitForScene("Quest", 600));
				Idle(game);
			}
		}

		[Fact]
		public void PlatoonCheckRefusesWhatTheStageForbids()
		{
			using (GameSession game = ToQuest())
			{
				Seed state = game.Server.State;
				SeedUser user = state.users[0];
				StageData stage = state.stages[0].stage;
				PanzerData leaderTank = user.tanks.First(t => t.tank_id == 1);
				int hp = leaderTank.hp_current;

				// Over the cost limit (the platoon costs 20): one reason, shown as the dialog's title.
				stage.cost_limit = 10;
				Assert.Contains("m_LabelTitle: 部隊のコストが上限（10）を超えています", Refused(game));
				stage.cost_limit = 0;

				// The leader's tank wrecked, then in repair.
				leaderTank.hp_current = 0;
				Assert.Contains("m_LabelTitle: 隊長車が大破しています", Refused(game));
				leaderTank.hp_current = hp;
				user.repairs = new[] { new Repair { slot_no = 1, tank_id = 1, complete = Seed.Now() + 3600 } };
				Assert.Contains("m_LabelTitle: 隊長車が修理中です", Refused(game));
				user.repairs = new Repair[0];

				// A forbidden character on board and a tank the stage does not allow: both reasons listed.
				stage.forbidden_chara = new[] { new ForbiddenCharaData { name = "Aoi", character_id = 2001 } };
				stage.limit_tank = new[] { new AvailablePanzerData { model_id = 9999, short_name = "Other" } };
				string labels = Refused(game);
				Assert.Contains("m_LabelTitle: 出撃できません", labels);
				Assert.Contains("隊長車に出撃できない生徒が搭乗しています\n隊長車は出撃できない戦車です", labels);
				stage.forbidden_chara = new ForbiddenCharaData[0];
				stage.limit_tank = null;

				// The flag rule needs a flag team.
				stage.rule_type = 1;
				user.platoons[0].flag_team_no = 0;
				labels = Refused(game);
				Assert.Contains("フラッグ車が設定されていません\nフラッグ車の編成が完了していません", labels);

				// No refusal ever reached the server.
				Assert.Equal(1, user.stage_progress.First(p => p.stage_id == 101).play_count);
			}
		}

		/// <summary>The quest entered again (fresh QUEST_INIT), the first stage's sortie tried: the labels, refusal dialog open, still on the stage check.</summary>
		static string Refused(GameSession game)
		{
			game.Run("call FooterController OnClickButton 1");
			Assert.True(game.WaitFor(() => game.Labels().Contains("QuestAreaItem0/m_AreaNameLabel"), 600));
			Idle(game);
			Open(game, "QuestAreaSelectItem#1");
			Open(game, "QuestStageSelectItem#1");
			Open(game, "QuestStageCheckController", "OnClickButtonAttackReady");
			string labels = game.Labels();
			Assert.Contains("QuestStageCheck/Attack", labels);
			Assert.Equal("Quest", game.Player.Scene);
			return labels;
		}

		/// <summary>The seed's player logged in to My Page, then footer 1 (Quest) with the area list shown.</summary>
		internal static GameSession ToQuest(Action<Seed> seed = null)
		{
			GameSession game = GameSession.AtMypage(seed);
			game.Run("call FooterController OnClickButton 1");
			Assert.True(game.WaitFor(() => game.Labels().Contains("QuestAreaItem0/m_AreaNameLabel"), 600));
			Idle(game);
			return game;
		}

		/// <summary>A tap (a public handler of a live component, OnClickButton by default), then frames until the screen settles.</summary>
		internal static void Open(GameSession game, string component, string method = "OnClickButton")
		{
			string output = game.Run("call " + component + " " + method);
			Assert.DoesNotContain("[player]", output);
			Assert.DoesNotContain("[exception]", output);
			Idle(game);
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

		/// <summary>The first area and stage, the companion at that place in the list (0: none), then the sortie: the Battle scene.</summary>
		internal static void Sortie(GameSession game, int companion)
		{
			Open(game, "QuestAreaSelectItem#1");
			Open(game, "QuestStageSelectItem#1");
			if (companion > 0)
			{
				Open(game, "QuestStageCheckController", "OnClickFriendButton");
				Open(game, "FriendUserListItem#" + companion);
			}
			game.Run("call QuestStageCheckController OnClickButtonAttackReady");
			Assert.True(game.WaitForScene("Battle", 600));
		}
	}
}
