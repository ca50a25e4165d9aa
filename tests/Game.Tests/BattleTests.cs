using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

namespace Game.Tests
{
	/// <summary>The quest battle on the hex map against the AI, its continue and retire.</summary>
	[Collection("game")]
	public class BattleTests
	{
		[Fact]
		public void QuestBattleIsFoughtToAWinThatTheServerSettles()
		{
			// Every enemy tank carries a drop box.
			using (GameSession game = ToBattle(s => s.stages[0].battle.drop_rate = 1000))
			{
				SeedUser user = game.Server.State.users[0];
				int clears = user.Progress(101).clear_count;

				// One turn by hand; then turn skip and triple speed play the rest with no Ready pressed.
				Assert.True(game.WaitFor(ReadyEnabled, 1800));
				Assert.Contains("08_BattleHeader/Turn: 1", game.Labels());
				game.Run("call BattleOperationMenuController OnClickButtonReady");
				game.Run("call UIToggle#2 OnClick\ncall BattleSpeedChangeButton SendMessage OnClick");
				Assert.Equal(3f, BattleTime.timeScale);
				Assert.True(BattleData.doubleSpeed);
				Assert.True(game.WaitFor(() => Cutin() != null, 6000));
				Assert.Equal("BattleWin", Cutin().name);
				game.Run("wait 30");

				// Every enemy tank is gone from the map, the player's are still on it.
				string labels = game.Labels();
				Assert.DoesNotContain("m_PanzerRoot/BattlePanzerR", labels);
				Assert.Contains("m_PanzerRoot/BattlePanzerL", labels);
				Assert.True(BattleData.currentTurn >= 2);
				game.Run("call CutinBattleFinish SendMessage OnClick");
				Assert.True(game.WaitForScene("Result", 600));
				Assert.Equal(clears + 1, user.Progress(101).clear_count);

				// The two boxes open one after the other by their clips' events, then Next shows and a tap on it goes on.
				QuestTests.Idle(game);
				MypageTests.Click(game, "Next");
				Assert.True(game.WaitFor(() => game.Labels().Contains("ResultTrainingReward/Next/Label"), 300));
				Assert.Contains("ResultTrainingReward/Items/ResultItem1/", game.Labels());
				MypageTests.Click(game, "Next");
				Assert.True(game.WaitFor(() => game.Labels().Contains("ResultPlatoonInfo/"), 300));
			}
		}

		[Fact]
		public void LostBattleContinuesForSoulAndDecliningTheNextSendsTheLoss()
		{
			// Enemies that hit whatever they aim at and wreck it, and cannot be wrecked.
			using (GameSession game = ToBattle(s => {
				foreach (BattlePanzerData enemy in s.stages[0].battle.enemy)
				{
					enemy.attack_total = 5000;
					enemy.hit_total = 5000;
					enemy.hp_current = enemy.hp_max = 100000;
				}
			}))
			{
				SeedUser user = game.Server.State.users[0];
				int soul = user.param.real_money;
				int price = game.Server.State.continue_price;
				int clears = user.Progress(101).clear_count;

				// Lost: the continue offer shows the price and what the user has.
				UntilContinueOffered(game);
				string labels = game.Labels();
				Assert.Contains("BattleContinue/Allow/Use: " + price, labels);
				Assert.Contains("BattleContinue/Allow/Have: " + soul, labels);

				// Yes: the server takes the soul, the player's tanks are back and the battle goes on.
				int turn = BattleData.currentTurn;
				game.Run("call BattleContinueDialogController OnClickButtonYes");
				Assert.True(game.WaitFor(ReadyEnabled, 900));
				Assert.Equal(soul - price, user.param.real_money);
				Assert.Equal(turn + 1, BattleData.currentTurn);
				Assert.Contains("m_PanzerRoot/BattlePanzerL1", game.Labels());

				// Lost again; No, then yes to giving up: the loss goes to the server and the result screen follows.
				UntilContinueOffered(game);
				game.Run("call BattleContinueDialogController OnClickButtonNo");
				Assert.True(game.WaitFor(() => game.Labels().Contains("BattleContinueCancel/Message"), 300));
				game.Run("call BattleContinueCancelDialogController OnClickButtonYes");
				Assert.True(game.WaitForScene("Result", 600));
				Assert.Equal(soul - price, user.param.real_money);
				Assert.Equal(clears, user.Progress(101).clear_count);
				Assert.All(user.tanks.Where(t => t.tank_id <= 2), t => Assert.Equal(0, t.hp_current));
			}
		}

		[Fact]
		public void RetireFromThePauseMenuSendsTheTanksStateAndLeavesForMyPage()
		{
			// Enemies that hit often but cannot wreck a tank in one turn.
			using (GameSession game = ToBattle(s => {
				foreach (BattlePanzerData enemy in s.stages[0].battle.enemy)
				{
					enemy.attack_total = 450;
					enemy.hit_total = 5000;
				}
			}))
			{
				SeedUser user = game.Server.State.users[0];
				int clears = user.Progress(101).clear_count;
				Ready(game);
				Assert.True(game.WaitFor(ReadyEnabled, 1800));
				Assert.True(System.IO.File.Exists(System.IO.Path.Combine(game.DataDir, "SaveData", "battle.dat")));

				game.Run("call BattlePauseMenuController OnOpenWindow\nwait 10");
				Assert.True(BattleTime.isStop);
				Assert.Contains("PauseMenu/Window/Retire/Label: リタイア", game.Labels());
				game.Run("call BattlePauseMenuWindow OnClickRetireButton\nwait 10");
				Assert.Contains("リタイアしますか？", game.Labels());
				game.Run("call AppDialog OnClickButtonYes");
				Assert.True(game.WaitForScene("Mypage", 900));

				// The hit tank's hp as the battle left it; no clear; the resume saves are gone.
				Assert.Contains(user.tanks.Where(t => t.tank_id <= 2), t => t.hp_current > 0 && t.hp_current < t.MaxHp);
				Assert.Equal(clears, user.Progress(101).clear_count);
				Assert.False(System.IO.File.Exists(System.IO.Path.Combine(game.DataDir, "SaveData", "battle.dat")));
			}
		}

		[Fact]
		public void TurnLimitLosesTheQuestWithoutAContinueOffer()
		{
			// One turn, and tanks that cannot be wrecked in it.
			using (GameSession game = ToBattle(s => {
				s.stages[0].battle.turn_limit = 1;
				foreach (BattlePanzerData enemy in s.stages[0].battle.enemy)
				{
					enemy.hp_current = enemy.hp_max = 100000;
				}
			}))
			{
				SeedUser user = game.Server.State.users[0];
				int soul = user.param.real_money;
				int clears = user.Progress(101).clear_count;
				Ready(game);
				Assert.True(game.WaitFor(() => Cutin() != null, 1800));
				Assert.Equal(1, BattleData.currentTurn);
				Assert.Equal("BattleLose", Cutin().name);
				game.Run("wait 60");
				Assert.False(ContinueOffered());
				game.Run("call CutinBattleFinish SendMessage OnClick");
				Assert.True(game.WaitForScene("Result", 600));
				Assert.Equal(soul, user.param.real_money);
				Assert.Equal(clears, user.Progress(101).clear_count);
			}
		}

		[Fact]
		public void FlagRuleIsWonWhenTheEnemyFlagTankFallsAlone()
		{
			// The enemy's flag tank breaks at the first hit; its other tank cannot be broken.
			using (GameSession game = ToBattle(s => {
				s.stages[0].stage.rule_type = 1;
				BattlePanzerData[] enemy = s.stages[0].battle.enemy;
				Assert.True(enemy[0].is_flag);
				enemy[0].hp_current = 1;
				enemy[1].hp_current = enemy[1].hp_max = 100000;
			}))
			{
				Assert.True(game.WaitFor(ReadyEnabled, 1800));
				game.Run("call UIToggle#2 OnClick\ncall BattleOperationMenuController OnClickButtonReady");
				Assert.True(game.WaitFor(() => Cutin() != null, 6000));
				Assert.Equal("BattleWin", Cutin().name);
				string labels = game.Labels();
				Assert.DoesNotContain("m_PanzerRoot/BattlePanzerR1/", labels);
				Assert.Contains("m_PanzerRoot/BattlePanzerR2/", labels);
			}
		}

		[Fact]
		public void BattleLeftMidwayIsResumedAtItsTurnOrReportedOnceAfterTheNextStarts()
		{
			// Every enemy tank carries a drop box (saved with the setup).
			using (GameSession game = ToBattle(s => {
				s.stages[0].battle.drop_rate = 1000;
				foreach (BattlePanzerData enemy in s.stages[0].battle.enemy)
				{
					enemy.hp_current = enemy.hp_max = 100000;
				}
			}))
			{
				Ready(game);
				Assert.True(game.WaitFor(ReadyEnabled, 1800));
				Ready(game);
				Assert.True(game.WaitFor(ReadyEnabled, 1800));
				Assert.Equal(3, BattleData.currentTurn);
				int[] life = Panzers().Select(p => p.parameter.currentLife).ToArray();
				Assert.Contains(life, l => l < 100000 && l > 0);

				string[] saves = { Path.Combine(game.DataDir, "SaveData", "battleinit.dat"), Path.Combine(game.DataDir, "SaveData", "battle.dat") };
				byte[][] saved = saves.Select(File.ReadAllBytes).ToArray();

				// The app started again on the same data: Startup asks, yes goes back into the battle.
				game.Restart();
				Assert.True(game.WaitFor(() => game.Labels().Contains("中断した戦闘があります。"), 1800));
				game.Run("call AppDialog OnClickButtonYes");
				Assert.True(game.WaitForScene("Battle", 900));
				Assert.True(game.WaitFor(ReadyEnabled, 1800));
				Assert.Equal(3, BattleData.currentTurn);
				Assert.Equal(life, Panzers().Select(p => p.parameter.currentLife).ToArray());

				// Again, and no: the battle is reported and settled, the resume data deleted.
				game.Restart();
				Assert.True(game.WaitFor(() => game.Labels().Contains("中断した戦闘があります。"), 1800));
				game.Run("call AppDialog OnClickButtonNo");
				Assert.True(game.WaitForScene("Mypage", 900));
				Assert.DoesNotContain(saves, File.Exists);

				// The same data once more (the app stopped before it deleted them): the server has settled the
				// battle, its message closes and Startup goes on to My Page, deleting them.
				for (int i = 0; i < saves.Length; i++)
				{
					File.WriteAllBytes(saves[i], saved[i]);
				}
				game.Restart();
				Assert.True(game.WaitFor(() => game.Labels().Contains("クリア報酬は獲得済みです。"), 1800));
				game.Run("call AppSystemDialog OnLeftButton");
				Assert.True(game.WaitForScene("Mypage", 900));
				Assert.DoesNotContain(saves, File.Exists);
			}
		}

		[Fact]
		public void HitDamageAndCriticalFollowTheBattleConstants()
		{
			using (GameSession game = ToBattle())
			{
				Assert.True(game.WaitFor(ReadyEnabled, 1800));
				Battle.BattlePanzer[] p = Panzers();
				Battle.BattleParameter attacker = p[0].parameter, target = p[2].parameter;
				int diff = attacker.attack - target.defense;
				float f1 = (diff * BattleConst.DAMAGE_CALC_ADJUST1 / 1000f + BattleConst.GetDamageFloatingValue(diff) / 1000f)
					* BattleConst.GetDamageAttackCoefficient(attacker.attack) / 1000f * BattleConst.GetDamageDefenceCoefficient(target.defense) / 1000f;
				mt19937.sgenrand(12345);
				bool critical;

				// No spread, no critical: ((atk-def)c1+c2)c3c4, rounded.
				BattleConst.DAMAGE_RANDOM_RATE_MIN = BattleConst.DAMAGE_RANDOM_RATE_MAX = 1000;
				BattleConst.CRITICAL_HIT_RATE = 0;
				Assert.Equal((int)(f1 + 0.5f), target.CalcDamage(attacker, out critical));
				Assert.False(critical);

				// Always critical: the critical rate is added to the roll.
				BattleConst.CRITICAL_HIT_RATE = 1000;
				Assert.Equal((int)(f1 * (1000 + BattleConst.CRITICAL_HIT_ADD_DAMAGE_RATE) / 1000f + 0.5f), target.CalcDamage(attacker, out critical));
				Assert.True(critical);

				// A spread of 900..1100 per mille stays inside its bounds and varies.
				BattleConst.CRITICAL_HIT_RATE = 0;
				BattleConst.DAMAGE_RANDOM_RATE_MIN = 900;
				BattleConst.DAMAGE_RANDOM_RATE_MAX = 1100;
				int[] rolls = Enumerable.Range(0, 200).Select(i => target.CalcDamage(attacker, out critical)).ToArray();
				Assert.All(rolls, d => Assert.InRange(d, (int)(f1 * 0.9f), (int)(f1 * 1.1f + 0.5f)));
				Assert.True(rolls.Distinct().Count() > 10);

				// The floor.
				BattleConst.DAMAGE_MIN = 100000;
				Assert.Equal(100000, target.CalcDamage(attacker, out critical));

				// Hit rate: at least HIT_RATE_MIN per mille; 1000 never misses, a hopeless rate with a 0 floor always does.
				BattleConst.HIT_RATE_MIN = 1000;
				Assert.DoesNotContain(true, Enumerable.Range(0, 200).Select(i => target.CheckEvasion(attacker)));
				BattleConst.HIT_RATE_MIN = 0;
				BattleConst.HITRATE_CALC_ADJUST2 = -100000000;
				Assert.DoesNotContain(false, Enumerable.Range(0, 200).Select(i => target.CheckEvasion(attacker)));
			}
		}

		[Fact]
		public void AiTargetsTheNearestTheFlagOrTheWeakestByItsJob()
		{
			using (GameSession game = ToBattle())
			{
				Assert.True(game.WaitFor(ReadyEnabled, 1800));
				Battle.BattlePanzer[] p = Panzers();
				var left = p.Where(x => x.group == Battle.Group.Left).ToList();
				var right = p.Where(x => x.group == Battle.Group.Right).ToList();
				Battle.BattlePanzer ai = right[1];          // starts level with the second player tank
				Assert.True(left[0].isFlag);
				byte[] file = System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "AI", "ai_001.bytes"));

				// Attack (job 1): the nearest; everything at once (job 2): the flag tank.
				Assert.Same(left[1], AiTarget(ai, Battle.StrategyType.Attack, new AI.AIReader().ReadAI(file), left, right));
				Assert.Same(left[0], AiTarget(ai, Battle.StrategyType.Everything, new AI.AIReader().ReadAI(file), left, right));

				// Job 3: the tank with the least life.
				AI.AIInfo weakest = new AI.AIReader().ReadAI(file);
				weakest.jobs[weakest.actInfos[weakest.strategyInfos[(int)Battle.StrategyType.Attack].actIndex].jobIndex].jobNo = 3;
				left[0].parameter.currentLife = 10;
				Assert.Same(left[0], AiTarget(ai, Battle.StrategyType.Attack, weakest, left, right));
			}
		}

		/// <summary>The player tank nearest to the end of the route a fresh AI plans for the tank with the given strategy.</summary>
		static Battle.BattlePanzer AiTarget(Battle.BattlePanzer panzer, Battle.StrategyType strategy, AI.AIInfo info, System.Collections.Generic.List<Battle.BattlePanzer> left, System.Collections.Generic.List<Battle.BattlePanzer> right)
		{
			panzer.selectStrategyType = strategy;
			var ai = new AI.AIControl();
			ai.SetData(info, BattleManager.mapControl.GetMapData(), panzer);
			Vector2i end = ai.Run(BattleData.currentTurn, left, right).target_hex.Last();
			UnityEngine.Vector2 at = BattleManager.mapControl.GetHex2Pos(end);
			return left.OrderBy(x => UnityEngine.Vector2.Distance(at, BattleManager.mapControl.GetHex2Pos(x.currentPos))).First();
		}

		/// <summary>The seed's player logged in, the first stage chosen, its sortie: the battle's start menu shown.</summary>
		static GameSession ToBattle(Action<Seed> seed = null)
		{
			// A started app holds no battle save in memory (the game's statics outlive a test's session).
			SaveDataAccessor<SDBattleInitData>.Delete();
			SaveDataAccessor<SDBattleData>.Delete();
			GameSession game = GameSession.AtMypage(seed);
			game.Run("call FooterController OnClickButton 1");
			Assert.True(game.WaitFor(() => game.Labels().Contains("QuestAreaItem0/m_AreaNameLabel"), 600));
			game.Run("wait 30\ncall QuestAreaSelectItem#1 OnClickButton\nwait 60\ncall QuestStageSelectItem#1 OnClickButton\nwait 60\ncall QuestStageCheckController OnClickButtonAttackReady");
			Assert.True(game.WaitForScene("Battle", 600));
			Assert.True(game.WaitFor(() => game.Labels().Contains("BattleStartMenu/Start/Label"), 900));
			game.Run("call BattleStartMenuController OnClickButtonStart");
			return game;
		}

		/// <summary>Waits for the operation phase and presses Ready.</summary>
		static void Ready(GameSession game)
		{
			Assert.True(game.WaitFor(ReadyEnabled, 1800));
			game.Run("call BattleOperationMenuController OnClickButtonReady");
		}

		/// <summary>Presses Ready at each operation phase until the continue dialog is offered.</summary>
		static void UntilContinueOffered(GameSession game)
		{
			for (int turn = 0; turn < 30 && !ContinueOffered(); turn++)
			{
				Assert.True(game.WaitFor(() => ReadyEnabled() || ContinueOffered(), 1800));
				if (!ContinueOffered())
				{
					game.Run("call BattleOperationMenuController OnClickButtonReady");
				}
			}
			Assert.True(ContinueOffered());
			game.Run("wait 10");
		}

		static bool ContinueOffered()
		{
			var dialog = (BattleContinueDialogController)UnityEngine.Object.FindObjectOfType(typeof(BattleContinueDialogController));
			return dialog != null && dialog.IsOpen;
		}

		/// <summary>The tanks on the map, left side first, each side in its order.</summary>
		static Battle.BattlePanzer[] Panzers()
		{
			var map = (MEMapControl)UnityEngine.Object.FindObjectOfType(typeof(MEMapControl));
			return map.panzerRootTransform.GetComponentsInChildren<Battle.BattlePanzer>()
				.OrderBy(p => p.group).ThenBy(p => p.data.order_no).ToArray();
		}

		static bool ReadyEnabled()
		{
			var menu = (BattleOperationMenuController)UnityEngine.Object.FindObjectOfType(typeof(BattleOperationMenuController));
			return menu != null && menu.gameObject.activeInHierarchy && menu.readyButtonEnabled && BattleManager.isOperationPhase;
		}

		static CutinBattleFinish Cutin()
		{
			return (CutinBattleFinish)UnityEngine.Object.FindObjectOfType(typeof(CutinBattleFinish));
		}
	}
}
