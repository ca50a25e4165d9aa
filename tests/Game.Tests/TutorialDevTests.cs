using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("game")]
	public class TutorialDevTests
	{
		[Fact]
		public void DevDemo()
		{
			var con = new System.IO.StreamWriter("/tmp/tut/con.txt") { AutoFlush = true };
			System.Console.SetOut(con);
			using (var game = new GameSession())
			{
				game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300);
				game.Run("call TitleTopController OnClickButton");
				Assert.True(game.WaitForScene("Battle", 1800));
				var log = new System.Text.StringBuilder();
				for (int i = 0; i < 60 && game.Player.Scene == "Battle"; i++)
				{
					game.WaitFor(() => Msg() || Ready() || game.Player.Scene != "Battle", 1800);
					log.AppendLine("frame " + Time.frameCount + " msg=" + Msg() + " ready=" + Ready() + " turn=" + BattleData.currentTurn);
					if (Msg()) game.Run("call TutorialMessageWindow Skip\nwait 2");
					else if (Ready()) game.Run("call BattleOperationMenuController OnClickButtonReady\nwait 2");
				}
				log.AppendLine(game.Run("scene"));
				game.WaitForScene("Tutorial", 900);
				game.WaitFor(() => game.Labels().Contains("ようこそ"), 60);
				game.Run("call TutorialMessageWindow Skip\nwait 5\ncall TutorialMessageWindow Skip\nwait 5");
				game.Run("call UIInput set_value Alice\nwait 2\ncall TutorialTopController OnClickButton_Confirm\nwait 5\ncall TutorialTopController OnClickButton_Decide_OK\nwait 30");
				game.WaitFor(() => game.Labels().Contains("登録が終わりました"), 60);
				game.Run("call TutorialMessageWindow Skip\nwait 5\ncall TutorialMessageWindow Skip\nwait 5");
				Assert.True(game.WaitForScene("Battle", 900));
				for (int i = 0; i < 40 && game.Player.Scene == "Battle"; i++)
				{
					game.WaitFor(() => Msg() || Ready() || Start() || Order() || Cut() || game.Player.Scene != "Battle", 900);
					log.AppendLine("frame " + Time.frameCount + " msg=" + Msg() + " ready=" + Ready() + " start=" + Start() + " order=" + Order() + " turn=" + BattleData.currentTurn + " step2001=" + BattleData.IsTutorial(2001) + " 2002=" + BattleData.IsTutorial(2002) + " 2003=" + BattleData.IsTutorial(2003));
					if (Msg()) log.Append(game.Labels().Split('\n').FirstOrDefault(l => l.Contains("Message:"))).Append(game.Run("call TutorialMessageWindow Skip\nwait 2"));
					else if (Cut()) log.Append(game.Run("call CutinBattleFinish SendMessage OnClick\nwait 2"));
					else if (Start()) log.Append(game.Run("call BattleStartMenuController OnClickButtonStart\nwait 2"));
					else if (Order()) log.Append(game.Run("call BattleAutoOrderSelectWindow OnClickOrderListItem BattleAutoOrderSelectListItem#1\nwait 2"));
					else if (BattleData.IsTutorial(2002)) log.Append(game.Run("call BattleAutoOrderListItem#1 OnClickCharaButton\nwait 2"));
					else if (Ready()) log.Append(game.Run("call BattleOperationMenuController OnClickButtonReady\nwait 2"));
				}
				log.AppendLine(game.Run("scene\nlabels"));
				System.IO.File.WriteAllText("/tmp/tut/dev.txt", log.ToString());
			}
		}

		static bool Msg()
		{
			var w = (TutorialMessageWindow)Object.FindObjectOfType(typeof(TutorialMessageWindow));
			return w != null && w.gameObject.activeInHierarchy;
		}

		static bool Start()
		{
			var m = (BattleStartMenuController)Object.FindObjectOfType(typeof(BattleStartMenuController));
			return m != null && m.gameObject.activeInHierarchy && !m.IsClosing;
		}

		static bool Order()
		{
			var m = (BattleAutoOrderSelectWindow)Object.FindObjectOfType(typeof(BattleAutoOrderSelectWindow));
			return m != null && m.gameObject.activeInHierarchy && m.IsOpen && !m.IsOpening;
		}

		static bool Cut()
		{
			return Object.FindObjectOfType(typeof(CutinBattleFinish)) != null;
		}

		static bool Ready()
		{
			var menu = (BattleOperationMenuController)Object.FindObjectOfType(typeof(BattleOperationMenuController));
			return menu != null && menu.gameObject.activeInHierarchy && menu.readyButtonEnabled;
		}
	}
}
