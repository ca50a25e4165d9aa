/*
 * Drives the game from launch through a GameSession, which each test creates and disposes. Tests
 * issue "call" commands to live components and wait for labels or scenes within frame budgets.
 * They cover the title-to-Startup bundle download, a saved account's log-in to My Page with its
 * encrypted save, request codes and the request queue, the maintenance message, and network-error
 * retries, including after an error sends the game back to the title.
 */
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start: launch to the title, download, log-in to My Page, save data, requests.</summary>
	[Collection("game")]
	public class StartTests
	{
		[Fact]
		public void LaunchOpensTitleAndDownloadsTheBundlesBeforeStartup()
		{
			using (var game = new GameSession())
			{
				Assert.True(game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300));
				game.Run("call TitleTopController OnClickButton");
				Assert.True(game.WaitForScene("Startup", 1200));
				// Reaching Startup is not enough on its own; some file under the data directory
				// must have "Cache" in its path, showing the download wrote to disk.
				Assert.Contains(Directory.GetFiles(game.DataDir, "*", SearchOption.AllDirectories), f => f.Contains("Cache"));
			}
		}

		[Fact]
		public void SavedAccountLogsInToMypageAndItsSaveIsEncrypted()
		{
			using (var game = new GameSession(dataDir: GameSession.SeedAccountData()))
			{
				// The result is not asserted here; reaching Mypage in the next steps is the check.
				game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300);
				game.Run("call TitleTopController OnClickButton");
				Assert.True(game.WaitForScene("Mypage", 1800));
				Assert.True(game.WaitFor(() => game.Labels().Contains("Commander"), 300));

				// LOGIN_REGISTER_DEVICE stored the push token NoticeManager made.
				GameServer.SeedUser user = game.Server.State.users[0];
				Assert.False(string.IsNullOrEmpty(user.push_token));

				// The save holds the pass phrase, encrypted on disk, and reads back through the game's own accessor.
				string file = Directory.GetFiles(game.DataDir, "userdata.dat", SearchOption.AllDirectories).First();
				// Reading the raw bytes as UTF-8 and finding no pass phrase shows it is not stored
				// as plain text.
				Assert.DoesNotContain(user.pass_phrase, Encoding.UTF8.GetString(File.ReadAllBytes(file)));
				Assert.True(SaveDataAccessor<SDUserData>.Load());
				Assert.Equal(user.pass_phrase, SaveDataAccessor<SDUserData>.Data.user.passPhrase);
			}
		}

		[Fact]
		public void RequestsReadTheirCodesFromTheHeadersAndQueuedOnesAreAllSent()
		{
			using (var game = new GameSession())
			{
				game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300);
				HttpMsgPackRequest ok = null, refused = null;
				// The error handler is replaced by one that returns false for every error
				// response, and the test reads the refusal's code from its own callback.
				HttpRequestManager.ErrorResponse = (response, callback) => false;
				HttpRequestManager.Request(HttpRequestDefine.TITLE_CHECK_MAINTENANCE, new RequestData_TitleCheckMaintenance(), r => ok = r);
				Assert.True(game.WaitFor(() => ok != null, 300));
				Assert.Equal(HttpResponse.CODE_SUCCESS, ok.ResponseCode);
				Assert.True(ok.GetResponseData<ResponseData_TitleCheckMaintenance>().play_enable);
				// A pass phrase that no seeded user holds must come back with a code other than
				// success.
				HttpRequestManager.Request(HttpRequestDefine.LOGIN_AUTH, new RequestData_LoginAuth { pass_phrase = "unknown" }, r => refused = r);
				Assert.True(game.WaitFor(() => refused != null, 300));
				Assert.NotEqual(HttpResponse.CODE_SUCCESS, refused.ResponseCode);

				// Four at once: two are sent, two wait in the queue and are sent as the first ones end.
				int answered = 0;
				// The single wait below needs all four callbacks, so it fails unless the queued
				// requests are dequeued and sent.
				for (int i = 0; i < 4; i++)
				{
					HttpRequestManager.Request(HttpRequestDefine.TITLE_CHECK_MAINTENANCE, new RequestData_TitleCheckMaintenance(), r => answered++);
				}
				Assert.True(game.WaitFor(() => answered == 4, 600));
			}
		}

		[Fact]
		public void MaintenanceShowsItsMessageAndNetworkErrorRetries()
		{
			using (var game = new GameSession(seed: s => { s.maintenance.enable = true; s.maintenance.message = "Back at noon"; }))
			{
				Assert.True(game.WaitFor(() => game.Labels().Contains("Back at noon"), 300));
			}
			// With no server listening, the title's first request fails and the system dialog
			// should appear.
			using (var game = new GameSession(serverUp: false))
			{
				// The scene check first makes sure a scene has loaded before the dialog is looked
				// for.
				Assert.True(game.WaitFor(() => game.Run("scene").Length > 0 && IsLive("AppSystemDialog"), 600));
				// The server starts on the port named in NetworkSetting.json, so the retry below
				// can reach it.
				game.Server.Start(GameServer.Program.DefaultPort(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Settings", "NetworkSetting.json")), Path.Combine(System.AppContext.BaseDirectory, "seed.json"));
				game.Run("call AppSystemDialog OnRightButton");
				Assert.True(game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 600));
			}
		}

		[Fact]
		public void AfterTitleFromAnErrorTheNextErrorsRetryGoesOn()
		{
			using (GameSession game = GameSession.AtMypage())
			{
				// The port is kept so the restart at the same address is the one the game already
				// calls.
				int port = game.Server.Port;
				game.Server.Stop();
				game.Run("call FooterController OnClickButton 1");
				Assert.True(game.WaitFor(() => IsLive("AppSystemDialog"), 900));
				// The left button leads back to the title, so the server is restarted before the
				// title's requests go out.
				game.Run("call AppSystemDialog OnLeftButton");
				game.Server.Start(port, null);
				Assert.True(game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 600));
				game.Run("call TitleTopController OnClickButton");
				Assert.True(game.WaitForScene("Mypage", 1800));
				Assert.True(game.WaitFor(() => game.Labels().Contains("MypageTop/"), 300));

				// The next error's retry is sent (the first error's request holds no slot) and goes on.
				game.Server.Stop();
				game.Run("call FooterController OnClickButton 1");
				Assert.True(game.WaitFor(() => IsLive("AppSystemDialog"), 900));
				game.Server.Start(port, null);
				game.Run("call AppSystemDialog OnRightButton");
				Assert.True(game.WaitFor(() => game.Labels().Contains("QuestAreaItem0/m_AreaNameLabel"), 600));
			}
		}

		static bool IsLive(string component)
		{
			// A match needs the exact short type name and an object active in the hierarchy, so an
			// inactive dialog does not count.
			return UnityEngine.Engine.LiveObjectsOfType(typeof(UnityEngine.MonoBehaviour)).Any(o => o.GetType().Name == component && ((UnityEngine.Component)o).gameObject.activeInHierarchy);
		}
	}
}
