using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The first start: demo battle, name registration, the first tutorial battle; the tutorial flags.</summary>
	[Collection("game")]
	public class TutorialTests
	{
		/// <summary>From the title with an empty save to the demo battle, as a new user taps.</summary>
		static void StartToDemo(GameSession game)
		{
			Assert.True(game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300));
			game.Run("call TitleTopController OnClickButton");
			Assert.True(game.WaitForScene("Battle", 1800));
			Assert.True(game.WaitFor(() => BattleData.IsDemoTutorial, 300));
		}

		/// <summary>
		/// Plays a tutorial battle as a user follows it: taps each message, then what its arrow shows (start, the first
		/// tank's order button and Attack, Ready), and the result cut-in; until the battle leaves.
		/// </summary>
		static void PlayBattle(GameSession game)
		{
			for (int i = 0; i < 60 && game.Player.Scene == "Battle"; i++)
			{
				Assert.True(game.WaitFor(() => Live<TutorialMessageWindow>() || Live<CutinBattleFinish>() || Live<BattleStartMenuController>()
					|| (Live<BattleAutoOrderSelectWindow>() && !Find<BattleAutoOrderSelectWindow>().IsOpening) || ReadyEnabled() || game.Player.Scene != "Battle", 900));
				if (Live<TutorialMessageWindow>()) game.Run("call TutorialMessageWindow Skip");
				else if (Live<CutinBattleFinish>()) game.Run("call CutinBattleFinish SendMessage OnClick");
				else if (Live<BattleStartMenuController>()) game.Run("call BattleStartMenuController OnClickButtonStart");
				else if (Live<BattleAutoOrderSelectWindow>()) game.Run("call BattleAutoOrderSelectWindow OnClickOrderListItem BattleAutoOrderSelectListItem#1");
				else if (BattleData.IsTutorial(Battle.TutorialStep.FIRST_OPERATION1_2)) game.Run("call BattleAutoOrderListItem#1 OnClickCharaButton");
				else if (ReadyEnabled()) game.Run("call BattleOperationMenuController OnClickButtonReady");
				game.Run("wait 2");
			}
			Assert.NotEqual("Battle", game.Player.Scene);
		}

		static T Find<T>() where T : Object
		{
			return (T)Object.FindObjectOfType(typeof(T));
		}

		static bool Live<T>() where T : Component
		{
			T c = Find<T>();
			return c != null && c.gameObject.activeInHierarchy && !(c is WindowBase w && w.IsClosing);
		}

		static bool ReadyEnabled()
		{
			var menu = Find<BattleOperationMenuController>();
			return menu != null && menu.gameObject.activeInHierarchy && menu.readyButtonEnabled;
		}

		/// <summary>Taps the tutorial message window n times.</summary>
		static void Skip(GameSession game, int n)
		{
			for (int i = 0; i < n; i++)
			{
				game.Run("call TutorialMessageWindow Skip\nwait 5");
			}
		}

		static UIButton ConfirmButton()
		{
			return Engine.LiveObjectsOfType(typeof(UIButton)).Cast<UIButton>().Single(b => b.name == "CmnButtonDecide" && b.transform.parent.name == "TurorialRegister");
		}

		static SDUserData.UserData SaveData()
		{
			return SaveDataAccessor<SDUserData>.Data.user;
		}

		/// <summary>The scenes entered since the output's length was mark.</summary>
		static string ScenesSince(GameSession game, int mark)
		{
			return string.Join(" ", game.Output.ToString().Substring(mark).Split('\n').Where(l => l.StartsWith("[scene] ") && !l.Contains("(level")).Select(l => l.Substring(8).Trim()));
		}

		/// <summary>The game's source folder (src/), from this file's place in the worktree.</summary>
		static string Src([CallerFilePath] string here = "")
		{
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "src"));
		}

		/// <summary>Every text id a GetText("Sheet", id) in src/ names and every tutorial the code plays is in the data (no "non text...", no "tutorial not found").</summary>
		[Fact]
		public void EveryTextAndTutorialTheCodeNamesIsInTheData()
		{
			string src = Src();
			string code = string.Join("\n", Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText));
			JsonElement text = JsonDocument.Parse(File.ReadAllText(Path.Combine(src, "Resources", "Text", "LantaTecText.json"))).RootElement;
			var missing = Regex.Matches(code, @"GetText\(\s*""(\w+)""\s*,\s*(\d+)\s*\)").Select(m => m.Groups[1].Value + "/" + m.Groups[2].Value)
				.Where(id => !(text.TryGetProperty(id.Split('/')[0], out JsonElement sheet) && sheet.TryGetProperty("t" + int.Parse(id.Split('/')[1]).ToString("000000"), out _))).ToList();

			var tutorials = JsonDocument.Parse(File.ReadAllText(Path.Combine(src, "Resources", "Settings", "TutorialSetting.json"))).RootElement
				.GetProperty("m_SerializeData").EnumerateArray().Select(t => t.GetProperty("name").GetString()).ToHashSet();
			var played = Regex.Matches(code, @"(?:\bmng\.Play|\bPlayTutorial|\bPlayForcedTutorial|\bGetCommandData)\s*\(\s*(?:[^,;""]*,\s*)?""(\w+)""|\btutorial_name\s*=\s*""(\w+)""")
				.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
			Assert.Contains("mypage", played);
			Assert.Empty(missing.Concat(played.Where(n => !tutorials.Contains(n))).Distinct());
		}

		[Fact]
		public void FirstStartRegistersTheNameAndComesBackToMypageAsTheNewUser()
		{
			using (var game = new GameSession())
			{
				int users = game.Server.State.users.Length;
				StartToDemo(game);
				PlayBattle(game);
				Assert.True(game.WaitForScene("Tutorial", 900));
				Assert.True(game.WaitFor(() => game.Labels().Contains("ようこそ"), 60));
				Skip(game, 2);
				Assert.Contains("TurorialRegister/Title: 隊長名", game.Labels());

				// An empty name can't be confirmed: the button is off, and the handler goes to revise.
				UIButton confirm = ConfirmButton();
				Assert.False(confirm.isEnabled);
				confirm.OnClick();
				game.Run("call TutorialTopController OnClickButton_Confirm\nwait 5");
				Assert.DoesNotContain("Decide/OK", game.Labels());

				// Spaces and surrogates are dropped while typing; a name over the limit is refused by the server.
				game.Run("call UIInput set_value \"A😀BC DEFGHIJK\"\nwait 2");
				// A name alone is not enough: the terms of use toggle must be on.
				Assert.False(confirm.isEnabled);
				game.Run("call UIToggle OnClick\nwait 2");
				Assert.True(confirm.isEnabled);
				game.Run("call TutorialTopController OnClickButton_Confirm\nwait 5\ncall TutorialTopController OnClickButton_Decide_OK\nwait 30");
				Assert.Contains("TurorialRegister/Info: 名前が長すぎます。", game.Labels());
				Assert.Equal(users, game.Server.State.users.Length);

				// Submitting cuts it to the limit (10); then it is confirmed and the account is made.
				game.Run("call UIInput Submit\nwait 2\ncall TutorialTopController OnClickButton_Revise\nwait 5");
				Assert.Contains("Decide/OK", game.Labels());
				game.Run("call TutorialTopController OnClickButton_Decide_OK\nwait 30");
				GameServer.SeedUser user = game.Server.State.users.Last();
				Assert.Equal(users + 1, game.Server.State.users.Length);
				Assert.Equal("ABCDEFGHIJ", user.param.name);
				Assert.Equal(user.pass_phrase, SaveData().passPhrase);
				Assert.Equal(user.param.user_id, (int)SaveData().userID);

				// "startup3", then the tutorial room and the first tutorial battle.
				Assert.True(game.WaitFor(() => game.Labels().Contains("登録が終わりました"), 60));
				Skip(game, 2);
				Assert.True(game.WaitForScene("Battle", 900));
				Assert.Contains(TutorialType.STARTUP, user.tutorial_state);
				Assert.True(game.WaitFor(() => BattleData.IsFirstTutorial, 300));
				Assert.Equal(BattleData.battleID, SaveData().tutorialBattleId);

				// After it: Title, the full download, the log-in and My Page as the new user.
				PlayBattle(game);
				Assert.True(game.WaitForScene("Title", 300));
				Assert.True(game.WaitForScene("Mypage", 1800));
				Assert.True(game.WaitFor(() => game.Labels().Contains("Name: ABCDEFGHIJ"), 300));

				// A second start reads the saved pass phrase and goes straight to the log-in.
				int mark = game.Restart();
				Assert.True(game.WaitForScene("Mypage", 1800));
				Assert.Equal("Title Startup Mypage", ScenesSince(game, mark));
			}
		}

		[Fact]
		public void TutorialFlagsAreKeptSoARestartResumesTheFirstStartWhereItWas()
		{
			using (var game = new GameSession())
			{
				// The demo's flag (1000) is kept in memory only: Startup goes on to the tutorial, a restart plays the demo again.
				StartToDemo(game);
				PlayBattle(game);
				Assert.True(game.WaitForScene("Tutorial", 900));
				Assert.False(AppUtil.IsNeedTutorial(TutorialType.BATTLE_DEMO));
				int mark = game.Restart();
				Assert.True(game.WaitForScene("Battle", 1800));
				Assert.Equal("Title Startup Battle", ScenesSince(game, mark));
				Assert.True(AppUtil.IsNeedTutorial(TutorialType.BATTLE_DEMO));

				// Registered but closed before the explanation ended (1010 pending): the log-in leads back to the explanation.
				PlayBattle(game);
				Assert.True(game.WaitForScene("Tutorial", 900));
				Assert.True(game.WaitFor(() => game.Labels().Contains("ようこそ"), 60));
				Skip(game, 2);
				game.Run("call UIInput set_value Alice\nwait 2\ncall TutorialTopController OnClickButton_Confirm\nwait 5\ncall TutorialTopController OnClickButton_Decide_OK\nwait 30");
				Assert.True(game.WaitFor(() => game.Labels().Contains("登録が終わりました"), 60));
				mark = game.Restart();
				Assert.True(game.WaitForScene("Tutorial", 1800));
				Assert.True(game.WaitFor(() => game.Labels().Contains("登録が終わりました"), 60));
				Assert.DoesNotContain("TurorialRegister", game.Labels());
				Skip(game, 2);
				Assert.True(game.WaitForScene("Battle", 900));
				Assert.False(AppUtil.IsNeedTutorial(TutorialType.BATTLE_DEMO));
				Assert.False(AppUtil.IsNeedTutorial(TutorialType.STARTUP));

				// Closed in the first tutorial battle (1020 pending): Startup makes the tutorial room again, with no tutorial scene.
				mark = game.Restart();
				Assert.True(game.WaitForScene("Battle", 1800));
				Assert.Equal("Title Startup Battle", ScenesSince(game, mark));
				Assert.True(game.WaitFor(() => BattleData.IsFirstTutorial, 300));
				Assert.Equal(BattleData.battleID, SaveData().tutorialBattleId);
			}
		}
	}
}
