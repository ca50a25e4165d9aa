/*
 * Holds a panzer's active skill buffs and recomputes its stat modifiers from them. Apply drops
 * expired buffs, adds the new ones and fires each one's one-time effect, and trims the list to the
 * buffMax newest. It then rebuilds every modifier from zero by applying each remaining buff to the
 * panzer's base totals. The Calc methods apply the stored percentage rates to load speed and
 * damage.
 */
using System.Collections.Generic;

namespace Battle
{
	/// <summary>
	/// スキルによるバフ。効果ターンの間、保持しているスキル効果を合計した補正値を返す。
	/// param_type は BuffKind、param1 は基礎値に対する%、param3 は固定値。
	/// </summary>
	public class Buff
	{
		private int m_BuffMax;
		private List<EffectiveBuffData> m_BuffList = new List<EffectiveBuffData>();

		public int attack { get; private set; }
		public int defense { get; private set; }
		public int agility { get; private set; }
		public int dexterity { get; private set; }
		public int moveSpeed { get; private set; }
		public int rotateSpeed { get; private set; }
		// 装填時間(ミリ秒)の補正。速度アップは負の値
		public int attackSpeed { get; private set; }
		public int attribute { get; private set; }

		// 装填速度・与ダメージ・被ダメージの補正率(%)
		private int m_AttackSpeedRate;
		private int m_DamageBonusRate;
		private int m_DamageCutRate;

		public Buff(int buffMax)
		{
			m_BuffMax = buffMax;
		}

		/// <summary>
		/// 新しいバフを加え、効果ターンの切れたバフを外して補正値を計算し直す
		/// </summary>
		public void Apply(BattlePanzer myself, List<EffectiveBuffData> requestList)
		{
			// 効果ターン0は無期限
			m_BuffList.RemoveAll(x => 0 < x.effect_turn && x.start_turn + x.effect_turn <= BattleData.currentTurn);
			foreach (var data in requestList)
			{
				m_BuffList.Add(data);
				// The one-time effect fires on request, even if the max-count trim removes the
				// buff right afterwards.
				ApplyOnce(myself, data.param_data);
			}
			// 最大数を超えたら古いものから外す
			if (m_BuffList.Count > m_BuffMax)
			{
				// Add appends new buffs, so the oldest sit at the front and are removed first.
				m_BuffList.RemoveRange(0, m_BuffList.Count - m_BuffMax);
			}

			// Everything is reset first, so the totals never accumulate across calls.
			attack = defense = agility = dexterity = moveSpeed = rotateSpeed = attackSpeed = attribute = 0;
			m_AttackSpeedRate = m_DamageBonusRate = m_DamageCutRate = 0;
			BattlePanzerData data_panzer = myself.data;
			foreach (var data in m_BuffList)
			{
				LantaTec.SkillParamData p = data.param_data;
				if (null == p) continue;
				switch (p.param_type)
				{
				case BuffKind.ATTACK_UP:		attack += Calc(data_panzer.attack_total, p); break;
				case BuffKind.ATTACK_DOWN:		attack -= Calc(data_panzer.attack_total, p); break;
				case BuffKind.DEFENSE_UP:		defense += Calc(data_panzer.defense_total, p); break;
				case BuffKind.DEFENSE_DOWN:		defense -= Calc(data_panzer.defense_total, p); break;
				case BuffKind.AGILITY_UP:		agility += Calc(data_panzer.evade_total, p); break;
				case BuffKind.AGILITY_DOWN:		agility -= Calc(data_panzer.evade_total, p); break;
				case BuffKind.DEXTERITY_UP:		dexterity += Calc(data_panzer.hit_total, p); break;
				case BuffKind.DEXTERITY_DOWN:	dexterity -= Calc(data_panzer.hit_total, p); break;
				case BuffKind.MOVE_SPEED_UP:
					moveSpeed += Calc(myself.parameter.moveSpeedPerSec, p);
					rotateSpeed += Calc(myself.parameter.rotateSpeedPerSec, p);
					break;
				case BuffKind.MOVE_SPEED_DOWN:
					moveSpeed -= Calc(myself.parameter.moveSpeedPerSec, p);
					rotateSpeed -= Calc(myself.parameter.rotateSpeedPerSec, p);
					break;
				case BuffKind.ATTACK_SPEED_UP:
					attackSpeed -= Calc(myself.parameter.attackIntervalMSec, p);
					m_AttackSpeedRate += p.param1;
					break;
				case BuffKind.ATTACK_SPEED_DOWN:
					attackSpeed += Calc(myself.parameter.attackIntervalMSec, p);
					m_AttackSpeedRate -= p.param1;
					break;
				case BuffKind.DAMAGE_UP:		m_DamageBonusRate += p.param1; break;
				case BuffKind.DAMAGE_DOWN:		m_DamageCutRate += p.param1; break;
				case BuffKind.ADD_ATTRIBUTE:	attribute |= p.param1; break;
				// Unlike the sums above, this call runs on every Apply for as long as the buff is
				// held, not only when it is added.
				case BuffKind.ADD_AILMENT_ATTACK:	myself.parameter.AddAilmentAttack(p.param1); break;
				}
			}
		}

		// かかった時に一度だけ起きる効果(param1 は効果ID、状態異常回復の param2 は回復ターン数)
		private void ApplyOnce(BattlePanzer myself, LantaTec.SkillParamData p)
		{
			if (null == p) return;
			switch (p.param_type)
			{
			case BuffKind.ADD_AILMENT:	myself.parameter.AddAilment(myself, p.param1, true); break;
			case BuffKind.REC_AILMENT:	myself.parameter.RecAilment(myself, p.param1, p.param2, true); break;
			case BuffKind.ADD_EFFECT:	myself.parameter.AddEffect(myself, p.param1, true); break;
			}
		}

		private static int Calc(int baseValue, LantaTec.SkillParamData p)
		{
			// Truncates toward zero and then adds the fixed part. For example, base 200, param1 15
			// and param3 10 give 30 + 10 = 40.
			return (int)(baseValue * (p.param1 / 100f)) + p.param3;
		}

		public int CalcViewLoadSpeed(int load_speed)
		{
			// Returns only the change. For example, load 1000 at rate 20 gives 200.
			return (int)(load_speed * (m_AttackSpeedRate / 100f));
		}

		public int CalcDamageBonus(int damage)
		{
			// For example, damage 80 at rate 25 gives 80 + 20 = 100.
			return damage + (int)(damage * (m_DamageBonusRate / 100f));
		}

		public int CalcDamageCut(int damage)
		{
			int ret = damage - (int)(damage * (m_DamageCutRate / 100f));
			// A cut over 100% would go negative, so it is clamped. For example, damage 10 at rate
			// 150 gives -5, which becomes 0.
			return (0 > ret) ? 0 : ret;
		}
	}
}
