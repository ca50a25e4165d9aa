/// <summary>
/// バトルの計算定数。初期値はサーバーから const_values が来なかった場合の値。
/// 率は千分率(1000 = 1.0)、時間は秒、装填時間はミリ秒。
/// </summary>
public static class BattleConst
{
	/// <summary>
	/// Public and writable. Each of these values keeps its initial value until Initialize is called
	/// with non-null data.
	/// </summary>
	public static int DAMAGE_MIN = 1;
	public static int HIT_RATE_MIN = 100;
	public static int ATTACK_INTERVAL_MIN = 500;
	public static int ATTACK_INTERVAL_BASE_VALUE = 300;
	public static int CRITICAL_HIT_RATE = 50;
	public static int CRITICAL_HIT_ADD_DAMAGE_RATE = 500;
	public static int DAMAGE_RANDOM_RATE_MIN = 900;
	public static int DAMAGE_RANDOM_RATE_MAX = 1100;
	public static int HITRATE_CALC_ADJUST1 = 100;
	public static int HITRATE_CALC_ADJUST2 = 80000;
	public static int DAMAGE_CALC_ADJUST1 = 1000;
	public static int SUPERIOR_BGM_SITUATION_RATE = 300;
	public static int INFERIOR_BGM_SITUATION_RATE = -300;
	public static int READY_POLLING_INTERVAL_SEC = 1;
	public static int FATAL_WAIT_READY_INTERVAL_SEC = 60;
	public static int COMMAND_POLLING_INTERVAL_SEC = 1;
	public static int FATAL_WAIT_COMMAND_INTERVAL_SEC = 60;
	public static int TURN_FINISH_POLLING_INTERVAL_SEC = 1;
	public static int FATAL_WAIT_TURN_FINISH_INTERVAL_SEC = 60;
	public static int FATAL_INTERVAL_APP_SUSPEND_SEC = 30;

	// 値の範囲ごとの係数表(範囲外は1000 = 1.0倍、浮動値は基礎ダメージ100)
	private static BattleConstValueTableData[] s_HitRateAttack = null;
	private static BattleConstValueTableData[] s_HitRateDefense = null;
	private static BattleConstValueTableData[] s_DamageAttack = null;
	private static BattleConstValueTableData[] s_DamageDefence = null;
	private static BattleConstValueTableData[] s_DamageFloating = null;

	/// <summary>
	/// With null data, every value and table stays as it is. Otherwise every field is overwritten,
	/// so a 0 sent by the server replaces the initial value.
	/// </summary>
	public static void Initialize(BattleConstValueData data)
	{
		if (null == data) return;
		DAMAGE_MIN = data.damage_min;
		HIT_RATE_MIN = data.hit_rate_min;
		ATTACK_INTERVAL_MIN = data.attack_interval_min;
		ATTACK_INTERVAL_BASE_VALUE = data.attack_interval_base_value;
		CRITICAL_HIT_RATE = data.critical_hit_rate;
		CRITICAL_HIT_ADD_DAMAGE_RATE = data.critical_hit_add_damage_rate;
		DAMAGE_RANDOM_RATE_MIN = data.damage_random_rate_min;
		DAMAGE_RANDOM_RATE_MAX = data.damage_random_rate_max;
		HITRATE_CALC_ADJUST1 = data.hitrate_calc_adjust1;
		HITRATE_CALC_ADJUST2 = data.hitrate_calc_adjust2;
		DAMAGE_CALC_ADJUST1 = data.damage_calc_adjust1;
		SUPERIOR_BGM_SITUATION_RATE = data.superior_bgm_situation_rate;
		INFERIOR_BGM_SITUATION_RATE = data.inferior_bgm_situation_rate;
		// The arrays are assigned by reference. A null table makes its getter return the default
		// from then on.
		s_HitRateAttack = data.hitrate_attack_coefficient;
		s_HitRateDefense = data.hitrate_defense_coefficient;
		s_DamageAttack = data.damage_attack_coefficient;
		s_DamageDefence = data.damage_defense_coefficient;
		s_DamageFloating = data.damage_floating_value;
		READY_POLLING_INTERVAL_SEC = data.ready_polling_interval_sec;
		FATAL_WAIT_READY_INTERVAL_SEC = data.fatal_wait_ready_interval_sec;
		COMMAND_POLLING_INTERVAL_SEC = data.command_polling_interval_sec;
		FATAL_WAIT_COMMAND_INTERVAL_SEC = data.fatal_wait_command_interval_sec;
		TURN_FINISH_POLLING_INTERVAL_SEC = data.turn_finish_polling_interval_sec;
		FATAL_WAIT_TURN_FINISH_INTERVAL_SEC = data.fatal_wait_turn_finish_interval_sec;
		FATAL_INTERVAL_APP_SUSPEND_SEC = data.fatal_interval_app_suspend_sec;
	}

	/// <summary>
	/// Coefficients are per-mille. For example, dexterity 150 with a row {min 100, max 199, value
	/// 1200} returns 1200, which is 1.2 times. With no matching row it returns 1000.
	/// </summary>
	public static int GetHitRateAttackCoefficient(int dexterity) { return Lookup(s_HitRateAttack, dexterity, 1000); }
	public static int GetHitRateDefenseCoefficient(int agility) { return Lookup(s_HitRateDefense, agility, 1000); }
	public static int GetDamageAttackCoefficient(int attack) { return Lookup(s_DamageAttack, attack, 1000); }
	public static int GetDamageDefenceCoefficient(int defense) { return Lookup(s_DamageDefence, defense, 1000); }
	/// <summary>
	/// The fallback here is 100000, not 1000, because this table holds a floating value and not a
	/// multiplier.
	/// </summary>
	public static int GetDamageFloatingValue(int diff) { return Lookup(s_DamageFloating, diff, 100000); }

	// min <= value <= max の行の値
	private static int Lookup(BattleConstValueTableData[] table, int value, int defaultValue)
	{
		// A null table, or one with no matching row, returns the caller's default.
		if (null != table)
		{
			// Rows are checked in array order and the first match wins, so for overlapping ranges
			// the row that comes first decides.
			foreach (var row in table)
			{
				// Both bounds are inclusive, and null rows are skipped.
				if (null != row && row.min <= value && value <= row.max) return row.value;
			}
		}
		return defaultValue;
	}
}
