// Stand-in of the game's server: the PvP event tournament (PvS): entry against CPU copies, grade points and ranks, the ranking.
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		private void RegisterPvs()
		{
			On<RequestData_PvPEventInit>(HttpRequestDefine.PVP_EVENT_INIT, (c, r) => {
				Seed.SeedPvs ev = State.pvs_event;
				if (ev == null)
				{
					return new ResponseData_PvPEventInit { event_enable = false, rewardRankings = new PvSRewardData[0], rewardGrades = new PvSRewardData[0] };
				}
				return new ResponseData_PvPEventInit {
					event_enable = PvsOpen(),
					userData = PvsUser(c.User),
					rewardRankings = ev.reward_rankings,
					rewardGrades = ev.reward_grades,
					costs = ev.costs,
					stage_no = ev.stage_no,
					event_point_str = ev.event_point_str,
				};
			});

			On<RequestData_PvPEventGetRankingList>(HttpRequestDefine.PVP_EVENT_GET_RANKING, (c, r) => {
				PvSUserData[] all = PvsRanking();
				int me = Array.FindIndex(all, x => x.user_id == c.User.param.user_id);
				return new ResponseData_PvPEventGetRankingList {
					tatalRankingList = all.Take(State.pvs_event?.ranking_size ?? 0).ToArray(),
					localRankingList = me < 0 ? new PvSUserData[0] : all.Skip(Math.Max(0, me - 2)).Take(5).ToArray(),
					border_list = State.pvs_event?.border_list ?? new int[0],
				};
			});

			On<RequestData_PvPEventGetBorderList>(HttpRequestDefine.PVP_EVENT_GET_BORDER, (c, r) => new ResponseData_PvPEventGetBorderList {
				ranking_list = PvsRanking().Where(x => x.ranking_position == r.border).ToArray(),
			});

			// A stage of the event costs stamina and a platoon within the cost limit; the rival is a CPU copy of another user.
			On<RequestData_PvPEventCreateRoom>(HttpRequestDefine.PVP_EVENT_CREATE_ROOM, (c, r) => {
				Seed.SeedPvs ev = State.pvs_event;
				SeedUser u = c.User;
				int index = ev == null ? -1 : Array.IndexOf(ev.stage_no, r.event_stage_no);
				if (index < 0 || !PvsOpen())
				{
					return Fail(HttpResponseDefine.CODE_FAILED_EVENT_PVS_EVENT_CLOSED);
				}
				PlatoonData platoon = u.Platoon(PvpPlatoon(u));
				if (platoon == null || (ev.data.cost_limit > 0 && platoon.Cost > ev.data.cost_limit))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_BATTLE_INSUFFICIENT_COST);
				}
				SeedUser[] rivals = State.users.Where(x => x != u && x.platoons.Length > 0).ToArray();
				if (rivals.Length == 0)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_BATTLE_ENEMY_NOTFOUND);
				}
				UserParamData p = u.Param();
				int cost = index < ev.costs.Length ? ev.costs[index] : 0;
				if (p.stamina < cost)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_QUEST_STAMINA_SHORTAGE);
				}
				if (p.stamina >= p.stamina_max)
				{
					u.stamina_time = Seed.Now();
				}
				p.stamina -= cost;
				SeedUser rival = rivals[s_Random.Next(rivals.Length)];
				Room room = NewRoom(u, RoomType.PvP_Shadow, ev.battle, PvpPlatoon(u));
				room.rule_type = ev.data.rule_type;
				room.rival = rival;
				room.rival_platoon_no = PvpPlatoon(rival);
				room.pvs_points = index < ev.win_points.Length ? ev.win_points[index] : 0;
				PvSUserData cpu = PvsUser(rival);
				cpu.user_id = (int)EnemyUserId;
				return new ResponseData_PvPEventCreateRoom { battle_id = room.battle_id, entry_users = new[] { PvsUser(u), cpu } };
			});
		}

		/// <summary>The event as PVP_INIT sends it, its schedule counting down from now; null without an event.</summary>
		private PvSEventData PvsEvent()
		{
			if (State.pvs_event == null)
			{
				return null;
			}
			PvSEventData d = Copy(State.pvs_event.data);
			foreach (PvSEventScheduleData s in d.schedule ?? new PvSEventScheduleData[0])
			{
				s.day_limit = Math.Max(0, s.day_end - Seed.Now());
			}
			return d;
		}

		private bool PvsOpen()
		{
			PvSEventScheduleData open = PvsEvent()?.GetSchedule(EPvSScheduleType.eOpen);
			return open != null && open.day_start <= Seed.Now() && Seed.Now() < open.day_end;
		}

		/// <summary>A user in the event: its grade (the highest row of the grade table its points reach), points and counts, its place.</summary>
		private PvSUserData PvsUser(SeedUser u)
		{
			PvSUserData d = Profile<PvSUserData>(u);
			EventRankTableData[] table = State.pvs_event != null ? State.pvs_event.grade_table : new EventRankTableData[0];
			EventRankTableData rank = table.LastOrDefault(x => x.point <= u.pvs_point);
			EventRankTableData next = table.FirstOrDefault(x => x.point > u.pvs_point);
			d.rank_name = rank?.rank_name;
			d.event_rank = rank != null ? rank.event_rank : 0;
			d.point = u.pvs_point;
			d.point_start = rank != null ? rank.point : 0;
			d.point_next = next != null ? next.point : u.pvs_point;
			d.battle_count = u.pvs_battle_count;
			d.battle_count_win = u.pvs_win_count;
			d.is_join = u.pvs_battle_count > 0;
			d.ranking_position = d.is_join ? State.users.Count(x => x.pvs_battle_count > 0 && x.pvs_point > u.pvs_point) + 1 : 0;
			return d;
		}

		/// <summary>Everyone who has fought in the event, by points.</summary>
		private PvSUserData[] PvsRanking()
		{
			return State.users.Where(x => x.pvs_battle_count > 0).Select(PvsUser).OrderBy(x => x.ranking_position).ToArray();
		}

		/// <summary>
		/// A PvS result: a win gives the stage's points; a grade reached gives its rewards (to the
		/// present box); the screen's grade table starts at the grade held before.
		/// </summary>
		private ResultShadowData SettlePvs(Room room, SeedUser u, bool win)
		{
			PvSUserData before = PvsUser(u);
			u.pvs_battle_count++;
			if (win)
			{
				u.pvs_win_count++;
				u.pvs_point += room.pvs_points;
			}
			PvSUserData after = PvsUser(u);
			var rewards = new List<GradeRewardData>();
			foreach (PvSRewardData g in State.pvs_event.reward_grades.Where(g => g.point > before.point && g.point <= after.point))
			{
				foreach (PresentAttachmentData item in g.itemDatas ?? new PresentAttachmentData[0])
				{
					AddPresent(u, g.rank_name, new[] { item });
					GradeRewardData gr = As<GradeRewardData>(item);
					gr.event_rank = after.event_rank;
					rewards.Add(gr);
				}
			}
			return new ResultShadowData {
				event_enable = PvsOpen(),
				get_grade_point = win ? room.pvs_points : 0,
				before_user_data = before,
				after_user_data = after,
				grade_reward = rewards.ToArray(),
				grade_table = State.pvs_event.grade_table.Where(x => x.event_rank >= before.event_rank).ToArray(),
			};
		}
	}
}
