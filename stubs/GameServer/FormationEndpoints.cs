// Stand-in of the game's server: formation (platoons), selling, parts, repair garage, frame shop, skill-up, awakening, protection, album.
using System;
using System.Linq;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		private void RegisterFormation()
		{
			On<RequestData_FormationInit>(HttpRequestDefine.FORMATION_INIT, (c, r) => {
				SeedUser u = c.User;
				return new ResponseData_FormationInit {
					setting = u.setting,
					platoonList = u.platoons,
					platoonCompetitionList = u.platoons,
					panzerList = u.Tanks(),
					partsList = u.parts,
					charaList = u.characters,
					already_level_max = new int[0],
					garageList = Garages(u),
					albumList = Album(u),
					card_num_max = u.card_num_max,
					tank_num_max = u.tank_num_max,
					parts_num_max = u.parts_num_max,
					skill_exp_same_chara_ratio = State.skill_exp_same_chara_ratio,
					sort_index = new AlbumSortParam[0],
					overlap_enable = false,
				};
			});

			On<RequestData_FormationUpdate>(HttpRequestDefine.FORMATION_UPDATE, (c, r) => {
				SeedUser u = c.User;
				int code = UpdatePlatoons(u, r.platoon);
				if (code != 0)
				{
					return Fail(code);
				}
				if (!u.platoons.Any(p => p.platoon_no == r.select_platoon_no))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_FORMATION_SELECT_PLATOONNO_INVALID);
				}
				u.setting.select_platoon_no = r.select_platoon_no;
				if (r.friend_platoon_no != 0)
				{
					u.setting.friend_platoon_no = r.friend_platoon_no;
				}
				u.AddTutorial(r.tutorial_type);
				return new ResponseData_FormationUpdate();
			});

			On<RequestData_FormationSellChara>(HttpRequestDefine.FORMATION_SELL_CHARA, (c, r) => {
				SeedUser u = c.User;
				int[] ids = r.cardIDArray ?? new int[0];
				int[] inUse = CardsInPlatoons(u);
				foreach (int id in ids)
				{
					CharaData x = u.characters.FirstOrDefault(y => y.card_id == id);
					int code = x == null ? HttpResponseDefine.CODE_FAILED_CARD_INVENTORY_NOTFOUND : x.protect ? HttpResponseDefine.CODE_FAILED_CARD_PROTECTED
						: inUse.Contains(id) ? HttpResponseDefine.CODE_FAILED_CARD_SELL_FORMEDCARD : 0;
					if (code != 0)
					{
						return Fail(code);
					}
				}
				int price = u.characters.Where(x => ids.Contains(x.card_id)).Sum(x => x.sell_price);
				u.characters = u.characters.Where(x => !ids.Contains(x.card_id)).ToArray();
				u.param.game_money += price;
				return new ResponseData_FormationSellChara { cardIDArray = ids, sell_price = price, game_money = u.param.game_money };
			});

			On<RequestData_FormationSellPanzer>(HttpRequestDefine.FORMATION_SELL_PANZER, (c, r) => {
				SeedUser u = c.User;
				int[] ids = r.tankIDArray ?? new int[0];
				int[] inUse = TanksInPlatoons(u);
				foreach (int id in ids)
				{
					PanzerData x = u.tanks.FirstOrDefault(y => y.tank_id == id);
					int code = x == null ? HttpResponseDefine.CODE_FAILED_TANK_SLOT_NOTFOUND : x.protect ? HttpResponseDefine.CODE_FAILED_TANK_PROTECTED
						: inUse.Contains(id) || x.in_warehouse ? HttpResponseDefine.CODE_FAILED_TANK_SELL_FORMEDTANK : 0;
					if (code != 0)
					{
						return Fail(code);
					}
				}
				// Its parts go back to the parts inventory.
				int price = u.tanks.Where(x => ids.Contains(x.tank_id)).Sum(x => x.sell_price);
				u.tanks = u.tanks.Where(x => !ids.Contains(x.tank_id)).ToArray();
				u.param.game_money += price;
				return new ResponseData_FormationSellPanzer { tankIDArray = ids, sell_price = price, game_money = u.param.game_money };
			});

			On<RequestData_FormationSellParts>(HttpRequestDefine.FORMATION_SELL_PARTS, (c, r) => {
				SeedUser u = c.User;
				int[] ids = r.partsIDArray ?? new int[0];
				u.Tanks();
				foreach (int id in ids)
				{
					PanzerPartsData x = u.parts.FirstOrDefault(y => y.parts_id == id);
					int code = x == null ? HttpResponseDefine.CODE_FAILED_TANK_PARTS_SLOT_NOTFOUND : x.protect ? HttpResponseDefine.CODE_FAILED_TANK_PARTS_PROTECTED
						: x.IsEquip ? HttpResponseDefine.CODE_FAILED_TANK_PARTS_EQUIPED : 0;
					if (code != 0)
					{
						return Fail(code);
					}
				}
				int price = u.parts.Where(x => ids.Contains(x.parts_id)).Sum(x => x.sell_price);
				u.parts = u.parts.Where(x => !ids.Contains(x.parts_id)).ToArray();
				u.param.game_money += price;
				return new ResponseData_FormationSellParts { partsIDArray = ids, sell_price = price, game_money = u.param.game_money };
			});

			// A part goes into its tank's slot by category; what was there comes off.
			On<RequestData_FormationEquipParts>(HttpRequestDefine.FORMATION_EQUIP_PARTS, (c, r) => {
				SeedUser u = c.User;
				PanzerData t = u.Tanks().FirstOrDefault(x => x.tank_id == r.tank_id);
				if (t == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_SLOT_NOTFOUND);
				}
				foreach (int id in r.partsIDArray ?? new int[0])
				{
					PanzerPartsData p = u.parts.FirstOrDefault(x => x.parts_id == id);
					if (p == null)
					{
						return Fail(HttpResponseDefine.CODE_FAILED_TANK_PARTS_SLOT_NOTFOUND);
					}
					if (p.IsEquip && p.equip_tank_id != t.tank_id)
					{
						return Fail(HttpResponseDefine.CODE_FAILED_TANK_ALREADY_EQUIPED);
					}
				}
				ChangeParts(u, t, () => {
					foreach (PanzerPartsData p in u.parts.Where(x => (r.partsIDArray ?? new int[0]).Contains(x.parts_id)))
					{
						SetSlot(t, p.category, p.parts_id);
					}
				});
				return new ResponseData_FormationEquipParts { tank_id = t.tank_id, partsIDArray = r.partsIDArray };
			});

			On<RequestData_FormationRemoveParts>(HttpRequestDefine.FORMATION_REMOVE_PARTS, (c, r) => {
				SeedUser u = c.User;
				PanzerData t = u.Tanks().FirstOrDefault(x => x.tank_id == r.tank_id);
				if (t == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_SLOT_NOTFOUND);
				}
				int[] ids = r.partsIDArray ?? new int[0];
				if (ids.Any(id => id != t.parts_id_weapon && id != t.parts_id_armor && id != t.parts_id_drive))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_ALREADY_REMOVED);
				}
				ChangeParts(u, t, () => {
					foreach (PanzerPartsData p in u.parts.Where(x => ids.Contains(x.parts_id)))
					{
						SetSlot(t, p.category, 0);
					}
				});
				return new ResponseData_FormationRemoveParts { tank_id = t.tank_id, partsIDArray = ids };
			});

			On<RequestData_FormationRemovePartsAll>(HttpRequestDefine.FORMATION_REMOVE_PARTS_ALL, (c, r) => {
				SeedUser u = c.User;
				PanzerData t = u.Tanks().FirstOrDefault(x => x.tank_id == r.tank_id);
				if (t == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_SLOT_NOTFOUND);
				}
				ChangeParts(u, t, () => t.parts_id_weapon = t.parts_id_armor = t.parts_id_drive = 0);
				return new ResponseData_FormationRemovePartsAll { tank_id = t.tank_id };
			});

			On<RequestData_FormationBuyGarage>(HttpRequestDefine.FORMATION_BUY_GARAGE, (c, r) => {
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
				return new ResponseData_FormationBuyGarage { slot_no = u.garage_num, price = State.garage_price };
			});

			// A repair takes the tank's repair time, as the client shows it before the start.
			On<RequestData_FormationRepairStart>(HttpRequestDefine.FORMATION_REPAIR_START, (c, r) => {
				SeedUser u = c.User;
				PanzerData t = u.Tanks().FirstOrDefault(x => x.tank_id == r.tank_id);
				if (r.slot_no < 1 || r.slot_no > u.garage_num)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIRSLOT_NOTFOUND);
				}
				if (u.repairs.Any(x => x.slot_no == r.slot_no))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIRSLOT_USED);
				}
				if (t == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIR_TANK_NOTFOUND);
				}
				if (t.in_warehouse)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIRING);
				}
				if (t.hp_current >= t.hp_max)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIR_NONEED);
				}
				int sec = t.CalcRepairTime();
				Repair job = new Repair { slot_no = r.slot_no, tank_id = t.tank_id, complete = Seed.Now() + sec };
				u.repairs = u.repairs.Append(job).ToArray();
				u.Tanks();
				return new ResponseData_FormationRepairStart { slot_no = job.slot_no, tank_id = t.tank_id, complete_date = Date(job.complete), complete_sec = sec };
			});

			// Done when its time has come, or at once for one soul (use_item).
			On<RequestData_FormationRepairComplete>(HttpRequestDefine.FORMATION_REPAIR_COMPLETE, (c, r) => {
				SeedUser u = c.User;
				Repair job = u.repairs.FirstOrDefault(x => x.slot_no == r.slot_no);
				if (job == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIRSLOT_NOTFOUND);
				}
				if (!r.use_item && job.complete > Seed.Now())
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIR_YET_FINISHED);
				}
				if (r.use_item && !Pay(u, (int)ItemCategory.eBasseStone, 0, State.quick_repair_price))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
				}
				FinishRepair(u, job.tank_id);
				return new ResponseData_FormationRepairComplete { slot_no = r.slot_no, use_item = r.use_item };
			});

			On<RequestData_FormationRepairQuick>(HttpRequestDefine.FORMATION_REPAIR_QUICK, (c, r) => {
				SeedUser u = c.User;
				PanzerData t = u.Tanks().FirstOrDefault(x => x.tank_id == r.tank_id);
				if (t == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIR_TANK_NOTFOUND);
				}
				if (t.hp_current >= t.hp_max && !t.in_warehouse)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIR_NONEED);
				}
				if (!Pay(u, (int)ItemCategory.eBasseStone, 0, State.quick_repair_price))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
				}
				FinishRepair(u, t.tank_id);
				return new ResponseData_FormationRepairQuick { tank_id = t.tank_id };
			});

			// parts_*: the user has a spare part of that kind for the frame's model (a frame is built with them).
			On<RequestData_FormationGetFrameShop>(HttpRequestDefine.FORMATION_GET_FRAME_SHOP, (c, r) => {
				c.User.Tanks();
				Func<PanzerData, ItemCategory, bool> spare = (t, k) => c.User.parts.Any(p => p.category == (int)k && p.model_id == t.model_id && !p.IsEquip);
				return new ResponseData_FormationGetFrameShop {
					goodsList = State.frame_shop.Select(g => {
						PanzerData t = State.catalog_tanks.First(x => x.item_id == g.item_id);
						return new FrameShopGoodsData {
							tank_shop_id = g.tank_shop_id,
							tank_item = As<PanzerFrameData>(t),
							pay_item = g.pay_item,
							parts_weapon = spare(t, ItemCategory.ePartsWeapon),
							parts_armor = spare(t, ItemCategory.ePartsArmor),
							parts_drive = spare(t, ItemCategory.ePartsDrive),
						};
					}).ToArray(),
				};
			});

			On<RequestData_FormationBuyFrame>(HttpRequestDefine.FORMATION_BUY_FRAME, (c, r) => {
				SeedUser u = c.User;
				Seed.SeedFrameGoods g = State.frame_shop.FirstOrDefault(x => x.tank_shop_id == r.tank_shop_id);
				if (g == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_BUY_SHOP_NOTFOUND);
				}
				if (u.tanks.Length >= u.tank_num_max)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_INVENTORY_FULL);
				}
				if (!Pay(u, g.pay_item.category, g.pay_item.item_id, g.pay_item.num))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_PAYITEM_SHORTAGE);
				}
				Grant(u, new ItemData { item_id = g.item_id, category = (int)ItemCategory.ePanzerBody, num = 1 });
				return new ResponseData_FormationBuyFrame { panzer = u.tanks.Last() };
			});

			On<RequestData_FormationSkillUpPreview>(HttpRequestDefine.FORMATION_SKILLUP_PREVIEW, (c, r) => {
				ExpTableData row = SkillLevel(r.skill_exp);
				return new ResponseData_FormationSkillUpPreview {
					result = new LevelData { id = r.skill_id, level = row.level, exp_from = row.exp_from, exp_to = row.exp_to },
					skill_exp = r.skill_exp,
					description = c.User.characters.Select(x => x.team_skill).FirstOrDefault(s => s != null && s.skill_id == r.skill_id)?.description,
				};
			});

			// The materials' experience (the client's own sum) raises the base card's team skill, for game money.
			On<RequestData_FormationSkillUp>(HttpRequestDefine.FORMATION_SKILLUP, (c, r) => {
				SeedUser u = c.User;
				CharaData src = u.characters.FirstOrDefault(x => x.card_id == r.srcCardID);
				int[] ids = r.dstCardIDArray ?? new int[0];
				int code = CheckMaterials(u, src, ids, 5);
				if (code != 0)
				{
					return Fail(code);
				}
				if (src.team_skill == null || src.team_skill_level >= src.team_skill.max_level)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_SKILL_LEVEL_MAX);
				}
				CharaData[] materials = u.characters.Where(x => ids.Contains(x.card_id)).ToArray();
				if (!Pay(u, (int)ItemCategory.eGameMoney, 0, src.SkillPowerUpCost * materials.Length))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_GMONEY_SHORTAGE);
				}
				src.team_skill_exp += AppUtil.CalcSkillPowerUpExp(materials, src.character_id, State.skill_exp_same_chara_ratio / 10000f);
				ExpTableData row = SkillLevel(src.team_skill_exp);
				src.team_skill_level = Math.Min(src.team_skill.max_level, row.level);
				src.team_skill.level = src.team_skill_level;
				src.team_skill_exp_from = row.exp_from;
				src.team_skill_exp_to = row.exp_to;
				u.characters = u.characters.Where(x => !ids.Contains(x.card_id)).ToArray();
				return new ResponseData_FormationSkillUp {
					srcCardID = src.card_id,
					dstCardIDArray = ids,
					skill_level = src.team_skill_level,
					skill_exp = src.team_skill_exp,
					level_data = new LevelData { id = src.team_skill.skill_id, level = src.team_skill_level, exp_from = row.exp_from, exp_to = row.exp_to },
					description = src.team_skill.description,
				};
			});

			On<RequestData_FormationSkillGrowth>(HttpRequestDefine.FORMATION_SKILLUP_GET_LEVEL_TABLE, (c, r) => new ResponseData_FormationSkillGrowth {
				skill_growth = State.skill_levels,
			});

			// A card of the same character is used up to raise the limit: one awakening step and a higher level cap.
			On<RequestData_FormationAwake>(HttpRequestDefine.FORMATION_AWAKE, (c, r) => {
				SeedUser u = c.User;
				CharaData src = u.characters.FirstOrDefault(x => x.card_id == r.srcCardID);
				int code = CheckMaterials(u, src, new[] { r.dstCardID }, 1);
				if (code != 0)
				{
					return Fail(code);
				}
				CharaData dst = u.characters.First(x => x.card_id == r.dstCardID);
				if (dst.character_id != src.character_id)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_AWAKEN_MATERIAL_INVALID);
				}
				if (src.awaken_step >= src.awaken_step_max)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_AWAKEN_STEP_MAX);
				}
				if (!Pay(u, (int)ItemCategory.eGameMoney, 0, AppUtil.CalcAwakeCost(new[] { dst })))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_GMONEY_SHORTAGE);
				}
				src.awaken_step++;
				src.level_max += State.awaken_level_up;
				u.characters = u.characters.Where(x => x != dst).ToArray();
				return new ResponseData_FormationAwake { srcCardID = src.card_id, dstCardID = r.dstCardID, resultChara = src, awaken_step = src.awaken_step, level_max = src.level_max };
			});

			On<RequestData_FormationProtectChara>(HttpRequestDefine.FORMATION_PROTECT_CHARA, (c, r) => {
				CharaData x = c.User.characters.FirstOrDefault(y => y.card_id == r.card_id);
				if (x == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_CARD_INVENTORY_NOTFOUND);
				}
				x.protect = r.protect;
				return new ResponseData_FormationProtectChara { card_id = x.card_id };
			});

			On<RequestData_FormationProtectPanzer>(HttpRequestDefine.FORMATION_PROTECT_PANZER, (c, r) => {
				PanzerData x = c.User.tanks.FirstOrDefault(y => y.tank_id == r.tank_id);
				if (x == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_SLOT_NOTFOUND);
				}
				x.protect = r.protect;
				return new ResponseData_FormationProtectPanzer { tank_id = x.tank_id };
			});

			On<RequestData_FormationProtectParts>(HttpRequestDefine.FORMATION_PROTECT_PARTS, (c, r) => {
				PanzerPartsData x = c.User.parts.FirstOrDefault(y => y.parts_id == r.parts_id);
				if (x == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_TANK_PARTS_SLOT_NOTFOUND);
				}
				x.protect = r.protect;
				return new ResponseData_FormationProtectParts { parts_id = x.parts_id };
			});

			On<RequestData_FormationGetAlbumCharaList>(HttpRequestDefine.FORMATION_GET_ALBUM_CHARA_LIST, (c, r) => {
				AlbumCharaData[] album = Album(c.User);
				return new ResponseData_FormationGetAlbumCharaList { chara_list = album, chara_num_all = album.Length, chara_num = album.Count(a => a.registered) };
			});

			On<RequestData_FormationGetAlbumChara>(HttpRequestDefine.FORMATION_GET_ALBUM_CHARA, (c, r) => new ResponseData_FormationGetAlbumChara {
				chara_list = Album(c.User).Where(a => a.character_id == r.character_id).ToArray(),
			});
		}

		/// <summary>
		/// Replaces the platoons sent: each tank and card must be the user's and used once in a
		/// platoon, one card per character, and a tank newly put in must not be wrecked or in repair.
		/// </summary>
		private static int UpdatePlatoons(SeedUser u, PlatoonServerData[] platoons)
		{
			PanzerData[] tanks = u.Tanks();
			foreach (PlatoonServerData p in (platoons ?? new PlatoonServerData[0]).Where(p => p != null))
			{
				if (p.platoon_no < 1 || p.platoon_no > 5)
				{
					return HttpResponseDefine.CODE_FAILED_FORMATION_PLATOONNO_INVALID;
				}
				TeamServerData[] teams = p.team ?? new TeamServerData[0];
				int[] tankIds = teams.Select(t => t.tank.tank_id).Where(id => id != 0).ToArray();
				int[] cardIds = teams.SelectMany(t => t.tank.crew ?? new TeamServerData.TankData.CrewData[0]).Select(x => x.card_id).Where(id => id != 0).ToArray();
				if (tankIds.Distinct().Count() != tankIds.Length)
				{
					return HttpResponseDefine.CODE_FAILED_FORMATION_TANKID_DUPLICATE;
				}
				if (cardIds.Distinct().Count() != cardIds.Length)
				{
					return HttpResponseDefine.CODE_FAILED_FORMATION_CARDID_DUPLICATE;
				}
				if (tankIds.Any(id => !tanks.Any(t => t.tank_id == id)) || cardIds.Any(id => !u.characters.Any(x => x.card_id == id)))
				{
					return HttpResponseDefine.CODE_FAILED_FORMATION_TEAM_INVALID;
				}
				int[] characters = cardIds.Select(id => u.characters.First(x => x.card_id == id).character_id).ToArray();
				if (characters.Distinct().Count() != characters.Length)
				{
					return HttpResponseDefine.CODE_FAILED_FORMATION_CHARAID_DUPLICATE;
				}
				PlatoonServerData old = u.platoons.FirstOrDefault(x => x.platoon_no == p.platoon_no);
				int[] before = old == null ? new int[0] : old.team.Select(t => t.tank.tank_id).ToArray();
				if (tankIds.Where(id => !before.Contains(id)).Select(id => tanks.First(t => t.tank_id == id)).Any(t => t.hp_current <= 0 || t.in_warehouse))
				{
					return HttpResponseDefine.CODE_FAILED_TANK_EQUIP_BROKENTANK;
				}
			}
			foreach (PlatoonServerData p in (platoons ?? new PlatoonServerData[0]).Where(p => p != null))
			{
				p.team = p.team ?? new TeamServerData[0];
				u.platoons = u.platoons.Where(x => x.platoon_no != p.platoon_no).Append(p).OrderBy(x => x.platoon_no).ToArray();
			}
			return 0;
		}

		private static int[] TanksInPlatoons(SeedUser u)
		{
			return u.platoons.SelectMany(p => p.team ?? new TeamServerData[0]).Select(t => t.tank.tank_id).ToArray();
		}

		private static int[] CardsInPlatoons(SeedUser u)
		{
			return u.platoons.SelectMany(p => p.team ?? new TeamServerData[0]).SelectMany(t => t.tank.crew ?? new TeamServerData.TankData.CrewData[0]).Select(x => x.card_id).ToArray();
		}

		/// <summary>0 when the base card exists and the materials (at most max) are other unprotected cards outside every platoon.</summary>
		private static int CheckMaterials(SeedUser u, CharaData src, int[] ids, int max)
		{
			if (src == null)
			{
				return HttpResponseDefine.CODE_FAILED_CARD_PU_BASE_NOTFOUND;
			}
			if (ids.Length == 0 || ids.Length > max || ids.Distinct().Count() != ids.Length || ids.Any(id => !u.characters.Any(x => x.card_id == id)))
			{
				return HttpResponseDefine.CODE_FAILED_CARD_PU_MATERIAL_NOTFOUND;
			}
			if (ids.Contains(src.card_id))
			{
				return HttpResponseDefine.CODE_FAILED_CARD_PU_BASE_EXISTS_IN_MATERIAL;
			}
			if (ids.Any(id => CardsInPlatoons(u).Contains(id)))
			{
				return HttpResponseDefine.CODE_FAILED_CARD_PU_FORMEDCARD;
			}
			if (u.characters.Any(x => ids.Contains(x.card_id) && x.protect))
			{
				return HttpResponseDefine.CODE_FAILED_CARD_PROTECTED;
			}
			return 0;
		}

		/// <summary>The skill level row an amount of skill experience reaches (the last row at the top).</summary>
		private ExpTableData SkillLevel(int exp)
		{
			return State.skill_levels.FirstOrDefault(x => x.exp_to == 0 || exp < x.exp_to) ?? State.skill_levels.LastOrDefault() ?? new ExpTableData { level = 1 };
		}

		/// <summary>Changes a tank's parts keeping the damage it has: its hp moves with its max hp.</summary>
		private static void ChangeParts(SeedUser u, PanzerData t, Action change)
		{
			int max = t.hp_max;
			change();
			u.Tanks();
			if (t.hp_current > 0)
			{
				t.hp_current = Math.Max(1, Math.Min(t.hp_max, t.hp_current + t.hp_max - max));
			}
		}

		private static void SetSlot(PanzerData t, int category, int partsId)
		{
			switch ((ItemCategory)category)
			{
			case ItemCategory.ePartsWeapon:
				t.parts_id_weapon = partsId;
				break;
			case ItemCategory.ePartsArmor:
				t.parts_id_armor = partsId;
				break;
			case ItemCategory.ePartsDrive:
				t.parts_id_drive = partsId;
				break;
			}
		}

		private static void FinishRepair(SeedUser u, int tankId)
		{
			u.repairs = u.repairs.Where(x => x.tank_id != tankId).ToArray();
			PanzerData t = u.Tanks().First(x => x.tank_id == tankId);
			t.hp_current = t.hp_max;
		}

		/// <summary>The repair garage: the slots bought (empty or repairing) and the locked ones after them, the next one for sale.</summary>
		private GarageData[] Garages(SeedUser u)
		{
			int now = Seed.Now();
			return Enumerable.Range(1, Math.Max(u.garage_num, State.garage_num_max)).Select(no => {
				Repair job = u.repairs.FirstOrDefault(x => x.slot_no == no);
				return new GarageData(no) {
					tank_id = job != null ? job.tank_id : 0,
					complete_date = job != null ? Date(job.complete) : null,
					complete_sec = job != null ? Math.Max(0, job.complete - now) : 0,
					locked = no > u.garage_num,
					sale = no == u.garage_num + 1,
					price = no > u.garage_num ? State.garage_price : 0,
				};
			}).ToArray();
		}

		/// <summary>Every character of the catalog, registered once the user has had a card of it.</summary>
		private AlbumCharaData[] Album(SeedUser u)
		{
			return State.catalog_characters.Select(x => {
				AlbumCharaData a = As<AlbumCharaData>(x);
				a.registered = u.album.Contains(x.character_id) || u.characters.Any(y => y.character_id == x.character_id);
				return a;
			}).ToArray();
		}

		/// <summary>A time as the client shows dates (CMNUtil's clock).</summary>
		private static string Date(int time)
		{
			return CMNUtil.UnixEpoch.AddSeconds(time).ToString("yyyy/MM/dd HH:mm:ss");
		}
	}
}
