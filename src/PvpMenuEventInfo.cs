/*
 * Shows an event's open-period details or a not-held message. SetData looks up the open schedule
 * and treats the event as running only when data and schedule exist and Limit is above 0. It then
 * shows one of two object groups, fills the matching labels, and starts a countdown timer. Each
 * tick refreshes the remaining-time label from the scene's current schedule. When the countdown
 * ends, SetData(null) switches the display to the not-held group.
 */
using UnityEngine;
using System;
using DrariLia;

// *********************************************************************
// PVP情報クラス
//
// *********************************************************************

/// <summary>
/// PVP情報クラス
/// </summary>
public class PvpMenuEventInfo : CMNBehaviour
{
	/////////////////////////////////////////////////
	/// メンバ
	/////////////////////////////////////////////////
	#region メンバ

	/// <summary>
	/// デフォルトオブジェ
	/// </summary>
	[BeginGroup("開催時"),DisplayName("オブジェ")]
	[SerializeField]
	private GameObject	m_enableObj		= null;

	/// <summary>
	/// 期間ラベル
	/// </summary>
	[SerializeField,DisplayName("期間表示ラベル")]
	private UILabel		m_dateLabel	= null;

	/// <summary>
	/// 期限:テキストラベル
	/// </summary>
	[SerializeField,DisplayName("期限:テキスト表示ラベル")]
	private UILabel		m_limitTextLabel	= null;

	/// <summary>
	/// 期限:数値ラベル
	/// </summary>
	[SerializeField,DisplayName("期限:値表示ラベル")]
	private UILabel		m_limitValLabel		= null;

	/// <summary>
	/// ルール:テキストラベル
	/// </summary>
	[SerializeField,DisplayName("ルール：テキスト表示ラベル")]
	private UILabel		m_ruleTextLabel	= null;

	/// <summary>
	/// ルール:数値ラベル
	/// </summary>
	[SerializeField,DisplayName("ルール：値表示ラベル")]
	private UILabel		m_ruleValLabel	= null;
	
	/// <summary>
	/// コスト:テキストラベル
	/// </summary>
	[SerializeField,DisplayName("コスト：テキスト表示ラベル")]
	private UILabel		m_costTextLabel	= null;

	/// <summary>
	/// コスト:数値ラベル
	/// </summary>
	[SerializeField,DisplayName("コスト：値表示ラベル")]
	private UILabel		m_costValLabel	= null;

	/// <summary>
	/// ステージアイコン
	/// </summary>
	[SerializeField, EndGroup,DisplayName("ステージアイコン")]
	private UISprite	m_stageIconSprite	= null;

	/// <summary>
	/// 非開催時オブジェ
	/// </summary>
	[BeginGroup("非開催時"),DisplayName("オブジェ")]
	[SerializeField]
	private GameObject	m_desableObj		= null;

	/// <summary>
	/// 非開催時文言大
	/// </summary>
	[SerializeField,DisplayName("文言(大)")]
	private UILabel		m_textLLabel	= null;

	/// <summary>
	/// 非開催時文言小
	/// </summary>
	[SerializeField, EndGroup,DisplayName("文言(小)")]
	private UILabel		m_textSLabel	= null;

	/// <summary>
	/// データセットフラグ
	/// </summary>
	private bool m_IsSetData = false;

	/// <summary>
	/// イベント開催フラグ
	/// </summary>
	private bool m_IsEventEnable = false;

	/// <summary>
	/// カウンター
	/// </summary>
	private CountDownTimer m_Timer = null;

	#endregion

	/////////////////////////////////////////////////
	/// 処理
	/////////////////////////////////////////////////
	#region 処理

	/// <summary>
	/// データセット
	/// </summary>
	public void SetData( LantaTec.PvSEventData _data )
	{
		// Set even for null data, so that CountUpdate can tell whether SetData has run at all.
		m_IsSetData = true;

		LantaTec.PvSEventScheduleData schedule = _data != null ? _data.GetSchedule( LantaTec.EPvSScheduleType.eOpen ) : null;

		// A Limit of 0 or less, a missing schedule, or null data all count as not running. For
		// example, Limit 0 shows the not-held group.
		m_IsEventEnable = _data != null && schedule != null && schedule.Limit > 0;

		//モード別
		GameObjectExtension.SafeActive( m_enableObj, m_IsEventEnable );
		GameObjectExtension.SafeActive( m_desableObj, !m_IsEventEnable );

		if( m_IsEventEnable )
		{
			// The start and end days are joined by a wave dash.
			string dateText = schedule.StartDay + "～" + schedule.EndDay;

			if (m_dateLabel != null) { 
				UILabelExtension.SafeText( m_dateLabel, dateText );
			}

			if (m_limitTextLabel != null) { 
				UILabelExtension.SafeText( m_limitTextLabel, TextData.GetText( "PvpMenu", 181110 ) );
			}
			
			if (m_limitValLabel != null) { 
				UILabelExtension.SafeText( m_limitValLabel, schedule.LimitDay );
			}

			if (m_ruleTextLabel != null) { 
				UILabelExtension.SafeText( m_ruleTextLabel, TextData.GetText( "PvpMenu", 181111 ) );
			}
			
			if (m_ruleValLabel != null) { 
				UILabelExtension.SafeText( m_ruleValLabel, AppUtil.GetGameTypeName( _data.rule_type ) );
			}

			if (m_costTextLabel != null) { 
				UILabelExtension.SafeText( m_costTextLabel, TextData.GetText( "PvpMenu", 181112 ) );
			}

			if (m_costValLabel != null) { 
				// A cost limit of 0 or less shows a fallback text instead of the number.
				UILabelExtension.SafeText( m_costValLabel, _data.cost_limit > 0 ? _data.cost_limit.ToString() : TextData.GetText( "Formation", 60732 ) );
			}

			// ステージアイコン
			if (m_stageIconSprite != null) { 
				m_stageIconSprite.spriteName = _data.topographical_icon;
			}

			// The timer and both handlers are attached only once, so later SetData calls reuse
			// them without doubling events.
			if (m_Timer == null) 
			{
				m_Timer = gameObject.AddComponent<CountDownTimer>();
				m_Timer.m_CountEvent += CountUpdate;
				m_Timer.m_EndEvent += CountEnd;
			}

			m_Timer.Reset ();
			m_Timer.SetCount (schedule.Limit, String.Empty);

		}
		else
		{
			if (m_textLLabel != null) { 
				UILabelExtension.SafeText( m_textLLabel, TextData.GetText( "PvpMenu", 181210 ) );
			}

			if (m_textSLabel != null) { 
				UILabelExtension.SafeText( m_textSLabel, TextData.GetText( "PvpMenu", 181211 ) );
			}

		}
	}


	/// <summary>
	/// カウントダウン更新時
	/// </summary>
	public void CountUpdate()
	{
		// Ticks are ignored before the first SetData and after the event has switched to not
		// running.
		if (!m_IsSetData || !m_IsEventEnable) 
		{
			return;
		}

		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
		
		if (scene == null) 
		{
			return;
		}

		if (scene.m_ServerData.m_PvSEventData != null&&m_limitValLabel!=null) { 
			// Reads CurrentSchedule from the scene rather than the open schedule found in SetData.
			UILabelExtension.SafeText( m_limitValLabel, scene.m_ServerData.m_PvSEventData.CurrentSchedule.LimitDay );
		}
	}

	/// <summary>
	/// カウントダウン終了時
	/// </summary>
	public void CountEnd()
	{
		// Passing null makes m_IsEventEnable false, which shows the not-held group and skips the
		// timer restart. Later ticks then return early in CountUpdate.
		SetData (null);
	}


	#endregion
}
