using System;
using System.Collections;
using UnityEngine;

using DrariLia;
using LitJson;

/// <summary>
/// スキルダミーデータ
/// </summary>

public class SkillDummyData : CMNBehaviour<SkillDummyData> {
	/// <summary>スキルデータ.</summary>
	protected JsonData data;
	/// <summary>スキルデータファイルパス.</summary>
	protected string m_Path = string.Empty;
	/// <summary>スキルデータファイル名.</summary>
	protected string m_FileName = string.Empty;

	/// <summary>
	/// スキルデータ読み込み済か判定
	/// </summary>
	public bool IsLoad {
		// True once any JSON has been parsed into the shared data, whichever path it came from.
		get{ return data != null; }
	}

	/// <summary>
	/// データ読み込み
	/// </summary>
	public void Load() {
		// Default bundled file, resolved through Resources at Text/SkillDummyText.
		Load("Text/", "SkillDummyText");
	}
	public void Load(string path,string fileName) {
		m_Path = path;
		m_FileName = fileName;
		// Loads only once; a later call with another path records the new path and name but keeps
		// the data already loaded.
		if( data == null ) {
			TextAsset ta = Resources.Load(path + fileName,typeof(TextAsset)) as TextAsset;
			if (ta != null) {
				// Writes to the shared Instance rather than this object, so the IsLoad and data
				// check above reflect this object only when it is that instance.
				Instance.data = JsonMapper.ToObject(ta.text);
			}
		}
	}

	/// <summary>
	/// インスタンスに読み込まれたデータを返却する
	/// </summary>
	public static JsonData GetData() {
		return Instance.data;
	}

	/// <summary>
	/// 指定idのデータを返却する
	/// </summary>
	/// <param name="skillId"></param>
	/// <param name="param"></param>
	public static JsonData GetData(int skillId,string param) {
		JsonData data = null;
		if (Instance.data != null) {
			string key = "Skill" + skillId;
			// Both the skill key and the param key are checked before indexing.
			if (((IDictionary)Instance.data).Contains(key) && ((IDictionary)Instance.data[key]).Contains(param)) {
				data = Instance.data[key][param];
			}
		}
		// Null when nothing is loaded or the skill key or param key is absent.
		return data;
	}

	/// <summary>
	/// 全スキル数を返却する
	/// </summary>
	public static int GetCount() {
		JsonData data = null;
		if(Instance.data != null) {
			if (((IDictionary)Instance.data).Contains("head") && ((IDictionary)Instance.data["head"]).Contains("count")) {
				data = Instance.data["head"]["count"];
			}
		}
		// Zero when the data is unloaded or has no head.count entry.
		return data != null ? data.GetInt() : 0;
	}

	/// <summary>
	/// スキルデータ変換
	/// </summary>
	public static LantaTec.SkillData ConvertData(int id) {
		LantaTec.SkillData data = new LantaTec.SkillData();

		// Every field must exist for this id; a missing one yields null from GetData before GetInt
		// or GetString is called.
		data.skill_id = GetData (id, "skill_id").GetInt();
		data.name = GetData (id, "name").GetString();
		data.max_level = GetData(id, "max_level").GetInt();
		data.level = GetData (id, "level").GetInt();
		data.description = GetData(id, "description").GetString();

		return data;
	}
}
