/*
 * Formation voice component holding one voice group per crew seat, registered in Awake in enum
 * order so EVoiceType values 0 to 4 are list indices. Play translates a LantaTec seat type into
 * that index before calling the base number-based Play.
 */
using UnityEngine;
using System;

[ComponentOrderAttribute(typeof(AudioSource))]
[RequireComponent(typeof(AudioSource))]
public class FormationCharaVoiceList : CmnVoiceList
{
	/// <summary>
	/// 車長
	/// 通信手
	/// 砲手
	/// 装填手
	/// 操縦手
	/// 兵士なし・その他
	/// </summary>
	public enum EVoiceType
	{
		eCaptain	= 0,
		eOperator,
		eGunner,
		eCharger,
		eDriver,
		/// <summary>
		/// No group is added for eOther in Awake.
		/// </summary>
		eOther = 5,
	}
	
	[Serializable]
	public class FormationCharaVoiceInfo : VoiceInfo
	{
	}
	
	[DisplayName("車長")]
	public FormationCharaVoiceInfo m_Captain;
	[DisplayName("通信手")]
	public FormationCharaVoiceInfo m_Operator;
	[DisplayName("砲手")]
	public FormationCharaVoiceInfo m_Gunner;
	[DisplayName("装填手")]
	public FormationCharaVoiceInfo m_Charger;
	[DisplayName("操縦手")]
	public FormationCharaVoiceInfo m_Driver;

	public override void Awake()
	{
		base.Awake();
		Add(m_Captain);
		Add(m_Operator);
		Add(m_Gunner);
		Add(m_Charger);
		Add(m_Driver);
	}

	public int Play(LantaTec.ESeatType type, int no = -1, bool enable_priority = true, float volume = 1.0f)
	{
		// Seat types not listed below keep eOther, index 5, which is past the five registered
		// groups, so the base Play logs an index error and returns -1.
		EVoiceType	type2	= EVoiceType.eOther;
		switch (type)
		{
		case LantaTec.ESeatType.eCaptain:
			type2	= EVoiceType.eCaptain;
			break;
		case LantaTec.ESeatType.eOperator:
			type2	= EVoiceType.eOperator;
			break;
		case LantaTec.ESeatType.eGunner:
		// The seat type eOther shares the gunner's voices.
		case LantaTec.ESeatType.eOther:
			type2	= EVoiceType.eGunner;
			break;
		case LantaTec.ESeatType.eCharger:
			type2	= EVoiceType.eCharger;
			break;
		case LantaTec.ESeatType.eDriver:
			type2	= EVoiceType.eDriver;
			break;
		}
		return Play((int)type2, no, enable_priority, volume);
	}
}
