// Stand-in of the game's server: the shop (stamina, inventory extensions, item packs) and soul purchases, which stay unpaid.
using System;
using System.Linq;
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
					card_extend_max = State.extend_max,
					tank_extend_max = State.extend_max,
					tank_parts_extend_max = State.extend_max,
					tank_repair_extend_max = State.garage_num_max,
					card_extend_num = u.card_extend_num,
					tank_extend_num = u.tank_extend_num,
					tank_parts_extend_num = u.parts_extend_num,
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
				int code = Extend(u, ref u.card_extend_num, HttpResponseDefine.CODE_FAILED_CARD_INVENTORY_EXTEND_LIMIT);
				if (code != 0)
				{
					return Fail(code);
				}
				u.card_num_max += State.extend_step;
				return new ResponseData_ShopExtendCharaInventory { card_num_max_before = before, card_num_max_after = u.card_num_max, vmoney_data = VMoney(u) };
			});

			On<RequestData_ShopExtendTankInventory>(HttpRequestDefine.SHOP_EXTEND_TANK_INVENTORY, (c, r) => {
				SeedUser u = c.User;
				int before = u.tank_num_max;
				int code = Extend(u, ref u.tank_extend_num, HttpResponseDefine.CODE_FAILED_TANK_INVENTORY_EXTEND_LIMIT);
				if (code != 0)
				{
					return Fail(code);
				}
				u.tank_num_max += State.extend_step;
				return new ResponseData_ShopExtendTankInventory { tank_num_max_before = before, tank_num_max_after = u.tank_num_max, vmoney_data = VMoney(u) };
			});

			On<RequestData_ShopExtendTankPartsInventory>(HttpRequestDefine.SHOP_EXTEND_PARTS_INVENTORY, (c, r) => {
				SeedUser u = c.User;
				int before = u.parts_num_max;
				int code = Extend(u, ref u.parts_extend_num, HttpResponseDefine.CODE_FAILED_TANK_PARTS_INVENTORY_EXTEND_LIMIT);
				if (code != 0)
				{
					return Fail(code);
				}
				u.parts_num_max += State.extend_step;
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

			// Billing stays unpaid: a receipt can't be verified here (no store key), so none gives soul.
			On<RequestData_BuyStone>(HttpRequestDefine.SHOP_BUY_STONE, (c, r) => {
				if (string.IsNullOrEmpty(r.receipt))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_PAYMENT_RECEIPT_STRING_EMPTY);
				}
				if (string.IsNullOrEmpty(r.signature))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_PAYMENT_SIGNATURE_STRING_EMPTY);
				}
				return Fail(ResponseCode.ITEM_BUY_VALID_VERIFY_SIGNITURE);
			});
		}

		/// <summary>Pays one inventory extension if the user has not reached the limit; 0 or the error.</summary>
		private int Extend(SeedUser u, ref int count, int limitCode)
		{
			if (count >= State.extend_max)
			{
				return limitCode;
			}
			if (!Pay(u, (int)ItemCategory.eBasseStone, 0, State.extend_price))
			{
				return HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE;
			}
			count++;
			return 0;
		}

		/// <summary>The item packs on sale now, with the user's purchase counts (in all, and today).</summary>
		private ShopItemPackData[] ItemPacks(SeedUser u)
		{
			int now = Seed.Now();
			return State.item_packs.Where(p => p.valid_to == 0 || p.valid_to > now).Select(p => {
				ShopItemPackData x = Copy(p);
				x.buy_count_total = u.packs_bought.Count(b => b.id == p.event_id);
				x.buy_count_today = u.packs_bought.Count(b => b.id == p.event_id && b.time / 86400 == now / 86400);
				x.valid_to = p.valid_to == 0 ? 0 : p.valid_to - now;
				return x;
			}).ToArray();
		}
	}
}
