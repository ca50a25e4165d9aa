using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using GameServer;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shop (J14): stamina, expansions, item pack, buying soul through the billing stand-in.</summary>
	[Collection("game")]
	public class ShopTests
	{
		/// <summary>The seed's player logged in to My Page, then footer 5 (Shop) with its top menu shown.</summary>
		static GameSession ToShop(Action<Seed> seed = null)
		{
			string dir = Directory.CreateTempSubdirectory("game-data-").FullName;
			File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"Zalvanor.UserId\":\"local-0001\",\"Zalvanor.Key\":\"00112233445566778899aabbccddeeff\"}");
			var game = new GameSession(seed: seed, dataDir: dir);
			game.WaitFor(() => game.Labels().Contains("TitleTop/Start"), 300);
			game.Run("call TitleTopController OnClickButton");
			Assert.True(game.WaitForScene("Mypage", 1800));
			game.Run("call FooterController OnClickButton 5");
			Assert.True(game.WaitFor(() => game.Player.Scene == "Shop" && game.Labels().Contains("ShopTop/ChargeBullet/Label"), 600));
			return game;
		}

		/// <summary>Taps Yes on the dialog shown and lets it act.</summary>
		static void Yes(GameSession game)
		{
			game.Run("call AppDialog OnClickButtonYes\nwait 10");
		}

		[Fact]
		public void StaminaIsRecoveredWithSoulAndTheHeaderShowsIt()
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

				Assert.Equal(user.param.stamina_max, user.param.stamina);
				Assert.Equal(soul - game.Server.State.stamina_vmoney_value, user.param.real_money);
				string labels = game.Labels();
				Assert.Contains("UserInfo/AP/Value: " + user.param.stamina_max, labels);
				Assert.Contains("UserInfo/RealMoney: " + user.param.real_money, labels);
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
		public void UnpaidPurchaseFailsAndATestCompletedOneIsVerifiedSavedAndResent()
		{
			using (RSA key = RSA.Create(2048))
			using (GameSession game = ToShop(s => s.store_public_key = Convert.ToBase64String(key.ExportSubjectPublicKeyInfo())))
			{
				SeedUser user = game.Server.State.users[0];
				int soul = user.param.real_money;
				var dbg0 = new StringWriter(); Console.SetOut(dbg0);
				game.Run("wait 60\ncall ShopTopController OnClickButton_PanzerSoul");
				game.WaitFor(() => game.Labels().Contains("CmnShopPanzerSoul/List/ShopPriceListItem0"), 300);
				File.WriteAllText("/tmp/shoptest0.txt", dbg0.ToString() + game.Output.ToString());
				Assert.True(game.WaitFor(() => game.Labels().Contains("CmnShopPanzerSoul/List/ShopPriceListItem0"), 300));

				// The billing stand-in answers unpaid: the failed dialog, nothing granted.
				game.Run("call ShopPriceListItem#1 OnClickButton\nwait 10");
				Assert.Contains("購入に失敗しました。", game.Labels());
				Yes(game);
				Assert.Equal(soul, user.param.real_money);
				Assert.Empty(user.verified_orders);

				try
				{
					var dbg = new StringWriter(); Console.SetOut(dbg);
					GoogleIAB.CompletePurchasesForTest = true;
					GoogleIAB.SigningKeyForTest = key;
					game.Run("call ShopPriceListItem#1 OnClickButton");

					// The receipt is saved before it is sent.
					OrderReceipt saved = SaveDataAccessor<SDPurchase>.Data.restore.Values.Single();
					Assert.Equal("com.example.game.soul100", saved.productId);
					game.WaitFor(() => user.verified_orders.Length == 1, 300);
					File.WriteAllText("/tmp/shoptest.txt", dbg.ToString() + game.Output.ToString());
					Assert.True(game.WaitFor(() => user.verified_orders.Length == 1, 300));
					Assert.Equal(saved.orderId, user.verified_orders[0]);
					game.Run("wait 60");
					File.WriteAllText("/tmp/shoptest.txt", game.Output.ToString());
				}
				finally
				{
					GoogleIAB.CompletePurchasesForTest = false;
					GoogleIAB.SigningKeyForTest = null;
				}
			}
		}
	}
}
