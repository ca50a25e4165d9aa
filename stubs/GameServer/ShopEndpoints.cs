// Stand-in of the game's server: the shop (stamina, inventory extensions, item packs) and soul purchases (receipts exist only where a test completed a purchase).
using System;
using System.Linq;
using System.Text.Json;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		private void RegisterShop()
		{
			On<RequestData_ShopInit>(HttpRequestDefine.SHOP_INIT, (c, r) => {
				SeedUser u = c.User;
				return new ResponseData_ShopInit {
					user_data = u.Param(),
					vmoney_data = VMoney(u),
					card_manage = new ShopCardManageData { user_id = u.param.user_id, card_num = u.characters.Length, card_num_max = u.card_num_max },
					tank_manage = new ShopTankManageData { user_id = u.param.user_id, tank_num = u.tanks.Length, tank_num_max = u.tank_num_max, parts_num = u.parts.Length, parts_num_max = u.parts_num_max },
					tank_repair_num_max = u.garage_num,
					stamina_vmoney_value = State.stamina_vmoney_value,
					card_extend_vmoney_value = State.extend_price,
					tank_extend_vmoney_value = State.extend_price,
					tank_parts_extend_vmoney_value = State.extend_price,
					tank_repair_extend_vmoney_value = State.garage_price,
					card_extend_max = State.card_num_limit,
					tank_extend_max = State.tank_num_limit,
					tank_parts_extend_max = State.parts_num_limit,
					tank_repair_extend_max = State.garage_num_max,
					card_extend_num = State.extend_step,
					tank_extend_num = State.extend_step,
					tank_parts_extend_num = State.extend_step,
					shop_list = ItemPacks(u),
				};
			});

			On<RequestData_ShopUserRecoverStamina>(HttpRequestDefine.SHOP_USER_RECOVER_STAMINA, (c, r) => {
				SeedUser u = c.User;
				UserParamData p = u.Param();
				if (p.stamina >= p.stamina_max)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_USER_STAMINA_FULL);
				}
				int before = p.stamina;
				if (!Pay(u, (int)ItemCategory.eBasseStone, 0, State.stamina_vmoney_value))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
				}
				p.stamina = p.stamina_max;
				u.stamina_time = Seed.Now();
				return new ResponseData_ShopUserRecoverStamina { stamina_before = before, stamina_after = p.stamina, vmoney_data = VMoney(u) };
			});

			On<RequestData_ShopExtendCharaInventory>(HttpRequestDefine.SHOP_EXTEND_CHARA_INVENTORY, (c, r) => {
				SeedUser u = c.User;
				int before = u.card_num_max;
				int code = Extend(u, before, State.card_num_limit, HttpResponseDefine.CODE_FAILED_CARD_INVENTORY_EXTEND_LIMIT);
				if (code != 0)
				{
					return Fail(code);
				}
				u.card_num_max = Math.Min(State.card_num_limit, before + State.extend_step);
				return new ResponseData_ShopExtendCharaInventory { card_num_max_before = before, card_num_max_after = u.card_num_max, vmoney_data = VMoney(u) };
			});

			On<RequestData_ShopExtendTankInventory>(HttpRequestDefine.SHOP_EXTEND_TANK_INVENTORY, (c, r) => {
				SeedUser u = c.User;
				int before = u.tank_num_max;
				int code = Extend(u, before, State.tank_num_limit, HttpResponseDefine.CODE_FAILED_TANK_INVENTORY_EXTEND_LIMIT);
				if (code != 0)
				{
					return Fail(code);
				}
				u.tank_num_max = Math.Min(State.tank_num_limit, before + State.extend_step);
				return new ResponseData_ShopExtendTankInventory { tank_num_max_before = before, tank_num_max_after = u.tank_num_max, vmoney_data = VMoney(u) };
			});

			On<RequestData_ShopExtendTankPartsInventory>(HttpRequestDefine.SHOP_EXTEND_PARTS_INVENTORY, (c, r) => {
				SeedUser u = c.User;
				int before = u.parts_num_max;
				int code = Extend(u, before, State.parts_num_limit, HttpResponseDefine.CODE_FAILED_TANK_PARTS_INVENTORY_EXTEND_LIMIT);
				if (code != 0)
				{
					return Fail(code);
				}
				u.parts_num_max = Math.Min(State.parts_num_limit, before + State.extend_step);
				return new ResponseData_ShopExtendTankPartsInventory { parts_num_max_before = before, parts_num_max_after = u.parts_num_max, vmoney_data = VMoney(u) };
			});

			On<RequestData_ShopExtendTankRepairSlot>(HttpRequestDefine.SHOP_EXTEND_TANK_REPAIR_SLOT, (c, r) => {
				SeedUser u = c.User;
				if (u.garage_num >= State.garage_num_max)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIRSLOT_MAX);
				}
				if (!Pay(u, (int)ItemCategory.eBasseStone, 0, State.garage_price))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
				}
				u.garage_num++;
				return new ResponseData_ShopExtendTankRepairSlot { tank_repair_num_max = u.garage_num, tank_repair_extend_vmoney_value = State.garage_price, vmoney_data = VMoney(u) };
			});

			// An item pack: within its period and purchase limit, paid in its price category, its goods given at once.
			On<RequestData_ShopBuyEventShop>(HttpRequestDefine.SHOP_BUY_EVENT_SHOP, (c, r) => {
				SeedUser u = c.User;
				ShopItemPackData pack = ItemPacks(u).FirstOrDefault(x => x.event_id == r.event_id);
				if (pack == null || (pack.valid_to > 0 && pack.valid_to <= Seed.Now()))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_ITEM_PACK_TIME_LIMIT);
				}
				if (!pack.isEnableCount)
				{
					return Fail(pack.limit_type == "daily" ? HttpResponseDefine.CODE_FAILED_ITEM_PACK_DAY_LIMIT : HttpResponseDefine.CODE_FAILED_ITEM_PACK_TOTAL_LIMIT);
				}
				SeedUser before = Copy(u);
				if (!Pay(u, pack.price_category, pack.price_item_id, pack.price_num))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
				}
				if (!(pack.goods ?? new ShopItemPackGoodsData[0]).All(g => Grant(u, g)))
				{
					Restore(u, before);
					return Fail(HttpResponseDefine.CODE_FAILED_ITEM_INVENTORY_FULL);
				}
				u.packs_bought = u.packs_bought.Append(new Purchase { id = pack.event_id, time = Seed.Now() }).ToArray();
				return new ResponseData_ShopBuyEventShop {
					user_data = u.Param(),
					vmoney_data = VMoney(u),
					card_manage = new ShopCardManageData { user_id = u.param.user_id, card_num = u.characters.Length, card_num_max = u.card_num_max },
					tank_manage = new ShopTankManageData { user_id = u.param.user_id, tank_num = u.tanks.Length, tank_num_max = u.tank_num_max, parts_num = u.parts.Length, parts_num_max = u.parts_num_max },
				};
			});

			On<RequestData_ShopList>(HttpRequestDefine.SHOP_LIST, (c, r) => new ResponseData_ShopList {
				vmoney_data = VMoney(c.User),
				productList = State.stone_products,
				itemList = State.stone_items,
			});

			// A purchase gives soul only for a receipt of a completed purchase, once per order. The billing stand-in
			// answers unpaid, so only a purchase a test completed has one.
			On<RequestData_BuyStone>(HttpRequestDefine.SHOP_BUY_STONE, (c, r) => {
				SeedUser u = c.User;
				if (string.IsNullOrEmpty(r.receipt))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_PAYMENT_RECEIPT_STRING_EMPTY);
				}
				if (!VerifyReceipt(r))
				{
					return Fail(ResponseCode.ITEM_BUY_VALID_VERIFY_SIGNITURE);
				}
				ShopStoneProduct product = State.stone_products.FirstOrDefault(x => x.product_id == r.productId);
				if (product == null)
				{
					return Fail(ResponseCode.ITEM_BUY_VALID_SHOP_ITEM_NOT_FOUND);
				}
				if (State.users.Any(x => x.verified_orders.Contains(r.orderId)))
				{
					return Fail(ResponseCode.ITEM_BUY_VALID_ALREADY_STORE);
				}
				u.verified_orders = u.verified_orders.Append(r.orderId).ToArray();
				ShopStoneItem[] items = State.stone_items.Where(x => x.shop_goods_id == product.shop_goods_id).ToArray();
				foreach (ShopStoneItem item in items)
				{
					Grant(u, new ItemData { item_id = item.item_id, category = (int)(item.is_free ? ItemCategory.eFreeStone : ItemCategory.eChargeStone), num = item.num });
				}
				return new ResponseData_BuyStone { item_list = items };
			});
		}

		/// <summary>Pays one inventory extension while the inventory is below its limit; 0 or the error.</summary>
		private int Extend(SeedUser u, int max, int limit, int limitCode)
		{
			if (max >= limit)
			{
				return limitCode;
			}
			return Pay(u, (int)ItemCategory.eBasseStone, 0, State.extend_price) ? 0 : HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE;
		}

		/// <summary>
		/// A store receipt: the purchase's JSON naming the order and product asked for. The platform's signature
		/// can't be checked here (the store's key is not to be had).
		/// </summary>
		private bool VerifyReceipt(RequestData_BuyStone r)
		{
			try
			{
				JsonElement json = JsonDocument.Parse(r.receipt).RootElement;
				return json.GetProperty("orderId").GetString() == r.orderId && json.GetProperty("productId").GetString() == r.productId;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>The item packs on sale now, with the user's purchase counts (in all, and today).</summary>
		private ShopItemPackData[] ItemPacks(SeedUser u)
		{
			int now = Seed.Now();
			return State.item_packs.Where(p => p.valid_to == 0 || p.valid_to > now).Select(p => {
				ShopItemPackData x = Copy(p);
				x.buy_count_total = u.packs_bought.Count(b => b.id == p.event_id);
				x.buy_count_today = u.packs_bought.Count(b => b.id == p.event_id && b.time / CMNUtil.SEC_24HOUR == now / CMNUtil.SEC_24HOUR);
				x.valid_to = p.valid_to == 0 ? 0 : p.valid_to - now;
				return x;
			}).ToArray();
		}
	}
}
