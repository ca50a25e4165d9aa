// Stand-in of the game's server: granting and paying items (currencies, characters, tanks, parts) from the catalog.
using System;
using System.Linq;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>
		/// Gives one item to a user by its category: currencies add num, a character, tank or part
		/// is a fresh copy of its catalog entry (num times), anything else is counted in items.
		/// False (and nothing given) when the inventory it goes to has no room.
		/// </summary>
		private bool Grant(SeedUser u, ItemData item)
		{
			int num = Math.Max(1, item.num);
			switch ((ItemCategory)item.category)
			{
			case ItemCategory.eGameMoney:
				u.param.game_money += num;
				return true;
			case ItemCategory.eFriendPoint:
				u.param.friend_point += num;
				return true;
			case ItemCategory.eChargeStone:
				u.paid_money += num;
				u.param.real_money += num;
				return true;
			case ItemCategory.eBasseStone:
			case ItemCategory.eFreeStone:
				u.param.real_money += num;
				return true;
			case ItemCategory.eChara:
				if (u.characters.Length + num > u.card_num_max)
				{
					return false;
				}
				for (int i = 0; i < num; i++)
				{
					CharaData c = Copy(State.catalog_characters.First(x => x.item_id == item.item_id));
					c.card_id = u.characters.Select(x => x.card_id).DefaultIfEmpty(0).Max() + 1;
					c.new_registered = true;
					u.characters = u.characters.Append(c).ToArray();
					u.album = u.album.Append(c.character_id).Distinct().ToArray();
				}
				return true;
			case ItemCategory.ePanzerBody:
				if (u.tanks.Length + num > u.tank_num_max)
				{
					return false;
				}
				for (int i = 0; i < num; i++)
				{
					PanzerData t = Copy(State.catalog_tanks.First(x => x.item_id == item.item_id));
					t.tank_id = u.tanks.Select(x => x.tank_id).DefaultIfEmpty(0).Max() + 1;
					t.new_registered = true;
					t.get_time = Seed.Now();
					u.tanks = u.tanks.Append(t).ToArray();
				}
				return true;
			case ItemCategory.ePartsWeapon:
			case ItemCategory.ePartsArmor:
			case ItemCategory.ePartsDrive:
				if (u.parts.Length + num > u.parts_num_max)
				{
					return false;
				}
				for (int i = 0; i < num; i++)
				{
					PanzerPartsData p = Copy(State.catalog_parts.First(x => x.item_id == item.item_id));
					p.parts_id = u.parts.Select(x => x.parts_id).DefaultIfEmpty(0).Max() + 1;
					p.equip_tank_id = 0;
					u.parts = u.parts.Append(p).ToArray();
				}
				return true;
			default:
				ItemData held = u.items.FirstOrDefault(x => x.item_id == item.item_id);
				if (held == null)
				{
					u.items = u.items.Append(held = Copy(item)).ToArray();
					held.num = 0;
				}
				held.num += num;
				return true;
			}
		}

		/// <summary>
		/// How much of a currency (by item category, or an item by id) the user holds. Soul: the
		/// base category is all of it, charge the paid part, free the rest.
		/// </summary>
		private int Held(SeedUser u, int category, int itemId)
		{
			switch ((ItemCategory)category)
			{
			case ItemCategory.eGameMoney:
				return u.param.game_money;
			case ItemCategory.eFriendPoint:
				return u.param.friend_point;
			case ItemCategory.eChargeStone:
				return u.paid_money;
			case ItemCategory.eFreeStone:
				return u.param.real_money - u.paid_money;
			case ItemCategory.eBasseStone:
				return u.param.real_money;
			default:
				ItemData held = u.items.FirstOrDefault(x => x.item_id == itemId);
				return held != null ? held.num : 0;
			}
		}

		/// <summary>Takes a price in a currency; false (nothing taken) when the user has too little.</summary>
		private bool Pay(SeedUser u, int category, int itemId, int price)
		{
			if (Held(u, category, itemId) < price)
			{
				return false;
			}
			switch ((ItemCategory)category)
			{
			case ItemCategory.eGameMoney:
				u.param.game_money -= price;
				break;
			case ItemCategory.eFriendPoint:
				u.param.friend_point -= price;
				break;
			case ItemCategory.eChargeStone:
				u.paid_money -= price;
				u.param.real_money -= price;
				break;
			case ItemCategory.eFreeStone:
				u.param.real_money -= price;
				break;
			case ItemCategory.eBasseStone:
				// Free soul is spent first, then the paid part.
				u.param.real_money -= price;
				u.paid_money = Math.Min(u.paid_money, u.param.real_money);
				break;
			default:
				u.items.First(x => x.item_id == itemId).num -= price;
				break;
			}
			return true;
		}

		/// <summary>The soul held, paid and free, as the shop shows it.</summary>
		private static ShopVMoneyData VMoney(SeedUser u)
		{
			return new ShopVMoneyData {
				vmoney_charge = u.paid_money,
				vmoney_free = u.param.real_money - u.paid_money,
				vmoney_total = u.param.real_money,
			};
		}

		/// <summary>A deep copy through the wire format.</summary>
		private T Copy<T>(T o)
		{
			return As<T>(o);
		}

		/// <summary>An object read as another class with the same field names (e.g. ItemData as PresentAttachmentData).</summary>
		private T As<T>(object o)
		{
			return m_Packer.Unpack<T>(m_Packer.Pack(o));
		}
	}
}
