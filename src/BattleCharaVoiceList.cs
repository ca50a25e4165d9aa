/*
 * Battle voice component that registers a single voice group and plays clips from it by clip name.
 * It keeps its own priority, so a new battle voice only interrupts a lower-priority one, or an
 * equal one at phase or effect level.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
[ComponentOrderAttribute(typeof(AudioSource))]
public class BattleCharaVoiceList : CmnVoiceList
{
	// 追加する際は　EVoiceType　と m_List[]　と SE/VOICEの中も修正してください
	public enum EVoiceType
	{
		eBattleAll	= 0,
		PVP_RESULT_WIN	= VoiceType.BATTLE_WIN,
		PVP_RESULT_LOSE	= VoiceType.BATTLE_LOSE,
	}
	
	[Serializable]
	public class BattleCharaVoiceInfo : VoiceInfo
	{
	}
	
	[DisplayName("バトルボイス一覧")]
	public BattleCharaVoiceInfo m_BattleAll;

	private int m_BattleVoicePriority;

	public override void Awake()
	{
		base.Awake();
		Add(m_BattleAll);
	}

	
	/// <summary>
	/// Priorities are 10, 15 and 20; higher values win.
	/// </summary>
	public enum EVoicePriority : int
	{
		eNormal = 10,
		ePhase = eNormal + 5,
		eEffect = eNormal + 10,
	}

	/// <summary>
	/// バトルボイス再生優先度チェック込み
	/// </summary>
	public int Play(string name, EVoicePriority priority, float volume = 1.0f)
	{
		// While a voice plays, a request below the current priority is refused. At equal priority
		// only ePhase and eEffect replace it, so eNormal over eNormal returns -1.
		if (isPlaying)
		{
			if (m_BattleVoicePriority > (int)priority)
			{
				return -1;
			}
			else if (m_BattleVoicePriority == (int)priority)
			{
				switch (priority)
				{
				case EVoicePriority.eNormal:
					return -1;
				case EVoicePriority.ePhase:
				case EVoicePriority.eEffect:
					break;
				default:
					return -1;

				}
			}
		}
		m_BattleVoicePriority	=(int)priority;
		// Passes false for enable_priority, so the base class's list priority is skipped and only
		// the check above applies.
		return Play((int)EVoiceType.eBattleAll, name, false, volume);
	}
}
