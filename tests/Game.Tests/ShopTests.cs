using System;
using System.Linq;
using GameServer;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shop: stamina, expansions, item pack, buying soul through the billing stand-in.</summary>
	[Collection("game")]
	public class ShopTests
	{
		/// <summary>The seed's player logged in to My Page, then footer 5 (Shop) with its top menu shown.</summary>
		static GameSession ToShop(Action<Seed> seed = null)
		{
			GameSession game = GameSession.AtMypage(seed);
			game.Run("call FooterController OnClickButton 5");
			if (!game.WaitFor(() => game.Player.Scene == "Shop" && !((AppScene)DrariLia.SceneBase.Instance).IsLockInput(), 600))
			{
				game.Dispose();
				Assert.Fail("the Shop did not open");
			}
			return game;
		}

		/// <summary>Taps Yes on the dialog shown and lets it act.</summary>
		static void Yes(GameSession game)
		{
			game.Run("call AppDialog OnClickButtonYes\nwait 10");
		}

		[Fact]
		public void StaminaAndAnExpansionArePaidWithSoulAndShown()
		{
			using (GameSession game = ToShop(s => { s.users[0].param.stamina = 10; s.users[0].stamina_time = Seed.Now(); }))
			{
				SeedUser user = game.Server.State.users[0];
				int soul = user.param.real_money;
				Assert.Contains("UserInfo/AP/Value: 10", game.Labels());

				game.Run("call ShopTopController OnClickButton_ChargeBullet\nwait 5");
				Assert.Contains("戦車魂を" + game.Server.State.stamina_vmoney_value + "個使って弾薬を全回復しますか？", game.Labels());
				Yes(game);
				Assert.True(game.WaitFor(() => game.Labels().Contains("弾薬を全回復しました。"), 300));
				// The header's gauge follows at its next second's tick.
				Assert.True(game.WaitFor(() => game.Labels().Contains("UserInfo/AP/Value: " + user.param.stamina_max), 60));

				Assert.Equal(user.param.stamina_max, user.param.stamina);
				Assert.Equal(soul - game.Server.State.stamina_vmoney_value, user.param.real_money);
				Assert.Contains("UserInfo/RealMoney: " + user.param.real_money, game.Labels());

				// A character expansion: the limit shown next time is the raised one.
				int cards = user.card_num_max, step = game.Server.State.extend_step;
				Yes(game);
				game.Run("call ShopTopController OnClickButton_CharacterEx\nwait 5");
				Yes(game);
				Assert.True(game.WaitFor(() => game.Labels().Contains("キャラクターの所持上限を増やしました。"), 300));
				Yes(game);
				game.Run("call ShopTopController OnClickButton_CharacterEx\nwait 5");
				Assert.Contains("所持上限 " + (cards + step) + " → " + (cards + 2 * step), game.Labels());
				Assert.Equal(cards + step, user.card_num_max);
			}
		}

		[Fact]
		public void RefusalsComeBeforeAnythingIsPaid()
		{
			using (GameSession game = ToShop(s => {
				s.users[0].card_num_max = s.card_num_limit;
				s.users[0].param.real_money = 10;
				s.users[0].paid_money = 0;
			}))
			{
				SeedUser user = game.Server.State.users[0];
				int cards = user.card_num_max, tanks = user.tank_num_max;

				// Stamina already full: only a notice.
				game.Run("call ShopTopController OnClickButton_ChargeBullet\nwait 5");
				Assert.Contains("弾薬はすでに満タンです。", game.Labels());
				Yes(game);

				// Character inventory at its highest limit: no expansion offered.
				game.Run("call ShopTopController OnClickButton_CharacterEx\nwait 5");
				Assert.Contains("キャラクターの所持上限はこれ以上増やせません。", game.Labels());
				Yes(game);

				// The item pack costs more soul than is held: the "not enough soul" question.
				game.Run("call ShopTopController OnClickButton_ItemPack\nwait 5");
				Yes(game);
				Assert.Contains("戦車魂が足りません。戦車魂を購入しますか？", game.Labels());
				game.Run("call AppDialog OnClickButtonNo\nwait 10");

				// A tank expansion over the soul held: the same question, whose Yes opens the soul price list.
				game.Run("call ShopTopController OnClickButton_PanzerEx\nwait 5");
				Assert.Contains("所持上限 " + tanks + " → " + (tanks + game.Server.State.extend_step), game.Labels());
				Yes(game);
				Assert.Contains("戦車魂が足りません。戦車魂を購入しますか？", game.Labels());
				Yes(game);
				Assert.True(game.WaitFor(() => game.Labels().Contains("CmnShopPanzerSoul/List/ShopPriceListItem0"), 300));

				Assert.Equal(10, user.param.real_money);
				Assert.Equal(cards, user.card_num_max);
				Assert.Equal(tanks, user.tank_num_max);
				Assert.Empty(user.packs_bought);
			}
		}

		[Fact]
		public void UnpaidPurchaseFailsAndATestCompletedOneIsSavedResentAndVerified()
		{
			string dataDir, passPhrase, orderId;
			int soul;
			try
			{
				using (GameSession game = ToShop())
				{
					SeedUser user = game.Server.State.users[0];
					soul = user.param.real_money;
					game.Run("call ShopTopController OnClickButton_PanzerSoul");
					Assert.True(game.WaitFor(() => game.Labels().Contains("CmnShopPanzerSoul/List/ShopPriceListItem0"), 300));

					// The billing stand-in answers unpaid: the failed dialog, nothing granted.
					game.Run("call ShopPriceListItem#1 OnClickButton\nwait 10");
					Assert.Contains("購入に失敗しました。", game.Labels());
					Yes(game);
					Assert.Equal(soul, user.param.real_money);

					// A purchase the test completes: its receipt is saved before it is sent; the app stops
					// before the answer comes.
					GoogleIAB.CompletePurchasesForTest = true;
					game.Run("call ShopPriceListItem#1 OnClickButton");
					OrderReceipt saved = SaveDataAccessor<SDPurchase>.Data.restore.Values.Single();
					Assert.Equal("com.example.game.soul100", saved.productId);
					orderId = saved.orderId;
					dataDir = game.DataDir;
					passPhrase = SaveDataAccessor<SDUserData>.Data.user.passPhrase;
				}

				// The next start's store restore resends it: verified once, granted once, the saved copy dropped.
				using (GameSession game = new GameSession(seed: s => s.users[0].pass_phrase = passPhrase, dataDir: dataDir))
				{
					SeedUser user = game.Server.State.users[0];
					game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300);
					game.Run("call TitleTopController OnClickButton");
					Assert.True(game.WaitForScene("Mypage", 1800));
					int granted = game.Server.State.stone_items.Where(i => i.shop_goods_id == 1).Sum(i => i.num);
					Assert.Equal(new[] { orderId }, user.verified_orders);
					Assert.Equal(soul + granted, user.param.real_money);
					Assert.Empty(SaveDataAccessor<SDPurchase>.Data.restore);
					Assert.True(game.WaitFor(() => game.Labels().Contains("UserInfo/RealMoney: " + (soul + granted)), 300));

					// A purchase answered at once: granted, shown, and its saved copy dropped with no error after.
					game.Run("call FooterController OnClickButton 5");
					Assert.True(game.WaitFor(() => game.Player.Scene == "Shop" && !((AppScene)DrariLia.SceneBase.Instance).IsLockInput(), 600));
					game.Run("call ShopTopController OnClickButton_PanzerSoul");
					Assert.True(game.WaitFor(() => game.Labels().Contains("CmnShopPanzerSoul/List/ShopPriceListItem0"), 300));
					game.Run("call ShopPriceListItem#1 OnClickButton");
					Assert.True(game.WaitFor(() => game.Labels().Contains("UserInfo/RealMoney: " + (soul + 2 * granted)), 300));
					game.Run("wait 30");
					Assert.Equal(2, user.verified_orders.Length);
					Assert.Empty(SaveDataAccessor<SDPurchase>.Data.restore);
					Assert.DoesNotContain("DialogAppSystem", game.Labels());
				}
			}
			finally
			{
				// The store keeps what it sold for the account: the next tests start with none.
				GoogleIAB.CompletePurchasesForTest = false;
				GoogleIAB.queryPurchases(owned => owned.ForEach(p => GoogleIAB.consumeProduct(p)), error => { });
			}
		}
	}
}
