/*
 * Loads a JSON text asset of character records from Resources once, keeps the parsed tree on the
 * shared Instance, and builds a LantaTec.CharaData from one record. Load has to run before the
 * static getters are used; until then GetData returns null. Each record sits under a key made of
 * "Chara" plus the numeric id, and ConvertData pulls its fields one at a time through GetData(id,
 * param).
 */
using UnityEngine;
using LitJson;
using DrariLia;

public class CharaDummyData : CMNBehaviour<CharaDummyData>
{
	#region data
	protected JsonData data;
	protected string m_Path = string.Empty;				//!< テキストパス
	protected string m_FileName = string.Empty;			//!< ファイル名
	#endregion
	#region property
	/// <summary>
	/// True once JSON has been parsed into this object's data field; Load writes to Instance.data,
	/// so this reflects a load when it is read on Instance.
	/// </summary>
	public bool IsLoad{get{return (data == null) ? false : true;}}
	#endregion
	#region Method

	public CharaDummyData()
	{
	}
	
	public void Load()
	{
		// The default resource path is the plain concatenation "Text/CharaDummyText".
		Load("Text/", "CharaDummyText");
	}
	
	public void Load(string path, string fileName)
	{
		m_Path = path;
		m_FileName = fileName;
		
		// Parsing only happens while nothing is loaded; a later call with another path still
		// updates m_Path and m_FileName but keeps the tree that was already parsed.
		if (data == null) {
			// The path is joined without a separator, so path must end in "/". A missing asset
			// leaves data null and IsLoad false.
			TextAsset _asset = Resources.Load(path + fileName, typeof(TextAsset)) as TextAsset;
			if (_asset != null) {
				CharaDummyData.Instance.data = JsonMapper.ToObject(_asset.text);
			}
		}
	}
	
	public static JsonData GetData()
	{
		return CharaDummyData.Instance.data;
	}
		
	public static JsonData GetData(int charaId, string param)
	{
		JsonData _ret = null;
		
		if (CharaDummyData.Instance.data !=  null) {
			// For example, charaId 12 looks in the "Chara12" record; a param absent from that
			// record gives null.
			string key = "Chara" + charaId;
			if(CharaDummyData.Instance.data[key].Contains(param)){
				_ret = CharaDummyData.Instance.data[key][param];
			}
		}
		
		return _ret;

	}
	
	public static int GetCount()
	{
		JsonData _ret = null;
		
		if (CharaDummyData.Instance.data !=  null) {
			// The record count is read from head.count, not counted from the Chara entries.
			if(CharaDummyData.Instance.data["head"].Contains("count")){
				_ret = CharaDummyData.Instance.data["head"]["count"];
			}
		}
		
		return _ret.GetInt();

	}
	
	public static LantaTec.CharaData ConvertData(int id)
	{
		LantaTec.CharaData item_data = new LantaTec.CharaData();
		// 基本情報
		item_data.character_id		= GetData(id, "character_id").GetInt();		// キャラID
		item_data.rarity			= GetData(id, "rarity").GetInt();			// レアリティ
		item_data.name				= GetData(id, "name").GetString();			// キャラ名
		item_data.short_name		= GetData(id, "short_name").GetString();	// 略名
		item_data.resource			= GetData(id, "resource").GetString();		// リソース名
		
		item_data.level				= GetData(id, "level").GetInt();			// レベル
		// level_real starts equal to level because the record holds only one level value.
		item_data.level_real		= item_data.level;
		item_data.level_max			= GetData(id, "level_max").GetInt();		// 最大レベル
		item_data.exp				= GetData(id, "exp").GetInt();				// 現在の経験値
		item_data.exp_from			= GetData(id, "exp_from").GetInt();			// 直前のレベルアップでの経験値
		item_data.exp_to			= GetData(id, "exp_to").GetInt();			// 次のレベルアップに必要な経験値
		
		item_data.awaken_step		= GetData(id, "awaken_step").GetInt();		// 限界突破回数
		item_data.awaken_step_max	= GetData(id, "awaken_step_max").GetInt();	// 限界突破回数最大値
		
		item_data.attack			= GetData(id, "attack").GetInt();			// 攻撃
		item_data.evade				= GetData(id, "evade").GetInt();			// 回避
		item_data.hit				= GetData(id, "hit").GetInt();				// 命中
		item_data.defense			= GetData(id, "defense").GetInt();			// 防御
		item_data.load_speed		= GetData(id, "load_speed").GetInt();		// 装填
		
		item_data.sell_price		= GetData(id, "sell_price").GetInt();		// 売却値
		item_data.item_id			= GetData(id, "item_id").GetInt();			// アイテムID
		item_data.category			= GetData(id, "category").GetInt();			// カテゴリ
		{
			// 連携スキル
			int id_team_skill = GetData(id, "team_skill_id").GetInt();
			// A skill id of zero or less leaves team_skill unset here; a positive id creates a
			// SkillData that carries only that id, and leader_skill below follows the same rule.
			if (id_team_skill > 0) {
				item_data.team_skill = new LantaTec.SkillData();
				item_data.team_skill.skill_id = id_team_skill;
			}
		}
		{
			int id_leader_skill = GetData(id, "leader_skill_id").GetInt();
			if (id_leader_skill > 0) {
				item_data.leader_skill = new LantaTec.SkillData();
				item_data.leader_skill.skill_id = id_leader_skill;
			}
		}
		
		return item_data;
	}
	
	#endregion
	
}
