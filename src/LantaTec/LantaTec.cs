/*
 * Plain serializable records for items, users, profiles, skills, special effects, gacha, garage
 * slots, shop goods, levels and card limits, plus a NumMax counter. Only a few members hold logic.
 * UserParamData and GarageData turn a server-supplied number of seconds into a live countdown by
 * subtracting the local time passed since their Init call, so Init has to run when the data
 * arrives. Team rank is computed from part rarities and crews through AppUtil, and NumMax derives
 * fullness, overflow and free space from a value and a limit.
 */
using UnityEngine;
using System;
using LantaTec;

namespace LantaTec
{
#region ItemData

	/// <summary>
	/// アイテム情報
	/// </summary>
	[Serializable]
	public class ItemData
	{
		// ダミークラスを作らなくていいように
		public ItemData()
		{
			// Fields not set here (category, rarity, level, resource_type) keep their defaults of
			// 0 or null.
			item_id			= 0;
			name			= "未設定";
			short_name		= "未設定";
			description		= "未設定";
			resource		= string.Empty;
			num_max			= 0;
			num				= 0;
		}
		public int		item_id;		// アイテム管理ID
		public string	name;			// アイテム名
		public string	short_name;		// アイテム略称
		public int		category;		// アイテムカテゴリ	
		public int		rarity;			// レアリティ
		public string	description;	// アイテム説明
		public string	resource;		// アイテム画像リソース
		public string	resource_type;	// アイテム画像リソース種別
		public int		num_max;		// アイテム最大保有数
		public int		num;			// アイテム保有数
		public int		level;			// クルーレベル
	}

#endregion

#region UserData

	/// <summary>
	/// ユーザーのパラメータ保持クラス
	/// </summary>
	[Serializable]
	public class UserParamData
	{
		public int		user_id;				// ユーザーID
		public string	name;					// ユーザー名
		public int		game_money;				// 所持ゲーム内通貨数
		public int		real_money;				// 所持リアル通貨数
		public int		friend_point;			// 所持フレンドポイント
		public int		stamina;				// スタミナ
		public int		stamina_max;			// スタミナMAX
		public int		stamina_recover_sec;	// スタミナ全回復までの秒数
		public int		stamina_recover_next;	// 次回スタミナ回復
		public int		stamina_recover_interval;// スタミナ回復間隔
		public int		stamina_recover_value;	// スタミナ回復量
		public int		level;					// ユーザーレベル
		public int		exp;					// ユーザー経験値
		public string	created;				// アカウント作成日
		public int		friend_max;				// フレンドの上限数
		public int		exp_from;				// レベル境界地（最小値）
		public int		exp_to;					// レベル境界地（最大値）
		public int		data_get_time;			// データ取得してからどれくらい経ったか

		public void Init()
		{
			// Records the local Unix time at which the server values arrived; NextRecoverTime
			// counts from this moment.
			data_get_time = (int) CMNUtil.getNowUnixTime();
		}

		public int NextRecoverTime
		{
			// Example: stamina_recover_next 120 with data fetched 30 seconds ago gives 90. Nothing
			// clamps it, so it goes below 0 once the time has passed.
			get {return (stamina_recover_next - (((int) CMNUtil.getNowUnixTime()) - data_get_time));}
		}
	}

	/// <summary>
	/// ユーザーレベル判定クラス
	/// </summary>
	[Serializable]
	public class UserLevelData
	{
		public int	level;
		public int	stamina_max;
		public int	friend_max;
		public int	exp_from;
		public int	exp_to;
	}

	/// <summary>
	/// プロフィール用の簡易ユーザー情報保持クラス
	/// </summary>
	[Serializable]
	public class UserProfileData
	{
		public int					user_id;			// ユーザーID
		public string				name;				// ユーザー名
		public int					level;				// ユーザーレベル.
		public string				leader_resource;	// リーダータイル.
		public string				leader_resource_type;// リーダータイル.
		public string				model_resource;		// チームのモデル
		public int					last_access_sec;	// 最終アクセス
		public string				team_rank;			// チームランク.
		public TeamRankTotal		team_rank_param;	// チームランク判定情報.

		public virtual string TeamRank {
			get {
				// The rank computed from team_rank_param takes priority; the team_rank string is
				// used only when no parameters were sent.
				return (team_rank_param != null) ? AppUtil.ConvertRankTeam(team_rank_param.Rank) : team_rank;
			}
		}
	}

	/// <summary>
	/// フレンドプロフィール用の簡易ユーザー情報保持クラス
	/// </summary>
	[Serializable]
	public class FriendProfileData : UserProfileData
	{
		public int		friend_point;	// フレンドポイント.
		public bool		register;		// はじめてのデータ.（1or0）
		public int		friend_sec;		// 相棒として登録されて何秒たっているか.
		public string	name_model;		// モデルの名前.（刀・剣・弓など）.
		public string	short_name_model;// モデルの略称.（刀・剣・弓など）.
		public bool		is_read;		// 相棒として選んだ時に、初めて選ばれたかどうか
	}

	/// <summary>
	/// チームのランク決定に必要な情報の合計
	/// </summary>
	[Serializable]
	public class TeamRankTotal
	{
		public int		moving_force_total;			//機動力の合計.
		public int		turn_speed_total;				//旋回力の合計.
		public int		attack_total;					//射撃攻撃力の合計.
		public int		defense_total;					//防御力の合計.
		public int		hit_total;						//命中力の合計.
		public int		evade_total;					//回避力の合計.
		public int		load_speed_total;				//装填速度の合計値.
		public int		hp_max;							//耐久値の合計値.
		public int		parts_weapon_rarity;			//メインウェポンのレアリティ.
		public int		parts_armor_rarity;				//シャーシのレアリティ.
		public int		parts_drive_rarity;				//サブウェポンドライブのレアリティ.
		public ItemData[]	crews;						//クルー達 最大で4人.

		public int Rank {
			get {
				// The tank rank comes from the three part rarities and is then combined with the
				// crews into the team rank.
				int panzerRank = AppUtil.CalcPanzerRank(parts_weapon_rarity, parts_armor_rarity, parts_drive_rarity);
				return AppUtil.CalcTeamRank(panzerRank, crews);
			}
		}
	}
#endregion

#region SkillData

	/// <summary>
	/// スキルデータ
	/// </summary>
	[Serializable]
	public class SkillData
	{
		public const int	PHASE_DEFAULT			= 0;	// バトル開始時処理
		public const int	PHASE_BEFORE_ACTION		= 1;	// ターン開始時処理
		public const int	PHASE_RECOVER_AILMENT	= 2;	// 異常回復時処理

		public int					skill_id;			//! スキル管理ID
		public string				name;				//! 名前
		public int					max_level;			//! 上限レベル
		public int					level;				//! レベル
		public string				description;		//! 説明文
		public int					effect_turn;		//! 効果ターン数
		public int					effect_rate;		//! 発動率
		public int					invoke_interval;	//! 連続発動間隔
		public int					phase;				//! 発動契機
		public SkillParamData[]	param;				//! 効果パラメータ

		public string				Name {
			get {
				return name;
			}
		}

		public string				Description {
			get {
				return description;
			}
		}

		public bool					IsLimitLevel {
			get {
				// Uses >= so a level above max_level also counts as capped.
				return level >= max_level;
			}
		}
	}

	/// <summary>
	/// スキルパラメータデータ
	/// </summary>
	[Serializable]
	public class SkillParamData
	{
		public const int	TARGET_TYPE_ALLY		= 1;	// 味方対象
		public const int	TARGET_TYPE_ENEMY		= 2;	// 敵

		public const int	RANGE_TYPE_MYSELF		= 1;	// 単体
		public const int	RANGE_TYPE_ALL			= 2;	// 全部
		public const int	RANGE_TYPE_LEADER		= 3;	// 主砲
		public const int	RANGE_TYPE_FLAG			= 4;	// 旗艦

		public string		popup_name;	 //! 効果名
		public int			target_type; //! 対象ユーザータイプ（1：自分、2：敵）
		public int			range_type;  //! 指定範囲（1：自分、2：全体、3：主砲、4：旗艦）
		public int			param_type;  //! 効果対象パラメータ（16の倍数）
		public int			param1;		 //! 効果1（%）
		public int			param2;		 //! 効果2（確定数）
		public int			param3;		 //! 効果3（固定数）
	}

#endregion

#region SpecialEffectData

	/// <summary>
	/// 特殊効果データ
	/// </summary>
	[Serializable]
	public class SpecialEffectData
	{
	    public const int TIMING_TURN            = 1;
	    public const int TIMING_ATTACK          = 2;
	    public const int TIMING_ATTACK_SUCCESS  = 3;
	    public const int TIMING_ATTACK_FAILED   = 4;

	    public const int TIMING_EVASION         = 5;
		public const int TIMING_EVASION_SUCCESS = 6;
		public const int TIMING_EVASION_FAILED  = 7;

		//! 効果パラメータ種別(SpecialEffectParamData.param_type)
		public enum Effect_Type
		{
			/// <summary>
			/// Values count up from 1 in declaration order, so UNIT_ATTACK_DOWN is 2 and
			/// UNIT_SCHOOL_SUBJECTIVE_SKILL_UP is 27.
			/// </summary>
			UNIT_ATTACK_UP = 1,					// 攻撃力増加
			UNIT_ATTACK_DOWN,					// 攻撃力減少
			UNIT_DIFENCE_UP,					// 防御力増加
			UNIT_DIFENCE_DOWN,					// 防御力減少
			UNIT_AGILITY_UP,					// 機動力増加
			UNIT_AGILITY_DOWN,					// 機動力減少
			UNIT_SUBJECTIVE_SKILL_UP,			// 操作錬度増加
			UNIT_SUBJECTIVE_SKILL_DOWN,			// 操作錬度減少
			SPEED_UP,							// 移動速度増加
			SPEED_DOWN,							// 移動速度減少
			ATTACK_FREQUENCY_UP,				// 装填速度増加
			ATTACK_FREQUENCY_DOWN,				// 装填速度減少
			CONTINUOUS_DAMAGE_FIXED,			// 継続ダメージ固定値
			CONTINUOUS_DAMAGE_PERCENT,			// 継続ダメージ割合値
			CONTINUOUS_RECOVERY_FIXED,			// 継続回復固定値
			CONTINUOUS_RECOVERY_PERCENT,		// 継続回復割合値
			ATTRIBUTE,							// 属性
			FIXED_ATTACK_DAMAGE,				// 攻撃ダメージ固定
			EVASION_FIX,						// 回避率固定
			ACTION_LOCK_ATTACK,					// アクションLOCK(射撃)
			ACTION_LOCK_MOVE,					// アクションLOCK(移動)
			ACTION_LOCK_LEADER_SKILL,			// アクションLOCK(リーダースキル)
			ACTION_LOCK_TEAM_SKILL,				// アクションLOCK(チームスキル)
			UNIT_SCHOOL_ATTACK_UP,				// 所属別与ダメージ増加
			UNIT_SCHOOL_DIFENCE_UP,				// 所属別被ダメージ減少
			UNIT_SCHOOL_AGILITY_UP,				// 所属別機動力増加
			UNIT_SCHOOL_SUBJECTIVE_SKILL_UP,	// 所属別操作錬度増加
		}

		public int				    effect_id;	  //! 効果管理ID
		public int				    effect_type;  //! 効果種別
		public string				name;		  //! 効果名
		public string				resource;	  //! 効果アイコン画像ファイル名
		public string				description;  //! 効果説明
		public int					effect_timing;//! 効果タイミング
		public int					effect_rate;  //! 発動率
		public int					effect_num;	  //! 効果回数
		public int					effect_turn;  //! 効果ターン数
		public SpecialEffectParamData[]  param; //! 効果パラメータ

		public string				Name {
			get {
				return name;
			}
		}
		public string				Description {
			get {
				return description;
			}
		}
	}

	/// <summary>
	/// 効果パラメータ
	/// </summary>
	[Serializable]
	public class SpecialEffectParamData
	{
		public int param_type;
		public int param1;
		public int param2;
		public int param3;

		public SpecialEffectParamData()
		{
		}

		/// <summary>
		/// param2 and param3 default to 0, so single-value effects can be built with two arguments.
		/// </summary>
		public SpecialEffectParamData(int _param_type, int _param1, int _param2 = 0, int _param3 = 0)
		{
			param_type = _param_type;
			param1 = _param1;
			param2 = _param2;
			param3 = _param3;
		}
	}
#endregion

#region GachaData

	/// <summary>
	/// ガチャデータ
	/// </summary>
	[Serializable]
	public class GachaData
	{
		//! ガチャグループ管理ID
		public int gacha_group_id;
		//! 表示順序
		public int order_no;
		//! ガチャグループ名
		public string gacha_group_name;
		//! 公開開始日
		public int valid_from;
		//! 公開終了日
		public int valid_to;
		//! 画像ファイル名
		public string[] poster;
		//! ガチャ
		public Gacha[] gacha;
		//! カテゴリー
		public EGachaCategory  category;

		public string Term
		{
			get
			{
				// Each end is the local month-day text followed by the hour-minute text, and the
				// two ends are joined by "～".
				string from = CMNUtil.StrDateMD_Local(valid_from) + CMNUtil.StrDateTimeHM_Local(valid_from);
				string to = CMNUtil.StrDateMD_Local(valid_to) + CMNUtil.StrDateTimeHM_Local(valid_to);
				return from + "～" + to;
			}
		}

		public class Gacha
		{
			//! ガチャ管理ID
			public int gacha_id;
			//! ガチャ種別
			public int gacha_type;
			//! 表示順序
			public int order_no;
			//! ガチャ名
			public string gacha_name;
			//! 件名
			public string subject;
			//! 本文
			public string body;
			//! ボタン配列
			public GachaButton[] button;
			//! 利用可能なボタン
			public GachaButton available_button;

			public class GachaButton
			{
				//! チェック優先順
				public int check_priority;
				//! ボタン管理ID
				public int button_id;
				//! ボタンで消費するアイテム管理ID
				public int item_id;
				//! アイテム数
				public int num;
				//! 生成するプレイヤー数（MAX）
				public int play_count_max;
				//! 生成するプレイヤー数（MIN）
				public int play_count_min;
				//! ボタン用画像ファイル名
				public string resource;
				//! 回数制限種別
				public string limit_type;
				//! 回数制限数（limit_type=Noneの場合は無視）
				public int limit_count;
				//! ボタンテキスト
				public string button_text;
				//! スペシャルテキスト
				public string special_text;
				//! 確認テキスト
				public string confirm_text;
				//! プレイ済み回数
				public int play_count;
				//! プレイ可能か
				public bool disable;
				//! アイテム情報（消費アイテム）
				public ItemData item;
				//! 所持数
				public int possession_count;
			}
		}
	}

	/// <summary>
	/// ガチャ結果情報
	/// </summary>
	[Serializable]
	public class GachaResultData
	{
		public ItemData	item;				//! ガチャで獲得によって変動したアイテム
		public CharaData card;				//! ガチャで獲得したカード.
		public PanzerData tank;				//! チャージガチャで獲得したデータ.
	}

#endregion

#region GarageData

	[Serializable]
	public class GarageData
	{
		// ダミー用
		// 空のデータを作れるように
		public GarageData(int no)
		{
			slot_no			= no;
		}
		public int		slot_no;			// ガレージスロット番号
		public int		tank_id;			// パンツァーID （0で枠のみ、-1で鍵付き枠）
		public string	complete_date;		// 修理完了日時
		public bool		locked;				// 修理中ロック
		//! 売却可能か
		public bool		sale;
		//! 売却額
		public int		price;
		public int		complete_sec;		// 修理完了時間
		public int		get_time;			// データ取得してからどれくらい経ったか

		public bool IsEmpty
		{
			// True both for an empty slot (0) and for a locked slot (-1).
			get {return (tank_id <= 0);}
		}
		public bool IsRepair
		{
			// True for every nonzero tank_id, including -1.
			get {return (tank_id != 0);}
		}
		public bool IsLock
		{
			get {return locked;}
		}
		// 修理までの時間
		public int RepairTime
		{
			// Same countdown as UserParamData.NextRecoverTime: complete_sec minus the seconds
			// passed since Init, with no lower clamp.
			get {return (complete_sec - (((int) CMNUtil.getNowUnixTime()) - get_time));}
		}

		public void Init()
		{
			// Has to run when the slot data arrives, or RepairTime subtracts from a get_time of 0.
			get_time = (int) CMNUtil.getNowUnixTime();
		}
	}

#endregion
    

#region NumMax
    
    /// <summary>
    /// 数値と最大値の管理
    /// </summary>
    [Serializable]
    public class NumMax
    {
        public int num;
        public int max;

        public NumMax(int _num = 0, int _max = 0)
        {
            num = _num;
            max = _max;
        }

        #region accessor
        //! 数値と最大値が同値
        public bool IsFull
        {
            // Exact equality; a value above max is not full here, so callers that also want
            // overflow use IsFullOrOver.
            get { return (num == max); }
        }

        //! 数値が最大値を超えているか
		public bool IsOver
		{
			get { return (num > max); }
		}

		//! 数値が最大値以上か
		public bool IsFullOrOver
        {
            get { return (num >= max); }
        }

        //! あふれている数
        public int OverNum
        {
            get
            {
                // Example: num 7 and max 5 give 2; num 3 and max 5 give 0.
                if (!IsOver)
                    return 0;

                return (num - max);
            }
        }

        //! 空き数
        public int EmptyNum
        {
            get
            {
                // Example: num 3 and max 5 give 2; num 7 and max 5 give 0 instead of a negative
                // count.
                if (IsOver)
                    return 0;

                return (max - num);
            }
        }

        public int[] toArray
        {
            // Builds a new array on each read, so changing it does not change num or max.
            get { return (new int[] { num, max }); }
        }

        public string[] toArrayString
        {
            get { return (new string[] { num.ToString(), max.ToString() }); }
        }

        #endregion
    }

#endregion

#region GoodsData

	/// <summary>
	/// フレーム商品情報
	/// </summary>
	[Serializable]
	public class FrameShopGoodsData
    {
        // ダミークラスを作らなくていいように
        public FrameShopGoodsData()
        {
			// -1 and null items mark a placeholder entry with no product.
			tank_shop_id	= -1;	// 商品ID.
			tank_item		= null;	// 商品アイテム情報.
			pay_item		= null;	// 購入の際に使われるアイテム情報.
			parts_weapon	= false;	// 武器パーツを持っていたらtrue.
			parts_armor		= false;	// 装甲パーツを持っていたらtrue.
			parts_drive		= false;	// ドライブパーツを持っていたらtrue.
		}

		public int					tank_shop_id;//! ショップID
		public PanzerFrameData		tank_item;	//! 購入されるアイテム情報
		public ItemData				pay_item;	//! 購入で消費するアイテム
		public bool					parts_weapon;//! メインウエポンを持っているか
		public bool					parts_armor;//! シャーシを持っているか
		public bool					parts_drive;//! サブウエポンを持っているか
	}

#endregion

#region LevelData

	[Serializable]
	public class LevelData
	{
		public int id;	//ID.
		public int level;	//レベル.
		public int exp_from;	//レベルの開始経験値.
		public int exp_to;	//レベルの終了経験値.
	}
#endregion

#region CardManageData
	[Serializable]
	public class CardManageData
	{
		public int card_id;
		public int card_num_max;
		public int card_num;

		public bool IsFull
		{
			// Uses >=, so a count above the limit also counts as full, unlike NumMax.IsFull.
			get {return (card_num >= card_num_max);}
		}
	}

#endregion
}
