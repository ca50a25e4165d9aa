// Stand-in of the game's server: PvP rooms between players, PvD battles against a CPU copy of another user, the PvP turn relay, history.
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;
using LantaTec;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>A room waiting for its two players to gather and be ready.</summary>
		private class PvpRoom
		{
			public int battle_id;
			public SeedUser owner;
			public SeedUser guest;
			public int rule_type;
			public int recruit_type;
			public string password;
			public int expire;
			public HashSet<SeedUser> ready = new HashSet<SeedUser>();
			/// <summary>The stand-in opponent that joins the room at the host's next entry poll, ready at once.</summary>
			public SeedUser standin;
		}

		private readonly List<PvpRoom> m_PvpRooms = new List<PvpRoom>();

		/// <summary>The turn relay of a PvP battle: each side's command and completed turn.</summary>
		private class Relay
		{
			public Dictionary<SeedUser, BattleCommandData> commands = new Dictionary<SeedUser, BattleCommandData>();
			public int turn;
			public Dictionary<SeedUser, int> completed = new Dictionary<SeedUser, int>();
			public HashSet<SeedUser> ready = new HashSet<SeedUser>();
			/// <summary>The stand-in side: ready, holding still each turn (a command with no moves) and completing each turn with the player.</summary>
			public SeedUser standin;
		}

		private readonly Dictionary<int, Relay> m_Relays = new Dictionary<int, Relay>();

		private void RegisterPvp()
		{
			On<RequestData_PvPInit>(HttpRequestDefine.PVP_INIT, (c, r) => {
				SeedUser u = c.User;
				return new ResponseData_PvPInit {
					setting = u.setting,
					platoonData = u.PlatoonSlots(),
					charaData = u.characters,
					panzerData = u.Tanks(),
					partsData = u.parts,
					card_num_max = u.card_num_max,
					tank_num_max = u.tank_num_max,
					parts_num_max = u.parts_num_max,
					topographical_icon = State.pvp_topographical_icon,
					eventData = PvsEvent(),
					stamina_vmoney_value = State.stamina_vmoney_value,
					request_interval_sec = State.pvp_request_interval_sec,
					vs_control_timer = State.pvp_wait_sec,
					vs_control_end_timer = State.pvp_end_wait_sec,
					vs_control_pvs_timer = State.pvp_end_wait_sec,
				};
			});

			// Open rooms of other players, then the users one can fight as a CPU copy (enemy_id).
			On<RequestData_PvPGetRoomList>(HttpRequestDefine.PVP_GET_ROOM_LIST, (c, r) => new ResponseData_PvPGetRoomList {
				room_list = OpenRooms(c.User).Where(x => string.IsNullOrEmpty(x.password) && (r.rule_type == 0 || r.rule_type == 3 || x.rule_type == r.rule_type) && (r.recruit_type == 0 || x.recruit_type == r.recruit_type))
					.Select(RoomData).Concat(State.users.Where(x => x != c.User && x.platoons.Length > 0).Select(x => new BattleRoomData {
						enemy_id = x.param.user_id,
						room_type = (int)RoomType.PvP_Dummy,
						rule_type = r.rule_type == 1 || r.rule_type == 2 ? r.rule_type : State.pvp_rule_type,
						recruit_type = r.recruit_type,
						owner_user_id = x.param.user_id,
						cur_member_num = 1,
						max_member_num = 2,
						owner_profile = Profile<UserProfileData>(x),
					})).ToArray(),
			});

			On<RequestData_PvPGetPasswordRoomList>(HttpRequestDefine.PVP_GET_PASSWORD_ROOM_LIST, (c, r) => new ResponseData_PvPGetPasswordRoomList {
				room_list = OpenRooms(c.User).Where(x => !string.IsNullOrEmpty(r.password) && x.password == r.password).Select(RoomData).ToArray(),
			});

			On<RequestData_PvPCreateRoom>(HttpRequestDefine.PVP_CREATE_ROOM, (c, r) => {
				LeaveRooms(c.User);
				PvpRoom room = new PvpRoom {
					battle_id = ++m_NextBattleId, owner = c.User, rule_type = r.rule_type, recruit_type = r.recruit_type,
					password = r.password, expire = Seed.Now() + State.pvp_wait_sec + State.pvp_end_wait_sec,
				};
				SeedUser[] others = State.users.Where(x => x != c.User && x.platoons.Length > 0).ToArray();
				room.standin = others.Length > 0 ? others[s_Random.Next(others.Length)] : null;
				m_PvpRooms.Add(room);
				return new ResponseData_PvPCreateRoom { room_data = RoomData(room) };
			});

			On<RequestData_PvPEntryRoom>(HttpRequestDefine.PVP_ENTRY_ROOM, (c, r) => {
				PvpRoom room = m_PvpRooms.FirstOrDefault(x => x.battle_id == r.battle_id);
				if (room == null || room.expire <= Seed.Now())
				{
					return Fail(HttpResponseDefine.CODE_FAILED_PVP_ENTRY_EXPIRED_ROOM);
				}
				if (room.guest != null || room.owner == c.User)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_BATTLE_ROOM_MEMBER_FULL);
				}
				LeaveRooms(c.User);
				room.guest = c.User;
				return new ResponseData_PvPEntryRoom { entry_users = Members(room) };
			});

			On<RequestData_PvPWaitRoomEntryPolling>(HttpRequestDefine.PVP_WAIT_ROOM_ENTRY_POLLING, (c, r) => {
				PvpRoom room = MyRoom(c.User, r.battle_id);
				if (room == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_PVP_ENTRY_EXPIRED_ROOM);
				}
				if (room.guest == null && room.standin != null)
				{
					room.guest = room.standin;
					room.ready.Add(room.standin);
				}
				return new ResponseData_PvPWaitRoomEntryPolling { is_gather_member = room.guest != null, entry_users = Members(room) };
			});

			On<RequestData_PvPReadyRoom>(HttpRequestDefine.PVP_READY_ROOM, (c, r) => {
				PvpRoom room = MyRoom(c.User, r.battle_id);
				if (room == null || room.guest == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_BATTLE_ENEMY_NOTFOUND);
				}
				room.ready.Add(c.User);
				return new ResponseData_PvPReadyRoom();
			});

			// Both ready: the battle is made (once) and starts; a room left or out of time breaks up.
			On<RequestData_PvPWaitRoomReadyPolling>(HttpRequestDefine.PVP_WAIT_ROOM_READY_POLLING, (c, r) => {
				if (m_Rooms.TryGetValue(r.battle_id, out Room started) && (started.user == c.User || started.rival == c.User))
				{
					return new ResponseData_PvPWaitRoomReadyPolling { is_start = true };
				}
				PvpRoom room = MyRoom(c.User, r.battle_id);
				if (room == null || room.guest == null || room.expire <= Seed.Now())
				{
					return new ResponseData_PvPWaitRoomReadyPolling { is_breakup = true };
				}
				if (room.ready.Count < 2)
				{
					return new ResponseData_PvPWaitRoomReadyPolling();
				}
				m_PvpRooms.Remove(room);
				Room battle = new Room {
					battle_id = room.battle_id, room_type = RoomType.PvP_Rating, rule_type = room.rule_type, battle = State.pvp_battle,
					user = room.owner, platoon_no = PvpPlatoon(room.owner), rival = room.guest, rival_platoon_no = PvpPlatoon(room.guest),
				};
				m_Rooms[battle.battle_id] = battle;
				Relay relay = new Relay();
				if (room.standin != null && room.guest == room.standin)
				{
					relay.standin = room.standin;
					relay.ready.Add(room.standin);
				}
				m_Relays[battle.battle_id] = relay;
				return new ResponseData_PvPWaitRoomReadyPolling { is_start = true };
			});

			On<RequestData_PvPCancelRoomEntry>(HttpRequestDefine.PVP_CANCEL_ROOM_ENTRY, (c, r) => {
				PvpRoom room = MyRoom(c.User, r.battle_id);
				LeaveRooms(c.User);
				return new ResponseData_PvPCancelRoomEntry { is_canceled = room != null };
			});

			On<RequestData_PvPGetHistory>(HttpRequestDefine.PVP_GET_HISTORY, (c, r) => new ResponseData_PvPGetHistory {
				history_list = c.User.pvp_history.Reverse().Select(h => new { h, rival = State.FindUser(h.rival_user_id) }).Where(x => x.rival != null).Select(x => new BattleHistoryData {
					battle_id = x.h.battle_id,
					result = x.h.result,
					rival_user_id = x.h.rival_user_id,
					play_date_timestamp = x.h.time,
					is_friend = c.User.friends.Contains(x.h.rival_user_id),
					rival_profile = Profile<UserProfileData>(x.rival),
				}).ToArray(),
			});

			// Against a CPU copy of a user's PvP platoon: the one asked for (enemy_id), else another user picked at random.
			On<RequestData_PvDCreateRoom>(HttpRequestDefine.PVD_CREATE_ROOM, (c, r) => {
				SeedUser u = c.User;
				SeedUser[] rivals = State.users.Where(x => x != u && x.platoons.Length > 0).ToArray();
				SeedUser rival = r.enemy_id != 0 ? rivals.FirstOrDefault(x => x.param.user_id == r.enemy_id) : (rivals.Length > 0 ? rivals[s_Random.Next(rivals.Length)] : null);
				if (rival == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_BATTLE_ENEMY_NOTFOUND);
				}
				LeaveRooms(u);
				Room room = NewRoom(u, RoomType.PvP_Dummy, State.pvp_battle, PvpPlatoon(u));
				room.rule_type = r.rule_type != 0 ? r.rule_type : State.pvp_rule_type;
				room.rival = rival;
				room.rival_platoon_no = PvpPlatoon(rival);
				PvDUserData cpu = Profile<PvDUserData>(rival);
				cpu.user_id = (int)EnemyUserId;
				return new ResponseData_PvDCreateRoom { battle_id = room.battle_id, enemy_id = rival.param.user_id, entry_users = new[] { Profile<PvDUserData>(u), cpu } };
			});

			// The PvP turn relay: each side's command for a turn is handed to both once both are in.
			On<RequestData_BattleWaitReadyPolling>(HttpRequestDefine.BATTLE_PVP_WAIT_READY_POLLING, (c, r) => {
				Relay relay = MyRelay(c.User, r.battle_id, out Room room);
				if (relay == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
				}
				return new ResponseData_BattleWaitReadyPolling { is_start = relay.ready.Count >= 2 };
			});

			On<RequestData_BattleSendCommand>(HttpRequestDefine.BATTLE_PVP_SEND_COMMAND, (c, r) => {
				Relay relay = MyRelay(c.User, r.battle_id, out Room room);
				if (relay == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
				}
				if (r.current_turn != relay.turn)
				{
					relay.turn = r.current_turn;
					relay.commands.Clear();
				}
				relay.commands[c.User] = r.command;
				if (relay.standin != null)
				{
					relay.commands[relay.standin] = new BattleCommandData { user_id = (uint)relay.standin.param.user_id, move_data = new BattleMoveData[0] };
				}
				return new ResponseData_BattleSendCommand();
			});

			On<RequestData_BattleCommandPolling>(HttpRequestDefine.BATTLE_PVP_COMMAND_POLLING, (c, r) => {
				Relay relay = MyRelay(c.User, r.battle_id, out Room room);
				if (relay == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
				}
				SeedUser other = room.user == c.User ? room.rival : room.user;
				ResponseData_ResultInit left = room.Result(other);
				if (left != null)
				{
					return new ResponseData_BattleCommandPolling { op_exited = true, op_result = OpponentResult(room, other) };
				}
				bool both = relay.commands.ContainsKey(room.user) && relay.commands.ContainsKey(room.rival);
				return new ResponseData_BattleCommandPolling {
					get_data = both,
					turn = relay.turn,
					commands = both ? new[] { relay.commands[room.user], relay.commands[room.rival] } : null,
				};
			});

			On<RequestData_BattleCompleteTurn>(HttpRequestDefine.BATTLE_PVP_COMPLETE_TURN, (c, r) => {
				Relay relay = MyRelay(c.User, r.battle_id, out Room room);
				if (relay == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
				}
				relay.completed[c.User] = r.current_turn;
				if (relay.standin != null)
				{
					relay.completed[relay.standin] = r.current_turn;
				}
				return new ResponseData_BattleCompleteTurn();
			});

			On<RequestData_BattleWaitFinishTurnPolling>(HttpRequestDefine.BATTLE_PVP_WAIT_FINISH_TURN_POLLING, (c, r) => {
				Relay relay = MyRelay(c.User, r.battle_id, out Room room);
				if (relay == null)
				{
					return Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
				}
				SeedUser other = room.user == c.User ? room.rival : room.user;
				if (room.Result(other) != null)
				{
					return new ResponseData_BattleWaitFinishTurnPolling { op_exited = true, op_result = OpponentResult(room, other) };
				}
				bool done = relay.completed.TryGetValue(room.user, out int a) && a >= r.current_turn && relay.completed.TryGetValue(room.rival, out int b) && b >= r.current_turn;
				return new ResponseData_BattleWaitFinishTurnPolling { turn_finished = done };
			});
		}

		/// <summary>The result the other side reported for the battle (its own win, lose or retire).</summary>
		private static int OpponentResult(Room room, SeedUser other)
		{
			return other.pvp_history.Where(h => h.battle_id == room.battle_id).Select(h => h.result).LastOrDefault();
		}

		private int PvpPlatoon(SeedUser u)
		{
			return u.setting.select_platoon_no;
		}

		/// <summary>Rooms still waiting for a second player, not the user's own.</summary>
		private IEnumerable<PvpRoom> OpenRooms(SeedUser u)
		{
			int now = Seed.Now();
			m_PvpRooms.RemoveAll(x => x.expire <= now);
			return m_PvpRooms.Where(x => x.owner != u && x.guest == null);
		}

		private PvpRoom MyRoom(SeedUser u, int battleId)
		{
			return m_PvpRooms.FirstOrDefault(x => x.battle_id == battleId && (x.owner == u || x.guest == u));
		}

		/// <summary>Leaves any waiting room: the owner closes it, a guest frees its place.</summary>
		private void LeaveRooms(SeedUser u)
		{
			m_PvpRooms.RemoveAll(x => x.owner == u);
			foreach (PvpRoom x in m_PvpRooms.Where(x => x.guest == u))
			{
				x.guest = null;
				x.ready.Clear();
			}
		}

		private Relay MyRelay(SeedUser u, int battleId, out Room room)
		{
			room = FindRoom(u, battleId);
			return room != null && m_Relays.TryGetValue(battleId, out Relay relay) ? relay : null;
		}

		private BattleRoomData RoomData(PvpRoom x)
		{
			return new BattleRoomData {
				battle_id = x.battle_id,
				room_type = (int)RoomType.PvP_Rating,
				rule_type = x.rule_type,
				recruit_type = x.recruit_type,
				owner_user_id = x.owner.param.user_id,
				cur_member_num = x.guest == null ? 1 : 2,
				max_member_num = 2,
				left_time = Math.Max(0, x.expire - Seed.Now()),
				owner_profile = Profile<UserProfileData>(x.owner),
			};
		}

		private static UserProfileData[] Members(PvpRoom room)
		{
			return new[] { room.owner, room.guest }.Where(x => x != null).Select(Profile<UserProfileData>).ToArray();
		}
	}
}
