/*
 * Tests for the app menu. Each test reaches the menu through ToAppMenu, taps menu rows by object
 * name, then checks the screen's labels against the fake server's state for the seeded user. The
 * options test opens a second session on the same data directory, so it checks what a restarted
 * app loads. The transfer test switches the running player to a new data directory while keeping
 * the same server, so one account moves between two saves.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using Xunit;
using static Game.Tests.MypageTests;

namespace Game.Tests
{
	/// <summary>The app menu (profile, options, transfer code, redeem, logout) and the transfer at the title.</summary>
	[Collection("game")]
	public class AppMenuTests
	{
		/// <summary>
		/// Builds on ToMypage: footer button 6 opens the menu. WaitInput runs after the scene wait
		/// so the first click lands once the menu accepts input. The optional seed is passed
		/// through to change the server's data before login.
		/// </summary>
		static GameSession ToAppMenu(Action<Seed> seed = null)
		{
			GameSession game = ToMypage(seed);
			game.Run("call FooterController OnClickButton 6");
			Assert.True(game.WaitForScene("AppMenu", 600));
			WaitInput(game);
			return game;
		}

		/// <summary>
		/// Looked up fresh at each use, because its enabled state is read after every edit to the
		/// name field.
		/// </summary>
		static UIButton ChangeButton()
		{
			return Live<UIButton>(b => b.gameObject.name == "Change");
		}

		[Fact]
		public void RenameSendsTheNewNameAndTheHeaderShowsIt()
		{
			using (GameSession game = ToAppMenu())
			{
				Click(game, "02_AppMenuButton");
				Assert.Contains("CmnProfileWindow/Input/Label: Commander", game.Labels());
				// The short wait lets the window react to the new value before the button's state
				// is read.
				game.Run("call UIInput set_value \"Hawk\"\nwait 2");
				Assert.True(ChangeButton().isEnabled);
				Click(game, "Change");
				Assert.Equal("Hawk", game.Server.State.users[0].param.name);
				Assert.Contains("Header/UserInfo/Name: Hawk", game.Labels());
				// After the send, the field holds the current name again, so Change turns off.
				Assert.False(ChangeButton().isEnabled);
			}
		}

		[Fact]
		public void NameInputDropsSpacesAndSurrogatesAndCutsToTheLimit()
		{
			using (GameSession game = ToAppMenu())
			{
				Click(game, "02_AppMenuButton");
				UIInput input = Live<UIInput>();
				// Worked example: the leading space, the inner space, the ideographic space U+3000
				// and the emoji (a surrogate pair) are all dropped, leaving "Hawk!".
				input.value = " Ha wk\u3000\U0001F600!";
				Assert.Equal("Hawk!", input.value);
				input.value = "ABCDEFGHIJKLMN";
				// Fourteen letters go in; after Submit only the first ten are kept.
				input.Submit();
				Assert.Equal("ABCDEFGHIJ", input.value);

				// The current name, or an emptied field (it gets the current name back), cannot be sent.
				input.value = "Commander";
				Assert.False(ChangeButton().isEnabled);
				input.value = "Other";
				Assert.True(ChangeButton().isEnabled);
				input.value = string.Empty;
				// The emptied field gets the current name back only once frames have run.
				game.Player.RunFrames(2);
				Assert.Equal("Commander", input.value);
				Assert.False(ChangeButton().isEnabled);
				// Nothing was sent, so the server still holds the old name.
				Assert.Equal("Commander", game.Server.State.users[0].param.name);
			}
		}

		[Fact]
		public void OptionsAreSavedAppliedAndRestoredAndPushIsSentOnlyWhenChanged()
		{
			string data;
			using (GameSession game = ToAppMenu(s => s.users[0].pn_suspend = true))
			{
				data = game.DataDir;
				SeedUser user = game.Server.State.users[0];
				Click(game, "03_AppMenuButton");
				Assert.False(Live<UIToggle>().value);
				Assert.False(Live<UIButton>(b => b.gameObject.name == "OK").isEnabled);
				// Changed on the server while the window is open. If OK sent the unchanged toggle
				// (off), pn_suspend would go back to true, so the next assert shows push is sent
				// only when the toggle changed.
				user.pn_suspend = false;

				// Picks the option window's sliders from all live sliders by their grandparent's
				// name, then each slider by its parent's name.
				UISlider[] sliders = UnityEngine.Engine.LiveObjectsOfType(typeof(UISlider)).Cast<UISlider>().Where(s => s.transform.parent.parent.name == "CmnOptionMenu").ToArray();
				sliders.Single(s => s.transform.parent.name == "BGM").value = 0.25f;
				sliders.Single(s => s.transform.parent.name == "SE").value = 0.5f;
				sliders.Single(s => s.transform.parent.name == "Voice").value = 0.75f;
				game.Player.RunFrames(2);
				// The volume applies as the slider moves, before OK is pressed.
				Assert.Equal(0.25f, SoundPlayer.BgmVolume);
				Click(game, "OK");
				Assert.False(user.pn_suspend);

				// Load reads the save back, so the values checked are what OK wrote.
				Assert.True(SaveDataAccessor<SDUserData>.Load());
				Assert.Equal(new[] { 0.25f, 0.5f, 0.75f }, new[] { SaveDataAccessor<SDUserData>.Data.user.bgmVolume, SaveDataAccessor<SDUserData>.Data.user.seVolume, SaveDataAccessor<SDUserData>.Data.user.voiceVolume });

				// Reopened it reads the server's setting (push on); turning it off is sent.
				WaitInput(game);
				Click(game, "03_AppMenuButton");
				Assert.True(Live<UIToggle>().value);
				Click(game, "Toggle", 2);
				Click(game, "OK");
				Assert.True(user.pn_suspend);
				// The volume is static and outlives the session. Resetting it to 1 means a 0.25 in
				// the next session can only come from the save.
				SoundPlayer.BgmVolume = 1f;
			}
			using (GameSession game = new GameSession(dataDir: data))
			{
				Assert.True(game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300));
				Assert.Equal(0.25f, SoundPlayer.BgmVolume);
				Assert.Equal(0.75f, SoundPlayer.VoiceVolume);
			}
		}

		[Fact]
		public void TransferCodeMovesTheAccountToAFreshSaveAtTheTitle()
		{
			using (GameSession game = ToAppMenu())
			{
				SeedUser user = game.Server.State.users[0];
				Click(game, "06_AppMenuButton", 60);
				// Opening this row makes the server issue a code, which the window shows.
				Assert.False(string.IsNullOrEmpty(user.transfer_code));
				Assert.Contains("CmnTransferCodePublishWindow/Code: " + user.transfer_code, game.Labels());
				string code = user.transfer_code, oldPassPhrase = user.pass_phrase;

				// Another device: a fresh save with its own sign-in account, the same server.
				game.Player.Start(null, Directory.CreateTempSubdirectory("game-data-").FullName);
				// The in-memory save is dropped so the title works from the new directory's empty
				// save, as the pass phrase check confirms.
				SaveDataAccessor.Clear();
				Assert.True(game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300));
				Assert.True(string.IsNullOrEmpty(SaveDataAccessor<SDUserData>.Data.user.passPhrase));

				// The title's transfer button is hidden in this code: its confirm dialog is opened as that button would.
				typeof(TitleTopController).GetMethod("OpenDialogTransferConfirm", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Live<TitleTopController>(), null);
				game.Run("wait 10\ncall AppDialog OnClickButtonYes\nwait 10");
				// The first Yes opened the code input, whose Yes stays disabled until a code is
				// typed.
				Assert.False(Live<UIButton>(b => b.gameObject.name == "Yes" && b.transform.parent.name == "CmnTransferCodeInputWindow").isEnabled);
				game.Run("call UIInput set_value \"" + code + "\"");
				Click(game, "Yes", 60);
				Assert.NotEqual(oldPassPhrase, user.pass_phrase);
				// The server gives the account a new pass phrase and the fresh save stores it,
				// which is what ties this save to the account.
				Assert.Equal(user.pass_phrase, SaveDataAccessor<SDUserData>.Data.user.passPhrase);
				Assert.Contains("データの引き継ぎが完了しました。", game.Labels());

				game.Run("call AppDialog OnClickButtonYes");
				Assert.True(game.WaitForScene("Mypage", 1800));
				Assert.True(game.WaitFor(() => game.Labels().Contains("UserInfo/Name: Commander"), 300));
			}
		}

		[Fact]
		public void RedeemAcceptsACodeOnceAndLogoutReturnsToTitleAndStartLogsInAgain()
		{
			using (GameSession game = ToAppMenu())
			{
				SeedUser user = game.Server.State.users[0];
				int mails = user.presents.Length;
				Click(game, "09_AppMenuButton");
				game.Run("call UIInput set_value \"WELCOME2024\"");
				Click(game, "OK", 60);
				Assert.Contains("シリアルコードを受け付けました。", game.Labels());
				// The accepted code adds exactly one present.
				Assert.Equal(mails + 1, user.presents.Length);
				game.Run("call AppDialog OnClickButtonYes\nwait 20");

				// Emptied first so that entering the same code again is a real change to the
				// field.
				Live<UIInput>().value = string.Empty;
				game.Run("call UIInput set_value \"WELCOME2024\"");
				Click(game, "OK", 60);
				Assert.Contains("シリアルコードが正しくありません。", game.Labels());
				// A second use of the code is refused and adds no present.
				Assert.Equal(mails + 1, user.presents.Length);
				// Closes the message and the serial code window so the menu takes input again.
				game.Run("call AppDialog OnClickButtonYes\nwait 20\ncall LanriniaSerialCodeTopController OnClickClose\nwait 20");

				WaitInput(game);
				Click(game, "10_AppMenuButton");
				Assert.True(game.WaitFor(() => game.Player.Scene == "Title" && game.Labels().Contains("TitleTop/Start"), 900));
				Assert.False(TitleTopController.IsFromAppMenuLogout);

				// Start again: the second log-in of the run goes through Startup back to My Page.
				game.Run("call TitleTopController OnClickButton");
				Assert.True(game.WaitForScene("Mypage", 1800));
				Assert.True(game.WaitFor(() => game.Labels().Contains("MypageTop/"), 300));
			}
		}
	}
}
