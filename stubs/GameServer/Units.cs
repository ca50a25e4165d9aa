// Stand-in of the game's server: a user's platoon as battle units and as a profile, worked out with the client's own team classes.
using System;
using System.Linq;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>
		/// The tanks of a platoon as a battle side: one unit per team with a tank, its totals as the
		/// client's TeamData sums them (parts plus crew by seat ratio), in command order.
		/// </summary>
		private static BattlePanzerData[] BattlePlatoon(SeedUser u, int platoonNo, bool leaderOnly = false)
		{
			PlatoonData platoon = u.Platoon(platoonNo);
			if (platoon == null)
			{
				return new BattlePanzerData[0];
			}
			return platoon.teamArray.Where(t => !t.IsEmpty && (!leaderOnly || t.IsLeader)).OrderBy(t => t.order_no)
				.Select(t => BattleUnit(u, t)).ToArray();
		}

		private static BattlePanzerData BattleUnit(SeedUser u, TeamData t)
		{
			PanzerData p = t.panzer.data;
			PanzerPartsData[] parts = { p.parts_weapon, p.parts_armor, p.parts_drive };
			return new BattlePanzerData {
				user_id = (uint)u.param.user_id,
				tank_id = p.tank_id,
				item_id = p.item_id,
				order_no = t.order_no,
				name_model = p.name_model,
				short_name_model = p.short_name_model,
				classification = parts.Where(x => x != null && !string.IsNullOrEmpty(x.classification)).Select(x => x.classification).FirstOrDefault(),
				resource = p.resource,
				is_leader = t.IsLeader,
				is_flag = t.Flag,
				hp_current = p.hp_current,
				hp_max = p.MaxHp,
				attack_total = t.Attack,
				defense_total = t.Defense,
				hit_total = t.Hit,
				evade_total = t.Evade,
				load_speed_total = t.LoadSpeed,
				moving_force_total = t.Move,
				turn_speed_total = parts.Where(x => x != null).Sum(x => x.turn_speed),
				aptitude_flag = t.Aptitude,
				attack_range = t.AttackRange,
				crew_data = t.charaArray.Where(c => !c.IsEmpty).Select(c => new BattleCrewData {
					position_no = c.seat_type,
					position_name = p.crew.Where(s => s.position_no == c.seat_type).Select(s => s.position_name).FirstOrDefault(),
					card_id = c.data.card_id,
					item_id = c.data.item_id,
					level = c.data.level,
					rarity = c.data.rarity,
					name = c.data.name,
					short_name = c.data.short_name,
					resource = c.data.resource,
					resource_type = c.data.resource_type,
					leader_skill = c.data.leader_skill,
					team_skill = c.data.team_skill,
				}).ToArray(),
			};
		}

		/// <summary>A user as others see it: name, level, leader and the rank totals of its leader team.</summary>
		private static T Profile<T>(SeedUser u) where T : UserProfileData, new()
		{
			PlatoonData platoon = u.Platoon(u.setting.friend_platoon_no) ?? u.Platoon(u.setting.select_platoon_no) ?? u.Platoon(1);
			TeamData leader = platoon == null ? null : platoon.teamArray.FirstOrDefault(t => t.IsLeader && !t.IsEmpty);
			TeamCharaData captain = leader == null ? null : leader.charaArray.FirstOrDefault(c => !c.IsEmpty && c.seat_type == 1) ?? leader.charaArray.FirstOrDefault(c => !c.IsEmpty);
			PanzerData tank = leader == null ? null : leader.panzer.data;
			return new T {
				user_id = u.param.user_id,
				name = u.param.name,
				level = u.param.level,
				leader_resource = captain == null ? null : captain.data.resource,
				leader_resource_type = captain == null ? null : captain.data.resource_type,
				model_resource = tank == null ? null : tank.resource,
				last_access_sec = Math.Max(0, Seed.Now() - u.last_access),
				team_rank_param = leader == null ? new TeamRankTotal() : new TeamRankTotal {
					moving_force_total = leader.Move,
					attack_total = leader.Attack,
					defense_total = leader.Defense,
					hit_total = leader.Hit,
					evade_total = leader.Evade,
					load_speed_total = leader.LoadSpeed,
					hp_max = leader.MaxHp,
					turn_speed_total = new[] { tank.parts_weapon, tank.parts_armor, tank.parts_drive }.Where(x => x != null).Sum(x => x.turn_speed),
					parts_weapon_rarity = tank.parts_weapon != null ? tank.parts_weapon.rarity : 0,
					parts_armor_rarity = tank.parts_armor != null ? tank.parts_armor.rarity : 0,
					parts_drive_rarity = tank.parts_drive != null ? tank.parts_drive.rarity : 0,
					crews = leader.charaArray.Where(c => !c.IsEmpty).Select(c => (ItemData)c.data).ToArray(),
				},
			};
		}

		/// <summary>A user as a friend or companion: its profile plus the friend fields.</summary>
		private static T FriendProfile<T>(SeedUser u) where T : FriendProfileData, new()
		{
			T f = Profile<T>(u);
			f.friend_point = u.param.friend_point;
			PlatoonData platoon = u.Platoon(u.setting.friend_platoon_no) ?? u.Platoon(1);
			TeamData leader = platoon == null ? null : platoon.teamArray.FirstOrDefault(t => t.IsLeader && !t.IsEmpty);
			if (leader != null)
			{
				f.name_model = leader.panzer.data.name_model;
				f.short_name_model = leader.panzer.data.short_name_model;
			}
			return f;
		}
	}
}
