/*
 * Defines the serializable payloads exchanged with the server during a battle. Each phase has a
 * request class carrying battle_id and, for some phases, extra fields, plus a response class; the
 * phases are init, ready, wait-for-ready polling, send command, command polling and turn
 * completion. The largest response, ResponseData_BattleInit, nests constant tables, entry users
 * with their platoons and crews, drops, voices and BGM names. Three classes provide
 * ShallowCopyForHash, which returns a memberwise clone with name and skill fields set to null on
 * the clone only.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

[Serializable]
public class RequestData_BattleInit : RequestData_Base
{
	public int battle_id;
	public int enemy_id;
	public bool is_demo;
	public RequestData_BattleInit(){
	}
}

[Serializable]
public class ResponseData_BattleInit : ResponseData_Base
{
	public int battle_id;
	public int room_type;
	public int rule_type;
	public int turn_limit;
	/// <summary>
	/// Unsigned, so any value from 0 to 4294967295 can arrive here.
	/// </summary>
	public uint random_seed;
	public string stage_name;
	public string resource_map;
	public string resource_place;
	public string event_name;
	public BattleConstValueData const_values;
	public BattleEntryUserData[] entry_users;
	public BattleTeamSkillParamData team_skill_param;
	public BattleDropItemData[] drop_items;
	public MissionData mission_data;
	public bool continue_enable;
	public int continue_price;
	public int virtual_money;
	public BattleSituationBGMData situation_bgm;
	public BattleVoiceGroupData[] voice_list;
	public SpecialEffectData[] effect_list;
	public bool is_tutorial;
	public int multiplay_speed;
};
[Serializable]
public class BattleConstValueData
{
	public int damage_min;
	public int hit_rate_min;
	public int attack_interval_min;
	public int attack_interval_base_value;
	public int critical_hit_rate;
	public int critical_hit_add_damage_rate;
	/// <summary>
	/// The minimum and maximum form a pair that bounds a random damage rate; this class does not
	/// check that min is no greater than max.
	/// </summary>
	public int damage_random_rate_min;
	public int damage_random_rate_max;
	public int hitrate_calc_adjust1;
	public int hitrate_calc_adjust2;
	public int damage_calc_adjust1;
	public int damage_calc_adjust2;
	public int superior_bgm_situation_rate;
	public int inferior_bgm_situation_rate;
	/// <summary>
	/// Each array is a lookup table of BattleConstValueTableData rows, each row giving a value for
	/// a min..max band.
	/// </summary>
	public BattleConstValueTableData[] hitrate_attack_coefficient;
	public BattleConstValueTableData[] hitrate_defense_coefficient;
	public BattleConstValueTableData[] damage_attack_coefficient;
	public BattleConstValueTableData[] damage_defense_coefficient;
	public BattleConstValueTableData[] damage_floating_value;
	/// <summary>
	/// The polling and fatal-wait fields are named in seconds and travel to the client with the
	/// other constants.
	/// </summary>
	public int ready_polling_interval_sec;
	public int fatal_wait_ready_interval_sec;
	public int command_polling_interval_sec;
	public int fatal_wait_command_interval_sec;
	public int turn_finish_polling_interval_sec;
	public int fatal_wait_turn_finish_interval_sec;
	public int fatal_interval_app_suspend_sec;
}
[Serializable]
public class BattleConstValueTableData
{
	/// <summary>
	/// Whether the bounds are inclusive or whether rows may overlap is not enforced here; the rows
	/// are plain data.
	/// </summary>
	public int min;
	public int max;
	public int value;
}
[Serializable]
public class BattleEntryUserData
{
	public uint user_id;
	public int group_no;
	public string user_name;
	public BattlePanzerData[] platoon_data;
	
	/// <summary>
	/// MemberwiseClone copies every field by reference, so nulling user_name affects only the
	/// returned copy. platoon_data still points to the same array, and its BattlePanzerData
	/// elements keep their names unless each one is copied separately.
	/// </summary>
	public BattleEntryUserData ShallowCopyForHash(){
		BattleEntryUserData ret = (BattleEntryUserData)MemberwiseClone();
		ret.user_name = null;
		return ret;
	}
};
[Serializable]
public class BattlePanzerData
{
	public uint user_id;
	public int tank_id;
	public int item_id;
	public int order_no;
	public string name_model;
	public string short_name_model;
	public string classification;
	public string resource;
	public bool is_leader;
	public bool is_flag;
	public int ai_type;
	public string ai_resource;
	public int hp_current;
	public int hp_max;
	public int attack_total;
	public int defense_total;
	public int hit_total;
	public int evade_total;
	public int load_speed_total;
	public int moving_force_total;
	public int turn_speed_total;
	public int aptitude_flag;
	public string attack_range;
	public BattleCrewData[] crew_data;

	/// <summary>
	/// As in BattleEntryUserData, the clone shares crew_data with the original, so the crew entries
	/// keep their name and skill fields.
	/// </summary>
	public BattlePanzerData ShallowCopyForHash(){
		BattlePanzerData ret = (BattlePanzerData)MemberwiseClone();
		ret.name_model = null;
		ret.short_name_model = null;
		return ret;
	}
};
[Serializable]
public class BattleCrewData
{
	public int position_no;
	public string position_name;
	public int card_id;
	public int item_id;
	public int level;
	public int rarity;
	public string name;
	public string short_name;
	public string resource;
	public string resource_type;
	public int voice_group_id;
	public int school_id;
	public SkillData leader_skill;
	public SkillData team_skill;

	/// <summary>
	/// Only the references on the copy are cleared; the SkillData objects held by the original are
	/// not modified.
	/// </summary>
	public BattleCrewData ShallowCopyForHash(){
		BattleCrewData ret = (BattleCrewData)MemberwiseClone();
		ret.position_name = null;
		ret.name = null;
		ret.short_name = null;
		ret.leader_skill = null;
		ret.team_skill = null;
		return ret;
	}
};
[Serializable]
public class BattleTeamSkillParamData
{
	public int lot_count;
	public int lot_slot_num;
	public int panzer_num_min;
}
[Serializable]
public class  BattleDropItemData
{
	/// <summary>
	/// These are the named values for rarity below, from 1 for copper to 3 for gold. The field is a
	/// plain int, so other values are not rejected.
	/// </summary>
	public const int RARIRY_COPPER = 1;
	public const int RARIRY_SILVER = 2;
	public const int RARIRY_GOLD = 3;
	public uint user_id;
	public int tank_id;
	public int rarity;
}
[Serializable]
public class BattleSituationBGMData
{
	public string normal;
	public string superior;
	public string inferior;
	public string enemy_leader_skill;
}
[Serializable]
public class BattleVoiceGroupData
{
	public int voice_group_id;
	public BattleVoiceTypeData[] voice_type_list;
}
[Serializable]
public class BattleVoiceTypeData
{
	public int voice_type;
	public BattleVoiceData[] voice_data_list;
}
[Serializable]
public class BattleVoiceData
{
	public int voice_id;
	public string list_resource;
	public string resource;
	public string word;
	public int rate;
	/// <summary>
	/// This is a full BattleCrewData reference nested inside each voice entry.
	/// </summary>
	public BattleCrewData target_crew;
}

[Serializable]
public class RequestData_BattleReady : RequestData_Base
{
	public int battle_id;
	public bool is_demo;
	public RequestData_BattleReady()
	{
	}
}
[Serializable]
public class ResponseData_BattleReady : ResponseData_Base
{
}

[Serializable]
public class RequestData_BattleWaitReadyPolling : RequestData_Base
{
	public int battle_id;
	public RequestData_BattleWaitReadyPolling()
	{
	}
}
[Serializable]
public class ResponseData_BattleWaitReadyPolling : ResponseData_Base
{
	public bool is_start;
}

[Serializable]
public class RequestData_BattleSendCommand : RequestData_Base
{
	public int battle_id;
	public int current_turn;
	public BattleCommandData command;
	public RequestData_BattleSendCommand(){
	}
}
[Serializable]
public class BattleCommandData
{
	public uint user_id;
	public bool use_leader_skill;
	public BattleMoveData[] move_data;
}
[Serializable]
public class BattleMoveData
{
	public uint  user_id;
	public int panzer_id;
	/// <summary>
	/// The target is an array of hexes, while the current position below is a single hex.
	/// </summary>
	public Vector2i[] target_hex;
	public int target_dir;
	public int select_strategy;
	public Vector2i current_hex;
	public int current_dir;
	public int current_life;
};
[Serializable]
public class ResponseData_BattleSendCommand : ResponseData_Base
{
}

[Serializable]
public class RequestData_BattleCommandPolling : RequestData_Base
{
	public int battle_id;
	public RequestData_BattleCommandPolling(){
	}
}
[Serializable]
public class ResponseData_BattleCommandPolling : ResponseData_Base
{
	/// <summary>
	/// op_exited and op_result are carried separately from the per-turn data in get_data, turn and
	/// commands.
	/// </summary>
	public bool op_exited;
	public int op_result;
	public bool get_data;
	public int turn;
	/// <summary>
	/// Holds one BattleCommandData per entry returned for the turn, each tagged with its own
	/// user_id.
	/// </summary>
	public BattleCommandData[] commands;
}

[Serializable]
public class RequestData_BattleCompleteTurn : RequestData_Base
{
	public int battle_id;
	public int current_turn;
	public RequestData_BattleCompleteTurn(){
	}
}
