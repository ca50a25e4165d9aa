using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The first start: demo battle, name registration, the first tutorial battle; the tutorial flags.</summary>
	[Collection("game")]
	public class TutorialTests
	{
		[Fact]
		public void Dev()
		{
			using (var game = new GameSession())
			{
				var log = new System.Text.StringBuilder();
				game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300);
				game.Run("call TitleTopController OnClickButton");
				Assert.True(game.WaitForScene("Battle", 1800));
				game.Run("wait 100\ncall BattleScene NotifyBattleFinish Win");
				game.WaitForScene("Tutorial", 1800);
				game.Run("wait 30");
				foreach (string c in new[] { "call TutorialMessageWindow Skip\nwait 5", "call TutorialMessageWindow Skip\nwait 10",
					"call UIInput set_value \"Alice\"\nwait 5", "call TutorialTopController OnClickButton_Confirm\nwait 5",
					"call TutorialTopController OnClickButton_Decide_OK\nwait 60", "call TutorialMessageWindow Skip\nwait 5", "call TutorialMessageWindow Skip\nwait 200", "scene", "labels",
					"call TutorialMessageWindow Skip\nwait 20", "labels", "call BattleScene NotifyBattleFinish Win\nwait 600", "scene", "labels", "wait 600", "scene", "labels" })
				{
					log.Append("> " + c + "\n" + game.Run(c));
				}
				File.WriteAllText("/tmp/tut/t2.txt", log.ToString());
			}
		}
	}
}
