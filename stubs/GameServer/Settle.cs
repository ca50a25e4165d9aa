// Stand-in of the game's server: settling a battle (damage, clears, missions, experience, money, drops) into the result screen's data.
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>
		/// Applies a battle's result to its user and keeps what RESULT_INIT shows: the tanks'
		/// damage, the stage played; on a win the stage clear, the next mission if its turn limit was kept, the drop
		/// boxes of the enemy tanks defeated; experience for the user and the crew, money, and the
		/// companion's friend points.
		/// </summary>
		private void Settle(Room room, SeedUser u, RequestData_BattleResult r)
		{
			Seed.SeedBattle b = room.battle;
			bool win = r.result == (int)ResultType.Win;
			int platoonNo = u == room.user ? room.platoon_no : room.rival_platoon_no;
			SeedUser other = room.room_type == RoomType.Quest_Single ? room.friend : (u == room.user ? room.rival : room.user);
			PlatoonData platoon = u.Platoon(platoonNo);
			int[] tankIds = platoon == null ? new int[0] : platoon.teamArray.Where(t => !t.IsEmpty).Select(t => t.panzer.data.tank_id).ToArray();
			int[] cardIds = platoon == null ? new int[0] : platoon.teamArray.SelectMany(t => t.charaArray).Where(c => !c.IsEmpty).Select(c => c.data.card_id).ToArray();
			PlatoonServerData platoonServer = u.platoons.FirstOrDefault(p => p.platoon_no == platoonNo);
			UserLevelData levelBefore = UserLevel(u);
			var res = new ResponseData_ResultInit {
				before_platoon_data = Copy(platoonServer),
				before_chara_data = u.characters.Where(c => cardIds.Contains(c.card_id)).Select(Copy).ToArray(),
				before_panzer_data = u.Tanks().Where(t => tankIds.Contains(t.tank_id)).Select(Copy).ToArray(),
			};

			// Damage (quests only): the tanks that came back keep their hp, the others are wrecked.
			if (b.player == null && room.room_type == RoomType.Quest_Single)
			{
				foreach (PanzerData t in u.tanks.Where(t => tankIds.Contains(t.tank_id)))
				{
					BattleResultAlivePanzerData alive = (r.alive_list ?? new BattleResultAlivePanzerData[0]).FirstOrDefault(a => a.user_id == u.param.user_id && a.tank_id == t.tank_id);
					t.hp_current = alive != null ? Math.Max(0, alive.hp_current) : 0;
				}
			}

			var common = new ResultCMNData {
				result_type = (int)room.room_type,
				select_platoon_no = platoonNo,
				user_exp = b.user_exp,
				chara_exp = b.chara_exp,
				money = win ? b.money : 0,
				before_user_data = levelBefore,
			};
			var single = new ResultSingleData();
			var got = new List<DropItemData>();
			if (win)
			{
				if (room.stage != null)
				{
					StageProgress p = u.Progress(room.stage.stage.stage_id);
					p.clear_count++;
					single.mission = NextMission(room.stage, p);
					int index = p.mission_no_clear;
					if (index < room.stage.missions.Length)
					{
						int turns = index < room.stage.mission_turns.Length ? room.stage.mission_turns[index] : 0;
						if (turns == 0 || r.finish_turn <= turns)
						{
							p.mission_no_clear++;
							single.mission_clear = true;
							foreach (ItemData item in room.stage.missions[index].rewardArray ?? new ItemData[0])
							{
								Give(u, item, room.stage.missions[index].name);
							}
						}
					}
				}
				int[] defeated = (r.defeat_list ?? new BattleResultDefeatPanzerData[0]).Where(d => d.user_id == EnemyUserId).Select(d => d.tank_id).ToArray();
				foreach (BattleDropItemData box in (room.init != null ? room.init.drop_items : new BattleDropItemData[0]).Where(d => defeated.Contains(d.tank_id)))
				{
					DropItemData item = b.drops.FirstOrDefault(d => d.container_rarity == box.rarity);
					if (item != null)
					{
						got.Add(item);
						Give(u, item, b.stage_name);
					}
				}
				u.param.game_money += common.money;
				if (room.friend != null && other == room.friend)
				{
					common.friend_point = CompanionPoint(u, room.friend);
					u.param.friend_point += common.friend_point;
				}
			}
			// The stage played, won or lost: the result judges the platoon by its rules and goes back to its quest map.
			single.stage = room.stage != null ? StageView(u, room.stage) : null;
			// None dropped: null, which the result screen shows as "no items".
			common.get_item = got.Count > 0 ? got.ToArray() : null;
			AddUserExp(u, common.user_exp);
			foreach (CharaData c in u.characters.Where(c => cardIds.Contains(c.card_id)))
			{
				AddCharaExp(c, common.chara_exp);
			}
			common.after_user_data = UserLevel(u);
			if (other != null)
			{
				common.friend_data = FriendProfile<FriendProfileInfoData>(other);
				common.friend_data.is_friend = u.friends.Contains(other.param.user_id);
			}
			if (room.room_type != RoomType.Quest_Single && other != null)
			{
				u.pvp_history = u.pvp_history.Append(new PvpHistory { battle_id = room.battle_id, result = r.result, rival_user_id = other.param.user_id, time = Seed.Now() }).ToArray();
			}
			if (room.battle == State.tutorial_battle)
			{
				u.AddTutorial(TutorialType.BATTLE_FIRST);
			}
			else if (room.tutorial && win)
			{
				u.AddTutorial(TutorialType.FORCED_QUEST);
				u.AddTutorial(TutorialType.BATTLE_SECOND);
				AddPresent(u, State.tutorial_reward_subject, State.tutorial_reward);
			}

			res.after_platoon_data = Copy(platoonServer);
			res.after_chara_data = res.before_chara_data.Select(x => Copy(u.characters.First(c => c.card_id == x.card_id))).ToArray();
			res.after_panzer_data = res.before_panzer_data.Select(x => Copy(u.tanks.First(t => t.tank_id == x.tank_id))).ToArray();
			res.common_data = common;
			res.single_data = room.room_type == RoomType.Quest_Single ? single : null;
			res.shadow_data = room.room_type == RoomType.PvP_Shadow ? SettlePvs(room, u, win) : null;
			room.results[u.param.user_id] = res;
		}

		/// <summary>An item given: straight into the inventory, or to the present box when it has no room.</summary>
		private void Give(SeedUser u, ItemData item, string subject)
		{
			if (!Grant(u, item))
			{
				AddPresent(u, subject, new[] { As<PresentAttachmentData>(item) });
			}
		}

		/// <summary>The user's level row as the result screen compares it (level, stamina, friends, exp band).</summary>
		private static UserLevelData UserLevel(SeedUser u)
		{
			return new UserLevelData {
				level = u.param.level,
				stamina_max = u.param.stamina_max,
				friend_max = u.param.friend_max,
				exp_from = u.param.exp_from,
				exp_to = u.param.exp_to,
			};
		}

		/// <summary>Adds user experience; each level reached takes its row of the level table and refills stamina.</summary>
		private void AddUserExp(SeedUser u, int exp)
		{
			UserParamData p = u.Param();
			p.exp += exp;
			foreach (UserLevelData row in State.user_levels.OrderBy(x => x.level))
			{
				if (row.level > p.level && p.exp >= row.exp_from)
				{
					p.level = row.level;
					p.stamina_max = row.stamina_max;
					p.friend_max = row.friend_max;
					p.exp_from = row.exp_from;
					p.exp_to = row.exp_to;
					p.stamina = Math.Max(p.stamina, p.stamina_max);
					u.stamina_time = Seed.Now();
				}
			}
		}

		/// <summary>Adds character experience: a level for each band of exp_to - exp_from passed, up to level_max.</summary>
		private static void AddCharaExp(CharaData c, int exp)
		{
			c.exp += exp;
			int band = Math.Max(1, c.exp_to - c.exp_from);
			while (c.level < c.level_max && c.exp >= c.exp_to)
			{
				c.level++;
				c.exp_from = c.exp_to;
				c.exp_to += band;
			}
			if (c.level >= c.level_max)
			{
				c.exp = Math.Min(c.exp, c.exp_to);
			}
		}
	}
}
