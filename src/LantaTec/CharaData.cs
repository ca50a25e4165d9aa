/*
 * Holds one character card's data, extending ItemData with growth, limit-break, stat, skill and
 * expert-level fields. The properties derive display values from those fields: progress within the
 * current level, whether a cap is reached, stats with the expert bonus added, and points left to
 * the expert cap. Only IsProtect and IsAffiliationPlatoon can be written; every other property
 * only reads.
 */
using System;

namespace LantaTec
{
	/**
	 * @class CharaData
	 * @brief キャラ(カード)データ
	 */
	[Serializable]
	public class CharaData : ItemData
	{
		/** @defgroup CharaData
		 */

		/** @{ */
		public int			card_id;				// キャラカードID.
		public int			character_id;			// キャラID.
		public int			school_id;				// 学校ID.
		public int			level_real;				// 実レベル.
		public int			level_max;				// 最大レベル.
		public int			exp;					// 現在の経験値.
		public int			exp_from;				// 現在のレベルの開始経験値.
		public int			exp_to;					// 次のレベルに必要な経験値.
		public int			awaken_step;			// 限界突破回数.
		public int			awaken_step_max;		// 限界突破回数最大値.
		public int			attack;					// 攻撃力.
		public int			defense;				// 防御力.
		public int			hit;					// 命中力.
		public int			evade;					// 回避力.
		public int			load_speed;				// 装填力.
		public int			sell_price;				// 売値.
		public bool			protect;				// 保護設定.
		public bool			new_registered;			// 新規登録フラグ.
		public bool			forbidden_formation;	// 編成不可.
		public string		voice_resource;			// ボイスリストのリソース名.
		public SkillData	team_skill;				// 中隊スキル.
		public SkillData	leader_skill;			// リーダースキル.
		public int			team_skill_level;		// 中隊スキルレベル.
		public int			team_skill_exp;			// 中隊スキル経験値.
		public int			team_skill_exp_from;	// 中隊スキルの現在のレベルの開始経験値.
		public int			team_skill_exp_to;		// 中隊スキルの次のレベルに必要な経験値.
		public int			skill_power_up_cost;	// スキル強化の素材1体あたりの費用.
		public int			expert_level;			// 錬度.
		public int			expert_level_before;	// 変化前の錬度.
		public int			expert_level_max;		// 錬度の上限.
		public int			expert_point;			// 錬度ポイント.
		public int			expert_point_max;		// 錬度上限までのポイント(0は錬度なし).
		public int			expert_attack;			// 錬度による攻撃力の増加値.
		public int			expert_defense;			// 錬度による防御力の増加値.
		public int			expert_hit;				// 錬度による命中力の増加値.
		public int			expert_evade;			// 錬度による回避力の増加値.
		public int			expert_load_speed;		// 錬度による装填力の増加値.
		public string		expert_name;			// 錬度の名称.
		public string		expert_resource;		// 錬度演出のキャラ画像リソース名.
		public string		expert_resource_type;	// 錬度演出のキャラ画像リソース種別.
		public bool			affiliationPlatoon;		// 認証編成.
		/** @} */


		/** @defgroup property_data
		 */

		/** @{ */
		public int Level {
			// Reads the inherited level field, not level_real.
			get{ return this.level; }
		}

		public int LevelMax {
			get{ return this.level_max; }
		}

		public bool IsLevelMax {
			// Uses >= so a level above level_max still counts as the cap.
			get{ return (this.level >= this.level_max); }
		}

		// 現在のレベルで得た経験値.
		public int Exp {
			// For example exp 1500 with exp_from 1200 gives 300.
			get{ return (this.exp - this.exp_from); }
		}

		// 次のレベルまでに必要な経験値.
		public int ExpNextLevel {
			// With exp_to 1800 and exp_from 1200 this gives 600, so the Exp of 300 above is half
			// of the level.
			get{ return (this.exp_to - this.exp_from); }
		}

		public int AwakeLevel {
			get{ return this.awaken_step; }
		}

		public int AwakeLevelMax {
			get{ return this.awaken_step_max; }
		}

		public bool IsLimitAwake {
			// True once awaken_step reaches or passes awaken_step_max; with both at 0 it is
			// already true.
			get{ return (this.awaken_step >= this.awaken_step_max); }
		}

		// The displayed and battle values include the bonus of the expert level, which the detail
		// view also shows on its own as "(+n)".
		public int Attack {
			get{ return (this.attack + this.expert_attack); }
		}

		public int Defense {
			get{ return (this.defense + this.expert_defense); }
		}

		public int Hit {
			get{ return (this.hit + this.expert_hit); }
		}

		public int Evade {
			get{ return (this.evade + this.expert_evade); }
		}

		public int LoadSpeed {
			get{ return (this.load_speed + this.expert_load_speed); }
		}

		public int ExpertAttack {
			// Only the bonus part, which Attack above already includes.
			get{ return this.expert_attack; }
		}

		public int ExpertDefense {
			get{ return this.expert_defense; }
		}

		public int ExpertHit {
			get{ return this.expert_hit; }
		}

		public int ExpertEvade {
			get{ return this.expert_evade; }
		}

		public int ExpertLoadSpeed {
			get{ return this.expert_load_speed; }
		}

		// 錬度上限までの残りポイント.
		public int RestExpertPoint {
			// Clamped at 0: expert_point 520 against expert_point_max 500 gives 0, not -20, and a
			// card without expert level (max 0) also gives 0.
			get{ return Math.Max(0, this.expert_point_max - this.expert_point); }
		}

		public SkillData TeamSkill {
			get{ return this.team_skill; }
		}

		public SkillData LeaderSkill {
			get{ return this.leader_skill; }
		}

		public int SkillPowerUpCost {
			get{ return this.skill_power_up_cost; }
		}

		/// <summary>
		/// There is no setter, so this changes only when new_registered itself is written.
		/// </summary>
		public bool IsNewRegistration {
			get{ return this.new_registered; }
		}

		public bool IsProtect {
			// The setter only changes this object's field; nothing here sends it anywhere.
			set{ this.protect = value; }
			get{ return this.protect; }
		}

		public bool IsAffiliationPlatoon {
			set{ this.affiliationPlatoon = value; }
			get{ return this.affiliationPlatoon; }
		}
		/** @} */
	}
}
