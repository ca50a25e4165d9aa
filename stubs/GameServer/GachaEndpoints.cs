// Stand-in of the game's server: the gacha list and draws from each gacha's weighted prize table.
using System;
using System.Collections.Generic;
using System.Linq;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		private void RegisterGacha()
		{
			On<RequestData_GachaInit>(HttpRequestDefine.GACHA_INIT, (c, r) => {
				SeedUser u = c.User;
				return new ResponseData_GachaInit {
					gachaList = GachaList(u),
					card_manage = new CardManageData { card_num = u.characters.Length, card_num_max = u.card_num_max },
					tank_manage = new TankManageData { tank_num = u.tanks.Length, tank_num_max = u.tank_num_max, parts_num = u.parts.Length, parts_num_max = u.parts_num_max },
					real_money = u.param.real_money,
				};
			});

			// play_count draws (within the button's min..max) for num each, paid in the button's item.
			On<RequestData_GachaPlay>(HttpRequestDefine.GACHA_PLAY, (c, r) => {
				SeedUser u = c.User;
				GachaData group = GachaList(u).FirstOrDefault(g => g.gacha_group_id == r.gacha_group_id);
				GachaData.Gacha gacha = group == null ? null : group.gacha.FirstOrDefault(g => g.gacha_id == r.gacha_id);
				if (gacha == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_GACHA_MASTER_NOTFOUND);
				}
				GachaData.Gacha.GachaButton button = gacha.button.FirstOrDefault(b => b.button_id == r.button_id);
				if (button == null || button.disable)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_GACHA_BUTTON_NOTFOUND);
				}
				if (r.play_count < button.play_count_min || r.play_count > Math.Max(button.play_count_min, button.play_count_max))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_GACHA_PLAYCOUNT_INVALID);
				}
				Seed.SeedPrize[] table = State.gacha_prizes.Where(p => p.gacha_id == gacha.gacha_id && p.weight > 0).ToArray();
				if (table.Length == 0)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_GACHA_PRIZE_TABLE_NOTFOUND);
				}
				bool tanks = gacha.gacha_type == (int)EGachaType.ePanzer;
				if (tanks ? u.tanks.Length + r.play_count > u.tank_num_max : u.characters.Length + r.play_count > u.card_num_max)
				{
					return Fail(tanks ? HttpResponseDefine.CODE_FAILED_GACHA_PRIZE_CATEGORY_INVALID_TANK : HttpResponseDefine.CODE_FAILED_CARD_INVENTORY_FULL);
				}
				if (!Pay(u, button.item.category, button.item.item_id, button.num * r.play_count))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_GACHA_PAYITEM_SHORTAGE);
				}
				var prizes = new List<GachaResultData>();
				for (int i = 0; i < r.play_count; i++)
				{
					int roll = s_Random.Next(table.Sum(p => p.weight));
					Seed.SeedPrize prize = table.First(p => (roll -= p.weight) < 0);
					Grant(u, prize.item);
					prizes.Add(new GachaResultData {
						item = prize.item,
						card = prize.item.category == (int)ItemCategory.eChara ? u.characters.Last() : null,
						tank = prize.item.category == (int)ItemCategory.ePanzerBody ? u.tanks.Last() : null,
					});
				}
				u.gacha_played = u.gacha_played.Append(button.button_id).ToArray();
				u.AddTutorial(r.tutorial_type);
				return new ResponseData_GachaPlay { prizeArray = prizes.ToArray(), bonusArray = new GachaResultData[0] };
			});
		}

		/// <summary>
		/// The gacha groups open now, each gacha with the button the user can use: the first by
		/// check_priority within its play limit and affordable, else the first within its limit;
		/// possession_count is what the user holds of the button's item.
		/// </summary>
		private GachaData[] GachaList(SeedUser u)
		{
			int now = Seed.Now();
			GachaData[] list = Copy(State.gacha.Where(g => g.valid_from <= now && (g.valid_to == 0 || now < g.valid_to)).ToArray());
			foreach (GachaData.Gacha gacha in list.SelectMany(g => g.gacha))
			{
				foreach (GachaData.Gacha.GachaButton b in gacha.button)
				{
					b.play_count = b.play_count_min;
					b.possession_count = Held(u, b.item.category, b.item.item_id);
					b.disable = b.limit_count > 0 && u.gacha_played.Count(x => x == b.button_id) >= b.limit_count;
				}
				IEnumerable<GachaData.Gacha.GachaButton> usable = gacha.button.Where(b => !b.disable).OrderBy(b => b.check_priority);
				gacha.available_button = usable.FirstOrDefault(b => b.possession_count >= b.num * b.play_count_min) ?? usable.FirstOrDefault() ?? gacha.button.FirstOrDefault();
			}
			// The forced tank gacha pending: the tank gacha first, as the client opens the tab of the lowest order_no and points at its first item.
			if (u.tutorial_state.Contains(TutorialType.FORCED_GACHA_CHARA) && !u.tutorial_state.Contains(TutorialType.FORCED_GACHA_PANZER) && list.Length > 0)
			{
				int first = list.Min(g => g.order_no) - 1;
				foreach (GachaData g in list.Where(g => g.gacha.Length > 0 && g.gacha[0].gacha_type == (int)EGachaType.ePanzer))
				{
					g.order_no = first;
				}
				list = list.OrderBy(g => g.order_no).ToArray();
			}
			return list;
		}

		/// <summary>The footer's gacha badge: shown while a gacha paid with friend points or game money can be drawn.</summary>
		private FooterGachaBadgeData GachaBadge(SeedUser u)
		{
			bool any = GachaList(u).SelectMany(g => g.gacha).Select(g => g.available_button).Any(b => b != null && !b.disable
				&& (b.item.category == (int)ItemCategory.eFriendPoint || b.item.category == (int)ItemCategory.eGameMoney)
				&& b.possession_count >= b.num * b.play_count_min);
			return any ? new FooterGachaBadgeData() : null;
		}
	}
}
