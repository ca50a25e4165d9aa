/*
 * Shows one mission's reward: its icon, the mission title, the clear condition, the reward name
 * and count, and a button label. The icon and the button come from the LinkPrefab callbacks
 * CreateRewardIcon and CreateButton. Those callbacks must run before SetData for the linked icon
 * to be used and the button text to be set. SetData then reads everything from the StageData's
 * mission, and the close button simply closes the window.
 */
using UnityEngine;
using LantaTec;
using DrariLia;
using System;

public class RewardDialogController : WindowBase, IWindowController
{
	//==============================================================================
	//==============================================================================
	[BeginGroup("操作対象の設定")]
	//------------------------------------------------------------------------------
	// 報酬のサムネイル・アイコン
	//------------------------------------------------------------------------------
	[SerializeField, DisplayName("報酬アイコン")]
	RewardIcon	m_RewardIcon;

	//------------------------------------------------------------------------------
	// ミッションタイトル
	//------------------------------------------------------------------------------
	[SerializeField, DisplayName("ミッション番号(タイトル)")]
	UILabel		m_TitleLabel;
	//------------------------------------------------------------------------------
	// クリア条件テキスト
	//------------------------------------------------------------------------------
	[SerializeField, DisplayName("クリア条件")]
	UILabel		m_TargetLabel;

	//------------------------------------------------------------------------------
	// 報酬名
	//------------------------------------------------------------------------------
	[SerializeField, DisplayName("報酬名")]
	UILabel		m_GetObjName 		= null;
	//------------------------------------------------------------------------------
	// 報酬数
	//------------------------------------------------------------------------------
	[SerializeField, DisplayName("報酬数"), EndGroup]
	UILabel		m_GetObjNum 		= null;
	
	//==============================================================================
	//==============================================================================
	bool m_Initialized;	// 初期化済み

	// ボタンラベル
	UILabel m_ButtonLabel;
	
	
	[Serializable]
	public struct LabelData
	{
		[DisplayName("RewardCondTitle")]
		public UILabel RewardCondTitle;
		[DisplayName("RewardGet")]
		public UILabel RewardGet;
	}
	
	[SerializeField, DisplayName("Labels")]
	LabelData m_Labels;

	//==============================================================================
	// @brief ラベル初期化
	//==============================================================================
	void InitLabel()
	{
		// クリア条件ラベル
		m_Labels.RewardCondTitle.text = TextData.GetText( "Zalvanor", 900045);

		// Both m_Labels fields are used without null checks, so both must be assigned. Their texts
		// are reset on every SetData call.
		m_Labels.RewardGet.text			= TextData.GetText( "Zalvanor", 900051 );		// 報酬取得
	}

	//==============================================================================
	// @brief 初期化
	//==============================================================================
	void Init()
	{
		// This only sets the flag, so repeated calls do nothing further.
		if( m_Initialized == false)
		{
			// 初期化済みフラグ
			m_Initialized = true;
		}
	}

	//==============================================================================
	// @brief 使用可能にする
	//==============================================================================
	public void Enable()
	{
		this.gameObject.SetActive( true);
	}

	//==============================================================================
	// @brief 使用不可能にする
	//==============================================================================
	public void Disable()
	{
		this.gameObject.SetActive( false);
	}

	//==============================================================================
	// @brief データ設定
	// @param _stage ステージデータ
	//==============================================================================
	public void SetData( StageData _stage)
	{
		// 未初期化の場合、データを初期化する
		Init();

		// ラベル初期化
		InitLabel();

		// 報酬データの設定
		Reward rewardData = _stage.mission.reward;

		// リワードアイコンの初期値セット
		m_RewardIcon.SetData( rewardData );
		 
		// ミッションの場合
		if( m_TitleLabel != null)
		{
			// These labels are optional, and each one is filled only if it is assigned.
			m_TitleLabel.SafeText( _stage.mission.name );
		}
		// クリア条件テキストの場合
		if( m_TargetLabel != null)
		{
			m_TargetLabel.SafeText( _stage.mission.condition_text );
		}

		// アイテム名
		if( m_GetObjName != null)
		{
			m_GetObjName.SafeText( _stage.mission.reward.name );
		}

		// アイテム数
		if( m_GetObjNum != null)
		{
			// The count comes from the first element of rewardArray, while the name comes from
			// mission.reward; rewardArray must not be empty.
			m_GetObjNum.SafeText( _stage.mission.rewardArray[0].num.ToString() );
		}

		if( m_ButtonLabel != null)
		{
			// m_ButtonLabel stays null until CreateButton has run; until then the button keeps its
			// existing text.
			m_ButtonLabel.text = TextData.GetText( "Quest", 40302);
		}
	}

	//==============================================================================
	// @brief セットデータここまで
	//==============================================================================
	#region SetData

	//==============================================================================
	// @brief クローズボタンクリック
	//==============================================================================
	public void OnClickCloseButton()
	{
		// 閉じる
		Close();
	}

	public void CreateRewardIcon(LinkPrefab.SendParam param){
		// This replaces any icon assigned in the Inspector with the RewardIcon on the linked
		// object. SetData uses the icon without a null check.
		m_RewardIcon = param.gmo.GetComponent<RewardIcon>();
	}
	
	public void CreateButton(LinkPrefab.SendParam param){
		// The first UILabel under the linked button becomes the button label.
		m_ButtonLabel = param.gmo.GetComponentInChildren<UILabel>();
	}

	#endregion


}
