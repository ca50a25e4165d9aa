using System;
using System.Linq;
using GameServer;
using Xunit;

namespace Game.Tests
{
	/// <summary>The gacha: draw, movie, results; the inventory and currency checks before a draw.</summary>
	[Collection("game")]
	public class GachaTests
	{
		/// <summary>The seed's player logged in to My Page, then footer 4 (Gacha) with the gacha list shown.</summary>
		static GameSession ToGacha(Action<Seed> seed = null)
		{
			GameSession game = GameSession.AtMypage(seed);
			try
			{
				OpenGacha(game);
			}
			catch
			{
				game.Dispose();
				throw;
			}
			return game;
		}

		/// <summary>Footer 4: a new Gacha scene with its list (also from the Gacha scene itself, which reloads).</summary>
		static void OpenGacha(GameSession game)
		{
			DrariLia.SceneBase before = DrariLia.SceneBase.Instance;
			game.Run("call FooterController OnClickButton 4");
			Assert.True(game.WaitFor(() => !ReferenceEquals(DrariLia.SceneBase.Instance, before) && DrariLia.SceneBase.Instance is GachaScene
				&& game.Labels().Contains("GachaContent/Name: Crew Recruitment"), 600));
		}

		[Fact]
		public void DrawIsPaidPlaysTheMovieAndShowsTheDrawnCharacterAndBackLeavesWithoutIt()
		{
			using (GameSession game = ToGacha())
			{
				SeedUser user = game.Server.State.users[0];
				int characters = user.characters.Length;
				int soul = user.param.real_money;

				game.Run("call GachaContent#1 OnClickButtonSingle\nwait 5");
				Assert.Contains("GachaWindowAccept/Price/Value: 50", game.Labels());
				game.Run("call GachaAcceptController OnClickButtonDecide");
				Assert.True(game.WaitForScene("GachaMovie", 300));

				// The opening goes on by itself; the drawn character's movie waits for a tap, the next tap returns.
				Assert.True(game.WaitFor(() => { game.Run("tap"); return game.Player.Scene == "Gacha"; }, 300));
				Assert.True(game.WaitFor(() => game.Labels().Contains("CmnChrDetailInfo/Name"), 300));

				Assert.Equal(characters + 1, user.characters.Length);
				Assert.Equal(soul - 50, user.param.real_money);
				string labels = game.Labels();
				Assert.Contains("CmnChrDetailInfo/Name: " + user.characters.Last().name, labels);
				Assert.Contains("UserInfo/RealMoney: " + (soul - 50), labels);

				// Draw again: the accept window of the same gacha, with the soul now held.
				UnityEngine.GameObject.Find("Gacha/UI Camera/Panel/CmnChrDetailInfo/TwoGachaButtonLeft").GetComponent<UIButton>().OnClick();
				game.Run("wait 5");
				Assert.Contains("GachaWindowAccept/Possession/Value: " + (soul - 50), game.Labels());
				game.Run("call GachaAcceptController OnClickButtonDecide");
				Assert.True(game.WaitForScene("GachaMovie", 300));
				Assert.True(game.WaitFor(() => { game.Run("tap"); return game.Player.Scene == "Gacha"; }, 300));
				Assert.True(game.WaitFor(() => game.Labels().Contains("CmnChrDetailInfo/Name"), 300));
				Assert.Equal(characters + 2, user.characters.Length);

				// Back (once the result has opened): the gacha top, with no movie on the way; back again: My Page.
				int mark = game.Output.GetStringBuilder().Length;
				game.Run("wait 60\ncall HeaderController OnClickButtonBack 0");
				Assert.True(game.WaitFor(() => game.Labels().Contains("GachaContent/Name: Crew Recruitment"), 300));
				game.Run("wait 30\ncall HeaderController OnClickButtonBack 0");
				Assert.True(game.WaitForScene("Mypage", 300));
				Assert.DoesNotContain("[scene] GachaMovie", game.Output.ToString().Substring(mark));
			}
		}

		[Fact]
		public void FullInventoryAndShortCurrencyTakeTheirRoutes()
		{
			using (GameSession game = ToGacha(s => s.users[0].card_num_max = s.users[0].characters.Length))
			{
				SeedUser user = game.Server.State.users[0];
				int characters = user.characters.Length;

				// A full character inventory shows the over-limit dialog in place of the accept window.
				game.Run("call GachaContent#1 OnClickButtonSingle\nwait 5");
				string labels = game.Labels();
				Assert.Contains("キャラクターの所持数が上限です。（" + characters + "/" + characters + "）", labels);
				Assert.DoesNotContain("GachaWindowAccept", labels);
				game.Run("call AppDialog OnClickButtonYes\nwait 5");

				// Soul for one draw of ten but not for ten: the shortage caution, and deciding opens the soul
				// price list, with nothing drawn.
				user.card_num_max = characters + 10;
				user.param.real_money = 100;
				user.paid_money = 0;
				OpenGacha(game);
				game.Run("call GachaContent#1 OnClickButtonPlural\nwait 5");
				Assert.Contains("GachaWindowAccept/Caution: Panzer Soulが足りません。", game.Labels());
				game.Run("call GachaAcceptController OnClickButtonDecide");
				Assert.True(game.WaitFor(() => game.Labels().Contains("CmnShopPanzerSoul/List/ShopPriceListItem0"), 300));
				Assert.Equal(characters, user.characters.Length);
				game.Run("call ShopListController OnClickClose\nwait 5");

				// Too few friend points: deciding goes to the quests to earn them.
				user.param.friend_point = 100;
				OpenGacha(game);
				game.Run("call GachaContent#2 OnClickButtonSingle\nwait 5\ncall GachaAcceptController OnClickButtonDecide");
				Assert.True(game.WaitForScene("Quest", 600));
				Assert.Equal(characters, user.characters.Length);
			}
		}
	}
}
