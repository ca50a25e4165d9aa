/*
 * Holds one tank's battle stats and rebuilds them on every read from four layers: base values
 * loaded from the tank data, skill buffs, special effects and status ailments, plus a terrain
 * bonus from the hex the tank stands on. Initialize must run first, because it copies the tank
 * data in and creates the effect and ailment containers that the getters read. CheckEvasion and
 * CalcDamage take the attacker's parameter object, read its private layers directly, and then push
 * timing updates to both sides. Buffs are queued by AddBuff and applied together by UpdateBuff.
 * Effects and ailments are applied at once and reported through the two update callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle
{
	//! バトルパラメータ
	[System.Serializable]
	[DisplayName("バトルパラメータ")]
	public class BattleParameter
	{
		// 地形適正.
		[SerializeField]
		[DisplayName("地形適正(論理和)")]
		int m_HexAttribute = 0;

		// 現在体力
		[SerializeField]
		[DisplayName("現在HP")]
		int m_Life = 1000;

		// 最大体力
		[SerializeField]
		[DisplayName("最大HP")]
		int m_MaxLife = 1000;

		// 攻撃力
		[SerializeField]
		[DisplayName("攻撃力")]
		int m_Attack = 1;

		// 防御力
		[SerializeField]
		[DisplayName("防御力")]
		int m_Defense = 1;

		// 機動力(回避率に影響)
		[SerializeField]
		[DisplayName("機動力(回避率)")]
		int m_Agility = 1;

		// 命中力
		[SerializeField]
		[DisplayName("命中率")]
		int m_Dexterity = 1;

		// 移動スピード[1秒あたりのドット数]
		[SerializeField]
		[DisplayName("移動スピード")]
		[Tooltip("1秒あたりどれだけ移動するか")]
		int m_MoveSpeedPerSec = 64;

		// 回転スピード[1秒あたりの角度]
		[SerializeField]
		[DisplayName("回転スピード")]
		[Tooltip("1秒あたりどれだけ回転するか(度)")]
		int m_RotateSpeedPerSec = 180;

		// 装填速度[ミリ秒]
		[SerializeField]
		[DisplayName("装填時間(ミリ秒)")]
		int m_AttackInterval = 1500;

		/// <summary>
		/// The four settings in this group are read only in Initialize, where they size and
		/// configure the effect and ailment containers, so changing them later has no effect on a
		/// tank that is already initialized.
		/// </summary>
		[BeginGroup("設定")]

		// 特殊効果上書きするかどうか
		[SerializeField]
		[DisplayName("特殊効果を上書きするかどうか")]
		bool m_IsOverlapEffect;

		// 状態異常上書きするかどうか
		[SerializeField]
		[DisplayName("状態異常を上書きするかどうか")]
		bool m_IsOverlapAilment;

		// 特殊効果反映最大数
		[SerializeField]
		[DisplayName("特殊効果の最大反映数")]
		int m_EffectMaxNum = 1;
		
		// 状態異常反映最大数
		[SerializeField]
		[DisplayName("状態異常の最大反映数")]
		[EndGroup]
		int m_AilmentMaxNum = 1;

		// ロード速度(計算フラグ)
		int m_LoadSpeed = 100;

		// バフ
		Buff m_Buff = new Buff(int.MaxValue);

		// 特殊効果, 状態異常
		SpecialEffect m_Effect;
		/// <summary>
		/// Both layers use the same container type and stay null until Initialize. The stat getters
		/// dereference them without checks, so they throw if read before then.
		/// </summary>
		SpecialEffect m_Ailment;

		// 現在いるマス.
		MEMap.MEMapHex m_CurrentHexInfo = null;

		// 戦車.
		BattlePanzer m_Panzer;

		// リクエストしたバフデータ.
		List<EffectiveBuffData> m_RerquestBuffList = new List<EffectiveBuffData>();

		// 攻撃時に加える状態異常効果
		List<int> m_RequestAilmentList = new List<int>();

		// 更新時コールバック.
		public delegate void OnUpdateEffectDelegate( bool _update_icon );
		/// <summary>
		/// Called with the icon flag after an effect is applied, and with true after every timing
		/// update, turn update or clear.
		/// </summary>
		OnUpdateEffectDelegate m_OnUpdateEffect;

		// 更新時コールバック.
		public delegate void OnUpdateAilmentDelegate( bool _update_icon );
		OnUpdateAilmentDelegate m_OnUpdateAilment;


		/// <summary>
		/// Returns a copy, so callers cannot change the pending attack-ailment list through it.
		/// </summary>
		public int[] AttackAilmentList
		{
			get { return m_RequestAilmentList.ToArray(); }
		}





		// 体力
		public int currentLife
		{
			get {return m_Life;}
			// Clamps into 0..maxLife. For example, setting 1200 with a max of 1000 stores 1000,
			// and setting -50 stores 0. The field initializer and Initialize write m_Life directly
			// and skip this clamp.
			set
			{
				m_Life = value;
				if( m_Life > maxLife )
				{
					m_Life = maxLife;
				}
				else if( m_Life < 0 )
				{
					m_Life = 0;
				}
			}
		}

		public int maxLife 
		{ 
			get
			{
				return m_MaxLife;
			}
		}

		// 攻撃力
		public int attack 
		{ 
			get
			{
				// The three modifier layers are flat additions. The terrain bonus below is a
				// percentage of the base value only. For example, base 200, buff +20 and ailment
				// -10 give 210, and a hex rate of 15 adds (int)(200*0.15)=30, for 240.
				int val = m_Attack + m_Buff.attack + m_Effect.attack + m_Ailment.attack;

				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					// A hex whose type bits match any of the tank's aptitude flags uses the suited
					// rate; any other hex uses the prm_diff_ rate. Both rates are percentages and
					// may be negative.
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_attack : m_CurrentHexInfo.prm_diff_attack;
					if (rate != 0) {
						val += (int)(m_Attack * (rate / 100f));
					}
				}

				// The total is floored at 0, so no stack of penalties can produce a negative stat.
				if( val < 0 )
				{
					val = 0;
				}
				return val;
			}
		}

		// ログ用.
		public string attack_log
		{ 
			get 
			{
				// Lists the same terms as the attack getter but leaves out layers that are zero.
				// It shows the raw terrain term and does not apply the getter's floor at 0, so the
				// parts can add up to a different number than the stat itself.
				string txt = string.Empty;
				txt += "基礎値:(" + m_Attack.ToString () + ") ";
				if (m_Buff.attack != 0) {
					txt += "+ スキル効果:(" + m_Buff.attack.ToString () + ") ";
				}
				if (m_Effect.attack != 0) {
					txt += "+ 特殊効果:(" + m_Effect.attack.ToString () + ") ";
				}
				if (m_Ailment.attack != 0) {
					txt += "+ 状態異常:(" + m_Ailment.attack.ToString () + ") ";
				}
				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_attack : m_CurrentHexInfo.prm_diff_attack;
					if (rate != 0) {
						txt += "+ 地形効果:(" + ((int)(m_Attack * (rate / 100f))).ToString () + ") ";
					}
				}

				return txt;
			}
		}

		// 防御力
		public int defense
		{
			get
			{
				// Same layering as attack: flat buff, effect and ailment values, then a terrain
				// percentage of the base defense only.
				int val = m_Defense + m_Buff.defense + m_Effect.defense + m_Ailment.defense;

				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_defense : m_CurrentHexInfo.prm_diff_defense;
					if (rate != 0) {
						val += (int)(m_Defense * (rate / 100f));
					}
				}

				if( val < 0 )
				{
					val = 0;
				}
				return val;
			}
		}

		// ログ用.
		public string defense_log
		{ 
			get 
			{
				string txt = string.Empty;
				txt += "基礎値:(" + m_Defense.ToString () + ") ";
				if (m_Buff.defense != 0) {
					txt += "+ スキル効果:(" + m_Buff.defense.ToString () + ") ";
				}
				if (m_Effect.defense != 0) {
					txt += "+ 特殊効果:(" + m_Effect.defense.ToString () + ") ";
				}
				if (m_Ailment.defense != 0) {
					txt += "+ 状態異常:(" + m_Ailment.defense.ToString () + ") ";
				}
				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_defense : m_CurrentHexInfo.prm_diff_defense;
					if (rate != 0) {
						txt += "+ 地形効果:(" + ((int)(m_Defense * (rate / 100f))).ToString () + ") ";
					}
				}

				return txt;
			}
		}

		// 機動力
		public int agility
		{
			get
			{
				// Same layering as attack, using the hex's mobility rates for the terrain term.
				int val = m_Agility + m_Buff.agility + m_Effect.agility + m_Ailment.agility;

				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_mobile : m_CurrentHexInfo.prm_diff_mobile;
					if (rate != 0) {
						val += (int)(m_Agility * (rate / 100f));
					}
				}

				if( val < 0 )
				{
					val = 0;
				}
				return val;
			}
		}
		// ログ用.
		public string agility_log
		{ 
			get 
			{
				string txt = string.Empty;
				txt += "基礎値:(" + m_Agility.ToString () + ") ";
				if (m_Buff.agility != 0) {
					txt += "+ スキル効果:(" + m_Buff.agility.ToString () + ") ";
				}
				if (m_Effect.agility != 0) {
					txt += "+ 特殊効果:(" + m_Effect.agility.ToString () + ") ";
				}
				if (m_Ailment.agility != 0) {
					txt += "+ 状態異常:(" + m_Ailment.agility.ToString () + ") ";
				}
				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_mobile : m_CurrentHexInfo.prm_diff_mobile;
					if (rate != 0) {
						txt += "+ 地形効果:(" + ((int)(m_Agility * (rate / 100f))).ToString () + ") ";
					}
				}

				return txt;
			}
		}

		// 命中率
		public int dexterity
		{
			get
			{
				// Same layering as attack, using the hex's aim rates for the terrain term.
				int val = m_Dexterity + m_Buff.dexterity + m_Effect.dexterity + m_Ailment.dexterity;

				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_aim : m_CurrentHexInfo.prm_diff_aim;
					if (rate != 0) {
						val += (int)(m_Dexterity * (rate / 100f));
					}
				}

				if( val < 0 )
				{
					val = 0;
				}
				return val;
			}
		}
		// ログ用.
		public string dexterity_log
		{ 
			get 
			{
				string txt = string.Empty;
				txt += "基礎値:(" + m_Dexterity.ToString () + ") ";
				if (m_Buff.dexterity != 0) {
					txt += "+ スキル効果:(" + m_Buff.dexterity.ToString () + ") ";
				}
				if (m_Effect.dexterity != 0) {
					txt += "+ 特殊効果:(" + m_Effect.dexterity.ToString () + ") ";
				}
				if (m_Ailment.dexterity != 0) {
					txt += "+ 状態異常:(" + m_Ailment.dexterity.ToString () + ") ";
				}
				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_aim : m_CurrentHexInfo.prm_diff_aim;
					if (rate != 0) {
						txt += "+ 地形効果:(" + ((int)(m_Dexterity * (rate / 100f))).ToString () + ") ";
					}
				}

				return txt;
			}
		}

		// 表示用[1秒あたりのドット数]
		public int viewMoveSpeed
		{
			get
			{
				// This display value stays in dots per second. moveSpeed below is the per-frame
				// figure the movement code uses.
				int val = m_MoveSpeedPerSec + m_Buff.moveSpeed + m_Effect.moveSpeed + m_Ailment.moveSpeed;

				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_speed : m_CurrentHexInfo.prm_diff_speed ;
					if (rate != 0) {
						val += (int)(m_MoveSpeedPerSec * (rate / 100f));
					}
				}

				if( val < 0 )
				{
					val = 0;
				}
				return val;
			}
		}
		// ログ用.
		public string viewMoveSpeed_log
		{ 
			get 
			{
				string txt = string.Empty;
				txt += "基礎値:(" + m_MoveSpeedPerSec.ToString () + ") ";
				if (m_Buff.moveSpeed != 0) {
					txt += "+ スキル効果:(" + m_Buff.moveSpeed.ToString () + ") ";
				}
				if (m_Effect.moveSpeed != 0) {
					txt += "+ 特殊効果:(" + m_Effect.moveSpeed.ToString () + ") ";
				}
				if (m_Ailment.moveSpeed != 0) {
					txt += "+ 状態異常:(" + m_Ailment.moveSpeed.ToString () + ") ";
				}
				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_speed : m_CurrentHexInfo.prm_diff_speed ;
					if (rate != 0) {
						txt += "+ 地形効果:(" + ((int)(m_MoveSpeedPerSec * (rate / 100f))).ToString () + ") ";
					}
				}

				return txt;
			}
		}
		// 移動スピード計算用[1マス書くあたりのドット数]
		public float moveSpeed
		{
			get
			{
				int val = m_MoveSpeedPerSec + m_Buff.moveSpeed + m_Effect.moveSpeed + m_Ailment.moveSpeed;

				// If the layered speed is zero or less, the result is 0 before terrain is
				// considered, so a terrain bonus cannot restart a stopped tank.
				if( val <= 0 )
				{
					return 0.0f;
				}
				// This is the number of battle frames in one second, used to turn per-second speed
				// into per-frame speed.
				int global_frame = BattleUtil.MilliSecToBattleFrame( 1000 );

                float ret = (float)(val) / (float)(global_frame);
				ret = BattleUtil.ToHalfAdjust(ret, 3);

				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_speed : m_CurrentHexInfo.prm_diff_speed;
					if (rate != 0) {
						// The terrain term is the base per-second speed, not the buffed one,
						// converted to per-frame and scaled by the rate. It is then passed through
						// ToHalfAdjust with 3 digits again.
						ret = BattleUtil.ToHalfAdjust(ret + ((float)(m_MoveSpeedPerSec) / (float)(global_frame) * (rate / 100f)), 3);
					}
				}

				if (ret < 0) {
					ret = 0;
				}

				return ret;
			}
		}
		public int moveSpeedPerSec { get { return m_MoveSpeedPerSec;} }

		// 回転スピード計算用[1フレームあたりの角度]
		public float rotateSpeed
		{
			get
			{
				int val = m_RotateSpeedPerSec + m_Buff.rotateSpeed + m_Effect.rotateSpeed + m_Ailment.rotateSpeed;

				if( val <= 0 )
				{
					return 0.0f;
				}
				int global_frame = BattleUtil.MilliSecToBattleFrame( 1000 );

		        float ret = (float)(val)/(float)(global_frame);
				ret = BattleUtil.ToHalfAdjust(ret, 3);

				// 地形効果計算.
				if (m_CurrentHexInfo != null) {
					// Rotation reads the same prm_speed rates as movement, so one terrain speed
					// rate affects both turning and moving.
					int rate = CheckHexAttribute (m_CurrentHexInfo) ? m_CurrentHexInfo.prm_speed : m_CurrentHexInfo.prm_diff_speed;
					if (rate != 0) {
						ret = BattleUtil.ToHalfAdjust (ret + ((float)(m_RotateSpeedPerSec) / (float)(global_frame) * (rate / 100f)), 3);
					}
				}

				if (ret < 0) {
					ret = 0;
				}

				return ret;
			}
		}
		public int rotateSpeedPerSec{ get { return m_RotateSpeedPerSec;} }

		// 装填時間を計算する.
		public int attackIntervalFrame
		{
		    get 
			{
                // Buff, effect and ailment attackSpeed values are added in milliseconds. The sum
                // is raised to ATTACK_INTERVAL_MIN and only then converted to frames.
                int val = m_AttackInterval + m_Buff.attackSpeed + m_Effect.attackSpeed + m_Ailment.attackSpeed;

                if( val < BattleConst.ATTACK_INTERVAL_MIN )
				{
					val = BattleConst.ATTACK_INTERVAL_MIN;
				}
                return BattleUtil.MilliSecToBattleFrame( val );
			}
		}
		public int attackIntervalMSec { get { return m_AttackInterval;} }

		// 表示用のロード速度を計算する.
		public int viewLoadSpeed
		{
		    get 
			{
				int val = m_LoadSpeed;
				// Each layer receives the running total rather than the base, so later layers see
				// the changes made by earlier ones. The order buff, effect, ailment therefore
				// affects the result.
				val += m_Buff.CalcViewLoadSpeed( val );
				val += m_Effect.CalcViewLoadSpeed( val );
				val += m_Ailment.CalcViewLoadSpeed( val );

				if( val < 0 )
				{
					val = 0;
				}
				return val;
			}
		}
		// ログ用.
		public string viewLoadSpeed_log
		{ 
			get 
			{
				string txt = string.Empty;
				int def = m_LoadSpeed;
				// Repeats the getter's chain with the same running totals so that each logged term
				// matches what that layer actually added.
				int buff = m_Buff.CalcViewLoadSpeed( def );
				int effect = m_Effect.CalcViewLoadSpeed( def + buff );
				int ailment = m_Ailment.CalcViewLoadSpeed( def + buff + effect );
				txt += "基礎値:(" + m_LoadSpeed.ToString () + ") ";
				if (buff != 0) {
					txt += "+ スキル効果:(" + buff.ToString () + ") ";
				}
				if (effect != 0) {
					txt += "+ 特殊効果:(" + effect.ToString () + ") ";
				}
				if (ailment != 0) {
					txt += "+ 状態異常:(" + ailment.ToString () + ") ";
				}

				return txt;
			}
		}

		// 地形適正計算用
		public int hexAttribute
		{
		    get 
			{
				// A bitwise OR of the flags, so buffs, effects and ailments can only add aptitudes
				// and never remove the base ones.
				return m_HexAttribute | m_Buff.attribute | m_Effect.attribute | m_Ailment.attribute;
			}
		}

		// 現在いるマス.(地形効果の計算用)
		public MEMap.MEMapHex currentHexInfo
		{
			get {return m_CurrentHexInfo;}
			set {m_CurrentHexInfo = value;}
		}

		// 継続ダメージ
		public int slipDamage
		{
		    get 
			{
                // Only effects and ailments contribute here; skill buffs have no slip term. The
                // sum is floored at 0.
                int val = m_Effect.slipDamage + m_Ailment.slipDamage;

				if( val < 0 )
				{
					val = 0;
				}
				return val;
			}
		}
		// 継続回復
		public int slipRecover
		{
		    get 
			{
                int val = m_Effect.slipRecover + m_Ailment.slipRecover;

				if( val < 0 )
				{
					val = 0;
				}
				return val;
			}
		}

		/// <summary>
		/// Overwrites the inspector stat values with the tank's totals. The settings group must be
		/// set before this call, because the containers are created here from those settings.
		/// </summary>
		public void Initialize( BattlePanzer panzer, OnUpdateEffectDelegate effectUpdateFunc, OnUpdateAilmentDelegate ailmentUpdateFunc )
		{
			// 戦車.
			m_Panzer = panzer;
			m_Effect = new SpecialEffect( m_EffectMaxNum, m_IsOverlapEffect );
			m_Ailment = new SpecialEffect( m_AilmentMaxNum, m_IsOverlapAilment );

			// 読み込みパラメータ.
			m_Life = panzer.data.hp_current;
			m_MaxLife = panzer.data.hp_max;
			m_Attack = panzer.data.attack_total;
			m_Defense = panzer.data.defense_total;
			m_Agility = panzer.data.evade_total;
			m_Dexterity = panzer.data.hit_total;
			m_MoveSpeedPerSec = panzer.data.moving_force_total;
			m_RotateSpeedPerSec = panzer.data.turn_speed_total;
			// The reload interval in milliseconds is the inverse of load speed. For example, if
			// the base constant divided by load_speed_total is 1.5, the interval is 1500 ms before
			// the minimum is applied.
			m_AttackInterval = (int)(((float)BattleConst.ATTACK_INTERVAL_BASE_VALUE / (float)panzer.data.load_speed_total) * 1000.0f);
			if( m_AttackInterval < BattleConst.ATTACK_INTERVAL_MIN )
			{
				m_AttackInterval = BattleConst.ATTACK_INTERVAL_MIN;
			}
			// Keeps the raw load speed for viewLoadSpeed, separate from the interval derived from
			// it.
			m_LoadSpeed = panzer.data.load_speed_total;

			// 更新コールバック
			m_OnUpdateEffect = effectUpdateFunc;
			m_OnUpdateAilment = ailmentUpdateFunc;

			// 適性条件
			m_HexAttribute = panzer.data.aptitude_flag;
		}

		// 回避判定.
		public bool CheckEvasion( BattleParameter attacker )
		{
			bool result;

			// The checks run in a fixed order. In the tutorial, attacks are never evaded. After
			// that, the defender's evasion fix beats the attacker's hit fix, and only when neither
			// is present is the chance rolled.
			if( BattleData.isTutorial )
			{
				result = false;
			}
			else if( m_Effect.CheckEvasionFix() || m_Ailment.CheckEvasionFix() )
			{
				result = true;
			}
			else if( attacker.m_Effect.CheckAttackFix() || attacker.m_Ailment.CheckAttackFix() )
			{
				result = false;
			}
			else
			{
				// 計算.
				float c1 = BattleConst.HITRATE_CALC_ADJUST1 / 1000.0f;
				float c2 = BattleConst.HITRATE_CALC_ADJUST2 / 1000.0f;
				// The coefficients are looked up from the unbonused dexterity and agility. Only
				// the difference term below uses the values after the special-effect bonuses.
				float c3 = BattleConst.GetHitRateAttackCoefficient( attacker.dexterity ) / 1000.0f;
		        float c4 = BattleConst.GetHitRateDefenseCoefficient( agility ) / 1000.0f;

				// 特殊効果の補正.
				int attacker_dexterity = attacker.dexterity;
				int defender_agility = agility;
				attacker_dexterity = attacker.m_Effect.CalcDexterityBonus( attacker.m_Panzer, m_Panzer, attacker_dexterity );
				defender_agility = m_Effect.CalcAgilityBonus( attacker.m_Panzer, m_Panzer, defender_agility );

		        float f1 = ((attacker_dexterity - defender_agility)*c1 + c2)*c3*c4;

		        // The truncating cast runs before the multiply, so f1 is rounded to a whole number
		        // and then scaled to a value out of 1000. For example, f1 = 72.4 gives 72 and then
		        // 720.
		        int ret_rate = (int)(f1+0.5f)*10;

				if( ret_rate < BattleConst.HIT_RATE_MIN )
				{
					ret_rate = BattleConst.HIT_RATE_MIN;
				}
		        
		        int r = BattleUtil.RandomRange(1, 1000);
				// The tank evades when the roll is above the hit rate. With a rate of 720, a roll
				// of 720 or lower hits.
				result = (r > ret_rate);
			}

			// 特殊効果,状態異常更新.
			UpdateEffectAndAilment( 5 );
			if( result )
			{
				// 回避成功
				attacker.UpdateEffectAndAilment( 2 );
				attacker.UpdateEffectAndAilment( 4 );
				UpdateEffectAndAilment( 6 );
			}
			else
			{
				// 回避失敗
				UpdateEffectAndAilment( 7 );
			}

			return result;
		}

		// ダメージ計算.
		public int CalcDamage( BattleParameter attacker, out bool isCritical )
		{
			// 計算.
  			float c1 = BattleConst.DAMAGE_CALC_ADJUST1 / 1000.0f;
			// All four factors come from BattleConst tables in thousandths. The base damage f1
			// grows with the attack minus defense gap, using the attacker's current layered attack
			// and this tank's layered defense.
			float c2 = BattleConst.GetDamageFloatingValue( attacker.attack - defense ) / 1000.0f;
			float c3 = BattleConst.GetDamageAttackCoefficient( attacker.attack ) / 1000.0f;
	        float c4 = BattleConst.GetDamageDefenceCoefficient( defense ) / 1000.0f;
			
			// 計算1 攻守補正.
	        float f1 = ((attacker.attack - defense)*c1 + c2)*c3*c4;
			
			// 計算2 乱数.返却値用の準備.
			int random = 1000;
			int critical = 0;
			// random is a per-mille multiplier. A critical adds CRITICAL_HIT_ADD_DAMAGE_RATE to
			// it, so the bonus is added to the multiplier rather than applied as a separate
			// factor.
			random = BattleUtil.RandomRange( BattleConst.DAMAGE_RANDOM_RATE_MIN, BattleConst.DAMAGE_RANDOM_RATE_MAX );

			critical = 0;
			isCritical = (BattleConst.CRITICAL_HIT_RATE >= BattleUtil.RandomRange( 1, 1000 ));
			if( isCritical )
			{
				random += BattleConst.CRITICAL_HIT_ADD_DAMAGE_RATE;
			}

			// 切り上げ
			int f2 = (int)(f1 * (random / 1000.0f) + 0.5f) + critical;

			// スキルバフ 火力上昇
			f2 = attacker.m_Buff.CalcDamageBonus(f2);
			// スキルバフ ダメージ減少
			f2 = m_Buff.CalcDamageCut(f2);

			// 特殊効果バフ 火力上昇
			f2 = attacker.m_Effect.CalcDamageBonus( attacker.m_Panzer, m_Panzer, f2);
			// 特殊効果バフ ダメージ減少
			f2 = m_Effect.CalcDamageCut( attacker.m_Panzer, m_Panzer, f2);

			// The final clamp runs after every modifier, so no cut can bring damage below
			// DAMAGE_MIN.
			if( f2 < BattleConst.DAMAGE_MIN )
			{
				f2 = BattleConst.DAMAGE_MIN;
			}

			
			// 特殊効果,状態異常更新.
			attacker.UpdateEffectAndAilment( 2 );
			attacker.UpdateEffectAndAilment( 3 );
			
			return f2;
		}

		// 攻撃時に加える状態異常効果の更新
		public int[] RotAttackAilmentList()
		{
			// Each registered ailment id is rolled on its own against effect_rate out of 1000, and
			// ids with no data are skipped. The list is not consumed, so every attack rolls again
			// until the list is cleared.
			List<int> result = new List<int>();
			if( m_RequestAilmentList != null && m_RequestAilmentList.Count > 0 )
			{
				foreach( var p in m_RequestAilmentList )
				{
					var data = BattleData.GetSpecialEffectData(p);
					if( data == null )
					{
						continue;
					}
					int r = BattleUtil.RandomRange(1, 1000);
					if( r <= data.effect_rate )
					{
						// 抽選成功.
						result.Add(p);
					}
				}
			}
			return result.ToArray();
		}

		// 状態異常、特殊効果による行動制限を判定する。
		public bool CheckAttackLimit()
		{
			return m_Effect.CheckAttackLimit() || m_Ailment.CheckAttackLimit();
		}
		public bool CheckMoveLimit()
		{
			return m_Effect.CheckMoveLimit() || m_Ailment.CheckMoveLimit();
		}
		public bool CheckLeaderSkillLimit()
		{
			return m_Effect.CheckLeaderSkillLimit() || m_Ailment.CheckLeaderSkillLimit();
		}
		public bool CheckTeamSkillLimit()
		{
			return m_Effect.CheckTeamSkillLimit() || m_Ailment.CheckTeamSkillLimit();
		}

		// バフ追加リクエスト
		public void AddBuff( EffectiveBuffData data )
		{
			// Queued only. The buff has no effect until UpdateBuff applies the whole queue.
			m_RerquestBuffList.Add( data );
		}
		// バフ一括反映リクエスト
		public void UpdateBuff( BattlePanzer myself )
		{
			// Applies every queued buff in one call and then empties the queue. Buffs queued after
			// this wait for the next call.
			m_Buff.Apply( myself, m_RerquestBuffList );
			m_RerquestBuffList.Clear();
		}


		// 地形適性による移動制限.
		public bool CheckHexAttribute( MEMap.MEMapHex targetHex )
		{
			// Returns true when the hex type shares any bit with the combined aptitude flags. The
			// stat getters use this to choose between suited and unsuited terrain rates.
			return (targetHex.type & hexAttribute) != 0;
		}


		// 特殊効果付与リクエスト
		public void AddEffect( BattlePanzer myself, int _effect_id, bool _update_icon )
		{
			// Returns without notice if Initialize has not run, if the id has no data, or if the
			// container rejects the effect. The callback fires only when the effect is actually
			// applied.
			if( m_Effect == null )
			{
				return;
			}
			var data = BattleData.GetSpecialEffectData( _effect_id );
			if( data == null )
			{
				return;
			}

			// 所属する.
			EffectiveSpecialEffectData prm = new EffectiveSpecialEffectData( data );

			// 効果付与.
			bool is_apply = m_Effect.Apply( myself, prm );
			if( !is_apply )
			{
				// 効果付与失敗(すでに他の効果が付与されているなど)
				return;
			}

			// 付与成功.
			if( m_OnUpdateEffect != null )
			{
				m_OnUpdateEffect(_update_icon);
			}
		}

		// 特殊効果付与リクエスト(同期用)
		public void AddEffect(BattlePanzer myself, int _effect_id, int _current_turn, int _current_num, bool _update_icon)
		{
			if (m_Effect == null)
			{
				return;
			}

			var data = BattleData.GetSpecialEffectData(_effect_id);
			if (data == null)
			{
				return;
			}

			// 所属する.
			EffectiveSpecialEffectData prm = new EffectiveSpecialEffectData(data);
			// Copies the turn and count state from the sync data before Apply, so the effect
			// continues from where the other side had it instead of starting fresh.
			prm.current_turn = _current_turn;
			prm.current_num = _current_num;

			// 効果付与.
			bool is_apply = m_Effect.Apply(myself, prm);
			if (!is_apply)
			{
				// 効果付与失敗(すでに他の効果が付与されているなど)
				return;
			}

			// 付与成功.
			if (m_OnUpdateEffect != null)
			{
				m_OnUpdateEffect(_update_icon);
			}
		}


		// 状態異常付与リクエスト
		public void AddAilment( BattlePanzer myself, int _effect_id, bool _update_icon )
		{
			if( m_Ailment == null )
			{
				return;
			}
			var data = BattleData.GetSpecialEffectData( _effect_id );
			if( data == null )
			{
				return;
			}

			// 所属する.
			EffectiveSpecialEffectData prm = new EffectiveSpecialEffectData( data );

			// 効果付与.
			bool is_apply = m_Ailment.Apply( myself, prm );
			if( !is_apply )
			{
				// 効果付与失敗(すでに他の効果が付与されているなど)
				return;
			}

			// 付与成功.
			if( m_OnUpdateAilment != null )
			{
				m_OnUpdateAilment(_update_icon);
			}
		}

		// 状態異常付与リクエスト(同期用)
		public void AddAilment(BattlePanzer myself, int _effect_id, int _current_turn, int _current_num, bool _update_icon)
		{
			if (m_Ailment == null)
			{
				return;
			}
			var data = BattleData.GetSpecialEffectData(_effect_id);
			if (data == null)
			{
				return;
			}

			// 所属する.
			EffectiveSpecialEffectData prm = new EffectiveSpecialEffectData(data);
			prm.current_turn = _current_turn;
			prm.current_num = _current_num;


			// 効果付与.
			bool is_apply = m_Ailment.Apply(myself, prm);
			if (!is_apply)
			{
				// 効果付与失敗(すでに他の効果が付与されているなど)
				return;
			}

			// 付与成功.
			if (m_OnUpdateAilment != null)
			{
				m_OnUpdateAilment(_update_icon);
			}
		}



		// 状態異常回復.
		public void RecAilment( BattlePanzer myself, int _effect_id, int _rec_turn, bool _update_icon )
		{
			if( m_Ailment == null )
			{
				return;
			}

			// 状態異常検索.
			bool is_hit = m_Ailment.UpdateEffectTurn( myself.parameter, _effect_id, _rec_turn );
			if( !is_hit )
			{
				return;
			}

			// 成功.
			if( m_OnUpdateAilment != null )
			{
				m_OnUpdateAilment(_update_icon);
			}
		}


		// 状態異常を付与したエフェクトの登録
		public void AddAilmentAttack( int _effect_id )
		{
			// Each id is registered only once, so applying the same ailment again does not add
			// another roll.
			if( !m_RequestAilmentList.Contains( _effect_id ) )
			{
				m_RequestAilmentList.Add( _effect_id );
			}
		}

		public void UpdateEffectAndAilment( int _timing )
		{
			// The callbacks fire with true even when a container is null, so listeners are
			// notified on every timing update.
			if( m_Effect != null )
			{
				m_Effect.UpdateEffect( this, _timing );
			}
			if( m_OnUpdateEffect != null )
			{
				m_OnUpdateEffect(true);
			}
			if( m_Ailment != null )
			{
				m_Ailment.UpdateEffect( this, _timing );
			}
			if( m_OnUpdateAilment != null )
			{
				m_OnUpdateAilment(true);
			}
		}

		// 攻撃を受けたターン終了時の状態異常,特殊効果の更新.
		public void UpdateEffectAndAilmentTurn()
		{
			if( m_Effect != null )
			{
				m_Effect.UpdateEffectTurn( this );
			}
			if( m_OnUpdateEffect != null )
			{
				m_OnUpdateEffect(true);
			}
			if( m_Ailment != null )
			{
				m_Ailment.UpdateEffectTurn( this );
			}
			if( m_OnUpdateAilment != null )
			{
				m_OnUpdateAilment(true);
			}

			// 攻撃時の状態異常をクリアする
			m_RequestAilmentList.Clear();
		}

		// 状態異常、特殊効果のタイマーリストの取得.
		public LantaTec.SpecialEffectData[] getEffectList()
		{
			List<LantaTec.SpecialEffectData> data_list = new List<LantaTec.SpecialEffectData>();
			// Returns an empty array, never null, when there is nothing to list, and skips entries
			// that have no data record.
			if( m_Effect == null || m_Effect.currentEffectList == null || m_Effect.currentEffectList.Count == 0 )
			{
				return data_list.ToArray();
			}
			foreach( var e in m_Effect.currentEffectList )
			{
				if( e == null || e.data == null )
				{
					continue;
				}
				data_list.Add( e.data );
			}
			return data_list.ToArray();

		}
		public LantaTec.SpecialEffectData[] getAilmentList()
		{
			List<LantaTec.SpecialEffectData> data_list = new List<LantaTec.SpecialEffectData>();
			if( m_Ailment == null || m_Ailment.currentEffectList == null || m_Ailment.currentEffectList.Count == 0 )
			{
				return data_list.ToArray();
			}
			foreach( var e in m_Ailment.currentEffectList )
			{
				if( e == null || e.data == null )
				{
					continue;
				}
				data_list.Add( e.data );
			}
			return data_list.ToArray();
		}

		public EffectiveSpecialEffectData[] getEffectiveEffectList()
		{
			// Returns a copy of the current entries without null filtering.
			return m_Effect.currentEffectList.ToArray();
		}

		public EffectiveSpecialEffectData[] getEffectiveAilmentList()
		{
			return m_Ailment.currentEffectList.ToArray();
		}

		// 特殊効果のタイマーリスト完全クリア(この戦車リソースをMy停止するときに使います)
		public void ClearEffect( BattlePanzer myself )
		{
			// Resets the whole container through the tank and then reports it with the icon flag
			// set.
			m_Effect.Reset( myself );
			if( m_OnUpdateEffect != null )
			{
				m_OnUpdateEffect(true);
			}
		}
		public void ClearAilment( BattlePanzer myself )
		{
			m_Ailment.Reset( myself );
			if( m_OnUpdateAilment != null )
			{
				m_OnUpdateAilment(true);
			}
		}

		// 攻撃時の状態異常をクリアする
		public void ClearAttackAilment()
		{
			m_RequestAilmentList.Clear();
		}
	}

	// 参照用のバフ情報.
	public class EffectiveBuffData
	{
		/// <summary>
		/// Only the skill id, the source tank and the parameter record are set by the constructor.
		/// The turn fields and work are left at their defaults for other code to fill in.
		/// </summary>
		public int skill_id;
		public BattlePanzer attacker;
		public int start_turn;
		public int effect_turn;
		public readonly LantaTec.SkillParamData param_data;

		public BuffWork work;

		/// <summary>
		/// Private, so every instance must be built with a skill id, a source tank and a parameter
		/// record.
		/// </summary>
		private EffectiveBuffData(){}
		public EffectiveBuffData( int skill_id, BattlePanzer attacker, LantaTec.SkillParamData data )
		{
			this.skill_id = skill_id;
			this.attacker = attacker;
			this.param_data = data;
		}
	}
	public class BuffWork
	{
	}
}
