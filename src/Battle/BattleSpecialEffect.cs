/*
 * Keeps the special effects active on one unit and turns them into stat corrections. Apply,
 * UpdateEffect and both UpdateEffectTurn overloads share one rebuild pattern: the current effects
 * move into m_WorkEffectData and Clear zeroes every accumulator. Each surviving effect is then
 * re-run through ApplyCore, which dispatches every parameter through a static table to handlers
 * that add rates or flat values, and is re-added to m_CurrentEffectData. CalcParameter then
 * derives the corrections from the unit's base stats and UpdateFlagParam rebuilds the on/off
 * flags. Rates are in units of 1/10000, and the Calc* methods apply per-school rates to a value
 * the caller passes in.
 */
using System.Collections.Generic;
using System.Linq;

namespace Battle
{
	/// <summary>
	/// 特殊効果情報.
	/// </summary>
	public class EffectiveSpecialEffectData
	{
		/// <summary>
		/// Apply and every update read this for effect_id, effect_type, timing, use and turn
		/// limits, and the parameter list.
		/// </summary>
		public readonly LantaTec.SpecialEffectData data	= null;	// 特殊効果データリソース
		/// <summary>
		/// Counts up, not down: UpdateEffect adds one each time the effect's timing matches, and
		/// the effect is dropped once the count reaches data.effect_num, where 0 means no limit.
		/// </summary>
		public int current_num		= 0;					// 効果の発動回数(一射中は残り何回使えるのか)
		/// <summary>
		/// Counts elapsed turns; UpdateEffectTurn drops the effect once this reaches
		/// data.effect_turn, where 0 means it never expires by turns.
		/// </summary>
		public int current_turn		= 0;					// 効果の発動回数(何ターン効果を保持しているのか)

		/*---------------------------------------------------
			Constructor
		---------------------------------------------------*/
		private EffectiveSpecialEffectData(){}
		/// <summary>
		/// Both counters start at zero, so a fresh effect has its full count of uses and turns
		/// ahead of it.
		/// </summary>
		public EffectiveSpecialEffectData(LantaTec.SpecialEffectData _data)
		{
			this.data			= _data;
			this.current_num	= 0;
			this.current_turn	= 0;
		}
	}

	/// <summary>
	/// 特殊効果用ヘルパー
	/// </summary>
	public class SpecialEffectWork
	{}
	

	/// <summary>
	/// 特殊効果.
	/// </summary>
	public class SpecialEffect
	{
		// パラメータ区分
		private enum ParamType
		{
			/// <summary>
			/// Members index m_AdjustParams, so their order sets each array slot; Attack starts at
			/// 0 and the values run consecutively.
			/// </summary>
			Attack			= 0,
			Defense			,
			Agility			,
			Dexterity		,
			MoveSpeed		,
			RotateSpeed		,
			AttackSpeed		,
			DamageUp		,
			DamageDown		,
			Attribute		,
			SlipDamage		,
			SlipRecover		,

			/// <summary>
			/// Count of parameter kinds, used to size m_AdjustParams and to bound the CalcParameter
			/// loop; new kinds must go above it.
			/// </summary>
			PARAM_NUM		,
		}

		// 所属別補正パラメータ区分
		private enum SchoolParamType
		{
			/// <summary>
			/// Indexes the per-school arrays held in m_SchoolAdjustParams.
			/// </summary>
			SchoolDamageUp	= 0,
			SchoolDamageDown,
			SchoolAgilityUp,
			SchoolDexterityUp,

			/// <summary>
			/// Sizes each per-school array created lazily by AddSchoolAbsoluteValue and
			/// AddSchoolRatioValue.
			/// </summary>
			PARAM_NUM		,
		}

		// パラメータの補正率や補正値をまとめたもの
		private struct AdjustParam
		{
			public int absValue;		// 補正値
			/// <summary>
			/// Rate in units of 1/10000 of baseValue (see RATIO_DIV_VAL), summed over all active
			/// effects.
			/// </summary>
			public int ratioValue;		// 補正率
			public int baseValue;		// 補正前の値
			/// <summary>
			/// Holds the correction itself, absValue plus baseValue times the rate, not baseValue
			/// plus that correction; for example base 200 with ratio 1500 gives 30.
			/// </summary>
			public int resultValue;		// 補正後の値
		}

		// 補正乗算パラメータ
		private AdjustParam[]							m_AdjustParams			= new AdjustParam[(int)ParamType.PARAM_NUM];
		// 所属別補正乗算パラメータ
		private Dictionary<int, AdjustParam[]>			m_SchoolAdjustParams	= new Dictionary<int, AdjustParam[]>();

		// 実行可能特効の最大数
		private int m_SpecialEffectMax		= 0;
		// 現在実行中の特効
		private List<EffectiveSpecialEffectData>		m_CurrentEffectData		= new List<EffectiveSpecialEffectData>();
		// 実行予定中の特効
		private List<EffectiveSpecialEffectData>		m_WorkEffectData		= new List<EffectiveSpecialEffectData>();
		// フラグ型パラメータ
		private List<int>	m_FlagParams			= new List<int>();
		// 重複再生可能かフラグ
		private bool		m_IsEnableOverlap		= false;

		/// <summary>
		/// A ratio of 10000 is 100 percent, so 1500 means 15 percent.
		/// </summary>
		private const float	RATIO_DIV_VAL			= 10000.0f;				// パーセンテージ計算用除数


		/// <summary>
		/// 特殊効果ファンクションポインタ
		/// </summary>
		private static Dictionary<int, SpecialEffectApplyDelegate>		s_SpecialEffectApplyFuncs	= null;	


		/*---------------------------------------------------
			Constructor
		---------------------------------------------------*/
		private SpecialEffect(){}
		/// <summary>
		/// The dispatch table is static, so it is built by the first instance and reused by all
		/// later ones.
		/// </summary>
		public SpecialEffect(int SpecialEffectMax, bool enable_overlap)
		{
			m_SpecialEffectMax	= SpecialEffectMax;
			m_IsEnableOverlap	= enable_overlap;
			InitSpecialEffectApplyFuncs();
		}


		/*---------------------------------------------------
			property accesser
		---------------------------------------------------*/
		// 攻撃力値
		public int attack
		{
			// Like the other stat properties, returns only the correction computed by the last
			// CalcParameter call, and 0 before any Apply, Reset or update call.
			get { return m_AdjustParams[(int)ParamType.Attack].resultValue; }
		}
		// 防御力値
		public int defense
		{
			get { return m_AdjustParams[(int)ParamType.Defense].resultValue; }
		}
		// 機動力値
		public int agility
		{
			get { return m_AdjustParams[(int)ParamType.Agility].resultValue; }
		}
		// 操作込値
		public int dexterity
		{
			get { return m_AdjustParams[(int)ParamType.Dexterity].resultValue; }
		}
		// 移動速度値
		public int moveSpeed
		{
			get { return m_AdjustParams[(int)ParamType.MoveSpeed].resultValue; }
		}
		// 旋回速度値
		public int rotateSpeed
		{
			get { return m_AdjustParams[(int)ParamType.RotateSpeed].resultValue; }
		}
		// 装填速度値
		public int attackSpeed
		{
			get { return m_AdjustParams[(int)ParamType.AttackSpeed].resultValue; }
		}
		// 属性
		public int attribute
		{
			// Returns absValue rather than resultValue because attribute effects are merged as
			// bits with OR, not scaled by a rate.
			get { return m_AdjustParams[(int)ParamType.Attribute].absValue; }
		}
		// 継続ダメージ値
		public int slipDamage
		{
			get { return m_AdjustParams[(int)ParamType.SlipDamage].resultValue; }
		}
		// 継続回復値
		public int slipRecover
		{
			get { return m_AdjustParams[(int)ParamType.SlipRecover].resultValue; }
		}
		// 再生中の効果リスト アクセッサ
		public List<EffectiveSpecialEffectData> currentEffectList
		{
			// Returns the live list, so callers see each rebuild and any change they make to it is
			// carried into the next rebuild.
			get { return this.m_CurrentEffectData; }
		}


		/*---------------------------------------------------
			各種アクセサ
		---------------------------------------------------*/
		public bool CheckEvasionFix()		{ return CheckFlagParam((int) LantaTec.SpecialEffectData.Effect_Type.EVASION_FIX); }
		/// <summary>
		/// Each check is true only if an effect in the current list carries that flag type with
		/// param1 equal to 1, as collected by the last UpdateFlagParam call.
		/// </summary>
		public bool CheckAttackFix()		{ return CheckFlagParam((int) LantaTec.SpecialEffectData.Effect_Type.FIXED_ATTACK_DAMAGE); }
		public bool CheckAttackLimit()		{ return CheckFlagParam((int) LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_ATTACK); }
		public bool CheckMoveLimit()		{ return CheckFlagParam((int) LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_MOVE); }
		public bool CheckLeaderSkillLimit()	{ return CheckFlagParam((int) LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_LEADER_SKILL); }
		public bool CheckTeamSkillLimit()	{ return CheckFlagParam((int) LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_TEAM_SKILL); }


		/*---------------------------------------------------
			便利アクセス
		---------------------------------------------------*/
		/// <summary>
		/// ダメージにボーナスを反映する.
		/// </summary>
		/// <param name="attacker">攻撃者</param>
		/// <param name="target">被害者</param>
		/// <param name="damage">計算前のダメージ</param>
		/// <returns>計算後のダメージ</returns>
		public int CalcDamageBonus(BattlePanzer attacker, BattlePanzer target, int damage)
		{
			// Without both units, or when the target leader's school has no entry, abs and ratio
			// stay 0 and the damage only passes through the floor below.
			int absValue		= 0;
			int ratioValue		= 0;

			// 特定の相手にのみダメージボーナスがある場合は、その情報を設定
			if( attacker != null && target != null ){
				// The bonus is keyed by the target leader's school, so a school damage-up effect
				// raises damage dealt to units led from that school.
				BattleCrewData leaderChara = target.leaderChara;

				if( leaderChara != null && m_SchoolAdjustParams.ContainsKey( leaderChara.school_id ) ){
					absValue	= m_SchoolAdjustParams[ leaderChara.school_id ][ (int)SchoolParamType.SchoolDamageUp ].absValue;
					ratioValue	= m_SchoolAdjustParams[ leaderChara.school_id ][ (int)SchoolParamType.SchoolDamageUp ].ratioValue;
				}
			}

			// Adds the correction to the damage: damage 1000 with a school ratio of 2500 gives
			// 1000 + 250 = 1250.
			int calcValue		= damage + CalcParameterCore( damage, absValue, ratioValue );

			// A ratio below -10000 or a negative flat value could make the sum negative, so the
			// result is floored at 0.
			if( 0 > calcValue ){
				calcValue = 0;
			}

			return calcValue;
		}
	
		/// <summary>
		/// ダメージを減衰する.
		/// </summary>
		/// <param name="attacker">攻撃者</param>
		/// <param name="target">被害者</param>
		/// <param name="damage">計算前のダメージ</param>
		/// <returns>計算後のダメージ</returns>
		public int CalcDamageCut(BattlePanzer attacker, BattlePanzer target, int damage)
		{
			int absValue		= 0;
			int ratioValue		= 0;

			// 特定の相手にのみダメージ減衰がある場合は、その情報を設定
			if( attacker != null && target != null ){
				// Unlike CalcDamageBonus, the lookup uses the attacker leader's school.
				BattleCrewData leaderChara = attacker.leaderChara;

				if( leaderChara != null && m_SchoolAdjustParams.ContainsKey( leaderChara.school_id ) ){
					absValue	= m_SchoolAdjustParams[ leaderChara.school_id ][ (int)SchoolParamType.SchoolDamageDown ].absValue;
					ratioValue	= m_SchoolAdjustParams[ leaderChara.school_id ][ (int)SchoolParamType.SchoolDamageDown ].ratioValue;
				}
			}

			// SchoolDamageDown rates are stored negated by their handler, so a param2 of 3000
			// becomes -3000 and damage 1000 comes out as 700.
			int calcValue		= damage + CalcParameterCore( damage, absValue, ratioValue );

			if( 0 > calcValue ){
				calcValue = 0;
			}

			return calcValue;
		}
	
		/// <summary>
		/// 操作錬度にボーナスを反映する.
		/// </summary>
		/// <param name="attacker">攻撃者</param>
		/// <param name="target">被害者</param>
		/// <param name="value">計算前の値</param>
		/// <returns>計算後の値</returns>
		public int CalcDexterityBonus(BattlePanzer attacker, BattlePanzer target, int value)
		{
			int absValue		= 0;
			int ratioValue		= 0;

			// 特定の相手にのみダメージボーナスがある場合は、その情報を設定
			if( attacker != null && target != null ){
				// Keyed by the target leader's school, as in CalcDamageBonus.
				BattleCrewData leaderChara = target.leaderChara;

				if( leaderChara != null && m_SchoolAdjustParams.ContainsKey( leaderChara.school_id ) ){
					absValue	= m_SchoolAdjustParams[ leaderChara.school_id ][ (int)SchoolParamType.SchoolDexterityUp ].absValue;
					ratioValue	= m_SchoolAdjustParams[ leaderChara.school_id ][ (int)SchoolParamType.SchoolDexterityUp ].ratioValue;
				}
			}

			// Same arithmetic as the damage methods: value 50 with ratio 2000 gives 60, and a
			// negative sum is floored at 0.
			int calcValue		= value + CalcParameterCore( value, absValue, ratioValue );

			if( 0 > calcValue ){
				calcValue = 0;
			}

			return calcValue;
		}
	
		/// <summary>
		/// 機動力にボーナスを反映する.
		/// </summary>
		/// <param name="attacker">攻撃者</param>
		/// <param name="target">被害者</param>
		/// <param name="value">計算前の値</param>
		/// <returns>計算後の値</returns>
		public int CalcAgilityBonus(BattlePanzer attacker, BattlePanzer target, int value)
		{
			int absValue		= 0;
			int ratioValue		= 0;

			// 特定の相手にのみダメージボーナスがある場合は、その情報を設定
			if( attacker != null && target != null ){
				// Keyed by the attacker leader's school, as in CalcDamageCut.
				BattleCrewData leaderChara = attacker.leaderChara;

				if( leaderChara != null && m_SchoolAdjustParams.ContainsKey( leaderChara.school_id ) ){
					absValue	= m_SchoolAdjustParams[ leaderChara.school_id ][ (int)SchoolParamType.SchoolAgilityUp ].absValue;
					ratioValue	= m_SchoolAdjustParams[ leaderChara.school_id ][ (int)SchoolParamType.SchoolAgilityUp ].ratioValue;
				}
			}

			// Value 400 with ratio 1000 gives 440; a negative sum is floored at 0.
			int calcValue		= value + CalcParameterCore( value, absValue, ratioValue );

			if( 0 > calcValue ){
				calcValue = 0;
			}

			return calcValue;
		}

		/// <summary>
		/// 装填速度に装填速度計算値に補正を加える
		/// </summary>
		/// <param name="load_speed">補正前の装填速度</param>
		public int CalcViewLoadSpeed(int load_speed)
		{
			// AttackSpeedUp stores a negated rate against the attack interval, so negating it
			// again gives a positive figure for faster loading.
			int ratio = -m_AdjustParams[(int)ParamType.AttackSpeed].ratioValue;
			// Returns only the correction, not load_speed plus it: load_speed 1000 with an
			// AttackSpeedUp param1 of 2000 yields 200.
			int ret = CalcParameterCore(load_speed, 0, ratio);
			return ret;
		}


		/// <summary>
		/// 特殊効果を適用する.
		/// </summary>
		/// <param name="myself">自分自身へのパラメータ反映</param>
		/// <param name="effect_data">実行する予定の特効</param>
		/// <returns>true:追加成功 false:追加失敗</returns>
		public bool Apply(BattlePanzer myself, EffectiveSpecialEffectData effect_data)
		{
			// 重ねがけされている場合は新規メッセージとして作成しない
			if( 0 < m_CurrentEffectData.Count ){
				// An effect is refused when any current effect has the same effect_id or the same
				// effect_type, so Apply never adds a second effect of a type already active.
				foreach(var effData in m_CurrentEffectData){
					if(    effData.data.effect_id   == effect_data.data.effect_id
					    || effData.data.effect_type == effect_data.data.effect_type ){
						return false;
					}
				}
			}
			// 最大再生種別数を超えているので実行しない
			if( !m_IsEnableOverlap &&
				m_CurrentEffectData.Count >= m_SpecialEffectMax ){
				// With overlap disabled a full list refuses new effects; with overlap enabled the
				// new effect is accepted and the oldest ones are dropped below.
				return false;
			}

			// 実行予定に足して現在実行中の中から最大数以下のみ残す
			m_WorkEffectData.AddRange( m_CurrentEffectData );
			m_WorkEffectData.Add( effect_data );

			m_CurrentEffectData.Clear();
			// Accumulators must be zeroed before reapplying, since handlers only add to them;
			// without this every kept effect would be counted again.
			Clear();

			int listCount		= m_WorkEffectData.Count;
			// Keeps the newest m_SpecialEffectMax entries: with a maximum of 3 and 4 entries the
			// loop starts at index 1, discarding the oldest.
			int listStartIndex	= (listCount > m_SpecialEffectMax) ? (listCount - m_SpecialEffectMax) : 0;

			for( int i = listStartIndex; i < listCount; i++ ){
				ApplyCore( myself, m_WorkEffectData[i] );	// 特殊効果を適用
				m_CurrentEffectData.Add( m_WorkEffectData[i] );	// 現在実行中のデータとして登録
			}

			// Must run after every effect has been reapplied, because it turns the summed rates
			// into corrections against the unit's current base stats.
			CalcParameter( myself.parameter );	// パラメータ計算
			// Reads m_CurrentEffectData, so it has to follow the rebuild of that list.
			UpdateFlagParam();						// フラグ型パラメータ設定

			// The work list is only a scratch buffer and must be empty for the next call, which
			// appends to it.
			m_WorkEffectData.Clear();

			return true;
		}

		/// <summary>
		/// 特殊効果をクリアする.
		/// </summary>
		/// <param name="myself">預かり物</param>
		public void Reset( BattlePanzer myself )
		{
			// With every accumulator zeroed, the CalcParameter call below sets all corrections to
			// 0 and UpdateFlagParam leaves no flags set.
			Clear();
			m_CurrentEffectData.Clear();
			m_WorkEffectData.Clear();

			CalcParameter( myself.parameter );	// パラメータ計算
			UpdateFlagParam();						// フラグ型パラメータ設定
		}

		/// <summary>
		/// 特殊効果を更新する.
		/// </summary>
		/// <param name="myself">預かり物</param>
		/// <param name="_timing">データのタイミング(1発射時,2着弾時,3被弾時,4命中時)</param>
		public void UpdateEffect( BattleParameter myself, int _timing )
		{
			// Moves the current list into the work list so only effects that survive this update
			// are re-added.
			m_WorkEffectData.AddRange( m_CurrentEffectData );
			m_CurrentEffectData.Clear();
			Clear();

			if( 0 < m_WorkEffectData.Count ){
				foreach( var current_effect in m_WorkEffectData ){
					if( null == current_effect ){
						// Null entries are skipped and so removed from the list.
						continue;
					}
					// タイミングが違う場合は回数加算を行わない
					if( current_effect.data.effect_timing != _timing ){
						// Effects with another timing are reapplied and kept with their count
						// unchanged.
						ApplyCore( null, current_effect );				// 特殊効果を適用
						m_CurrentEffectData.Add( current_effect );		// 現在実行中のデータとして登録
						continue;
					}

					// Counted before the check, so this call itself uses up one activation.
					current_effect.current_num++;

					// 発動回数が残っていたら維持かつ再度再生、発動回数が0以下になったら削除
					if( 0 == current_effect.data.effect_num || current_effect.data.effect_num > current_effect.current_num ){
						ApplyCore( null, current_effect );				// 特殊効果を適用
						m_CurrentEffectData.Add( current_effect );		// 現在実行中のデータとして登録
					}
				}
			}

			// Recomputed even when no effect survives, which resets every correction to 0.
			CalcParameter( myself );							// パラメータ計算
			UpdateFlagParam();									// フラグ型パラメータ設定

			m_WorkEffectData.Clear();
		}

		/// <summary>
		/// 特殊効果の効果ターンを、ターン経過に応じて更新する
		/// </summary>
		/// <param name="myself">パネル</param>
		public void UpdateEffectTurn( BattleParameter myself )
		{
			// Every effect ages by one turn here, whatever its timing.
			m_WorkEffectData.AddRange( m_CurrentEffectData );
			m_CurrentEffectData.Clear();
			Clear();

			if( 0 < m_WorkEffectData.Count )
			{
				foreach( var current_effect_data in m_WorkEffectData )
				{
					if( null == current_effect_data ){
						continue;
					}

					current_effect_data.current_turn	++;

					// effect_turn 0 never expires; effect_turn 2 keeps the effect after the first
					// turn (current_turn 1) and drops it after the second.
					if( 0 == current_effect_data.data.effect_turn || 
						current_effect_data.data.effect_turn > current_effect_data.current_turn )
					{
						ApplyCore( null, current_effect_data );
						m_CurrentEffectData.Add( current_effect_data );
					}
				}
			}

			CalcParameter( myself );							// パラメータ計算
			UpdateFlagParam();									// フラグ型パラメータ設定

			m_WorkEffectData.Clear();
		}



		/// <summary>
		/// 指定したエフェクトタイプの効果のターンを、ターン経過に応じて更新する
		/// </summary>
		/// <param name="myself">パラメータ</param>
		/// <param name="effect_type">対象とする効果タイプ</param>
		/// <param name="update_turn">変化させるターン数</param>
		/// <returns>指定したエフェクトがかかってたかどうか</returns>
		public bool UpdateEffectTurn( BattleParameter myself , int effect_type, int update_turn)
		{
			m_WorkEffectData.AddRange( m_CurrentEffectData );
			m_CurrentEffectData.Clear();
			Clear();

			bool isChange = false;

			if( 0 < m_WorkEffectData.Count ) {
				foreach( var current_effect_data in m_WorkEffectData ){
					// Entries without data are skipped here and so removed.
					if( null == current_effect_data || current_effect_data.data == null ){
						continue;
					}

					// 指定したｴﾌｪｸﾄ以外は一旦覚えていた状態に戻す
					if(current_effect_data.data.effect_type != effect_type)
					{
						// Effects of other types are reapplied unchanged so their contributions
						// survive the Clear above.
						ApplyCore( null, current_effect_data );
						m_CurrentEffectData.Add( current_effect_data );
						continue;
					}

					// update_turn is added as given, so one call can age an effect by several
					// turns.
					current_effect_data.current_turn += update_turn;

					// With update_turn 0 a matching effect is not re-added, so it is removed
					// outright; otherwise it stays until current_turn reaches effect_turn.
					if( 0 != update_turn)
					{
						if ( 0 == current_effect_data.data.effect_turn ||
								current_effect_data.data.effect_turn > current_effect_data.current_turn )
						{
							ApplyCore( null, current_effect_data );
							m_CurrentEffectData.Add( current_effect_data );
						}
					}

					// Set for every matching effect, kept or removed, so the return value tells
					// whether that type was present at all.
					isChange = true;
				}
			}

			CalcParameter( myself );							// パラメータ計算
			UpdateFlagParam();									// フラグ型パラメータ設定

			m_WorkEffectData.Clear();

			return isChange;
		}



		/// <summary>
		/// 特殊効果を各種パラメータを正当毎に復元する.
		/// </summary>
		private void Clear()
		{
			// Handlers only add or OR into these fields, so all four are zeroed before any
			// reapplication.
			for( int i = 0, pos = m_AdjustParams.Length; i < pos; i++ ){
				m_AdjustParams[i].absValue		= 0;
				m_AdjustParams[i].ratioValue	= 0;
				m_AdjustParams[i].baseValue		= 0;
				m_AdjustParams[i].resultValue	= 0;
			}

			// Per-school entries are discarded rather than zeroed; the handlers recreate them for
			// each school still referenced by an active effect.
			m_SchoolAdjustParams.Clear();
			m_FlagParams.Clear();
		}

		/// <summary>
		/// パラメータに特殊効果を反映する.
		/// </summary>
		/// <param name="myself">計算結果を反映するパラメータ</param>
		private void CalcParameter( BattleParameter myself )
		{
			BattleParameter bp = (BattleParameter)myself;

			// Base values are read from the unit's parameters on every call, so corrections follow
			// changes to the base stats.
			m_AdjustParams[(int)ParamType.Attack].baseValue				= bp.attack;
			m_AdjustParams[(int)ParamType.Defense].baseValue			= bp.defense;
			m_AdjustParams[(int)ParamType.Agility].baseValue			= bp.agility;
			m_AdjustParams[(int)ParamType.Dexterity].baseValue			= bp.dexterity;
			m_AdjustParams[(int)ParamType.MoveSpeed].baseValue			= bp.moveSpeedPerSec;
			m_AdjustParams[(int)ParamType.RotateSpeed].baseValue		= bp.rotateSpeedPerSec;
			// Attack speed is measured as an interval in milliseconds, which is why the attack
			// speed handlers invert their signs.
			m_AdjustParams[(int)ParamType.AttackSpeed].baseValue		= bp.attackIntervalMSec;
			// Slip damage and recovery rates are taken against max life: maxLife 5000 with ratio
			// 500 gives a correction of 250.
			m_AdjustParams[(int)ParamType.SlipDamage].baseValue			= bp.maxLife;
			m_AdjustParams[(int)ParamType.SlipRecover].baseValue		= bp.maxLife;

			// DamageUp, DamageDown and Attribute get no base value, so their result equals their
			// absValue.
			for( int i = 0, pos = (int)ParamType.PARAM_NUM; i < pos; i++ ){
				m_AdjustParams[i].resultValue = CalcParameterCore( m_AdjustParams[i].baseValue, m_AdjustParams[i].absValue, m_AdjustParams[i].ratioValue );
			}
		}

		/// <summary>
		/// 特殊効果のフラグ型パラメータを更新する.
		/// </summary>
		private void UpdateFlagParam()
		{
			m_FlagParams.Clear();

			// With no active effects every flag stays off.
			if( 0 == m_CurrentEffectData.Count ){
				return;
			}

			// 現在稼動中の特殊効果のうちフラグ型のパラメータを調べる
			foreach( var effectData in m_CurrentEffectData ){
				if( null == effectData || null == effectData.data || null == effectData.data.param || 0 == effectData.data.param.Length ){
					continue;
				}
				foreach( var param in effectData.data.param ){
					// A parameter sets its flag only when its type is one of the flag types and
					// param1 equals 1; the Contains check keeps each type listed once.
					if( null == param || 1 != param.param1 || !IsFlagParam( param.param_type ) || true == m_FlagParams.Contains( param.param_type ) ){
						continue;
					}

					// フラグ型パラメータを見つけたら追加
					m_FlagParams.Add( param.param_type );
				}
			}
		}

		/// <summary>
		/// フラグ型パラメータかどうかを問い合わせる.
		/// </summary>
		/// <param name="param_type">パラメータ種別</param>
		/// <returns>true:フラグ型 false:他タイプ</returns>
		private bool IsFlagParam( int param_type )
		{
			// These six types have empty handlers in the dispatch table; their effect shows only
			// through the flag list.
			switch( param_type ){
			case (int)LantaTec.SpecialEffectData.Effect_Type.EVASION_FIX:				// 回避率固定
			case (int)LantaTec.SpecialEffectData.Effect_Type.FIXED_ATTACK_DAMAGE:		// 攻撃ダメージ固定LOCK
			case (int)LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_ATTACK:		// アクションLOCK(射撃)
			case (int)LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_MOVE:		// アクションLOCK(移動)
			case (int)LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_LEADER_SKILL:// アクションLOCK(ﾘｰﾀﾞｰｽｷﾙ)
			case (int)LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_TEAM_SKILL:	// アクションLOCK(ﾁｰﾑｽｷﾙ)
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// フラグ型パラメータの結果を問い合わせる.
		/// </summary>
		/// <param name="param_type">パラメータ種別</param>
		private bool CheckFlagParam( int param_type )
		{
			// Linear search; the list holds at most six distinct types, one per flag type.
			return m_FlagParams.Contains( param_type );
		}

		/// <summary>
		/// 実パラメータに補正値・補正％を加算
		/// </summary>
		private int CalcParameterCore( int base_val, int abs_val, int ratio_val )
		{
			// The product is formed in int, divided as float and truncated toward zero: abs 5,
			// base 200 and ratio 1500 give 5 + 30 = 35, and base 333 with ratio 1000 gives 33.
			return abs_val + (int)((base_val * ratio_val) / RATIO_DIV_VAL);
		}


		/// <summary>
		/// パラメータ反映方法をいくつか定義
		/// </summary>
		private void InitSpecialEffectApplyFuncs()
		{
			// Only the first call fills the table; it holds static methods only, so one table
			// serves every instance.
			if( null == s_SpecialEffectApplyFuncs ){
				s_SpecialEffectApplyFuncs = new Dictionary<int, SpecialEffectApplyDelegate>();

				// 攻撃力増加特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_ATTACK_UP] = SpecialEffectApply_AttackUp;
				// 攻撃力減少特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_ATTACK_DOWN] = SpecialEffectApply_AttackDown;
				// 防御力増加特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_DIFENCE_UP] = SpecialEffectApply_DefenseUp;
				// 防御力減少特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_DIFENCE_DOWN] = SpecialEffectApply_DefenseDown;
				// 機動力増加特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_AGILITY_UP] = SpecialEffectApply_AgilityUp;
				// 機動力減少特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_AGILITY_DOWN] = SpecialEffectApply_AgilityDown;
				// 操作錬度増加特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_SUBJECTIVE_SKILL_UP] = SpecialEffectApply_DexterityUp;
				// 操作錬度減少特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_SUBJECTIVE_SKILL_DOWN] = SpecialEffectApply_DexterityDown;
				// 移動速度増加特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.SPEED_UP] = SpecialEffectApply_MoveSpeedUp;
				// 移動速度減少特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.SPEED_DOWN] = SpecialEffectApply_MoveSpeedDown;
				// 装填速度増加特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.ATTACK_FREQUENCY_UP] = SpecialEffectApply_AttackSpeedUp;
				// 装填速度減少特殊効果
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.ATTACK_FREQUENCY_DOWN] = SpecialEffectApply_AttackSpeedDown;
				// 継続ダメージ固定値
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.CONTINUOUS_DAMAGE_FIXED] = SpecialEffectApply_SlipDamageValue;
				// 継続ダメージ割合値
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.CONTINUOUS_DAMAGE_PERCENT] = SpecialEffectApply_SlipDamageRate;
				// 継続回復固定値
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.CONTINUOUS_RECOVERY_FIXED] = SpecialEffectApply_SlipRecoverValue;
				// 継続回復割合値
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.CONTINUOUS_RECOVERY_PERCENT] = SpecialEffectApply_SlipRecoverRate;
				// 属性
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.ATTRIBUTE] = SpecialEffectApply_AddAttribute;

				// 攻撃ダメージ固定値
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.FIXED_ATTACK_DAMAGE] = SpecialEffectApply_AttackFix;
				// 回避率固定値
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.EVASION_FIX] = SpecialEffectApply_EvasionFix;
				// アクションLOCK(射撃)
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_ATTACK] = SpecialEffectApply_AttackLimit;
				// アクションLOCK(移動)
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_MOVE] = SpecialEffectApply_MoveLimit;
				// アクションLOCK(リーダースキル)
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_LEADER_SKILL] = SpecialEffectApply_LeaderSkillLimit;
				// アクションLOCK(チームスキル)
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.ACTION_LOCK_TEAM_SKILL] = SpecialEffectApply_TeamSkillLimit;

				// 複数効果対応 所属別与ダメージ増加
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_SCHOOL_ATTACK_UP] = SpecialEffectApply_SchoolDamageUp;
				// 複数効果対応 所属別被ダメージ増加
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_SCHOOL_DIFENCE_UP] = SpecialEffectApply_SchoolDamageDown;
				// 複数効果対応 所属別機動力増加
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_SCHOOL_AGILITY_UP] = SpecialEffectApply_SchoolAgilityUp;
				// 複数効果対応 所属別操作込め増加
				s_SpecialEffectApplyFuncs[(int)LantaTec.SpecialEffectData.Effect_Type.UNIT_SCHOOL_SUBJECTIVE_SKILL_UP] = SpecialEffectApply_SchoolDexterityUp;
			}
		}
		/// <summary>
		/// Handlers are static and receive the instance explicitly, which lets the single static
		/// table serve all instances.
		/// </summary>
		private delegate void SpecialEffectApplyDelegate( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data );	// パラメータ反映用FP

		/// <summary>
		/// 特殊効果適用 各項目に直接反映させる
		/// </summary>
		/// <param name="target">特効を受ける対象</param>
		/// <param name="data">特殊効果情報</param>
		private void ApplyCore( BattlePanzer target, EffectiveSpecialEffectData data )
		{
			if( null == data.data || null == data.data.param ){
				return;
			}

			// One effect may carry several parameters; each is dispatched by its own param_type.
			foreach( var param in data.data.param ){	// 1つの特殊効果で複数のパラメータを指定できる
				if( true == s_SpecialEffectApplyFuncs.ContainsKey( param.param_type ) ){
					s_SpecialEffectApplyFuncs[param.param_type]( this, target, param );
				}
				else{
					// Unregistered parameter types are logged and skipped, leaving the
					// accumulators unchanged.
					CMNDebug.LogWarning( "unknown param type. effect_id=" + data.data.effect_id + " param_type=" + param.param_type );
				}
			}
		}
		/// <summary>
		/// Flat values from several effects are summed.
		/// </summary>
		private static void AddAbsoluteValue( SpecialEffect myself, ParamType type, int value )
		{
			myself.m_AdjustParams[(int)type].absValue += value;
		}
		private static void OrAbsoluteValue( SpecialEffect myself, ParamType type, int value )
		{
			// Attribute values are merged as bit flags, so applying the same bits twice changes
			// nothing.
			myself.m_AdjustParams[(int)type].absValue |= value;
		}
		private static void AddRatioValue( SpecialEffect myself, ParamType type, int value )
		{
			// Rates from several effects are summed: +1500 and -500 give +1000, or 10 percent.
			myself.m_AdjustParams[(int)type].ratioValue += value;
		}

		private static void AddSchoolAbsoluteValue( SpecialEffect myself, int school_id, SchoolParamType type, int value )
		{
			if( true == myself.m_SchoolAdjustParams.ContainsKey( school_id ) ){
				myself.m_SchoolAdjustParams[school_id][(int)type].absValue += value;
			}
			else{
				// The first value for a school creates a zeroed array for all school parameter
				// kinds, so unset kinds read as 0 in the Calc* methods.
				myself.m_SchoolAdjustParams.Add( school_id, new AdjustParam[(int)SchoolParamType.PARAM_NUM] );
				myself.m_SchoolAdjustParams[school_id][(int)type].absValue += value;
			}
		}
		private static void AddSchoolRatioValue( SpecialEffect myself, int school_id, SchoolParamType type, int value )
		{
			if( true == myself.m_SchoolAdjustParams.ContainsKey( school_id ) ){
				myself.m_SchoolAdjustParams[school_id][(int)type].ratioValue += value;
			}
			else{
				// Same lazy creation as in AddSchoolAbsoluteValue.
				myself.m_SchoolAdjustParams.Add( school_id, new AdjustParam[(int)SchoolParamType.PARAM_NUM] );
				myself.m_SchoolAdjustParams[school_id][(int)type].ratioValue += value;
			}
		}

		private static void SpecialEffectApply_AttackUp( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			// param1 is a rate in 1/10000 units; the Down handlers pass it negated so one sum
			// holds both directions.
			AddRatioValue( myself, ParamType.Attack, data.param1 );
		}
		private static void SpecialEffectApply_AttackDown( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddRatioValue( myself, ParamType.Attack, -data.param1 );
		}
		private static void SpecialEffectApply_DefenseUp( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddRatioValue( myself, ParamType.Defense, data.param1 );
		}
		private static void SpecialEffectApply_DefenseDown( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddRatioValue( myself, ParamType.Defense, -data.param1 );
		}
		private static void SpecialEffectApply_AgilityUp( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddRatioValue( myself, ParamType.Agility, data.param1 );
		}
		private static void SpecialEffectApply_AgilityDown( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddRatioValue( myself, ParamType.Agility, -data.param1 );
		}
		private static void SpecialEffectApply_DexterityUp( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddRatioValue( myself, ParamType.Dexterity, data.param1 );
		}
		private static void SpecialEffectApply_DexterityDown( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddRatioValue( myself, ParamType.Dexterity, -data.param1 );
		}
		private static void SpecialEffectApply_MoveSpeedUp( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			// One speed effect scales move speed and rotation speed by the same rate.
			AddRatioValue( myself, ParamType.MoveSpeed, data.param1 );
			AddRatioValue( myself, ParamType.RotateSpeed, data.param1 );
		}
		private static void SpecialEffectApply_MoveSpeedDown( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddRatioValue( myself, ParamType.MoveSpeed, -data.param1 );
			AddRatioValue( myself, ParamType.RotateSpeed, -data.param1 );
		}
		private static void SpecialEffectApply_AttackSpeedUp( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			// Inverted sign: faster loading shortens the attack interval, so an Up effect adds a
			// negative rate (interval 1000 ms with param1 2000 gives a correction of -200).
			AddRatioValue( myself, ParamType.AttackSpeed, -data.param1 );
		}
		private static void SpecialEffectApply_AttackSpeedDown( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			// Slower loading lengthens the interval, so the rate is added as given.
			AddRatioValue( myself, ParamType.AttackSpeed, data.param1 );
		}
		private static void SpecialEffectApply_DamageUp( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddRatioValue( myself, ParamType.DamageUp, data.param1 );
		}
		private static void SpecialEffectApply_DamageDown( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddRatioValue( myself, ParamType.DamageDown, -data.param1 );
		}
		private static void SpecialEffectApply_SlipDamageValue( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			// param1 is added as a flat amount, not as a rate.
			AddAbsoluteValue( myself, ParamType.SlipDamage, data.param1 );
		}
		private static void SpecialEffectApply_SlipDamageRate( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			// A rate against max life, as set up in CalcParameter.
			AddRatioValue( myself, ParamType.SlipDamage, data.param1 );
		}
		private static void SpecialEffectApply_SlipRecoverValue( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddAbsoluteValue( myself, ParamType.SlipRecover, data.param1 );
		}
		private static void SpecialEffectApply_SlipRecoverRate( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddRatioValue( myself, ParamType.SlipRecover, data.param1 );
		}
		private static void SpecialEffectApply_AddAttribute( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			// Merged with OR into the attribute bits.
			OrAbsoluteValue( myself, ParamType.Attribute, data.param1 );
		}
		

		// 効果＆チームスキルによる変化
		private static void SpecialEffectApply_AttackFix( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{}
		private static void SpecialEffectApply_EvasionFix( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
		}
		private static void SpecialEffectApply_AttackLimit( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
		}
		private static void SpecialEffectApply_MoveLimit( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
		}
		private static void SpecialEffectApply_LeaderSkillLimit( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
		}
		private static void SpecialEffectApply_TeamSkillLimit( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
		}

		// 所属地別ダメージ変化
		private static void SpecialEffectApply_SchoolDamageUp( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			// param1 selects the school and param2 is the rate applied to values keyed by that
			// school in the Calc* methods.
			AddSchoolRatioValue( myself, data.param1, SchoolParamType.SchoolDamageUp, data.param2 );
		}
		private static void SpecialEffectApply_SchoolDamageDown( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			// Stored negated so CalcDamageCut can add it and reduce the damage.
			AddSchoolRatioValue( myself, data.param1, SchoolParamType.SchoolDamageDown, -data.param2 );
		}
		private static void SpecialEffectApply_SchoolAgilityUp( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddSchoolRatioValue( myself, data.param1, SchoolParamType.SchoolAgilityUp, data.param2 );
		}
		private static void SpecialEffectApply_SchoolDexterityUp( SpecialEffect myself, BattlePanzer target, LantaTec.SpecialEffectParamData data )
		{
			AddSchoolRatioValue( myself, data.param1, SchoolParamType.SchoolDexterityUp, data.param2 );
		}
	}
}
