/*
 * Character voice component for menu screens that registers one voice group per screen or event,
 * then plays them by EVoiceType, either by list number (or a random pick) or by clip name. The
 * enum values serve as list indices, which holds only because Awake adds the groups in the same
 * order as the enum.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
[ComponentOrderAttribute(typeof(AudioSource))]
public class CommonCharaVoiceList : CmnVoiceList
{
	// 追加する際は　EVoiceType　と m_List[]　と SE/VOICEの中も修正してください
	public enum EVoiceType
	{
		eMypageTop	= 0,
		eMypageLogin,
		eMypageMail,
		eFormationTop,
		ePvPTop,
		eQuestTop,
		eQuestAction,
		eEventQuestTop,
		eGachaTop,
		eGachaAction,
		eGachaGet,
		eShopTop,
		eShopAction,
		eSkillUp,
		eAwake,
		eLevelUp,
		eExpertUp,
		/// <summary>
		/// Aliases sharing the indices of eQuestTop and eEventQuestTop, so they play the same
		/// groups.
		/// </summary>
		QuestArea		= eQuestTop,
		EventQuestArea	= eEventQuestTop,
	}
	
	[Serializable]
	public class CommonCharaVoiceInfo : VoiceInfo
	{
	}
	
	[DisplayName("学園遷移時")]
	public CommonCharaVoiceInfo m_MypageTop;
	[DisplayName("ログインボーナス")]
	public CommonCharaVoiceInfo m_MypageLogin;
	[DisplayName("プレゼントボックス")]
	public CommonCharaVoiceInfo m_MypageMail;
	[DisplayName("編成遷移時")]
	public CommonCharaVoiceInfo m_FormationTop;
	[DisplayName("対戦遷移時")]
	public CommonCharaVoiceInfo m_PvPTop;
	[DisplayName("訓練遷移時")]
	public CommonCharaVoiceInfo m_QuestTop;
	[DisplayName("出撃")]
	public CommonCharaVoiceInfo m_QuestAction;
	[DisplayName("イベント訓練遷移時")]
	public CommonCharaVoiceInfo m_EventQuestTop;
	[DisplayName("ガチャ遷移時")]
	public CommonCharaVoiceInfo m_GachaTop;
	[DisplayName("ガチャ確定演出")]
	public CommonCharaVoiceInfo m_GachaAction;
	[DisplayName("ガチャ入手")]
	public CommonCharaVoiceInfo m_GachaGet;
	[DisplayName("ショップ遷移時")]
	public CommonCharaVoiceInfo m_ShopTop;
	[DisplayName("アイテム購入時")]
	public CommonCharaVoiceInfo m_ShopAction;
	[DisplayName("スキル強化")]
	public CommonCharaVoiceInfo m_SkillUp;
	[DisplayName("覚醒")]
	public CommonCharaVoiceInfo m_Awake;
	[DisplayName("レベルアップ")]
	public CommonCharaVoiceInfo m_LevelUp;
	[DisplayName("練度上昇")]
	public CommonCharaVoiceInfo m_ExpertUp;
	
	public override void Awake()
	{
		base.Awake();
		// Each Add returns the next index, 0 to 16, matching eMypageTop through eExpertUp;
		// reordering these calls or the enum breaks that pairing.
		Add(m_MypageTop);
		Add(m_MypageLogin);
		Add(m_MypageMail);
		Add(m_FormationTop);
		Add(m_PvPTop);
		Add(m_QuestTop);
		Add(m_QuestAction);
		Add(m_EventQuestTop);
		Add(m_GachaTop);
		Add(m_GachaAction);
		Add(m_GachaGet);
		Add(m_ShopTop);
		Add(m_ShopAction);
		Add(m_SkillUp);
		Add(m_Awake);
		Add(m_LevelUp);
		Add(m_ExpertUp);
	}

	/// <summary>
	/// リストボイスを再生させます。
	/// </summary>
	/// <param name="type">前提とする遷移状況</param>
	/// <param name="no">
	///    -1を渡した場合はランダム再生
	///    リストNoを渡した場合は任意再生
	///    </param>
	public int Play(EVoiceType type, int no = -1, bool enable_priority = true, float volume = 1.0f)
	{
		// Casts the enum to the list index and uses the number-based base Play; no of -1 gives a
		// weighted random pick.
		return Play((int)type, no, enable_priority, volume);
	}

	/// <summary>
	/// ボイス名でボイスを再生させます。
	/// </summary>
	/// <param name="type">前提とする遷移状況</param>
	public int Play(EVoiceType type, string name, bool enable_priority = true, float volume = 1.0f)
	{
		// Returns the clip's position in the group, or -1 if no clip in it has that name.
		return Play((int)type, name, enable_priority, volume);
	}

	public override void Stop()
	{
		base.Stop();
	}
}
