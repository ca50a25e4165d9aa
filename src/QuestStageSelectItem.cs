/*
 * List item that shows one quest stage: its name, stamina cost, rule name, terrain icon, a limit
 * icon, a status marker and a row of badges. It also forwards button clicks to a callback that
 * arrives with the item data. OnItemShow stores the stage and the callback, and OnClickButton
 * reads them later. A click before the first show therefore does nothing, because the callback is
 * still null.
 */
using UnityEngine;
using System;

using DrariLia;
using LantaTec;


/// <summary>
/// ステージの選択アイテム
/// </summary>
public class QuestStageSelectItem : ListItemGeneric<QuestStageSelectItem.Data> {

	/// <summary>
	/// Sets the size of both badge arrays and bounds the badge loop, so the inspector arrays need
	/// at least this many entries.
	/// </summary>
	private const int BADGE_NUM = 5;
	private const int TYPE_NUM  = 5;

	[DisplayName("ステージ名表示用ラベル")]
	[SerializeField] private CMNUILabel	m_StageNameLabel;

	[SerializeField, DisplayName("ゲームタイプ表示用ラベル")]
	private UILabel	m_RegulationTypeLabel;

	[SerializeField,DisplayName("弾薬数表示用ラベル")]
	private UILabel	m_ActionPointLabel;

	[SerializeField, DisplayName("ステージタイプスプライト")]
	private UISprite	m_TypeSprite;

	[SerializeField, DisplayName("制限ありアイコンスプライト")]
	private UISprite	m_LimitSprite;

	[SerializeField,DisplayName("NEW"), BeginGroup("ステータス")]
	private GameObject	m_NewObj;

	[SerializeField,DisplayName("CLEAR")]
	private GameObject	m_ClearObj;


	[SerializeField,DisplayName("COMPLETE"),EndGroup]
	private GameObject	m_CompleteObj;

	private string	m_GameTypeName;

	/// <summary>
	/// Replaced on every show, so a reused item always reports its latest stage.
	/// </summary>
	private System.Action<StageData>	m_ClickButtonFunction;

	private StageData	m_Data;


	[SerializeField, DisplayName("Cost Title")]
	private UILabel CostTitle;

	[SerializeField,DisplayName("バッジONオブジェクト")]
	private GameObject[]		m_BadgeOnObj	= new GameObject[BADGE_NUM];

	[SerializeField,DisplayName("バッジOFFオブジェクト")]
	private GameObject[]		m_BadgeOffObj	= new GameObject[BADGE_NUM];


	/// <summary>
	/// Starts as eOther until the first OnItemShow computes the real status.
	/// </summary>
	private StageStatus			m_Status		= StageStatus.eOther;

	//============================================================
	//============================================================
	//============================================================

	void Awake()
	{
		// Awake runs once per instance, so the cost title is set once and is not refreshed when
		// the item is reused.
		CostTitle.text = TextData.GetText("Zalvanor", 900098);
	}

	protected override void OnItemShow( int index, Data item )
	{
		m_Data					= item.stage;
		m_ClickButtonFunction	= item.clickFunc;

		m_StageNameLabel.text		= item.stage.stage_name;
		m_ActionPointLabel.text		= item.stage.stamina_use.ToString();

		m_GameTypeName				= AppUtil.GetGameTypeName( item.stage.rule_type );
		m_RegulationTypeLabel.text	= m_GameTypeName;
		m_TypeSprite.spriteName		= item.stage.topographical_icon;
		m_LimitSprite.gameObject.SafeActive( m_Data.isLimitEnable );

		// Each status object is compared against a different value, so at most one of NEW, CLEAR
		// and COMPLETE is shown; eOther hides all three.
		m_Status			= StageSelectUtil.GetStageStatus( item.stage );
		m_NewObj.SetActive( m_Status == StageStatus.eNew );
		m_ClearObj.SetActive( m_Status == StageStatus.eClear );
		m_CompleteObj.SetActive( m_Status == StageStatus.eComplete );

		// バッジの表示
		for( int i = 0; i < BADGE_NUM; i++ )
		{
			// バッジが手に入っていたら
			if( i < item.stage.mission_no_clear )
			{
				// Example: with mission_no_clear 2 and mission_no_max 4, badges 0 and 1 are on, 2
				// and 3 show the off state, and 4 is hidden. Cleared counts win over the maximum,
				// and values above BADGE_NUM still show only five slots.
				m_BadgeOnObj[i].SetActive( true );
				m_BadgeOffObj[i].SetActive( false );
			}
			// 表示する最大番号より小さければ
			else if( i < item.stage.mission_no_max )
			{
				m_BadgeOnObj[i].SetActive( false );
				m_BadgeOffObj[i].SetActive( true );
			}
			// 上記以外なら
			else
			{
				m_BadgeOnObj[i].SetActive( false );
				m_BadgeOffObj[i].SetActive( false );
			}
		}
	}
	
	protected override void OnItemHide( int index, Data item )
	{
	}
	
	protected override void OnItemRelease( int index, Data item )
	{
	}



	/// <summary>
	/// ボタンをクリックした時のハンドラ
	/// </summary>
	public void OnClickButton()
	{
		// Guarded because the callback comes from the caller's data and may be null.
		if( m_ClickButtonFunction != null ) { m_ClickButtonFunction( m_Data ); }
	}


//============================================================
//============================================================
//============================================================
	public struct Data
	{
		/// <summary>
		/// The source of every value OnItemShow displays; clickFunc later receives this same stage.
		/// </summary>
		public StageData			stage;
		public System.Action<StageData>	clickFunc;
		public bool					selected;
	}
}
