using System;
using System.Linq;
using GameServer;
using Xunit;
using static Game.Tests.MypageTests;

namespace Game.Tests
{
	/// <summary>Formation: platoons and teams edited and saved, the recommend's choice, the list sort orders.</summary>
	[Collection("game")]
	public class FormationTests
	{
		/// <summary>From My Page through the footer's formation button to the formation top.</summary>
		internal static GameSession ToFormation(Action<Seed> seed = null)
		{
			GameSession game = GameSession.AtMypage(seed);
			try
			{
				Assert.True(game.WaitFor(() => Live<MypageTopController>() != null, 600));
				game.Run("wait 30\ncall FooterController OnClickButton 3");
				Assert.True(game.WaitForScene("Formation", 600));
				Assert.True(game.WaitFor(() => Live<FormationTopController>() != null, 300));
				game.Run("wait 60");
				return game;
			}
			catch
			{
				game.Dispose();
				throw;
			}
		}

		static GameSession ToTeam(int teamNo)
		{
			GameSession game = ToFormation();
			game.Run("call FormationTopController OnClickButtonPlatoon\nwait 30");
			Assert.NotNull(Live<FormationPlatoonCustomController>());
			UIButton slot = Live<FormationSimpleTeamInfo>(t => t.gameObject.name == "0" + teamNo + "_FormationSimpleTeamInfo").transform.Find("Button").GetComponent<UIButton>();
			slot.OnClick();
			game.Run("wait 30");
			Assert.NotNull(Live<FormationTeamCustomController>());
			return game;
		}

		static TeamServerData.TankData.CrewData Seat(SeedUser u, int teamNo, int seat)
		{
			return u.platoons.First(p => p.platoon_no == 1).team.First(t => t.team_no == teamNo).tank.crew.FirstOrDefault(c => c.position_no == seat);
		}

		/// <summary>Opens the crew choice of a seat of the team shown and taps the character named (null: the take-off row).</summary>
		static void PickCrew(GameSession game, int icon, string name)
		{
			game.Run("call CharaIcon#" + icon + " OnClickButton\nwait 30");
			if (name == null)
			{
				Live<FormationCharaCompositionListItem>(i => i.ItemData.removed).OnClickButtonRemove();
			}
			else
			{
				Live<FormationCharaCompositionListItem>(i => i.ItemData.data != null && i.ItemData.data.name == name).OnClickButton();
			}
			game.Run("wait 5\ncall FormationCharaCompositionController OnClickButtonDecide\nwait 30");
			Assert.NotNull(Live<FormationTeamCustomController>());
		}

		[Fact]
		public void ACrewSwapIsSavedLeavingAsksFirstAndAnEmptySeatIsRefused()
		{
			using (GameSession game = ToTeam(2))
			{
				SeedUser me = game.Server.State.users[0];
				Assert.Contains("Status/Attack/Value: 541", game.Labels());

				// Mika (team 1's gunner) takes team 2's commander seat; Nao goes to Mika's seat.
				PickCrew(game, 1, "Mika");
				string labels = game.Labels();
				Assert.Contains("Crew/CmnCharaIcon/Status/Name: Mika", labels);
				Assert.Contains("Status/Attack/Value: 556", labels);
				Assert.Equal(4, Seat(me, 2, 1).card_id);

				// Leaving with the edit unsaved asks; "no" stays.
				game.Run("call FooterController OnClickButton 0\nwait 30");
				Assert.Contains("Dialog/m_LabelTitle: 編成の破棄", game.Labels());
				game.Run("call AppDialog OnClickButtonNo\nwait 60");
				Assert.Equal("Formation", game.Player.Scene);

				game.Run("call FormationTeamCustomController OnClickButtonDecide\nwait 30");
				Assert.Equal(2, Seat(me, 2, 1).card_id);
				Assert.Equal(4, Seat(me, 1, 3).card_id);

				// Taking the commander off leaves a seat that must be filled: decide is refused, nothing is sent.
				PickCrew(game, 1, null);
				game.Run("call FormationTeamCustomController OnClickButtonDecide\nwait 30");
				Assert.Contains("DialogScrollList/m_LabelTitle: 空席があります", game.Labels());
				Assert.Equal(2, Seat(me, 2, 1).card_id);
			}
		}
		[Fact]
		public void APlatoonEditIsSavedFromAPageThatHoldsNoPlatoon()
		{
			using (GameSession game = ToFormation())
			{
				SeedUser me = game.Server.State.users[0];
				game.Run("call FormationTopController OnClickButtonPlatoon\nwait 30");
				FormationPlatoonCustomController platoons = Live<FormationPlatoonCustomController>();

				// The first platoon's AI is changed to the second choice, then the list is swiped to the third page (the seed has two platoons).
				Live<FormationPlatoonCustomListItem>(i => i.ItemData.data != null && i.ItemData.data.No == 1).transform.Find("AI").GetComponent<UIButton>().OnClick();
				platoons.GetComponentInChildren<ListItemAdapter>().ScrollByPage(2);
				game.Run("wait 30");
				platoons.transform.Find("Decide").GetComponent<UIButton>().OnClick();
				WaitInput(game);
				Assert.Equal(1, me.platoons.First(p => p.platoon_no == 1).pvp_ai_type);
				Assert.Equal(1, me.setting.select_platoon_no);
			}
		}

		static PanzerData Tank(int id, int attack)
		{
			SeatData Crew(int no) => new SeatData { position_no = no, indispensable = true, attack_ratio = 10000, defense_ratio = 10000, hit_ratio = 10000, evade_ratio = 10000, load_speed_ratio = 10000 };
			return new PanzerData { tank_id = id, item_id = 3000 + id, crew = new[] { Crew(1), Crew(3), Crew(5) },
				parts_weapon = new PanzerPartsData { attack = attack }, parts_armor = new PanzerPartsData { hp = 100 }, parts_drive = new PanzerPartsData() };
		}

		static CharaData Chara(int id, int attack, int hit, int defense)
		{
			return new CharaData { card_id = id, character_id = 2000 + id, item_id = 2000 + id, name = "C" + id, attack = attack, hit = hit, defense = defense };
		}

		static int[] Crew(TeamData team)
		{
			return new[] { 1, 3, 5 }.Select(seat => team.charaArray.First(c => c.seat_type == seat).data.card_id).ToArray();
		}

		[Fact]
		public void RecommendPutsTheStrongestTankFirstAndEachSeatsBestCharacterWinningClashesBySeatPriority()
		{
			PanzerData[] tanks = { Tank(1, 200), Tank(2, 400) };
			CharaData[] charas = { Chara(1, 300, 100, 100), Chara(2, 280, 290, 90), Chara(3, 100, 120, 300), Chara(4, 200, 200, 200), Chara(5, 150, 150, 150), Chara(6, 50, 60, 70) };
			var attack = new FormationRecommend.RecommendConfigData(FormationRecommend.RecommendLockType.NONE, FormationRecommend.RecommendParamType.ATTACK, false);

			// Leader team: the tank with the higher attack, commander by attack, gunner by hit, driver by defense.
			// Team 2: card 4 leads in all three seats; the commander seat (attack's priority) keeps it, then the
			// gunner keeps card 5 (it loses more by stepping down than the driver does).
			PlatoonData platoon = new PlatoonData(1);
			Assert.Equal(1, FormationRecommend.RecommendPlatoon(ref platoon, tanks, charas, attack));
			Assert.Equal(2, platoon.teamArray[0].panzer.data.tank_id);
			Assert.Equal(new[] { 1, 2, 3 }, Crew(platoon.teamArray[0]));
			Assert.Equal(1, platoon.teamArray[1].panzer.data.tank_id);
			Assert.Equal(new[] { 4, 5, 6 }, Crew(platoon.teamArray[1]));
			Assert.True(platoon.teamArray.Skip(2).All(t => t.IsEmpty));

			// A team editing: only free tanks and characters count; two characters for three needed seats fail (-2).
			TeamData team = platoon.teamArray[1];
			team.BreakUp();
			Assert.Equal(-2, FormationRecommend.RecommendTeam(platoon, tanks, charas.Take(5).ToArray(), ref team, attack, true));
			Assert.True(team.IsEmpty);
		}

		[Fact]
		public void SortOrdersOfTheTankCrewAndCharacterLists()
		{
			int panzerSort = RuntimeData.FormationPanzerSortTypePanzer, charaSort = RuntimeData.FormationCharaSortTypeChara, catalogSort = RuntimeData.CharaTmpSortTypeParam;
			try
			{
				var tanks = new[] { Tank(1, 200), Tank(2, 400), Tank(3, 300) }.Select(t => new FormationPanzerCompositionListItem.Data { data = t }).ToList();
				RuntimeData.FormationPanzerSortTypePanzer = (int)ESortTypePanzer.eAttack;
				tanks.Sort(FormationPanzerCompositionListItem.Compare);
				Assert.Equal(new[] { 2, 3, 1 }, tanks.Select(t => t.data.tank_id));
				tanks[0].data.model_id = 30; tanks[1].data.model_id = 10; tanks[2].data.model_id = 20;
				RuntimeData.FormationPanzerSortTypePanzer = (int)ESortTypePanzer.eModelID;
				tanks.Sort(FormationPanzerCompositionListItem.Compare);
				Assert.Equal(new[] { 3, 1, 2 }, tanks.Select(t => t.data.tank_id));

				var crew = new[] { Chara(1, 100, 0, 0), Chara(2, 300, 0, 0), Chara(3, 200, 0, 0) };
				crew[0].level = 5; crew[1].level = 1; crew[2].level = 3;
				var crewItems = crew.Select(c => new FormationCharaCompositionListItem.Data { data = c }).ToList();
				RuntimeData.FormationCharaSortTypeChara = (int)ESortTypeChara.eLevel;
				crewItems.Sort(FormationCharaCompositionListItem.Compare);
				Assert.Equal(new[] { 1, 3, 2 }, crewItems.Select(c => c.data.card_id));
				RuntimeData.FormationCharaSortTypeChara = (int)ESortTypeChara.eAttack;
				crewItems.Sort(FormationCharaCompositionListItem.Compare);
				Assert.Equal(new[] { 2, 3, 1 }, crewItems.Select(c => c.data.card_id));

				// The character lists: "date up" puts the newest card first, "level up" the lowest level first.
				var catalog = crew.Select(c => new CharaCatalogListItem.Data { data = c }).ToList();
				RuntimeData.CharaTmpSortTypeParam = (int)ESortTypeParam.eDateUp;
				catalog.Sort(CharaCatalogListItem.Compare);
				Assert.Equal(new[] { 3, 2, 1 }, catalog.Select(c => c.data.card_id));
				RuntimeData.CharaTmpSortTypeParam = (int)ESortTypeParam.eLevelUp;
				catalog.Sort(CharaCatalogListItem.Compare);
				Assert.Equal(new[] { 2, 3, 1 }, catalog.Select(c => c.data.card_id));
			}
			finally
			{
				RuntimeData.FormationPanzerSortTypePanzer = panzerSort;
				RuntimeData.FormationCharaSortTypeChara = charaSort;
				RuntimeData.CharaTmpSortTypeParam = catalogSort;
			}
		}
		static CharaCatalogListItem Card(int cardId)
		{
			return Live<CharaCatalogListItem>(i => i.transform.parent.name == "List" && i.ItemData.data.card_id == cardId);
		}

		[Fact]
		public void TwoCharactersAreSoldForTheirPriceAndProtectedOrServingOnesCannotBePicked()
		{
			using (GameSession game = ToFormation())
			{
				SeedUser me = game.Server.State.users[0];
				game.Run("call FormationTopController OnClickButtonCharaCatalog\nwait 30");
				// Card 11's protect toggle, tapped in the list, protects it on the server: it can't be sold.
				Card(11).GetComponentInChildren<UIToggle>().OnClick();
				game.Run("wait 30\ncall CharaCatalogController OnClickButtonChangeMode\nwait 10");
				Assert.True(me.characters.First(c => c.card_id == 11).protect);
				Assert.False(Card(11).GetComponent<UIButton>().isEnabled);
				Assert.False(Card(10).GetComponent<UIButton>().isEnabled);
				Assert.False(Card(1).GetComponent<UIButton>().isEnabled);
				Card(8).OnClickButton();
				Card(9).OnClickButton();
				Assert.Contains("SelectMenu/Result/Value: 300", game.Labels());

				game.Run("call FooterController OnClickButtonSelectMenuDecide\nwait 30");
				Assert.Contains("2人の隊員を売却しますか？", game.Labels());
				game.Run("call AppDialog OnClickButtonYes\nwait 30");
				Assert.DoesNotContain(me.characters, c => c.card_id == 8 || c.card_id == 9);
				Assert.Equal(12300, me.param.game_money);
				string labels = game.Labels();
				Assert.Contains("UserInfo/GameMoney: 12300", labels);
				Assert.Contains("300の資金を獲得しました。", labels);
				Assert.Contains("CharaCatalog/Count: 所持数 9/50", labels);
			}
		}

		[Fact]
		public void ASkillUpWithTwoMaterialsShowsThePreviewPlaysItsMovieAndReturnsWithTheNewLevel()
		{
			using (GameSession game = ToFormation())
			{
				SeedUser me = game.Server.State.users[0];
				game.Run("call FormationTopController OnClickButtonCharaSkillUp\nwait 30");
				Card(1).OnClickButton();
				game.Run("wait 30");
				Assert.NotNull(Live<CharaMaterialSelectController>());
				// Protected (card 10) and serving (card 4) characters can't be material.
				Assert.False(Card(10).GetComponent<UIButton>().isEnabled);
				Assert.False(Card(4).GetComponent<UIButton>().isEnabled);

				// Card 7 is the same character (exp 1 x the ratio 2.0), card 8 another (1): 3 exp, level 2; 2 x 100 money.
				Card(7).OnClickButton();
				Card(8).OnClickButton();
				game.Run("call FooterController OnClickButtonSelectMenuDecide\nwait 30");
				string labels = game.Labels();
				Assert.Contains("CharaWindowSkillUpConfirm/Source/SkillLevel/Value: [FF0000]2[FFFFFF]/5", labels);
				Assert.Contains("CharaWindowSkillUpConfirm/Exp/Value: 3", labels);
				Assert.Contains("CharaWindowSkillUpConfirm/Price/Value: 200", labels);

				game.Run("call CharaWindowSkillUpConfirmDialog OnClickButtonDecide");
				Assert.True(game.WaitForScene("CharaSkillUpMovie", 300));
				CharaData aoi = me.characters.First(c => c.card_id == 1);
				Assert.Equal(2, aoi.team_skill_level);
				Assert.Equal(3, aoi.team_skill_exp);
				Assert.DoesNotContain(me.characters, c => c.card_id == 7 || c.card_id == 8);
				Assert.Equal(11800, me.param.game_money);

				// A tap skips the movie, the next one leaves it.
				game.Run("wait 60\ntap\nwait 5\ntap");
				Assert.True(game.WaitForScene("Formation", 300));
				Assert.True(game.WaitFor(() => Live<CharaSkillUpResultController>() != null, 300));
				Assert.Contains("CharaSkillUpResult/SkillLevel/Value: [FF0000]2[FFFFFF]/5", game.Labels());

				// 閉じる goes back to the list the skill-up started from, with the new level, and the footer's material bar gone.
				game.Run("wait 30\ncall CharaSkillUpResultController OnClickButtonDecide\nwait 60");
				Assert.Equal("Formation", game.Player.Scene);
				Assert.Equal("Lv(2/5)", Card(1).transform.Find("Info2/TeamSkill/Level").GetComponent<UILabel>().text);
				Assert.DoesNotContain("SelectMenu/Select/Value", game.Labels());

				// Back to My Page (the scene parameter the movie set would otherwise open the next session's title on menu 6).
				game.Run("wait 30\ncall FooterController OnClickButton 0");
				Assert.True(game.WaitForScene("Mypage", 300));
			}
		}

		static PanzerPartsCatalogListItem Part(int partsId)
		{
			return Live<PanzerPartsCatalogListItem>(i => i.transform.parent.name == "List" && i.ItemData.data.parts_id == partsId);
		}

		[Fact]
		public void ADamagedTankIsRepairedItsTimeCountsDownQuickRepairSpendsSoulAndSparePartsAreSold()
		{
			using (GameSession game = ToFormation())
			{
				SeedUser me = game.Server.State.users[0];
				// The damaged tank's detail, opened from the tank list, offers repair (not remodel); its repair goes to the dock.
				game.Run("call FormationTopController OnClickButtonPanzer\nwait 30");
				Live<PanzerCatalogListItem>(i => i.transform.parent.name == "List" && i.ItemData.data.tank_id == 3).OnClickButton();
				game.Run("wait 30");
				string detail = game.Labels();
				Assert.Contains("CmnPanzerDetailInfo/Detail/Repair/QuickRepair/Label: 高速修理", detail);
				Assert.DoesNotContain("CmnPanzerDetailInfo/Detail/Remodel", detail);
				game.Run("call PanzerDetailInfoController OnClickButtonRepair\nwait 30\ncall AppDialog OnClickButtonYes\nwait 60");
				Assert.Equal(3, Assert.Single(me.repairs).tank_id);
				// The tank's repair time (600 s), as the window showed it before the start, shown as time left.
				Assert.Matches("PanzerRepairFactoryListItem0/Panzer/RepairTime: 00:(10:00|09:5)", game.Labels());

				int soul = me.param.real_money;
				game.Run("call PanzerRepairFactoryListItem#1 OnClickButton\nwait 30");
				Assert.Contains("FastRepairDialog/m_LabelTitle: 高速修理", game.Labels());
				game.Run("call AppDialog OnClickButtonYes\nwait 30");
				Assert.Empty(me.repairs);
				Assert.Equal(900, me.tanks.First(t => t.tank_id == 3).hp_current);
				Assert.Contains("CompleteRepairDialog/m_LabelTitle: 修理完了", game.Labels());
				Assert.Equal(soul - game.Server.State.quick_repair_price, me.param.real_money);

				// The parts list's sell mode: the rows of an equipped part (12) and a protected one (9) take no tap;
				// the two spares tapped (7 and 8) are sold.
				game.Run("call AppDialog OnClickButtonYes\nwait 30\ncall FooterController OnClickButton 3\nwait 300\ncall FormationTopController OnClickButtonPanzerParts\nwait 30");
				Part(9).GetComponentInChildren<UIToggle>().OnClick();
				game.Run("wait 30\ncall PanzerPartsCatalogController OnClickButtonChangeMode\nwait 10");
				foreach (int id in new[] { 12, 9, 7, 8 })
				{
					Part(id).GetComponent<UIButton>().OnClick();
				}
				game.Run("call FooterController OnClickButtonSelectMenuDecide\nwait 30\ncall AppDialog OnClickButtonYes\nwait 30");
				Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 9, 10, 11, 12 }, me.parts.Select(p => p.parts_id).OrderBy(id => id));
				Assert.Equal(12600, me.param.game_money);
				Assert.Contains("600の資金を獲得しました。", game.Labels());
			}
		}

		[Fact]
		public void TheDockShowsARepairsEndAndListsTheMostIntactDamagedTankFirst()
		{
			// Tank 2 in slot 2 is done in 2 s; tanks 3 (300 hp) and 1 (100 hp) are damaged and free.
			using (GameSession game = ToFormation(seed =>
			{
				SeedUser me = seed.users[0];
				me.tanks.First(t => t.tank_id == 1).hp_current = 100;
				me.repairs = new[] { new Repair { slot_no = 2, tank_id = 2, complete = Seed.Now() + 2 } };
			}))
			{
				game.Run("call FormationTopController OnClickButtonPanzerRepair\nwait 30");
				Assert.DoesNotContain("PanzerRepairFactoryListItem1/Panzer/FinishText", game.Labels());
				game.Run("wait 120");
				Assert.Contains("PanzerRepairFactoryListItem1/Panzer/FinishText: 修理完了", game.Labels());

				// The empty slot's tank choice: 33% hp before 6% hp, though tank 1's id comes first.
				game.Run("call PanzerRepairFactoryListItem#1 OnClickButton\nwait 60");
				string labels = game.Labels();
				Assert.Contains("PanzerRepairSelectPanzerListItem0/Icon/m_EnduranceValueLabel: 300", labels);
				Assert.Contains("PanzerRepairSelectPanzerListItem1/Icon/m_EnduranceValueLabel: 100", labels);
			}
		}

		[Fact]
		public void SkillExpPriceAndRepairTimeRules()
		{
			// The server sends the same-character ratio x 10000; a material gives its skill level (at least 1),
			// the same character's times the ratio, the sum rounded down; awakening costs the materials' power-up costs.
			var data = new FormationScene.FormationServerData { skill_exp_same_chara_ratio = 15000 };
			Assert.Equal(1.5f, data.SkillExpSameCharaRatio);
			CharaData[] materials = { new CharaData { character_id = 1, team_skill_level = 3 }, new CharaData { character_id = 2, team_skill_level = 0 },
				new CharaData { character_id = 1, team_skill_level = 1, skill_power_up_cost = 250 } };
			Assert.Equal(7, AppUtil.CalcSkillPowerUpExp(materials, 1, data.SkillExpSameCharaRatio));
			Assert.Equal(5, AppUtil.CalcSkillPowerUpExp(materials, 2, data.SkillExpSameCharaRatio));
			Assert.Equal(250, AppUtil.CalcAwakeCost(materials));

			// Time left = repair time - (now - time received): counts down, and below zero the repair is done.
			var tank = new PanzerData { repair_time = 100, in_warehouse = true, hp_current = 1, hp = 10 };
			tank.Init();
			Assert.InRange(tank.RepairTime, 99, 100);
			Assert.Equal(PanzerStatus.eUnderRepair, tank.Status);
			tank.get_time -= 150;
			Assert.True(tank.RepairTime < 0 && tank.IsCompleteRepair);
			Assert.Equal(PanzerStatus.eIncomplete, tank.Status);
			var garage = new GarageData(1) { tank_id = 3, complete_sec = 60 };
			garage.Init();
			garage.get_time -= 20;
			Assert.InRange(garage.RepairTime, 39, 40);
		}
	}
}
