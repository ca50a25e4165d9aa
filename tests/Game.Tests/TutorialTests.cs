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
		public void FirstStartRegistersTheNameAndCreatesTheAccount()
		{
			using (var game = new GameSession())
			{
				game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300);
				AppUtil.TutorialFinish(1000);
				game.Run("call TitleTopController OnClickButton");
				game.WaitForScene("Tutorial", 1800);
				game.Run("wait 30");
				var log = new System.Text.StringBuilder();
				foreach (string c in new[] { "call TutorialMessageWindow Skip\nwait 5", "call TutorialMessageWindow Skip\nwait 10", "labels",
					"call UIButton#1 OnClick\nwait 5", "labels", "call UIInput set_value \"Ali ce\"\nwait 5", "labels", "call TutorialTopController OnClickButton_Confirm\nwait 5", "labels",
					"call TutorialTopController OnClickButton_Decide_OK\nwait 60", "scene", "labels", "call TutorialMessageWindow Skip\nwait 5", "call TutorialMessageWindow Skip\nwait 60", "scene", "labels" })
				{
					log.Append("> " + c + "\n" + game.Run(c));
				}
				File.WriteAllText("/tmp/tut/t2.txt", log.ToString());
				File.WriteAllText("/tmp/tut/t1.txt", game.Output.ToString() + game.Labels());
			}
		}
	}
}
