using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>My Page and the present box, reached from the start as the seed's player.</summary>
	[Collection("game")]
	public class MypageTests
	{
		/// <summary>My Page from the start (GameSession.AtMypage), once its first popup is up.</summary>
		internal static GameSession ToMypage(Action<Seed> seed = null)
		{
			GameSession game = GameSession.AtMypage(seed);
			Assert.True(game.WaitFor(() => Live<MypageLoginStampController>() != null || Live<WebViewDialog>() != null, 600));
			return game;
		}

		/// <summary>The first live component of a type on an active object, or null.</summary>
		internal static T Live<T>(Func<T, bool> where = null) where T : Component
		{
			return Engine.LiveObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && (where == null || where(c)));
		}

		/// <summary>Waits until the scene takes input again (its start or a menu change has ended).</summary>
		internal static void WaitInput(GameSession game)
		{
			Assert.True(game.WaitFor(() => SceneBase.Instance is AppScene scene && !scene.IsLockInput(), 600));
		}

		/// <summary>Taps the active button on the object of that name (its UIButton, as NGUI would).</summary>
		internal static void Click(GameSession game, string objectName, int frames = 30)
		{
			UIButton button = Live<UIButton>(b => b.gameObject.name == objectName);
			Assert.NotNull(button);
			button.OnClick();
			game.Player.RunFrames(frames);
		}

		[Fact]
		public void MypageShowsTheUserAndRunsItsPopupsInOrder()
		{
			using (GameSession game = ToMypage(s => {
				s.users[0].param.stamina = 30;
				s.users[0].stamina_time = Seed.Now() - 10;
				s.users[0].pvs_result = new PvSResultData { ranking_position = 7, position_border = 10, rank_name = "Gold", ranking_start = 1, ranking_end = 10,
					reward_list = new[] { new ItemData { category = 202, short_name = "Panzer Soul", num = 30 } } };
			}))
			{
				string labels = game.Labels();
				Assert.Contains("UserInfo/Name: Commander", labels);
				Assert.Contains("UserInfo/Level: 5", labels);
				Assert.Contains("UserInfo/GameMoney: 12000", labels);
				Assert.Contains("UserInfo/RealMoney: 300", labels);
				Assert.Contains("UserInfo/AP/Value: 30", labels);

				// The stamina timer counts down from the server's next recovery (300 s interval, 10 s gone).
				UILabel recovery = Live<UILabel>(l => l.gameObject.name == "Recovery");
				game.Player.RunFrames(31);
				TimeSpan first = TimeSpan.ParseExact(recovery.text, @"mm\:ss", null);
				Assert.InRange(first.TotalSeconds, 280, 291);
				game.Player.RunFrames(90);
				Assert.True(TimeSpan.ParseExact(recovery.text, @"mm\:ss", null) < first);

				// Login stamp, a tap opens the bonus, OK closes both; then the PvS result and its reward; then the news page (from the title).
				Assert.NotNull(Live<MypageLoginStampController>());
				Assert.Null(Live<WebViewDialog>());
				game.Run("tap\nwait 10");
				Assert.Contains("CmnLoginBonus/ItemName: 資金 × 1000", game.Labels());
				game.Run("call MypageLoginBonusController OnClickOKButton\nwait 30");
				Assert.Null(Live<MypageLoginStampController>());
				Assert.Contains("CmnEventResult/Position/RareValue: 7位", game.Labels());
				game.Run("call MypagePvsResultController OnClickOKButton\nwait 30");
				Assert.Contains("CmnPvsResultWindow/Items/Item1/Name: Panzer Soul", game.Labels());
				Assert.Null(Live<WebViewDialog>());
				game.Run("call MypagePvsRewardController OnClickOKButton\nwait 30");
				WebViewDialog news = Live<WebViewDialog>();
				Assert.EndsWith("app/info/Index/", news.GetComponentInChildren<WebView>().Url);

				// The forced tutorials are done; the pending one (114) shows My Page's hint (tapped through), then ends
				// the queue with the page invitation, whose OK gives the event's reward once (into the present box) and reloads My Page.
				game.Run("call WebViewDialog OnClickButtonClose\nwait 60");
				Assert.Contains("ここがマイページです", game.Labels());
				game.Run("call TutorialMessageWindow Skip\nwait 5\ncall TutorialMessageWindow Skip\nwait 60");
				Assert.Contains("m_LabelMessage1: [414141FF]公式ページで最新情報をお届けしています。", game.Labels());
				int mails = game.Server.State.users[0].presents.Length;
				game.Run("call AppDialog OnClickButtonYes\nwait 60");
				Assert.Equal(new[] { 1 }, game.Server.State.users[0].events_done);
				Assert.Equal(mails + 1, game.Server.State.users[0].presents.Length);
				Assert.True(game.WaitFor(() => Live<MypageTopController>() != null, 300));

				// The seed's friend request marks the footer's menu button.
				Assert.NotNull(Live<UISprite>(s => s.gameObject.name == "New" && s.transform.parent.name == "6_AppMenu"));
				game.Run("call FooterController OnClickButton 1");
				Assert.True(game.WaitForScene("Quest", 600));
			}
		}

		[Fact]
		public void PresentBoxReceivesOneThenAllAndRefusesAnEmptyBox()
		{
			// The box holds 50 soul, a character and the login bonus (1000 funds); no room for another character.
			using (GameSession game = ToMypage(s => s.users[0].card_num_max = s.users[0].characters.Length))
			{
				SeedUser user = game.Server.State.users[0];
				game.Run("call MypageGadget OnPressBox\nwait 30");
				Assert.Equal(3, Engine.LiveObjectsOfType(typeof(MypagePresentBoxItem)).Count());

				Live<MypagePresentBoxItem>(i => i.ItemData.data.mail_id == 1).OnClickButton();
				game.Player.RunFrames(30);
				Assert.DoesNotContain(user.presents, m => m.mail_id == 1);
				Assert.Equal(350, user.param.real_money);
				string labels = game.Labels();
				Assert.Contains("UserInfo/RealMoney: 350", labels);
				Assert.Contains("m_LabelMessage1: [414141FF]戦車魂 × 50[-]", labels);
				Assert.Equal(2, Engine.LiveObjectsOfType(typeof(MypagePresentBoxItem)).Count(i => ((Component)i).gameObject.activeInHierarchy));
				game.Run("call AppDialog OnClickButtonYes\nwait 20");

				// All: the funds come, the character does not fit and stays; the dialog says some were not received.
				Click(game, "ReceiveAll");
				Assert.Equal(13000, user.param.game_money);
				Assert.Single(user.presents);
				labels = game.Labels();
				Assert.Contains("UserInfo/GameMoney: 13000", labels);
				Assert.Contains("m_LabelMessage1: [414141FF]資金 × 1000[-]", labels);
				Assert.Contains("受け取れなかったプレゼントがあります。", labels);
				game.Run("call AppDialog OnClickButtonYes\nwait 20");

				user.card_num_max += 5;
				Click(game, "ReceiveAll");
				Assert.Empty(user.presents);
				labels = game.Labels();
				Assert.Contains("m_LabelMessage1: [414141FF]キャラクター × 1[-]", labels);
				Assert.Contains("MypageWindowPresentBox/Nothing: プレゼントはありません", labels);
				game.Run("call AppDialog OnClickButtonYes\nwait 20");

				// An empty box disables receive-all: its tap sends nothing and opens no dialog.
				UIButton all = Live<UIButton>(b => b.gameObject.name == "ReceiveAll");
				Assert.False(all.isEnabled);
				all.OnClick();
				game.Player.RunFrames(30);
				Assert.Null(Live<AppDialog>());
			}
		}
	}
}
