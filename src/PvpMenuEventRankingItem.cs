/*
 * Draws one row of the event ranking list from a user record. On show it stores the user and the
 * callback and hides all five layout variants. It then activates one variant, chosen by ranking
 * position or by whether the row is the player's own, and fills that variant's labels and leader
 * icon. A click forwards the stored user to the stored callback.
 */
using UnityEngine;
using System;

public class PvpMenuEventRankingItem : ListItemGeneric<PvpMenuEventRankingItem.Data>
{
	#region serialize
	[SerializeField, DisplayName("1位")]
	private RankingGroup m_FirstItem = null;
	[SerializeField, DisplayName("2位")]
	private RankingGroup m_SecondItem = null;
	[SerializeField, DisplayName("3位")]
	private RankingGroup m_ThirdItem = null;
	[SerializeField, DisplayName("自分")]
	private RankingGroup m_MineItem = null;
	[SerializeField, DisplayName("その他")]
	private RankingGroup m_NormalItem = null;


	/// <summary>
	/// Holds one visual variant of a row; OnItemShow activates a single group and writes all of its
	/// labels and its icon.
	/// </summary>
	[System.Serializable]
	public class RankingGroup
	{
		[SerializeField, DisplayName("親オブジェクト")]
		public GameObject m_Obj = null;

		[SerializeField, DisplayName("順位表示用ラベル")]
		public UILabel m_EventRankLabel = null;
		[SerializeField, DisplayName("チームランク表示用ラベル")]
		public UILabel m_TeamRankLabel = null;
		[SerializeField, DisplayName("ユーザー名表示用ラベル")]
		public UILabel m_UserNameLabel = null;
		[SerializeField, DisplayName("ユーザーレベル表示用ラベル")]
		public UILabel m_UserLevelLabel = null;
		[SerializeField, DisplayName("戦績表示用ラベル")]
		public UILabel m_BattleCountLabel = null;
		[SerializeField, DisplayName("段位ポイント表示用ラベル")]
		public UILabel m_GradePointLabel = null;

		[SerializeField, DisplayName("キャラアイコン表示用テクスチャ")]
		public UITexture m_CharaIconTex = null;


	}
	#endregion

	#region member value
	/// <summary>
	/// Per-row payload handed in by the adapter; clickFunc may be null.
	/// </summary>
	public struct Data
	{
		public LantaTec.PvSUserData user;
		public Action<LantaTec.PvSUserData> clickFunc;
	}


	private Action<LantaTec.PvSUserData> m_ClickButtonFunction = null;
	private LantaTec.PvSUserData m_Data = null;
	#endregion

	protected override void OnItemShow(int index, PvpMenuEventRankingItem.Data item)
	{
		m_Data = item.user;
		m_ClickButtonFunction = item.clickFunc;

		// With no user the method stops here: the row keeps what it showed before, and the
		// callback target becomes null.
		if (m_Data == null)
		{
			return;
		}


		// All five variants are hidden first, so a reused row never shows two at once.
		GameObjectExtension.SafeActive(m_FirstItem.m_Obj, false );
		GameObjectExtension.SafeActive(m_SecondItem.m_Obj, false );
		GameObjectExtension.SafeActive(m_ThirdItem.m_Obj, false );

		GameObjectExtension.SafeActive(m_MineItem.m_Obj, false );
		GameObjectExtension.SafeActive(m_NormalItem.m_Obj, false );

		RankingGroup groupData;

		// Ranks 1 to 3 take priority over the own-row check, so a player ranked 2 gets the
		// second-place layout, not the own-row layout.
		if( m_Data.ranking_position == 1 ) {
			groupData = m_FirstItem;
		} else if( m_Data.ranking_position == 2 ) {
			groupData = m_SecondItem;
		} else if( m_Data.ranking_position == 3 ) {
			groupData = m_ThirdItem;
		} else if( m_Data.user_id == (long)LantaTec.RuntimeData.UserId ) {
			groupData = m_MineItem;
		} else {
			groupData = m_NormalItem;
		}

		GameObjectExtension.SafeActive(groupData.m_Obj , true );


		// Each value is inserted into a text template; the battle template takes two arguments,
		// total battles first and then wins.
		string rankText = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181310), new string[] { m_Data.ranking_position.ToString() });
		string TeamRankText = m_Data.TeamRank;
		string userLevel = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181311), new string[] { m_Data.level.ToString() });
		string BattleCount = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181312), new string[] { m_Data.battle_count.ToString() ,m_Data.battle_count_win.ToString() });
		string gradePoint = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181313), new string[] { m_Data.point.ToString() });

		groupData.m_EventRankLabel.SafeText(rankText);
		groupData.m_TeamRankLabel.SafeText(TeamRankText);
		groupData.m_UserNameLabel.SafeText(m_Data.name);
		groupData.m_UserLevelLabel.SafeText(userLevel);
		groupData.m_BattleCountLabel.SafeText(BattleCount);
		groupData.m_GradePointLabel.SafeText(gradePoint);
		AppUtil.ChangeCharaTexture(groupData.m_CharaIconTex , m_Data.leader_resource, LantaTec.ECharaTextureType.eFIconL, m_Data.leader_resource_type);


	}

	protected override void OnItemHide(int index, PvpMenuEventRankingItem.Data item)
	{
	}

	protected override void OnItemRelease(int index, PvpMenuEventRankingItem.Data item)
	{
	}

	/// <summary>
	/// Passes the stored user to the callback set in OnItemShow; nothing happens when no callback
	/// was given.
	/// </summary>
	public void OnClickButton()
	{
		if (m_ClickButtonFunction != null)
		{
			m_ClickButtonFunction(m_Data);
		}
	}
}
