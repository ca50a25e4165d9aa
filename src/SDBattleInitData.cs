/*
 * Save-data record for a battle's server-provided initialization data, plus a version string, with
 * two MD5 fingerprints over parts of it. CreateHash1 serializes a chosen subset of the init data
 * to JSON with LitJson and hashes the text. CreateHash2 does the same for the leader and team
 * skills of every crew member. Because the hash is taken over the exact JSON text, the static
 * constructor first registers exporters for four types. These exporters write only public instance
 * fields, which changes which JSON the hashes see. Any change in which fields the hash classes
 * carry, or in their names, changes both results.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using System.Security.Cryptography;

using LitJson;
using LantaTec;


/// <summary>
/// 【Policy層】バトル初期化データ（セーブデータクラス）.
/// </summary>
public class SDBattleInitData : SaveDataBase {
	//----------------------------------------------------------------------
	// public メソッド.
	//----------------------------------------------------------------------
	public ResponseData_BattleInit initData;
	public string appVersion = string.Empty;

	// LitJson は const フィールドも書き出し、読み込み時にそれを設定できず失敗するので、const を持つクラスは const を除いて書き出す.
	static SDBattleInitData () {
		// Each registration routes LitJson serialization of that type through WriteInstanceFields
		// instead of its default member export.
		JsonMapper.RegisterExporter<SkillData>( WriteInstanceFields );
		JsonMapper.RegisterExporter<SkillParamData>( WriteInstanceFields );
		JsonMapper.RegisterExporter<SpecialEffectData>( WriteInstanceFields );
		JsonMapper.RegisterExporter<BattleDropItemData>( WriteInstanceFields );
	}

	private static void WriteInstanceFields<T> ( T obj, JsonWriter writer ) {
		writer.WriteObjectStart();
		// Constant fields are static, so the Public|Instance filter leaves them out. Non-public
		// fields and properties are left out as well. Each value is written with the same mapper,
		// which applies the registered exporters again to nested registered types.
		foreach ( FieldInfo field in typeof(T).GetFields( BindingFlags.Public | BindingFlags.Instance ) ) {
			writer.WritePropertyName( field.Name );
			JsonMapper.ToJson( field.GetValue(obj), writer );
		}
		writer.WriteObjectEnd();
	}
	
	/// <summary>
	/// バトル初期化データのハッシュを生成.
	/// </summary>
	public string CreateHash1 () {
		// When data is present, entry_users and every nested platoon_data and crew_data array must
		// be non-null, because their lengths are read directly.
		if ( initData == null ) { return null; }

		int entryCount = initData.entry_users.Length;
		BattleEntryUserData[] ksIDEntryUsers = new BattleEntryUserData[entryCount];
		for ( int i = 0; i < entryCount; ++i ) {
			// Each level holds ShallowCopyForHash results. The copied user gets a fresh platoon
			// array and each copied platoon a fresh crew array, so the serialized tree contains
			// copies at all three levels. Only the copies' array fields are reassigned.
			ksIDEntryUsers[i] = initData.entry_users[i].ShallowCopyForHash();
			
			int crewCount = ksIDEntryUsers[i].platoon_data.Length;
			ksIDEntryUsers[i].platoon_data = new BattlePanzerData[crewCount];
			for ( int j = 0; j < crewCount; ++j ) {
				ksIDEntryUsers[i].platoon_data[j] = initData.entry_users[i].platoon_data[j].ShallowCopyForHash();

				int charaCount = ksIDEntryUsers[i].platoon_data[j].crew_data.Length;
				ksIDEntryUsers[i].platoon_data[j].crew_data = new BattleCrewData[charaCount];
				for ( int k = 0; k < charaCount; ++k ) {
					ksIDEntryUsers[i].platoon_data[j].crew_data[k] = initData.entry_users[i].platoon_data[j].crew_data[k].ShallowCopyForHash();
				}
			}
		}

		// Only these fields of the init data feed the hash. A field not copied here can change
		// without changing the result.
		Hash1Data hashData = new Hash1Data();
		hashData.battle_id			= initData.battle_id;			// バトル識別ID.
		hashData.room_type			= initData.room_type;			// ルームタイプ.
		hashData.rule_type			= initData.rule_type;			// ルールタイプ.
		hashData.turn_limit			= initData.turn_limit;			// ターン上限.
		hashData.random_seed		= initData.random_seed;			// 乱数シード値.
		hashData.resource_map		= initData.resource_map;		// マップ設定リソースパス.
		hashData.resource_place		= initData.resource_place;		// マップ配置情報リソースパス.
		hashData.const_values		= initData.const_values;		// バトル定数.
		hashData.entry_users		= ksIDEntryUsers;				// エントリーユーザーリスト.
		hashData.team_skill_param	= initData.team_skill_param;	// 部隊スキル発動定数.

		return this.CreateHash( JsonMapper.ToJson(hashData) );
	}
	
	/// <summary>
	/// バトル初期化データのハッシュを生成.
	/// </summary>
	public string CreateHash2 () {
		// Skills are gathered user by user, platoon by platoon and crew by crew, with the leader
		// skill before the team skill. A null skill adds nothing. The order is part of the hashed
		// text. initData must be set here, because it is read without a check.
		List<HashSkillData> ksList = new List<HashSkillData>();
		int entryCount = initData.entry_users.Length;
		for ( int i = 0; i < entryCount; ++i ) {
			int crewCount = initData.entry_users[i].platoon_data.Length;
			for ( int j = 0; j < crewCount; ++j ) {
				int charaCount = initData.entry_users[i].platoon_data[j].crew_data.Length;
				for ( int k = 0; k < charaCount; ++k ) {
					BattleCrewData crewData = initData.entry_users[i].platoon_data[j].crew_data[k];
					
					// リーダースキル.
					if ( crewData.leader_skill != null ) {
						ksList.Add( this.CreateHashSkillData(crewData.leader_skill) );
					}
					
					// 部隊スキル.
					if ( crewData.team_skill != null ) {
						ksList.Add( this.CreateHashSkillData(crewData.team_skill) );
					}
				}
			}
		}

		Hash2Data hashData = new Hash2Data();
		hashData.skill_data = ksList.ToArray();

		return this.CreateHash( JsonMapper.ToJson(hashData) );
	}
	
	// スキルデータをハッシュ用に作成する.
	private HashSkillData CreateHashSkillData ( SkillData org ) {
		// A null param array and an empty one both end up as param = null, so the two cases hash
		// alike. For example, zero params serialize as "param":null.
		int paramCount = ( org.param != null ) ? org.param.Length : 0;

		HashSkillData hashData = new HashSkillData();			// スキルデータ.
		hashData.skill_id			= org.skill_id;				// スキル識別ID.
		hashData.max_level			= org.max_level;			// スキルレベル上限値.
		hashData.level				= org.level;				// スキルレベル.
		hashData.effect_turn		= org.effect_turn;			// 効果ターン数.
		hashData.effect_rate		= org.effect_rate;			// 効果発動確率.
		hashData.invoke_interval	= org.invoke_interval;		// 連続発動可能になるまでの間隔(n回に一回。1なら毎回発動).
		hashData.phase				= org.phase;				// スキル発動タイミング.
		hashData.param				= null;						// スキル効果パラメータデータリスト.
		
		if ( 0 < paramCount ) {
			hashData.param = new HashSkillParamData[paramCount];
			for ( int i=0; i<paramCount; ++i ) {
				hashData.param[i] = new HashSkillParamData();
				hashData.param[i].target_type = org.param[i].target_type;		// 効果対象タイプ.
				hashData.param[i].range_type  = org.param[i].range_type;		// 効果対象範囲種別.
				hashData.param[i].param_type  = org.param[i].param_type;		// 効果参照値.
				hashData.param[i].param1      = org.param[i].param1;			// 効果値1.
				hashData.param[i].param2      = org.param[i].param2;			// 効果値2.
				hashData.param[i].param3      = org.param[i].param3;			// 効果値3.
			}
		}
		
		return hashData;
	}
	
	/// <summary>
	/// 文字列からハッシュ値を生成する.
	/// </summary>
	private string CreateHash ( string txt ) {
        // The text is hashed as UTF-8 bytes, so the same JSON string always gives the same digest.
        byte[] bytes = Encoding.UTF8.GetBytes( txt );	// バイト列に変換する.
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hash = md5.ComputeHash( bytes );			// バイト列からハッシュ値を算出する.
		md5.Clear();

		// Example: two digest bytes 0x0A and 0xFF become "0A-FF" from BitConverter, then "0aff".
		// The full 16-byte MD5 digest gives 32 lowercase hex characters.
		return BitConverter.ToString(hash).ToLower().Replace( "-", string.Empty );
	}
	
	//----------------------------------------------------------------------
	// ハッシュ生成用データ.
	//----------------------------------------------------------------------
	/// <summary>
	/// ハッシュデータ用バトル初期化データ.
	/// </summary>
	private class Hash1Data {
		public int				battle_id;			// バトル識別ID.
		public int				room_type;			// ルームタイプ.
		public int				rule_type;			// ルールタイプ.
		public int				turn_limit;			// ターン上限.
		public uint				random_seed;		// 乱数シード値.
		public string			resource_map;		// マップ設定リソースパス.
		public string			resource_place;		// マップ配置情報リソースパス.
		public	BattleConstValueData	const_values;		// バトル定数.
		public BattleEntryUserData[] entry_users;	// エントリーユーザーリスト
		public BattleTeamSkillParamData team_skill_param;	// 部隊スキル発動定数.
	}

	/// <summary>
	/// ハッシュデータ用バトル初期化データ.
	/// </summary>
	private class Hash2Data {
		/// <summary>
		/// The skills appear in the order in which CreateHash2 collected them.
		/// </summary>
		public HashSkillData[]	skill_data;	// スキルデータ.
	}

	/// <summary>
	/// スキルデータ.
	/// </summary>
	private class HashSkillData {
		/// <summary>
		/// Mirrors the SkillData fields that CreateHashSkillData copies. Any SkillData field not
		/// listed here does not affect the second hash.
		/// </summary>
		public int				skill_id;			// スキル識別ID.
		public int				max_level;          // スキルレベル上限値.
		public int				level;				// スキルレベル.
		public int				effect_turn;        // 効果ターン数.
		public int				effect_rate;        // 効果発動確率.
		public int				invoke_interval;    // 連続発動可能になるまでの間隔(n回に一回。1なら毎回発動).
		public int				phase;				// スキル発動タイミング.
		public HashSkillParamData[]	param;			// スキル効果パラメータデータリスト.
	}

	/// <summary>
	/// スキル効果パラメータデータ.
	/// </summary>
	private class HashSkillParamData {
		/// <summary>
		/// Only these six parameter fields are copied per entry, so other parameter data does not
		/// affect the hash.
		/// </summary>
		public int				target_type;        // 効果対象タイプ.
		public int				range_type;         // 効果対象範囲種別.
		public int				param_type;         // 効果参照値.
		public int				param1;             // 効果値1.
		public int				param2;             // 効果値2.
		public int				param3;             // 効果値3.
	}
}
