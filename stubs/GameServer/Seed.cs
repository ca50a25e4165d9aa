// Stand-in of the game's server: its state, loaded from the seed file and kept in memory.
using System;
using System.IO;
using System.Linq;
using LantaTec;
using MsgPack;

namespace GameServer
{
	/// <summary>
	/// The server's whole state. The seed file is this class as JSON (public fields by name, the
	/// same rule as the wire format): the player with its pass phrase and token, other users (friends,
	/// rivals), stages, gacha, shop, PvP rooms, the maintenance switch.
	/// </summary>
	public class Seed
	{
		public Maintenance maintenance = new Maintenance();
		/// <summary>A client whose master version is below this gets CODE_VERSION_UP at the file list.</summary>
		public int min_master_version;
		/// <summary>users[0] is the player; a new account (LOGIN_STARTUP) starts with a copy of its units.</summary>
		public SeedUser[] users = new SeedUser[0];
		public string[] product_ids = new string[0];
		public string telop_text;
		public BannerData[] banners = new BannerData[0];
		/// <summary>One reward per stamp of the daily login card.</summary>
		public LoginBonusData.LoginStampData[] login_stamps = new LoginBonusData.LoginStampData[0];
		public string login_stamp_subject;
		public bool competition_enable;
		/// <summary>The platform switches (ZALVANOR_SWITCH_INFO) and the events that give a reward once.</summary>
		public SwitchInfoData[] switches = new SwitchInfoData[0];
		public SeedEvent[] events = new SeedEvent[0];
		/// <summary>Serial codes of the redeem form; each gives its reward once per user, into the present box.</summary>
		public SeedSerialCode[] serial_codes = new SeedSerialCode[0];
		/// <summary>What a character, tank or part item is when given (by item_id).</summary>
		public CharaData[] catalog_characters = new CharaData[0];
		public PanzerData[] catalog_tanks = new PanzerData[0];
		public PanzerPartsData[] catalog_parts = new PanzerPartsData[0];

		/// <summary>The quest maps: their areas (stages attach by area_id) and the stages in play order.</summary>
		public MapData quest_map = new MapData();
		public MapData limited_map = new MapData();
		public SeedStage[] stages = new SeedStage[0];
		/// <summary>The first start's demo battle and the tutorial battle (TUTORIAL_CREATE_ROOM).</summary>
		public SeedBattle demo_battle;
		public SeedBattle tutorial_battle;
		/// <summary>The tutorial reward: what the second tutorial battle's win sends to the present box.</summary>
		public string tutorial_reward_subject;
		public PresentAttachmentData[] tutorial_reward = new PresentAttachmentData[0];
		public BattleConstValueData battle_const = new BattleConstValueData();
		public BattleTeamSkillParamData team_skill_param = new BattleTeamSkillParamData();
		public BattleSituationBGMData situation_bgm = new BattleSituationBGMData();
		/// <summary>Soul prices: a continue in battle, a stamina refill.</summary>
		public int continue_price;
		public int stamina_vmoney_value;
		/// <summary>Friend points a quest companion brings: a friend, another player.</summary>
		public int companion_point_friend;
		public int companion_point_other;
		/// <summary>How long a friend request stays open, in seconds.</summary>
		public int friend_request_valid_sec;
		/// <summary>The repair garage: slots a user can have, the soul price of one more, of a quick repair.</summary>
		public int garage_num_max;
		public int garage_price;
		public int quick_repair_price;
		/// <summary>Team skill levels by experience; the same-character bonus (1/10000); the level cap an awakening adds.</summary>
		public ExpTableData[] skill_levels = new ExpTableData[0];
		public int skill_exp_same_chara_ratio = Constant.SKILL_EXP_SAME_CHARA_RATIO;
		public int awaken_level_up;
		/// <summary>Tank frames for sale.</summary>
		public SeedFrameGoods[] frame_shop = new SeedFrameGoods[0];

		public class SeedFrameGoods
		{
			public int tank_shop_id;
			/// <summary>The catalog tank sold (without parts), and its price (category, item_id, num).</summary>
			public int item_id;
			public ItemData pay_item;
		}

		/// <summary>Inventory extensions in the shop: soul price, slots each adds, the highest each inventory can reach.</summary>
		public int extend_price;
		public int extend_step;
		public int card_num_limit;
		public int tank_num_limit;
		public int parts_num_limit;
		/// <summary>Item packs (valid_to: seconds after the server starts, 0 = always), and the soul products of the store with what each gives.</summary>
		public ShopItemPackData[] item_packs = new ShopItemPackData[0];
		public ShopStoneProduct[] stone_products = new ShopStoneProduct[0];
		public ShopStoneItem[] stone_items = new ShopStoneItem[0];

		/// <summary>PvP: the field and rewards of its battles, the default rule, the AI file the CPU side of a PvD plays by, polling and waiting times.</summary>
		public SeedBattle pvp_battle = new SeedBattle();
		public int pvp_rule_type;
		public string pvp_ai_resource;
		public string pvp_topographical_icon;
		public float pvp_request_interval_sec;
		public int pvp_wait_sec;
		public int pvp_end_wait_sec;

		/// <summary>The PvP event tournament (null: none). Schedule days count in seconds from the server's start.</summary>
		public SeedPvs pvs_event;

		public class SeedPvs
		{
			public PvSEventData data = new PvSEventData();
			/// <summary>By stage: its number, stamina cost, points a win gives, the text of the points.</summary>
			public int[] stage_no = new int[0];
			public int[] costs = new int[0];
			public int[] win_points = new int[0];
			public string[] event_point_str = new string[0];
			public PvSRewardData[] reward_rankings = new PvSRewardData[0];
			/// <summary>Grade rewards: given once a user's points reach point.</summary>
			public PvSRewardData[] reward_grades = new PvSRewardData[0];
			/// <summary>The grades by the points they start at, lowest first.</summary>
			public EventRankTableData[] grade_table = new EventRankTableData[0];
			public int[] border_list = new int[0];
			public int ranking_size;
			public SeedBattle battle = new SeedBattle();
		}

		/// <summary>The user level table (exp_from..exp_to per level, and what the level gives).</summary>
		public UserLevelData[] user_levels = new UserLevelData[0];

		public class SeedStage
		{
			public int area_id;
			public bool limited;
			/// <summary>The stage as the quest list shows it; the play counts and mission are the user's.</summary>
			public StageData stage = new StageData();
			/// <summary>The missions in order (mission_no 1..); mission n is cleared by a win in at most mission_turns[n-1] turns (0: any win).</summary>
			public MissionData[] missions = new MissionData[0];
			public int[] mission_turns = new int[0];
			public SeedBattle battle = new SeedBattle();
		}

		/// <summary>A battle's field, enemy and rewards.</summary>
		public class SeedBattle
		{
			public string stage_name;
			public int rule_type;
			public int turn_limit;
			public string resource_map;
			public string resource_place;
			public string enemy_name;
			public BattlePanzerData[] enemy = new BattlePanzerData[0];
			/// <summary>The player's side when given (demo and tutorial); else the user's chosen platoon.</summary>
			public BattlePanzerData[] player;
			public int user_exp;
			public int chara_exp;
			public int money;
			/// <summary>Per mille chance that a defeated enemy tank drops a box, and the item each box rarity (1..3) holds.</summary>
			public int drop_rate;
			public DropItemData[] drops = new DropItemData[0];
		}

		/// <summary>The gacha groups as the gacha screen lists them, and each gacha's prizes by weight.</summary>
		public GachaData[] gacha = new GachaData[0];
		public SeedPrize[] gacha_prizes = new SeedPrize[0];

		public class SeedPrize
		{
			public int gacha_id;
			public ItemData item;
			public int weight;
		}

		public class SeedEvent
		{
			public int event_id;
			/// <summary>The switch that offers the event; it reads off for a user who has done it.</summary>
			public int feature_id;
			public string subject;
			public PresentAttachmentData[] reward;
		}

		public class SeedSerialCode
		{
			public string code;
			public string subject;
			public PresentAttachmentData[] reward;
		}

		public class Maintenance
		{
			public bool enable;
			public string message;
			public int type;
		}

		/// <summary>JSON → MessagePack → the same ObjectPacker the wire uses.</summary>
		public static Seed Load(string path, ObjectPacker packer)
		{
			byte[] bytes = MessagePack.MessagePackSerializer.ConvertFromJson(File.ReadAllText(path));
			Seed seed = packer.Unpack<Seed>(bytes);
			// Periods in the seed count from the server's start.
			foreach (PvSEventScheduleData d in seed.pvs_event?.data.schedule ?? new PvSEventScheduleData[0])
			{
				d.day_start += Now();
				d.day_end += Now();
			}
			foreach (ShopItemPackData p in seed.item_packs.Where(p => p.valid_to > 0))
			{
				p.valid_to += Now();
			}
			foreach (AreaData a in (seed.limited_map.areaArray ?? new AreaData[0]).Concat(seed.quest_map.areaArray ?? new AreaData[0]).Where(a => a.valid_to > 0))
			{
				a.valid_to += Now();
			}
			// A time of 0 in the seed means "when the server started".
			foreach (SeedUser u in seed.users)
			{
				u.last_access = u.last_access == 0 ? Now() : u.last_access;
				foreach (FriendRequest r in u.friend_requests.Where(r => r.time == 0))
				{
					r.time = Now();
				}
				foreach (PresentBoxData m in u.presents.Where(m => m.sent_date == 0))
				{
					m.sent_date = Now();
				}
			}
			return seed;
		}

		/// <summary>The user named by the User-Id header when the Auth-Token header is its token.</summary>
		public SeedUser FindUser(string userId, string token)
		{
			return users.FirstOrDefault(u => u.param.user_id.ToString() == userId && !string.IsNullOrEmpty(u.auth_token) && u.auth_token == token);
		}

		public SeedUser FindUser(int userId)
		{
			return users.FirstOrDefault(u => u.param.user_id == userId);
		}

		public SeedUser AddUser(SeedUser user)
		{
			users = users.Append(user).ToArray();
			return user;
		}

		public static string NewToken()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>The clock the client uses for its own times (CMNUtil's).</summary>
		public static int Now()
		{
			return (int)CMNUtil.getNowUnixTime();
		}
	}

	/// <summary>A friend request: from whom, and when it was sent (Seed.Now()).</summary>
	public class FriendRequest
	{
		public int user_id;
		public int time;
	}

	/// <summary>One purchase of something with a limit (an item pack): its id and when (Seed.Now()).</summary>
	public class Purchase
	{
		public int id;
		public int time;
	}

	/// <summary>A PvP or PvD battle played: against whom, its result (1 win, 2 draw, 3 lose, 4 retire), when.</summary>
	public class PvpHistory
	{
		public int battle_id;
		public int result;
		public int rival_user_id;
		public int time;
	}

	/// <summary>A tank in a repair slot until a time (Seed.Now()).</summary>
	public class Repair
	{
		public int slot_no;
		public int tank_id;
		public int complete;
	}

	/// <summary>A user's record of one stage.</summary>
	public class StageProgress
	{
		public int stage_id;
		public int play_count;
		public int clear_count;
		public int mission_no_clear;
	}

	/// <summary>One account: its login keys, parameters and everything it owns.</summary>
	public class SeedUser
	{
		public string pass_phrase;
		public string auth_token;
		public string device_id;
		public string push_token;
		public string zalvanor_user_id;
		public string friend_code;
		public string transfer_code;
		public bool pn_suspend;
		/// <summary>When this user last called the server (Seed.Now()).</summary>
		public int last_access;
		/// <summary>Tutorial ids the server was told are done (sent back as tutorial_state).</summary>
		public int[] tutorial_state = new int[0];
		/// <summary>real_money in param is the soul held; this part of it was paid for.</summary>
		public int paid_money;
		public UserParamData param = new UserParamData();
		/// <summary>When stamina last changed (Seed.Now()); it recovers from there.</summary>
		public int stamina_time;
		public CharaData[] characters = new CharaData[0];
		public PanzerData[] tanks = new PanzerData[0];
		public PanzerPartsData[] parts = new PanzerPartsData[0];
		public PlatoonServerData[] platoons = new PlatoonServerData[0];
		public FormationServerSetting setting = new FormationServerSetting();
		/// <summary>Repair slots bought, and the repairs in them.</summary>
		public int garage_num;
		public Repair[] repairs = new Repair[0];
		/// <summary>Characters ever owned (the album).</summary>
		public int[] album = new int[0];
		public Purchase[] packs_bought = new Purchase[0];
		/// <summary>Store orders whose receipts were verified (each gives its soul once).</summary>
		public string[] verified_orders = new string[0];
		public int card_num_max;
		public int tank_num_max;
		public int parts_num_max;
		public PresentBoxData[] presents = new PresentBoxData[0];
		public int next_mail_id;
		/// <summary>Consumables (tickets, pieces...) by item_id.</summary>
		public ItemData[] items = new ItemData[0];
		public int[] events_done = new int[0];
		public string[] serial_codes_used = new string[0];
		/// <summary>The PvS season result My Page shows once (MYPAGE_INIT), then cleared.</summary>
		public PvSResultData pvs_result;
		/// <summary>The gacha buttons this user has drawn with, once per draw (for their play limits).</summary>
		public int[] gacha_played = new int[0];
		public int[] friends = new int[0];
		/// <summary>Requests from users who asked this one to be friends, and whether any are unseen / a friend is new.</summary>
		public FriendRequest[] friend_requests = new FriendRequest[0];
		public bool friend_request_new;
		public bool friend_new;
		public StageProgress[] stage_progress = new StageProgress[0];
		public PvpHistory[] pvp_history = new PvpHistory[0];
		/// <summary>The event tournament: points, battles, wins.</summary>
		public int pvs_point;
		public int pvs_battle_count;
		public int pvs_win_count;
		/// <summary>The day (Now() / CMNUtil.SEC_24HOUR) of the last login stamp, and its number (1..).</summary>
		public int login_day;
		public int login_stamp_num;

		/// <summary>
		/// Brings stamina up to now: stamina_recover_value every stamina_recover_interval seconds
		/// up to stamina_max, and the client's countdown fields with it.
		/// </summary>
		public UserParamData Param()
		{
			int now = Seed.Now();
			int interval = Math.Max(1, param.stamina_recover_interval);
			if (param.stamina >= param.stamina_max)
			{
				stamina_time = now;
			}
			else
			{
				int steps = (now - stamina_time) / interval;
				param.stamina = Math.Min(param.stamina_max, param.stamina + steps * param.stamina_recover_value);
				stamina_time = (param.stamina >= param.stamina_max) ? now : stamina_time + steps * interval;
			}
			bool full = param.stamina >= param.stamina_max;
			param.stamina_recover_next = full ? 0 : interval - (now - stamina_time);
			int rest = Math.Max(0, param.stamina_max - param.stamina);
			int value = Math.Max(1, param.stamina_recover_value);
			param.stamina_recover_sec = full ? 0 : param.stamina_recover_next + ((rest + value - 1) / value - 1) * interval;
			param.data_get_time = now;
			return param;
		}

		/// <summary>Tanks with their equipped parts linked (parts_weapon/armor/drive, equip_tank_id).</summary>
		public PanzerData[] Tanks()
		{
			foreach (PanzerPartsData p in parts)
			{
				p.equip_tank_id = 0;
			}
			int now = Seed.Now();
			foreach (PanzerData t in tanks)
			{
				Repair job = repairs.FirstOrDefault(x => x.tank_id == t.tank_id);
				t.in_warehouse = job != null;
				t.repair_time = job != null ? Math.Max(0, job.complete - now) : 0;
				t.parts_weapon = Part(t.parts_id_weapon, t.tank_id);
				t.parts_armor = Part(t.parts_id_armor, t.tank_id);
				t.parts_drive = Part(t.parts_id_drive, t.tank_id);
				t.hp_max = t.MaxHp;
				t.hp_current = Math.Min(t.hp_current, t.hp_max);
			}
			return tanks;
		}

		private PanzerPartsData Part(int id, int tankId)
		{
			PanzerPartsData p = parts.FirstOrDefault(x => id != 0 && x.parts_id == id);
			if (p != null)
			{
				p.equip_tank_id = tankId;
			}
			return p;
		}

		/// <summary>Every platoon slot the client works with (1..MAX_PLATOON): the user's own, an empty one where none is formed.</summary>
		public PlatoonServerData[] PlatoonSlots()
		{
			return Enumerable.Range(1, Constant.MAX_PLATOON).Select(n => platoons.FirstOrDefault(p => p.platoon_no == n) ?? new PlatoonServerData { platoon_no = n }).ToArray();
		}

		/// <summary>A platoon as the client builds it (teams with tank and crew), for stats and checks.</summary>
		public PlatoonData Platoon(int no)
		{
			PlatoonServerData server = platoons.FirstOrDefault(p => p.platoon_no == no);
			if (server == null)
			{
				return null;
			}
			PlatoonData platoon = new PlatoonData(no);
			platoon.Convert(server, Tanks(), characters);
			return platoon;
		}

		public StageProgress Progress(int stageId)
		{
			StageProgress p = stage_progress.FirstOrDefault(x => x.stage_id == stageId);
			if (p == null)
			{
				stage_progress = stage_progress.Append(p = new StageProgress { stage_id = stageId }).ToArray();
			}
			return p;
		}

		public void AddTutorial(int id)
		{
			if (id > 0 && !tutorial_state.Contains(id))
			{
				tutorial_state = tutorial_state.Append(id).ToArray();
			}
		}
	}
}
