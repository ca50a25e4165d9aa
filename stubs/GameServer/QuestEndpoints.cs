// Stand-in of the game's server: the quest map, platoon choice, companions, stamina and the quest room.
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		private void RegisterQuest()
		{
			On<RequestData_QuestInit>(HttpRequestDefine.QUEST_INIT, (c, r) => {
				SeedUser u = c.User;
				return new ResponseData_QuestInit {
					userData = u.Param(),
					setting = u.setting,
					mapData = QuestMap(u, r.limited),
					platoonData = u.PlatoonSlots(),
					charaData = u.characters,
					panzerData = u.Tanks(),
					partsData = u.parts,
					card_num_max = u.card_num_max,
					tank_num_max = u.tank_num_max,
					parts_num_max = u.parts_num_max,
					stamina_vmoney_value = State.stamina_vmoney_value,
				};
			});

			On<RequestData_CommonPlatoonSelect>(HttpRequestDefine.COMMON_PLATOON_SELECT, (c, r) => {
				FormationServerSetting s = r.setting;
				if (s == null || !c.User.PlatoonSlots().Any(p => p.platoon_no == s.select_platoon_no))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_FORMATION_SELECT_PLATOONNO_INVALID);
				}
				if (s.friend_platoon_no != 0 && !c.User.platoons.Any(p => p.platoon_no == s.friend_platoon_no))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_FORMATION_FRIEND_PLATOONNO_INVALID);
				}
				c.User.setting = s;
				return new ResponseData_CommonPlatoonSelect();
			});

			// Friends first, then other players, each with the leader team of its companion platoon.
			On<RequestData_QuestGetCampanionList>(HttpRequestDefine.QUEST_GET_CAMPANION_LIST, (c, r) => {
				Seed.SeedStage stage = State.stages.FirstOrDefault(s => s.stage.stage_id == r.stage_id);
				if (stage == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_QUEST_STAGE_MASTER_NOTFOUND);
				}
				SeedUser u = c.User;
				IEnumerable<SeedUser> list = stage.stage.enable_friend ? Companions(u) : new SeedUser[0];
				return new ResponseData_QuestGetCampanionList {
					campanion_list = list.Select(f => {
						FriendTeamData t = FriendProfile<FriendTeamData>(f);
						t.is_friend = u.friends.Contains(f.param.user_id);
						t.aquire_friend_point = CompanionPoint(u, f);
						t.platoon_data = BattlePlatoon(f, CompanionPlatoon(f), true);
						return t;
					}).ToArray(),
				};
			});

			// A full refill of stamina for soul.
			On<RequestData_QuestRecoverStamina>(HttpRequestDefine.QUEST_RECOVER_STAMINA, (c, r) => {
				SeedUser u = c.User;
				UserParamData p = u.Param();
				if (p.stamina >= p.stamina_max)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_USER_STAMINA_FULL);
				}
				var res = new ResponseData_QuestRecoverStamina { vmoney_before = p.real_money, stamina_before = p.stamina };
				if (!Pay(u, (int)ItemCategory.eBasseStone, 0, State.stamina_vmoney_value))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
				}
				p.stamina = p.stamina_max;
				u.stamina_time = Seed.Now();
				res.vmoney_after = p.real_money;
				res.stamina_after = p.stamina;
				return res;
			});

			On<RequestData_QuestCreateRoom>(HttpRequestDefine.QUEST_CREATE_ROOM, (c, r) => {
				SeedUser u = c.User;
				Seed.SeedStage stage = State.stages.FirstOrDefault(s => s.stage.stage_id == r.select_stage_id);
				if (stage == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_QUEST_STAGE_MASTER_NOTFOUND);
				}
				if (!OpenStages(u, stage.limited).Contains(stage))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_QUEST_STAGE_NOT_PLAYABLE);
				}
				int code = CheckPlatoon(u, r.select_platoon_no, stage.stage);
				if (code != 0)
				{
					return Fail(code);
				}
				SeedUser friend = null;
				if (r.friend_user_id != 0)
				{
					if (r.friend_user_id == u.param.user_id)
					{
						return Fail(HttpResponseDefine.CODE_FAILED_QUEST_ACCOMPANY_MYSELF);
					}
					friend = State.FindUser(r.friend_user_id);
					if (friend == null || !stage.stage.enable_friend)
					{
						return Fail(HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_TARGET_INVALID);
					}
				}
				UserParamData p = u.Param();
				if (p.stamina < stage.stage.stamina_use)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_QUEST_STAMINA_SHORTAGE);
				}
				if (p.stamina >= p.stamina_max)
				{
					u.stamina_time = Seed.Now();
				}
				p.stamina -= stage.stage.stamina_use;
				u.Progress(stage.stage.stage_id).play_count++;
				Room room = NewRoom(u, RoomType.Quest_Single, stage.battle, r.select_platoon_no);
				room.stage = stage;
				room.friend = friend;
				// The first quest after the first tutorial battle is the second tutorial battle.
				room.tutorial = u.tutorial_state.Contains(TutorialType.BATTLE_FIRST) && !u.tutorial_state.Contains(TutorialType.BATTLE_SECOND);
				return new ResponseData_QuestCreateRoom { battle_id = room.battle_id };
			});
		}

		/// <summary>The users who may go along: friends first, then the others with a platoon.</summary>
		private IEnumerable<SeedUser> Companions(SeedUser u)
		{
			return State.users.Where(f => f != u && f.platoons.Length > 0)
				.OrderBy(f => u.friends.Contains(f.param.user_id) ? 0 : 1).ThenBy(f => f.param.user_id);
		}

		private static int CompanionPlatoon(SeedUser f)
		{
			return f.setting.friend_platoon_no != 0 ? f.setting.friend_platoon_no : f.setting.select_platoon_no;
		}

		/// <summary>The friend points a quest with this companion brings: more for a friend.</summary>
		private int CompanionPoint(SeedUser u, SeedUser f)
		{
			return u.friends.Contains(f.param.user_id) ? State.companion_point_friend : State.companion_point_other;
		}

		/// <summary>
		/// 0 when the platoon may sortie on the stage, else the error: it must exist with a leader
		/// team whose tank is not wrecked, within the cost limit and without forbidden characters.
		/// </summary>
		private static int CheckPlatoon(SeedUser u, int platoonNo, StageData stage)
		{
			PlatoonData platoon = u.Platoon(platoonNo);
			if (platoon == null)
			{
				return HttpResponseDefine.CODE_FAILED_FORMATION_PLATOON_NOTFOUND;
			}
			TeamData leader = platoon.teamArray.FirstOrDefault(t => t.IsLeader);
			if (leader == null || leader.IsEmpty)
			{
				return HttpResponseDefine.CODE_FAILED_QUEST_INVALID_FORMATION;
			}
			if (leader.panzer.data.hp_current <= 0 || leader.panzer.data.in_warehouse)
			{
				return HttpResponseDefine.CODE_FAILED_QUEST_LEADERTEAM_BADLY_DAMAGED;
			}
			if (stage != null && stage.cost_limit > 0 && platoon.Cost > stage.cost_limit)
			{
				return HttpResponseDefine.CODE_FAILED_QUEST_INVALID_FORMATION;
			}
			if (stage != null && stage.forbidden_chara != null && platoon.teamArray.Any(t => t.charaArray.Any(x => !x.IsEmpty && stage.forbidden_chara.Any(f => f.character_id == x.data.character_id))))
			{
				return HttpResponseDefine.CODE_FAILED_QUEST_EXISTS_FORBIDDEN_CHARACTER;
			}
			return 0;
		}

		/// <summary>
		/// The stages a user may play on a map: in seed order, each one once the one before it is
		/// cleared.
		/// </summary>
		private IEnumerable<Seed.SeedStage> OpenStages(SeedUser u, bool limited)
		{
			foreach (Seed.SeedStage s in State.stages.Where(x => x.limited == limited))
			{
				yield return s;
				StageProgress p = u.stage_progress.FirstOrDefault(x => x.stage_id == s.stage.stage_id);
				if (p == null || p.clear_count == 0)
				{
					yield break;
				}
			}
		}

		/// <summary>A map's areas with the stages open to the user, each with its counts and next mission.</summary>
		private MapData QuestMap(SeedUser u, bool limited)
		{
			MapData map = Copy(limited ? State.limited_map : State.quest_map);
			List<Seed.SeedStage> open = OpenStages(u, limited).ToList();
			// A timed area (valid_to) shows the seconds it has left, and goes once they are over.
			map.areaArray = (map.areaArray ?? new AreaData[0]).Where(a => a.valid_to == 0 || a.valid_to > Seed.Now()).Select(a => {
				a.stageArray = open.Where(s => s.area_id == a.area_id).Select(s => StageView(u, s)).ToArray();
				a.valid_to = a.valid_to > 0 ? a.valid_to - Seed.Now() : 0;
				return a;
			}).Where(a => a.stageArray.Length > 0).ToArray();
			return map;
		}

		private StageData StageView(SeedUser u, Seed.SeedStage s)
		{
			StageData v = Copy(s.stage);
			StageProgress p = u.stage_progress.FirstOrDefault(x => x.stage_id == s.stage.stage_id) ?? new StageProgress();
			v.play_count = p.play_count;
			v.clear_count = p.clear_count;
			v.mission_no_max = s.missions.Length;
			v.mission_no_clear = p.mission_no_clear;
			v.mission = NextMission(s, p);
			v.mission_no = v.mission != null ? v.mission.mission_no : 0;
			return v;
		}

		/// <summary>The first mission not yet cleared (the last one once all are), numbered from 1.</summary>
		private MissionData NextMission(Seed.SeedStage s, StageProgress p)
		{
			if (s.missions.Length == 0)
			{
				return null;
			}
			int index = Math.Min(p.mission_no_clear, s.missions.Length - 1);
			MissionData m = Copy(s.missions[index]);
			m.mission_no = index + 1;
			m.next_name = index + 1 < s.missions.Length ? s.missions[index + 1].name : null;
			return m;
		}

		private bool LimitedQuestEnable()
		{
			return State.stages.Any(s => s.limited);
		}

		/// <summary>True while an open stage of the quest map is not cleared yet.</summary>
		private bool QuestNewEnable(SeedUser u)
		{
			return OpenStages(u, false).Any(s => !u.stage_progress.Any(p => p.stage_id == s.stage.stage_id && p.clear_count > 0));
		}
	}
}
