// Stand-in of the game's server: battle rooms (quest, tutorial, demo): their setup, start, result, continue and resume.
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The user id of the computer's side in a battle against the AI.</summary>
		public const uint EnemyUserId = 0;

		/// <summary>One battle: who plays it with what, and what came of it.</summary>
		private class Room
		{
			public int battle_id;
			public RoomType room_type;
			public SeedUser user;
			public int platoon_no;
			public Seed.SeedStage stage;
			public Seed.SeedBattle battle;
			public SeedUser friend;
			/// <summary>The other side in a PvP battle (a player), or the user a PvD battle copies (the CPU plays it).</summary>
			public SeedUser rival;
			public int rival_platoon_no;
			public int rule_type;
			/// <summary>The points a PvS win gives.</summary>
			public int pvs_points;
			public bool tutorial;
			public ResponseData_BattleInit init;
			public bool started;
			/// <summary>Each side's settled result (RESULT_INIT), by user id.</summary>
			public Dictionary<int, ResponseData_ResultInit> results = new Dictionary<int, ResponseData_ResultInit>();

			public ResponseData_ResultInit Result(SeedUser u)
			{
				return results.TryGetValue(u.param.user_id, out var r) ? r : null;
			}
		}

		private readonly Dictionary<int, Room> m_Rooms = new Dictionary<int, Room>();
		private int m_NextBattleId = 1000;

		private Room NewRoom(SeedUser u, RoomType type, Seed.SeedBattle battle, int platoonNo)
		{
			Room room = new Room { battle_id = ++m_NextBattleId, room_type = type, user = u, battle = battle, platoon_no = platoonNo };
			m_Rooms[room.battle_id] = room;
			return room;
		}

		/// <summary>The room of a battle id, when it is the user's.</summary>
		private Room FindRoom(SeedUser u, int battleId)
		{
			return (u != null && m_Rooms.TryGetValue(battleId, out Room room) && (room.user == u || room.rival == u)) ? room : null;
		}

		private void RegisterBattle()
		{
			On<RequestData_TutorialCreateRoom>(HttpRequestDefine.TUTORIAL_CREATE_ROOM, (c, r) => {
				if (State.tutorial_battle == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
				}
				c.User.AddTutorial(TutorialType.STARTUP);
				Room room = NewRoom(c.User, RoomType.Quest_Single, State.tutorial_battle, c.User.setting.select_platoon_no);
				room.tutorial = true;
				return new ResponseData_TutorialCreateRoom { battle_id = room.battle_id };
			});

			// The quest paths (APP server) and the PvP ones (PVP server) act alike: the room knows its kind.
			// The demo battle of the first start comes before any account: no token is asked for it.
			Func<Call, RequestData_BattleInit, ResponseData_Base> init = (c, r) => {
				if (r.is_demo)
				{
					if (State.demo_battle == null)
					{
						return Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
					}
					uint.TryParse(c.Http.Headers["User-Id"], out uint demoUser);
					return BattleInit(new Room { battle_id = 0, room_type = RoomType.Quest_Single, battle = State.demo_battle, tutorial = true }, demoUser);
				}
				Room room = FindRoom(c.User, r.battle_id);
				if (c.User == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER);
				}
				return room == null ? Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID) : BattleInit(room, (uint)room.user.param.user_id);
			};
			On(HttpRequestDefine.BATTLE_INIT, init, true);
			On(HttpRequestDefine.BATTLE_PVP_INIT, init, true);

			Func<Call, RequestData_BattleReady, ResponseData_Base> ready = (c, r) => {
				if (r.is_demo)
				{
					return new ResponseData_BattleReady();
				}
				Room room = FindRoom(c.User, r.battle_id);
				if (room == null || room.init == null || room.Result(c.User) != null)
				{
					return Fail(c.User == null ? HttpResponseDefine.CODE_FAILED_AUTH_USER : HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
				}
				room.started = true;
				if (m_Relays.TryGetValue(room.battle_id, out Relay relay))
				{
					relay.ready.Add(c.User);
				}
				return new ResponseData_BattleReady();
			};
			On(HttpRequestDefine.BATTLE_READY, ready, true);
			On(HttpRequestDefine.BATTLE_PVP_READY, ready, true);

			Func<Call, RequestData_BattleResult, ResponseData_Base> result = (c, r) => {
				if (r.battle_id == 0 && c.User == null)
				{
					return new ResponseData_BattleResult(); // the demo battle: nothing to settle
				}
				Room room = FindRoom(c.User, r.battle_id);
				if (room == null)
				{
					return Fail(c.User == null ? HttpResponseDefine.CODE_FAILED_AUTH_USER : HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
				}
				if (room.Result(c.User) != null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_BATTLE_ALREADY_RECEIVED_REWARD);
				}
				Settle(room, c.User, r);
				return new ResponseData_BattleResult();
			};
			On(HttpRequestDefine.BATTLE_RESULT, result, true);
			On(HttpRequestDefine.BATTLE_PVP_RESULT, result, true);

			// A continue costs soul; the battle then goes on from where it was lost.
			Func<Call, RequestData_BattleContinue, ResponseData_Base> cont = (c, r) => {
				Room room = FindRoom(c.User, r.battle_id);
				if (room == null || room.init == null || !room.init.continue_enable || room.Result(c.User) != null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
				}
				if (!Pay(c.User, (int)ItemCategory.eBasseStone, 0, room.init.continue_price))
				{
					return Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
				}
				return new ResponseData_BattleContinue { virtual_money = c.User.param.real_money };
			};
			On(HttpRequestDefine.BATTLE_CONTINUE, cont);
			On(HttpRequestDefine.BATTLE_PVP_CONTINUE, cont);

			// A battle can be resumed while it is started and unsettled, from the same setup.
			Func<Call, RequestData_BattleResume, ResponseData_Base> resume = (c, r) => {
				Room room = FindRoom(c.User, r.battle_id);
				bool ok = room != null && room.started && room.Result(c.User) == null;
				if (ok)
				{
					var saved = new SDBattleInitData { initData = Copy(room.init) };
					ok = saved.CreateHash1() == r.hash1 && saved.CreateHash2() == r.hash2;
				}
				return new ResponseData_BattleResume { resume_enable = ok };
			};
			On(HttpRequestDefine.BATTLE_RESUME, resume);
			On(HttpRequestDefine.BATTLE_PVP_RESUME, resume);

			On<RequestData_ResultInit>(HttpRequestDefine.RESULT_INIT, (c, r) => {
				Room room = FindRoom(c.User, r.battle_id);
				if (room == null || room.Result(c.User) == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
				}
				return room.Result(c.User);
			});

			On<RequestData_FriendSendRequest>(HttpRequestDefine.RESULT_SEND_REQUEST, (c, r) => SendFriendRequest(c.User, r.target_user_id));
		}

		/// <summary>
		/// The battle's setup, made once per room: the player's side (its platoon, or the given one
		/// for the demo and tutorial, plus a companion's leader team), the enemy side, the field,
		/// the drop boxes the enemy tanks carry, and the seed for both sides' dice.
		/// </summary>
		private ResponseData_BattleInit BattleInit(Room room, uint userId)
		{
			if (room.init != null)
			{
				return room.init;
			}
			Seed.SeedBattle b = room.battle;
			List<BattlePanzerData> mine = (b.player != null ? b.player.Select(Copy) : BattlePlatoon(room.user, room.platoon_no)).ToList();
			if (room.friend != null)
			{
				foreach (BattlePanzerData f in BattlePlatoon(room.friend, CompanionPlatoon(room.friend), true))
				{
					f.is_leader = false;
					f.is_flag = false;
					f.order_no = mine.Count + 1;
					mine.Add(f);
				}
			}
			if (b.player != null)
			{
				mine.ForEach(p => p.user_id = userId);
			}
			// A PvP rival plays its own platoon; in PvD the CPU plays a copy of the rival's.
			uint enemyId = room.room_type == RoomType.PvP_Rating ? (uint)room.rival.param.user_id : EnemyUserId;
			List<BattlePanzerData> enemy = (room.rival != null ? BattlePlatoon(room.rival, room.rival_platoon_no) : b.enemy.Select(Copy)).ToList();
			foreach (BattlePanzerData p in enemy)
			{
				p.user_id = enemyId;
				if (room.room_type != RoomType.PvP_Rating && room.rival != null)
				{
					PlatoonServerData rp = room.rival.platoons.First(x => x.platoon_no == room.rival_platoon_no);
					p.ai_type = rp.pvp_ai_type != 0 ? rp.pvp_ai_type : (int)StrategyType.Attack;
					p.ai_resource = State.pvp_ai_resource;
				}
			}
			foreach (BattlePanzerData p in mine.Concat(enemy))
			{
				p.crew_data = p.crew_data ?? new BattleCrewData[0];
			}
			StageData stage = room.stage != null ? room.stage.stage : null;
			ResponseData_BattleInit init = new ResponseData_BattleInit {
				battle_id = room.battle_id,
				room_type = (int)room.room_type,
				rule_type = stage != null ? stage.rule_type : room.rule_type != 0 ? room.rule_type : b.rule_type,
				turn_limit = b.turn_limit,
				random_seed = (uint)s_Random.Next(),
				stage_name = stage != null ? stage.stage_name : b.stage_name,
				resource_map = b.resource_map,
				resource_place = b.resource_place,
				const_values = State.battle_const,
				entry_users = new[] {
					new BattleEntryUserData { user_id = userId, group_no = (int)Group.Left, user_name = room.user != null ? room.user.param.name : string.Empty, platoon_data = mine.ToArray() },
					new BattleEntryUserData { user_id = enemyId, group_no = (int)Group.Right, user_name = room.rival != null ? room.rival.param.name : b.enemy_name, platoon_data = enemy.ToArray() },
				},
				team_skill_param = State.team_skill_param,
				drop_items = b.drops.Length == 0 ? new BattleDropItemData[0] : enemy.Where(p => s_Random.Next(1000) < b.drop_rate)
					.Select(p => new BattleDropItemData { user_id = EnemyUserId, tank_id = p.tank_id, rarity = DropRarity(b) }).ToArray(),
				mission_data = room.stage != null ? NextMission(room.stage, room.user.Progress(room.stage.stage.stage_id)) : null,
				continue_enable = !room.tutorial && room.room_type == RoomType.Quest_Single && State.continue_price > 0,
				continue_price = State.continue_price,
				virtual_money = room.user != null ? room.user.param.real_money : 0,
				situation_bgm = State.situation_bgm,
				voice_list = new BattleVoiceGroupData[0],
				effect_list = new SpecialEffectData[0],
				is_tutorial = room.tutorial,
				multiplay_speed = 1,
			};
			if (room.battle_id != 0)
			{
				room.init = init;
			}
			return init;
		}

		/// <summary>A drop box's rarity: one of the rarities the battle has items for, the rarer the less often.</summary>
		private static int DropRarity(Seed.SeedBattle b)
		{
			int[] rarities = b.drops.Select(d => d.container_rarity).Distinct().OrderBy(x => x).ToArray();
			int total = rarities.Sum(x => 1 << (rarities.Length - Array.IndexOf(rarities, x)));
			int roll = s_Random.Next(total);
			foreach (int x in rarities)
			{
				roll -= 1 << (rarities.Length - Array.IndexOf(rarities, x));
				if (roll < 0)
				{
					return x;
				}
			}
			return rarities[0];
		}
	}
}
