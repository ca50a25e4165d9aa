/*
 * Serializable data objects for tanks, parts, crew seats, platoons, events, stages, battle results
 * and the shop. PanzerData derives combat totals from its three equipped part slots. EquipParts
 * and UnEquipParts change a slot and reset stored HP to the new maximum. PlatoonData.Convert
 * builds client teams from a PlatoonServerData by looking tanks and characters up by ID, and
 * TeamServerData.Convert packs a team back into tank and crew IDs. Several classes count down a
 * server-given duration: Init stamps the current Unix time into get_time, and later reads subtract
 * the seconds elapsed since then, so Init must run when the data arrives.
 */
using System;
using System.Collections.Generic;

namespace LantaTec
{
	/**
	 * @class PanzerData
	 * @brief パンツァーデータ
	 */
	[Serializable]
	public class PanzerData : PanzerFrameData
	{
		/**
		 * @defgroup PanzerData
		 */
		
		/** @{ */
		public int      tank_id;			// Panzer Tank_ID.
		public int      hp_current;			// 現HP.
		public int      hp_max;				// 最大HP.
		public int      parts_id_weapon;	// 装備中武器ユニットID
		public int      parts_id_armor;		// 装備中装甲ユニットID
		public int      parts_id_drive;		// 装備中の駆動系ユニットID
		public int		attack;				// 戦車攻撃力.
		public int		defense;			// 戦車防御力.
		public int		hit;				// 戦車命中力.
		public int		evade;				// 戦車回避力.
		public int		load_speed;			// 戦車装填力.
		public bool		protect;			// 保護設定.
		public bool		in_warehouse;		// 修理中フラグ.
		public bool		new_registered;		// 新規登録フラグ.
		public int		repair_time;		// 修理完了予想時間.
		public int      repair_expected_time; // 戦車修理所要時間
		public PanzerPartsData parts_weapon;	// 装備中の武器ユニットのデータ.
		public PanzerPartsData parts_armor;	// 装備中の装甲ユニットのデータ.
		public PanzerPartsData parts_drive;	// 装備中の駆動系ユニットのデータ.
		public int		get_time;			// 取得時間.
		public bool affiliationPlatoon;		// 認証編成.

		/// <summary>
		/// Slots start null, so MaxHp is only the frame HP and every per-part total reads 0 until a
		/// part is equipped. The empty crew array keeps SeatCount at 0 and lets GetSeatData loop
		/// without a null check.
		/// </summary>
		public PanzerData() {
			tank_id          = 0;
			name             = "名稱未設定";
			short_name       = "簡稱未設定";
			// This runs after name and short_name are assigned, so the model names start out equal
			// to the frame placeholders.
			name_model       = this.name;
			short_name_model = this.short_name;
			made_in          = "不明國";
			get_time         = 0;
			crew             = new SeatData[0];
			affiliationPlatoon = false;
			parts_weapon = null;
			parts_armor = null;
			parts_drive = null;
		}

		/// <summary>
		/// Remaining repair seconds, which is repair_time minus the seconds elapsed since Init
		/// stamped get_time. With repair_time 600 and 250 seconds elapsed, the result is 350. It
		/// turns negative once the time has passed. If Init never ran, get_time is 0 and the
		/// elapsed term is the whole current Unix time, so the result is far below zero.
		/// </summary>
		public int RepairTime {
			get{ return (this.repair_time - ((int)CMNUtil.getNowUnixTime() - this.get_time)); }
		}

		public bool IsNewRegistration {
			get{ return this.new_registered; }
		}

		/**
		 * 戦車情報初期化.
		 */
		public void Init() {
			// This sets the reference point for RepairTime. Call it whenever repair_time is
			// refreshed, or the countdown measures from an older stamp.
			this.get_time = (int)CMNUtil.getNowUnixTime();
		}

		public string FrameName {
			get{ return this.name; }
		}

		public string FrameShortName {
			get{ return this.short_name; }
		}

		public string Name {
			get{ return this.name_model; }
		}

		public string ShortName {
			get{ return this.short_name_model; }
		}

		public string MadeIn {
			get{ return this.made_in; }
		}

		/// <summary>
		/// Each slot's rarity is passed to AppUtil.CalcPanzerRank, with 0 for an empty slot.
		/// </summary>
		public int Rank {
			get{ return AppUtil.CalcPanzerRank(parts_weapon != null ? parts_weapon.rarity : 0, parts_armor != null ? parts_armor.rarity : 0, parts_drive != null ? parts_drive.rarity : 0); }
		}

		public int Cost {
			get{ return this.cost; }
		}

		/// <summary>
		/// Base HP of the frame, from the inherited hp field, without any parts.
		/// </summary>
		public int FrameHp {
			get{ return this.hp; }
		}

		public int Hp {
			get{ return this.hp_current; }
		}

		/// <summary>
		/// Frame HP plus the Hp of each equipped part, with an empty slot adding 0. A frame of 100
		/// with a weapon of 20, armor of 50 and no drive gives 170.
		/// </summary>
		public int MaxHp {
			get {
				int hp = this.hp;
				hp += (this.parts_weapon != null ? this.parts_weapon.Hp : 0);
				hp += (this.parts_armor != null ? this.parts_armor.Hp : 0);
				hp += (this.parts_drive != null ? this.parts_drive.Hp : 0);
				return hp;
			}
		}

		/// <summary>
		/// Frame value kept in this class's own attack field. It is separate from the part-derived
		/// Attack below.
		/// </summary>
		public int FrameAttack {
			get{ return this.attack; }
		}

		/// <summary>
		/// Sums only the equipped parts' Attack, so with no parts the result is 0. The frame's
		/// attack field is not added in, unlike MaxHp. Evade, Hit, Defense and LoadSpeed follow the
		/// same pattern.
		/// </summary>
		public int Attack {
			get {
				int attack = 0;
				attack += (this.parts_weapon != null ? this.parts_weapon.Attack : 0);
				attack += (this.parts_armor != null ? this.parts_armor.Attack : 0);
				attack += (this.parts_drive != null ? this.parts_drive.Attack : 0);
				return attack;
			}
		}

		public int FrameEvade {
			get{ return this.evade; }
		}
		
		/// <summary>
		/// Total of the three parts' Evade, with an empty slot adding 0. FrameEvade is not
		/// included.
		/// </summary>
		public int Evade {
			get {
				int evade = 0;
				evade += (this.parts_weapon != null ? this.parts_weapon.Evade : 0);
				evade += (this.parts_armor != null ? this.parts_armor.Evade : 0);
				evade += (this.parts_drive != null ? this.parts_drive.Evade : 0);
				return evade;
			}
		}

		public int FrameHit {
			get{ return this.hit; }
		}
		
		/// <summary>
		/// Total of the parts' Hit values. FrameHit is not included.
		/// </summary>
		public int Hit {
			get {
				int hit = 0;
				hit += (this.parts_weapon != null ? this.parts_weapon.Hit : 0);
				hit += (this.parts_armor != null ? this.parts_armor.Hit : 0);
				hit += (this.parts_drive != null ? this.parts_drive.Hit : 0);
				return hit;
			}
		}

		public int FrameDefense {
			get{ return this.defense; }
		}
		
		/// <summary>
		/// Total of the parts' Defense values. FrameDefense is not included.
		/// </summary>
		public int Defense {
			get {
				int defense = 0;
				defense += (this.parts_weapon != null ? this.parts_weapon.Defense : 0);
				defense += (this.parts_armor != null ? this.parts_armor.Defense : 0);
				defense += (this.parts_drive != null ? this.parts_drive.Defense : 0);
				return defense;
			}
		}

		public int FrameLoadSpeed {
			get{ return this.load_speed; }
		}

		/// <summary>
		/// Total of the parts' LoadSpeed values. FrameLoadSpeed is not included.
		/// </summary>
		public int LoadSpeed {
			get {
				int load_speed = 0;
				load_speed += (this.parts_weapon != null ? this.parts_weapon.LoadSpeed : 0);
				load_speed += (this.parts_armor != null ? this.parts_armor.LoadSpeed : 0);
				load_speed += (this.parts_drive != null ? this.parts_drive.LoadSpeed : 0);
				return load_speed;
			}
		}

		/// <summary>
		/// Movement comes only from the parts' MovingForce, because this class has no frame-level
		/// move value.
		/// </summary>
		public int Move {
			get { 
				int moving = 0;
				moving += (this.parts_weapon != null ? this.parts_weapon.MovingForce : 0);
				moving += (this.parts_armor != null ? this.parts_armor.MovingForce : 0);
				moving += (this.parts_drive != null ? this.parts_drive.MovingForce : 0);
				return moving;
			}
		}

		/// <summary>
		/// A null crew array counts as 0 seats instead of throwing.
		/// </summary>
		public int SeatCount {
			get{ return (this.crew != null ? this.crew.Length : 0); }
		}

		/// <summary>
		/// Replaces the whole crew array. TeamServerData.Convert walks it by index up to SeatCount,
		/// so the array must not contain null seats.
		/// </summary>
		public SeatData[] SeatArray {
			set{ this.crew = value; }
			get{ return this.crew; }
		}

		/// <summary>
		/// Bitwise OR of the parts' aptitude flags, giving their union. A weapon with 0b001 and a
		/// drive with 0b100 give 0b101, and a bit shared by several parts is counted once.
		/// </summary>
		public int Aptitude {
			get {
				int aptitude = 0;
				aptitude |= (this.parts_weapon != null ? this.parts_weapon.aptitude_flag : 0);
				aptitude |= (this.parts_armor != null ? this.parts_armor.aptitude_flag : 0);
				aptitude |= (this.parts_drive != null ? this.parts_drive.aptitude_flag : 0);
				return aptitude;
			}
		}

		/// <summary>
		/// The range text comes only from the weapon slot. Without a weapon it is an empty string,
		/// not null.
		/// </summary>
		public string AttackRange {
			get{ return (this.parts_weapon != null ? this.parts_weapon.AttackRange : string.Empty); }
		}

		public bool IsProtect {
			set{ this.protect = value; }
			get{ return this.protect; }
		}

		public bool IsAffiliationPlatoon {
			set{ this.affiliationPlatoon = value; }
			get{ return this.affiliationPlatoon; }
		}

		/// <summary>
		/// This compares the stored hp_current with the stored hp_max, not with the computed MaxHp.
		/// Right after EquipParts or UnEquipParts both fields are equal, so this is false.
		/// </summary>
		public bool IsFailure {
			get{ return (this.hp_current < this.hp_max); }
		}

		/// <summary>
		/// A tank in the warehouse reports eIncomplete when RepairTime is negative and eUnderRepair
		/// otherwise. Outside the warehouse: Hp of 0 or less gives eSerious, and full Hp gives
		/// eNormal. Otherwise the Hp/MaxHp ratio decides: below 0.3 gives eHalf, 0.3 up to 0.5
		/// gives eSlight, and 0.5 or more gives eNormal. With MaxHp 100, Hp 40 is eSlight, 20 is
		/// eHalf and 70 is eNormal.
		/// </summary>
		public PanzerStatus Status {
			get {
				if(this.in_warehouse) {
					return (this.RepairTime < 0) ? PanzerStatus.eIncomplete : PanzerStatus.eUnderRepair;
				} else {
					if(this.Hp <= 0) {
						return PanzerStatus.eSerious; // 大破.
					} else if(this.Hp == this.MaxHp) {
						return PanzerStatus.eNormal; // 正常.
					} else {
						// Both operands are cast to float so the ratio is not truncated to 0 by
						// integer division.
						float rate = ((float)this.Hp / (float)this.MaxHp);
						if(0.3f <= rate && rate < 0.5f) {
							return PanzerStatus.eSlight; // 小破.
						} else if(rate < 0.3f) {
							return PanzerStatus.eHalf; // 中破.
						}
						return PanzerStatus.eNormal; //正常
					}
				}

			}
		}

		public bool IsRepair {
			get{ return this.in_warehouse; }
		}

		/// <summary>
		/// Zero counts as complete, so this becomes true the second the countdown reaches 0.
		/// </summary>
		public bool IsCompleteRepair {
			get{ return (this.RepairTime <= 0); }
		}

		/// <summary>
		/// True only when all three slots hold a part. Two parts are not enough.
		/// </summary>
		public bool IsOrganization {
			get {
				if(parts_weapon != null && parts_armor != null && parts_drive != null) {
					return true;
				}
				return false;
			}
		}
		/** @} */

		/** @defgroup function
		 */
		
		/** @{ */
		/**
		 * 装備を行います.
		 * @param[in] data ユニットデータ.
		 * @return 外れたユニット、未装備時Null.
		 */
		public PanzerPartsData EquipParts(PanzerPartsData data) {

			// The slot is chosen from data.category. The previous part in that slot is returned,
			// or null if the slot was empty. A category outside the three part types changes no
			// slot and returns null, but still resets HP below. A null data throws when category
			// is read. The equip_tank_id of both the new and the old part is left unchanged.
			PanzerPartsData unEquipParts = null;
			switch(data.category) {
			case (int)ItemCategory.ePartsWeapon:
				unEquipParts = this.parts_weapon;
				this.parts_weapon       = data;
				this.parts_id_weapon    = data.parts_id;
				break;
			case (int)ItemCategory.ePartsArmor:
				unEquipParts = this.parts_armor;
				this.parts_armor        = data;
				this.parts_id_armor     = data.parts_id;
				break;
			case (int)ItemCategory.ePartsDrive:
				unEquipParts = this.parts_drive;
				this.parts_drive        = data;
				this.parts_id_drive     = data.parts_id;
				break;
			}

			// hp_max is recomputed from the new part set and current HP is refilled to it, so
			// changing equipment clears any stored damage.
			this.hp_max = this.MaxHp;
			this.hp_current = this.hp_max;

			return unEquipParts;
		}

		/**
		 * 装備外しを行います.
		 * @param[in] category ユニット種別.
		 * @return 常にtrue.
		 */
		public bool UnEquipParts(ItemCategory category) {
			// The slot and its ID are cleared to null and 0. The removed part is not returned, so
			// read it from the slot before calling if you need it. An unknown category changes
			// nothing but still resets HP.
			switch(category) {
			case ItemCategory.ePartsWeapon:
				this.parts_weapon       = null;
				this.parts_id_weapon    = 0;
				break;
			case ItemCategory.ePartsArmor:
				this.parts_armor        = null;
				this.parts_id_armor     = 0;
				break;
			case ItemCategory.ePartsDrive:
				this.parts_drive        = null;
				this.parts_id_drive     = 0;
				break;
			}


			this.hp_max = this.MaxHp;
			this.hp_current = this.hp_max;

			return true;
		}

		/**
		 * 修理所要時間を計算します.
		 * @return 修理時間.
		 */
		public int CalcRepairTime() {
			// Returns the server-supplied duration as stored. Nothing is computed here.
			return this.repair_expected_time;
		}

		/// <summary>
		/// Linear search for the first seat whose position_no equals type. Returns null when no
		/// seat matches and skips null entries. A null crew array would throw.
		/// </summary>
		public SeatData GetSeatData(int type) {
			foreach(SeatData data in this.crew) {
				if(data != null && data.position_no == type) {
					return data;
				}
			}
			return null;
		}

		/** @} */
	}

	/**
	 * @class PanzerPartsData
	 * @brief パンツァーユニットデータ
	 */
	[Serializable]
	public class PanzerPartsData : ItemData
	{
		/** @defgroup PanzerPartsData
		 */
		
		/** @{ */
		public int		parts_id;			// Panzer Units_ID
		public int      model_id;			/**< モデルID. */
		public int		hp;					/**< HP要素. */
		public int		attack;				/**< 攻撃力要素. */
		public int		defense;			/**< 防御力要素. */
		public int		hit;				/**< 命中力要素. */
		public int		evade;				/**< 回避力要素. */
		public int		load_speed;			/**< 装填力要素. */
		public int      attack_range_id;	/**< 射線ID. */
		public string   attack_range;		/**< 射線説明文. */
		public int		moving_force;		/**< 移動力. */
		public int		turn_speed;			/**< 旋回速度. */
		/// <summary>
		/// These bits are OR-combined across the equipped parts by PanzerData.Aptitude.
		/// </summary>
		public int		aptitude_flag;		/**< 適正フラグ. */
		public int		sell_price;			/**< 売値.*/
		public bool		protect;			/**< 保護設定.*/
		public string	model_resource;		/**< モデルのリソース名.*/
		public string   classification;		/**< 分類.*/
		/** @} */
		
		/** @defgroup runtime_data
		 */
		
		/** @{ */
		public int equip_tank_id;	/**< 装備中の戦車ID. */
		/** @} */

		public PanzerPartsData() {
			// equip_tank_id starts at 0, so a new part reads as not equipped.
			model_id                    = 0;
			protect                     = false;
			equip_tank_id               = 0;
		}

		/// <summary>
		/// Only the ID is set here. The stat fields keep their zero defaults until filled in
		/// elsewhere.
		/// </summary>
		public PanzerPartsData (int _parts_id){
			this.parts_id				= _parts_id;
			this.protect				= false;
			this.equip_tank_id			= 0;
		}

		/** @defgroup property_data
		 */
		
		/** @{ */
		public string Name {
			get{ return this.name; }
		}
		
		public string ShortName {
			get{ return this.short_name; }
		}
		
		public int Hp {
			get{ return this.hp; }
		}
		
		public int Attack {
			get{ return this.attack; }
		}
		
		public int Defense {
			get{ return this.defense; }
		}
		
		public int Hit {
			get{ return this.hit; }
		}
		
		public int Evade {
			get{ return this.evade; }
		}
		
		public int LoadSpeed {
			get{ return this.load_speed; }
		}
		
		public int MovingForce {
			get{ return this.moving_force; }
		}
		
		/// <summary>
		/// The rank comes from the inherited rarity field through AppUtil.PanzerRank.
		/// </summary>
		public int Rank {
			get{ return AppUtil.PanzerRank(this.rarity); }
		}
		
		public int PartsType {
			get{ return this.category; }
		}
		
		public string AttackRange {
			get{ return this.attack_range; }
		}
		
		public string ModelResource {
			get{ return this.model_resource; }
		}
		
		public bool IsProtect {
			set{ this.protect = value; }
			get{ return this.protect; }
		}
		
		/// <summary>
		/// Any tank_id above 0 counts as equipped. 0, which UnEquip writes, means free.
		/// </summary>
		public bool IsEquip {
			get{ return (this.equip_tank_id > 0); }
		}
		/** @} */

		/** @defgroup function
		 */
		
		/** @{ */
		/**
		 * 装備中の戦車を設定します.
		 * @param[in] tank_id 戦車ID.
		 */
		public void Equip(int tank_id) {
			// Passing 0 or a negative ID leaves IsEquip false.
			this.equip_tank_id = tank_id;
		}
		
		/**
		 * 装備中の戦車をクリアします.
		 */
		public void UnEquip() {
			this.equip_tank_id = 0;
		}
		/** @} */
	}

	/**
	 * @class SeatData
	 * @brief 座席データ
	 */
	[Serializable]
	public class SeatData
	{
		/** @defgroup SeatData
		 */
		
		/** @{ */
		public int		crew_id;				// キャラカードID.
		public int		position_no;			// 席順.
		public string	position_name;			// 席名.
		public bool		indispensable;			// 必須フラグ
		/// <summary>
		/// Ratios are stored as integers in ten-thousandths. The Ratio properties below convert
		/// them to floats.
		/// </summary>
		public int		attack_ratio;			// 攻撃力反映率  ※1万分の1位、1.4なら14000
		public int		defense_ratio;			// 防御力反映率  ※1万分の1位、1.4なら14000
		public int		hit_ratio;				// 命中力反映率  ※1万分の1位、1.4なら14000
		public int		evade_ratio;			// 回避力反映率  ※1万分の1位、1.4なら14000
		public int		load_speed_ratio;	// 装填力反映率  ※1万分の1位、1.4なら14000
		/** @} */


		public SeatData() {
			this.indispensable = false;
		}

		/// <summary>
		/// Divisor for the stored ratios: 14000 becomes 1.4 and 5000 becomes 0.5.
		/// </summary>
		const float	BASE_RATIO	= 10000.0f;
			
		/// <summary>
		/// BASE_RATIO is a float, so the int field is divided in floating point and fractions
		/// survive.
		/// </summary>
		public float RatioAttack {
			get{ return (this.attack_ratio / BASE_RATIO); }
		}
		
		public float RatioDefense {
			get{ return (this.defense_ratio / BASE_RATIO); }
		}
		
		public float RatioHit {
			get{ return (this.hit_ratio / BASE_RATIO); }
		}
		
		public float RatioEvade {
			get{ return (this.evade_ratio / BASE_RATIO); }
		}
		
		public float RatioLoadSpeed {
			get{ return (this.load_speed_ratio / BASE_RATIO); }
		}
	}


	/**
	 * @class PanzerData_Mypage
	 * @brief マイページ情報
	 */
	[Serializable]
	public class PanzerData_Mypage {
		/** @defgroup PanzerData_Mypage
		 */
		
		/** @{ */
		public int				item_id;			/**< アイテムID. */
		public string			name;				/**< 表示文字. */
		public string			resource;			/**< リソース名. */
		/** @} */

		public PanzerData_Mypage() {}
	}


	/**
	 * @class PlatoonServerData
	 * @brief 編成データ(サーバー用)
	 */
	[Serializable]
	public class PlatoonServerData
	{
		/** @defgroup PlatoonData
		 */
		
		/** @{ */
		public int			platoon_no;			// 編成番号.
		public int			leader_team_no;		// リーダー部隊番号.
		public int			flag_team_no;		// フラグ部隊番号.
		public int			pvp_ai_type;        // 対人用AIタイプ
		public TeamServerData[]	team;			// 小隊情報.
		public int[]			tank_ids;			// 戦車一覧.
		public int[]			card_ids;			// キャラクター一覧.
		/** @} */

		public PlatoonServerData() {
			this.platoon_no				= 0;
			this.leader_team_no			= 0;
			this.flag_team_no			= 0;
			this.team					= new TeamServerData[] { };
			this.tank_ids				= new int[] { };
			this.card_ids				= new int[] { };
		}
	}

	/**
	 * @class PlatoonData
	 * @brief 編成データ
	 */
	[Serializable]
	public class PlatoonData
	{
		/** @defgroup PlatoonData
		 */
		
		/** @{ */
		public int			platoon_no;			// 編成番号.
		public TeamData[]	teamArray;			// 小隊情報.
		public bool         friendlyForces;     // フレンド編成使用.
		public int pvp_ai_type;        // 対人用AIタイプ
		/** @} */

		public PlatoonData() {
			this.platoon_no				= 0;
			int max = 5;
			this.teamArray				= new TeamData[max];
			for( int i = 0 ; i < max ; ++i ) {
				this.teamArray[i] = new TeamData( i + 1 );
			}
			this.friendlyForces         = false;
			this.pvp_ai_type = 0;
		}

		/// <summary>
		/// Same five teams, but each one is also tagged with this platoon's number.
		/// </summary>
		public PlatoonData(int no) {
			this.platoon_no				= no;
			int max = 5;
			this.teamArray				= new TeamData[max];
			for( int i = 0 ; i < max ; ++i ) {
				this.teamArray[i] = new TeamData( i + 1 );
				this.teamArray[i].PlatoonNo = this.platoon_no;
			}
			this.friendlyForces         = false;
			this.pvp_ai_type = 0;
		}

		public int No {
			set{ this.platoon_no = value; }
			get{ return this.platoon_no; }
		}

		/// <summary>
		/// Integer average of the non-null teams' Rank, truncated. Ranks 3, 4, 4, 0 and 0 give 11 /
		/// 5 = 2, since empty teams still count toward the divisor. With no teams the result is 0
		/// and no division by zero occurs.
		/// </summary>
		public int Rank {
			get{
				int result = 0;
				int cnt = 0;

				foreach(TeamData data in this.teamArray) {
					if(data != null) {
						cnt++;
						result += data.Rank;
					}
				}

				if(cnt > 0) {
					result /= cnt;
				}

				return result;
			}
		}

		/// <summary>
		/// Sum of all non-null teams' Cost.
		/// </summary>
		public int Cost {
			get{
				int result = 0;
				
				foreach(TeamData data in this.teamArray) {
					if(data != null) {
						result += data.Cost;
					}
				}
				
				return result;
			}
		}

		public bool FriendlyForces {
			set{ this.friendlyForces = value; }
			get{ return this.friendlyForces; }
		}

		public int AIType {
			get{ return this.pvp_ai_type; }
		}

		/// <summary>
		/// Returns the No of the first team whose Flag is set. Falls back to team 1 when no team is
		/// flagged.
		/// </summary>
		public int FlagTeamNo {
			get{
				foreach(TeamData data in this.teamArray) {
					if(data != null && data.Flag) {
						return data.No;
					}
				}
				return 1;
			}
		}

		/// <summary>
		/// True as soon as any character_id appears in a second seat anywhere in the platoon,
		/// across teams as well as within one. Null or empty teams and seats without character data
		/// are skipped.
		/// </summary>
		public bool OverlapChara {
			get {
				List<int>	chara = new List<int>();
				
				foreach(TeamData data in this.teamArray) {
					if(data == null || data.IsEmpty || data.charaArray == null) {
						continue;
					}
					
					foreach(TeamCharaData charaArray in data.charaArray) {
						if(charaArray == null || charaArray.data == null) {
							continue;
						}
						if(chara.Contains(charaArray.data.character_id)) {
							return true;
						}
						chara.Add(charaArray.data.character_id);
					}
				}
				
				return false;
			}
		}

		/** @} */

		/** @defgroup function
		 */
		
		/** @{ */
		/**
		 * 編成データを変換します.
		 * @param[in] data 編成データ.
		 * @param[in] panzerArray 戦車データ配列.
		 * @param[in] charaArray キャラデータ配列.
		 */
		public void Convert(PlatoonServerData data, PanzerData[] panzerArray, CharaData[] charaArray)
		{
			// The five default teams are rebuilt if the array is missing, so the team_no matching
			// below has targets.
			if(this.teamArray == null) {
				int max = 5;
				this.teamArray				= new TeamData[max];
				for( int i = 0 ; i < max ; ++i ) {
					this.teamArray[i] = new TeamData( i + 1 );
					this.teamArray[i].PlatoonNo = this.platoon_no;
				}
			}
            
            // With no server teams, the method returns before pvp_ai_type is copied and leaves
            // every team untouched.
            if(data.team == null) {
                return;
            }
			
			this.pvp_ai_type = data.pvp_ai_type;
			
			// Every team is stamped with this platoon's number, including teams the server data
			// does not mention.
			foreach(TeamData teamlData in this.teamArray) {
				if (teamlData != null) {
					teamlData.PlatoonNo = this.platoon_no;
				}
			}
            
            int teamnum = data.team.Length;
			
			// Each server team is matched to a local team by team_no, and the loop stops at the
			// first match. Server entries with no matching local team are ignored. Local teams
			// with no server entry keep their previous tank and crew.
			for( int i = 0 ; i < teamnum ; i++ ) {
				foreach(TeamData teamlData in this.teamArray) {
					if(teamlData.team_no == data.team[i].team_no) {
						// 部隊設定.
						teamlData.team_no = data.team[i].team_no;
						teamlData.order_no = data.team[i].order_no;
						// The flag is recomputed for every matched team, so at most the team equal
						// to flag_team_no ends up flagged among them.
						teamlData.Flag = (data.flag_team_no == data.team[i].team_no);

						// データ補完.
						if(data.team[i].tank != null) {
							// The tank is looked up by ID in panzerArray and placed together with
							// its lock flag.
							PanzerData paData = AppUtil.SearchPanzer(panzerArray, data.team[i].tank.tank_id);
							teamlData.SetPanzer(paData, data.team[i].tank.lock_tank);

							TeamServerData.TankData.CrewData[] crewDatas = data.team[i].tank.crew;
							if(crewDatas != null) {
								foreach(TeamServerData.TankData.CrewData crewData in crewDatas)	{	
									if(crewData != null) {					
										// A crew entry is boarded only when its card_id is found
										// in charaArray. Unknown cards are skipped and leave the
										// seat as it was.
										CharaData charaData = AppUtil.SearchChara(charaArray, crewData.card_id);
										if(charaData != null) {
											teamlData.TakeOnBoard(charaData, crewData.position_no, crewData.lock_crew);
										}
									}
								}
							}
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Breaks up every team whose No equals team_no. If one of them carried the flag, the flag
		/// moves to the leader team found in the same pass. When the broken-up team is itself the
		/// leader, the flag is set back on it after BreakUp, because leader was captured before
		/// BreakUp ran.
		/// </summary>
		public void BreakUpTeam(int team_no) {
			TeamData leader = null;
			bool flag = false;

			foreach(TeamData data in this.teamArray) {
				if(data != null) {
					if(data.IsLeader) {
						leader = data;
					}
					if(data.No == team_no) {
						if(data.Flag) {
							flag = true;
						}
						data.BreakUp();
					}
				}
			}
			
			if(leader != null && flag) {
				leader.Flag = true;
			}
		}
		/** @} */
	}

	/**
	 * @class FormationServerSetting
	 * @brief 編成設定データ
	 */
	[Serializable]
	public class FormationServerSetting
	{
		/** @defgroup FormationSetting
		 */
		
		/** @{ */
		public int select_platoon_no;		/**< 編制が行われている部隊No. */
		public int friend_platoon_no;		/**< 編制が行われているフレンド*/
		public int select_team_no;			/**< 編制が行われている小隊No. */
		public int pvp_platoon_no;			/**< 編制が行われている部隊No. */
		public int friend_team_no;			/**< 編制が行われている小隊No. */
		/** @} */
	}

	/**
	 * @class PvSEventData
	 * @brief PvSステージの大元の情報
	 * @note /api/manage_api/pvs_data
	 */
	public class PvSEventData
	{
		public int rule_type;
		public int current_schedule_type;                // イベント開催状態
		public PvSEventScheduleData[] schedule;
		public int cost_limit;
		public bool under_calculation;						/**< 集計中フラグ. */
		public string topographical_icon;

		/// <summary>
		/// Returns the first schedule whose schedule_type equals _type. Returns null when the array
		/// is null or empty, or when nothing matches.
		/// </summary>
		public PvSEventScheduleData GetSchedule(EPvSScheduleType _type)
		{
			if (this.schedule == null || this.schedule.Length <= 0)
			{
				return null;
			}

			foreach(PvSEventScheduleData data in this.schedule)
			{
				if(_type == (EPvSScheduleType)data.schedule_type)
				{
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null when there are no schedules, but a new blank PvSEventScheduleData when none
		/// matches current_schedule_type. Callers must handle both results.
		/// </summary>
		public PvSEventScheduleData CurrentSchedule
		{
			get
			{
				if (this.schedule == null || this.schedule.Length <= 0)
				{
					return null;
				}

				foreach(PvSEventScheduleData data in this.schedule)
				{
					if(this.current_schedule_type == data.schedule_type)
					{
						return data;
					}
				}
				return new PvSEventScheduleData();
			}
		}

		/// <summary>
		/// Open means an eOpen schedule exists and its countdown still has time left. It depends on
		/// that schedule's Init having been called.
		/// </summary>
		public bool IsEventOpen
		{
			get
			{
				PvSEventScheduleData data = this.GetSchedule(EPvSScheduleType.eOpen);
				return data != null && data.Limit > 0;
			}
		}
	}

	/**
	 * @class PvSEventScheduleData
	 * @brief PvSイベントの開催スケジュール情報
	 * @note /api/manage_api/pvs_data
	 */
	public class PvSEventScheduleData
	{
		public int schedule_type;           			// イベント開催状態
		public int day_limit;                 			// イベント開催状態の期限(秒)
		public int day_start;                 			// 開催開始
		public int day_end;                   			// 開催終了
		public int get_time;                			// 取得時間.

		/// <summary>
		/// Formats day_start with CMNUtil.StrDateMDTimeHM_Local.
		/// </summary>
		public string StartDay
		{
			get
			{
				return CMNUtil.StrDateMDTimeHM_Local(this.day_start);
			}
		}
		
		public string EndDay
		{
			get
			{
				return CMNUtil.StrDateMDTimeHM_Local(this.day_end);
			}
		}

		/// <summary>
		/// Formats the remaining seconds from Limit with CMNUtil.StrAboutTime.
		/// </summary>
		public string LimitDay
		{
			get
			{
				return CMNUtil.StrAboutTime(this.Limit);
			}
		}

		/// <summary>
		/// day_limit is a duration counted from the Init call. With day_limit 3600 and 600 seconds
		/// elapsed, the result is 3000. It goes negative after expiry.
		/// </summary>
		public int Limit
		{
			get
			{
				return (this.day_limit - ((int)CMNUtil.getNowUnixTime() - this.get_time));
			}
		}

		/// <summary>
		/// Stamps the reference time for Limit. Call it when the schedule is received.
		/// </summary>
		public void Init()
		{
			this.get_time = (int)CMNUtil.getNowUnixTime();
		}
	}

	/**
	 * @class PvSUserData
	 * @brief プレイヤープロフィール情報とランキング順位.
	 */
	[Serializable]
	public class PvSUserData : UserProfileData
	{
		public string rank_name;                     /**< ランク名. */
		public int event_rank;                      /**< 天威ランク. */
		public int point;                           /**< 功績ポイント. */
		public int point_start;                     /**< 現在のランクの開始ポイント. */
		public int point_next;                      /**< 次のレベル. */
		public int battle_count;					/**< 合計戦闘回数. */
		public int battle_count_win;				/**< 合計戦闘勝利回数. */
		public int ranking_position;				/**< 順位（0は未参加） */
		public bool is_join;						/**< 参加種別 */
	}

	/**
	 * @class PvSRewardData
	 * @brief 報酬一覧データ
	 * @note /api/pvs_api/page
	 */
	public class PvSRewardData
	{
		public string rank_name;                // ランク名.
		public int rank_from;                // 順位.
		public int rank_to;
		public int point;
		public PresentAttachmentData[] itemDatas;
	}

	/**
	 * @class PvDUserData
	 * @brief プレイヤープロフィール情報とランキング順位.
	 */
	public class PvDUserData : UserProfileData
	{
	}

	/**
	 * @class MapData
	 * @brief ステージ選択画面でのステージの地域ごとに管理された情報
	 * @note /api/manage_api/map
	 * @note /api/story_api/map
	 */
	public class MapData
	{
		public int				map_id;             /** 地域ID */
		public string			map_name;           /** 地域名 */
		public AreaData[]		areaArray;
	}

	/**
	 * @class AreaData
	 * @brief ステージ選択画面のエリア一覧
	 * @note /api/manage_api/areaList
	 * @note /api/story_api/areaList
	 */
	public class AreaData
	{
		public int				area_id;
		public string			area_name;
		public StageData[]		stageArray;
		public string			campaign_text;
		public int				valid_to;
		public int              get_time;
		public int              order_no;

		public void Init() {
			this.get_time = (int)CMNUtil.getNowUnixTime();
		}
		
		/// <summary>
		/// valid_to is used as seconds remaining at the time Init ran, not as an absolute
		/// timestamp. valid_to 7200 read 200 seconds after Init gives 7000.
		/// </summary>
		public int TimeLimit {
			get { return this.valid_to - ((int)CMNUtil.getNowUnixTime() - this.get_time); }
		}
	}

	/**
	 * @class StageData
	 * @brief ステージ選択画面のステージデータ
	 * @note /api/manage_api/stageList
	 * @note /api/story_api/stageList
	 */
	public class StageData
	{
		public int				stage_id;
		public string			stage_name;
		public string			topographical_icon;
		public int				rule_type;
		public int				stamina_use;
		public int				cost_limit;
		public int				play_count;
		public int				clear_count;
		public ForbiddenCharaData[]	forbidden_chara;
		public string			limit_tank_title;
		public AvailablePanzerData[]	limit_tank;
		public int				mission_no;
		public int             mission_no_max;
		public int             mission_no_clear;
		public MissionData		mission;     // オートはない
		public AddLoseCondition add_lose;
		public bool             enable_friend;  /** フレンド編成オンオフ */
		public bool             permanent;      /** 制限なしかどうか */
		public int              order_no;

		/// <summary>
		/// The mission, lose condition and forbidden list start non-null. limit_tank stays null,
		/// which the properties below check for.
		/// </summary>
		public StageData() {
			mission = new MissionData();
			add_lose = new AddLoseCondition();
			forbidden_chara = new ForbiddenCharaData[] { };
		}
		
		// 制限あるかどうか.
		public bool isLimitEnable {
			// False only when friends are enabled, cost_limit is 0 or less, and both the
			// forbidden-character and tank-limit lists are null or empty. Any single restriction,
			// including disabling friends, makes this true.
			get{ return ((this.enable_friend && this.cost_limit <= 0) && ((this.forbidden_chara == null || this.forbidden_chara.Length <= 0) && (this.limit_tank == null || this.limit_tank.Length <= 0))) == false; }
		}
		
		// キャラか戦車の制限
		public bool isLimitCharaOrPanzer {
			// Looks only at the character and tank lists. The cost limit and friend setting do not
			// count here.
			get{ return ((this.forbidden_chara != null && this.forbidden_chara.Length > 0) || (this.limit_tank != null && this.limit_tank.Length > 0)) == true; }
		}
	}

	/**
	 * @class AddLoseCondition
	 * @note JSON stageList / stageData
	 * 追加敗北条件
	 */
	public class AddLoseCondition
	{
		public int condition_type;  // 敗北条件タイプ 1:制限時間 2:ターン制限
		public int condition_value; // 条件値 (condition_type:2の場合は1で固定。実際のターン制限値はturn_limit)
	}

	/**
	 * @class MissionData
	 * @brief ミッションの報酬データなど
	 */
	public class MissionData
	{
		public string			name;
		public int				mission_no;
		public string			condition_text;    /** 条件のテキスト */
		public ItemData[]		rewardArray;       /** 報酬 */
		public string           next_name;         /** 次のミッションのテキスト */
		/// <summary>
		/// The first reward in the array, or null when there is none.
		/// </summary>
		public ItemData reward
		{
			get { return (this.rewardArray != null && this.rewardArray.Length > 0) ? this.rewardArray[0] : null; }
		}
	}

	/**
	 * @class FriendTeamData
	 * @brief リザルト画面のフレンドデータ
	 * @note /api/story_api/result
	 */
	public class FriendTeamData : FriendProfileData
	{
		public bool	is_friend;
		public int	aquire_friend_point;
		public BattlePanzerData[]	platoon_data; // 編成情報

		public FriendTeamData() {}
	}

	/**
	 * @class ForbiddenCharaData
	 * @brief ステージ選択画面の使用不可カード
	 */
	public class ForbiddenCharaData
	{
		public string		name;
		public int			character_id;
	}

	/**
	 * @class AvailablePanzerData
	 * @brief ステージ選択画面の使用可戦車
	 */
	public class AvailablePanzerData
	{
		public int 		   model_id;
		public string		short_name;
	}

	/**
	 * @class ResultCMNData
	 * @brief リザルト画面共通のレスポンスデータ
	 * @note /api/(story|pvs)_api/result
	 * @note /api/(story|pvs)_api/resultContinue
	 * @note /api/(story|pvs)_api/resultRetire
	 */
	public class ResultCMNData
	{
		public int					result_type;			/** 1：勝利 2：引き分け 3:敗北 4:強制終了*/
		public int					select_platoon_no;		// 使用編成番号（PvSで弾かれる際は0）
		public DropItemData[] 		get_item;				/** 取得アイテム */
		public int					user_exp;				/** 司令官経験値 */
		public int					chara_exp;				/** オペレーター経験値 */
		public int					money;					/** ミユ */
		public int                  friend_point;			// フレンドポイント
		public PlatoonData beforePlatoonData;
		public PlatoonData afterPlatoonData;
		public UserLevelData 		before_user_data;		/** 司令官データ(戦闘前) */
		public UserLevelData 		after_user_data;		/** 司令官データ(戦闘後) */
		public FriendProfileInfoData friend_data;            /** 戻りフレンド枠情報 */
		public CharaData[] diff_expert_data;
		
		/// <summary>
		/// False when either snapshot is missing. Otherwise true only when the level went up.
		/// </summary>
		public bool IsUserLevelUp {
			get{
				if(this.before_user_data == null || this.after_user_data == null) {
					return false;
				}
				return (this.before_user_data.level < this.after_user_data.level);
			}
		}

		public bool IsItemDrop {
			get{ return (this.get_item != null && this.get_item.Length > 0); }
		}

		public bool IsEnableFriend {
            get{ return this.friend_data != null; }
		}
		
		/// <summary>
		/// Both the before and after platoons are needed to show a comparison.
		/// </summary>
		public bool IsEnablePlatoon {
			get{ return (this.beforePlatoonData != null && this.afterPlatoonData != null); }
		}

	}

	public class ResultSingleData {
		public MissionData			mission;
		public bool                 mission_clear;
        public StageData stage; /** ステージ解放情報 */
		
		public bool IsMissionClear {
			get{ return this.mission_clear; }
		}
	}

	/**
	 * @class ResultShadowData
	 * @brief PvSリザルトのレスポンスデータ
	 * @note /api/pvs_api/result
	 */
	public class ResultShadowData
	{
		public bool event_enable;									/** 報酬獲得可能かどうか */
		public int get_grade_point;									/** 獲得した功績ポイント */
		public PvSUserData before_user_data;                        /** ユーザー経験値の変化 */
		public PvSUserData after_user_data;
		public GradeRewardData[] grade_reward;						/**< 功績ランクアップによる報酬. */
		public EventRankTableData[] grade_table;					/**< ランクリザルト用テーブル. */
	}

	public class ResultSyncData
	{}

	/**
	 * @class DropItemData
	 * @brief ドロップアイテム
	 */
	public class DropItemData : ItemData
	{
		public int container_rarity;
	}

	/**
	 * @class GradeRewardData
	 * @brief Gradeリザルト報酬データ.
	 */
	public class GradeRewardData : ItemData
	{
		public int event_rank;								/**< Gradeランク. */

	}

	/**
	 * @class EventRankTableData
	 * @brief 功績ランクテーブルデータ.
	 */
	public class EventRankTableData
	{
		public int event_rank;								/**< Gradeランク. */
		public string rank_name;							/**< ランク名. */
		public int point;									/**< Grade値. */
	}

	/**
	 * @class ShopStoneProduct
	 * @brief ストーン購入商品データ
	 * @note /api/shop_api/stoneProduct
	 */
	public class ShopStoneProduct
	{
		public string product_id;
		public int shop_goods_id;
		public int price;
		public string title_1;
		public string title_2;
		public string bonus_text;
		public string resource;
	}

	/**
	 * @class ShopStoneItem
	 * @brief ストーンの景品
	 */
	public class ShopStoneItem
	{
		public int shop_goods_id;
		public int item_id;
		public int level;
		public int num;
		public int valid_days;
		public bool is_free;
	}

	/**
	 * @class ShopVMoneyData
	 * @brief Vマネー情報
	 */
	public class ShopVMoneyData
	{
		public int vmoney_charge;
		public int vmoney_free;
		public int vmoney_total;
	}

	/**
	 * @class ShopCardManageData
	 * @brief カード交換所データ
	 * @note /api/shop_api/card_manage/
	 */
	public class ShopCardManageData : CardManageData
	{
		public int	user_id;
	}

	/**
	 * @class ShopTankManageData
	 * @brief カード交換所データ
	 * @note /api/shop_api/tank_manage/
	 */
	public class ShopTankManageData : TankManageData
	{
		public int	user_id;
	}

	/**
	 * @class ShopItemPackData
	 * @brief アイテムパックショップ用データ
	 * @note /api/shop_api/card_manage/
	 */
	public class ShopItemPackData
	{
		public int			event_id;			/**< 報酬ID. */
		public string     	name;           	/**< 名称. */
		public string     	description;    	/**< 説明. */
		public int			price_item_id;		/**< 単価ID. */
		public int			price_category;		/**< 単価情報カテゴリ. */
		public int			price_num;			/**< 単価. */
		public string		limit_type;			/**< 制限種別. */
		public int			limit_count;		/**< 制限回数. */
		public int			valid_to;			/**< 有効期限. */
		public int			buy_count_total;	/**< ユーザー総購入数. */
		public int			buy_count_today;	/**< ユーザー日時購入数. */
		public ShopItemPackGoodsData[]	goods;
		public bool         need_num_check;		/** カート内の同一アイテムチェックを必要とするか(需要が無い限りは可算で) */
		
		/// <summary>
		/// Totals of goods quantity per category, built by Init. It stays null until Init runs, so
		/// GetItemNum before Init throws.
		/// </summary>
		Dictionary<int, int>	m_DictItemNum;

		/*--------------------------------------------------------------------------*/

		public bool isEnableCount {
			get {
				switch(this.limit_type) {
				case "total":	return (this.buy_count_total < this.limit_count);
				case "daily":	return (this.buy_count_today < this.limit_count);
				case "none":
				default:	return true;
				}
			}
		}

		/// <summary>
		/// The counter read or written follows limit_type. For "none" or an unknown type the getter
		/// returns 0 and the setter discards the value.
		/// </summary>
		public int buyCount {
			get {
				switch(this.limit_type) {
				case "total":	return this.buy_count_total;
				case "daily":	return this.buy_count_today;
				case "none":
				default:	return 0;
				}
			}
			set {
				switch(this.limit_type) {
				case "total":	this.buy_count_total = value;break;
				case "daily":	this.buy_count_today = value;break;
				}
			}
		}

		/// <summary>
		/// valid_to is used as remaining seconds from the moment of Init, measured against the
		/// private get_time.
		/// </summary>
		public int TimeLimit {
			get { return this.valid_to - ((int)CMNUtil.getNowUnixTime() - this.get_time); }
		}

		/// <summary>
		/// Stamps the countdown start and adds each goods entry's num to its category total. Two
		/// entries of one category with num 2 and 3 give 5. The dictionary is reused and not
		/// cleared, so calling Init again adds the same goods a second time.
		/// </summary>
		public void Init() {
			this.get_time = (int)CMNUtil.getNowUnixTime();
			if(m_DictItemNum == null) {
				m_DictItemNum = new Dictionary<int, int>();
			}
			if(goods != null && goods.Length > 0) {
				foreach(ShopItemPackGoodsData itemData in goods) {
					if(itemData == null) {
						continue;
					}
					if(m_DictItemNum.ContainsKey(itemData.category)) {
						m_DictItemNum[itemData.category] += itemData.num;
					} else {
						m_DictItemNum.Add(itemData.category, itemData.num);
					}
	            }
			}
		}

		/// <summary>
		/// Unknown categories return 0 instead of throwing.
		/// </summary>
		public int GetItemNum(int _category) {
			if(m_DictItemNum.ContainsKey(_category)) {
				return m_DictItemNum[_category];
			}
			return 0;
		}
		
		/// <summary>
		/// Private. It is set only by Init and is read by TimeLimit.
		/// </summary>
		int get_time;                   	// 取得時間.
	}

	/**
	 * @class ShopItemPackGoodsData
	 * @brief アイテムパックショップ用データ
	 * @note /api/shop_api/card_manage/
	 */
	public class ShopItemPackGoodsData : ItemData
	{}

	/**
	 * @class TeamPanzerData
	 * @brief 小隊戦車データ
	 */
	[Serializable]
	public class TeamPanzerData
	{
		public PanzerData		data;					// 編成に設定しているパンツァー情報.
		public bool             lock_recommend;			// システム設定に干渉させない.

		public TeamPanzerData() {
			this.data				= null;
			this.lock_recommend		= false;
		}

		/// <summary>
		/// A tank ID of 0 or less counts as empty, the same as no data.
		/// </summary>
		public bool IsEmpty {
			get{ return (this.data == null || (this.data.tank_id <= 0)); }
		}

		/// <summary>
		/// 0 stands for "no tank", which matches IsEmpty.
		/// </summary>
		public int TankId {
			get{ return (this.data != null ? this.data.tank_id : 0); }
		}
	}

	/**
	 * @class TeamCharaData
	 * @brief 小隊キャラクターデータ
	 */
	[Serializable]
	public class TeamCharaData
	{
		public CharaData		data;					// 編成に設定しているキャラ情報.
		public int              seat_type;				// 座席番号.
		public bool             lock_recommend;			// システム設定に干渉させない.

		public TeamCharaData() {
			this.data				= null;
			this.lock_recommend		= false;
		}
		
		/// <summary>
		/// A card ID of 0 or less counts as an empty seat.
		/// </summary>
		public bool IsEmpty {
			get{ return (this.data == null || (this.data.card_id <= 0)); }
		}
	}


	/**
	 * @class TeamServerData
	 * @brief 編成用小隊情報サーバーデータ
	 */
	[Serializable]
	public class TeamServerData
	{
		public int			team_no;				// 小隊No.
		public int          order_no;				// 指揮順番.
		public TeamServerData.TankData	tank;				// 小隊に補充している戦車.

		public TeamServerData()
		{
			this.team_no = 0;
			this.order_no = 0;
			this.tank = new TeamServerData.TankData();
		}
	    
	    /// <summary>
	    /// The command order starts equal to the team number.
	    /// </summary>
	    public TeamServerData(int no) {
			this.team_no = no;
	        this.order_no = no;
	        this.tank = new TeamServerData.TankData();
		}

		/// <summary>
		/// Packs a client team into server form. order_no is reset to team_no. The tank and crew
		/// are written only when the team holds a tank. Otherwise tank keeps its earlier contents,
		/// and crew is replaced only when the tank has at least one seat.
		/// </summary>
		public void Convert(TeamData data)
		{
			if(data != null) {
				this.team_no = data.No;
				this.order_no = this.team_no;

				PanzerData	panzer	= data.panzer.data;

				if(panzer != null) {
					if(this.tank == null) {
						this.tank = new TeamServerData.TankData();
					}

					this.tank.tank_id	= panzer.tank_id;
					this.tank.lock_tank	= data.panzer.lock_recommend;
					// 搭乗員データ.
					int seat_count = panzer.SeatCount;
					if(seat_count > 0) {
						this.tank.crew	= new TeamServerData.TankData.CrewData[seat_count];
						for(int i = 0; i < seat_count; i++) {
							int     card_id		= 0;
							// Each seat of the tank gets exactly one crew entry. The character is
							// found by matching seat_type with the seat's position_no, and the
							// first non-empty match wins.
							int     position	= panzer.SeatArray[i].position_no;
							bool    lock_crew   = false;
							foreach(TeamCharaData chara in data.charaArray) {
								if(chara != null && chara.seat_type == position && !chara.IsEmpty) {
									card_id		= chara.data.card_id;
									lock_crew   = chara.lock_recommend;
									break;
								}
							}
							// Unfilled seats are still sent, with card_id 0 and no lock. Seats 1,
							// 2 and 3 with card 77 in seat 2 give (1,0,false), (2,77,lock) and
							// (3,0,false).
							this.tank.crew[i]	= new TeamServerData.TankData.CrewData(position, card_id, lock_crew);
						}
					}
				}
			}
		}

		/**
		 * @class TankData
		 * @brief 編成用戦車情報.
		 */
		[Serializable]
		public class TankData
		{
			public int tank_id;				// 戦車ID.
			public bool lock_tank;		// おすすめの更新を行わない.
			public TeamServerData.TankData.CrewData[] crew;		// 搭乗員.
			
			/// <summary>
			/// An empty crew array, not null, so a tank with no crew can be serialized and
			/// iterated.
			/// </summary>
			public TankData() {
				this.tank_id        = 0;
				this.lock_tank      = false;
				this.crew           = new TeamServerData.TankData.CrewData[0];
			}
			
			/**
			 * @class CrewData
			 * @brief 搭乗員情報
			 */
			[Serializable]
			public class CrewData
			{
				public int position_no;			// 座席.
				public int card_id;				// 搭乗員(キャラ)カードID.
				public bool lock_crew;			// おすすめの更新を行わない.
				
				public CrewData() {
					this.position_no	= 0;
					this.card_id		= 0;
					this.lock_crew		= false;
				}
	            
	            /// <summary>
	            /// Argument order is seat position, card ID, then lock flag.
	            /// </summary>
	            public CrewData(int no, int id, bool flag) {
	                this.position_no    = no;
	                this.card_id        = id;
	                this.lock_crew      = flag;
	            }
			}
		}
	}
}
