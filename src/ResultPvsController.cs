/*
 * Drives the ranked-event page of the result screen. SetData fills the labels from the scene's
 * before and after user data and decides whether the gauge sequence runs; Update then moves a
 * point gauge forward each frame through the event's grade table. Crossing a rank threshold pauses
 * the gauge and plays a grade-up animation. That animation's end event, and the wait and end
 * events of the reward animation that follows, call back into this class to step through the
 * rewards for the reached rank and then unpause the gauge. m_Pause, m_CurrentViewRank,
 * m_CurrentGageValue and the reward list and index are the state shared by Update and these
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// リザルト画面表示コントローラー
/// </summary>
public class ResultPvsController : AppWindowBase, IWindowController
{
	#region シリアライズ変数
	[DisplayName("Labels")]
	[SerializeField] private LabelData m_Labels;	// 各ラベル
	#endregion
	#region 構造体
	[Serializable]
	public struct LabelData
    {
        [DisplayName("GetRewardNote")]
        public UILabel GetRewardNote;	// 報酬獲得の注記

    };
	#endregion

	// ---------------------------------
	// ユーザーデータ

	[DisplayName("オブジェ")]
	[BeginGroup("ユーザー情報")]
	[SerializeField] private GameObject m_userInfoObj;

	// ---------------------------------
	// ステータス

	[DisplayName("獲得段位ポイント")]
	[SerializeField] private UILabel m_getGradePoint;

	[SerializeField][DisplayName("戦績ラベル")]
	private UILabel m_BattleCountLabel;

	[SerializeField][DisplayName("段位ポイント:テキストラベル")]
	private UILabel m_gradePointTextLabel = null;

	[SerializeField][DisplayName("段位ポイント：値ラベル")]
	private UILabel m_gradePointValueLabel = null;
	
	[SerializeField][DisplayName("次の段位：テキストラベル")]
	private UILabel m_gradeNextTextLabel = null;
	
	[SerializeField][DisplayName("次の段位：値ラベル")]
	private UILabel m_gradeNextValueLabel = null;
	
	[SerializeField][DisplayName("スライダー")]
	private UISlider m_gradePointSlider = null;
	
	[EndGroup]
	[SerializeField][DisplayName("スライダー(変動部分)")]
	private GameObject m_gradePointObj = null;

	// ---------------------------------
	// 昇格

	[BeginGroup("昇格情報")]
	[DisplayName("オブジェ")]
	[SerializeField] private GameObject m_gradeUpObj;

	[SerializeField][DisplayName("段位情報アニメ制御")]
	private ResultGradeUp m_CtrlGradeUp = null;
	
	[SerializeField][DisplayName("段位：前")]
	private UILabel m_gradePreLabel = null;
	
	[EndGroup()]
	[SerializeField][DisplayName("段位:後")]
	private UILabel m_gradeNowLabel = null;
	
	// ---------------------------------
	// 報酬
	
	[BeginGroup("報酬情報")]
	[SerializeField][DisplayName("オブジェ")]
	private GameObject m_rewardObj = null;
	
	[SerializeField][DisplayName("報酬情報アニメ制御")]
	private ResultGradeReward m_CtrlGradeReward = null;
	
	[SerializeField][DisplayName("アイテム：アイコン")]
	private RewardIcon m_rewardIcon = null;
	
	[SerializeField][DisplayName("アイテム：名称")]
	private UILabel m_rewardNameLabel = null;
	
	[SerializeField][DisplayName("アイテム：個数")]
	[EndGroup]
	private UILabel m_rewardNumLabel = null;

	// ---------------------------------
	// イベント終了

	[BeginGroup("イベント終了")]
	[SerializeField][DisplayName("開催時オブジェ")]
	private GameObject m_endEventObj = null;

	[SerializeField][DisplayName("文言(大)")]
	[EndGroup]
	private UILabel m_desableTextLabel = null;

	// ---------------------------------
	// その他

	[BeginGroup("その他")]
	[SerializeField][DisplayName("次へボタン")]
	private GameObject m_nextButton = null;
	
	[SerializeField][DisplayName("次へボタンラベル")]
	[EndGroup]
	private UILabel m_nextButtonLabel = null;
	
	/// <summary>
	/// Animation time, in seconds, that a click during the grade-up animation jumps to. A click
	/// later than this time changes nothing.
	/// </summary>
	[EndGroup]
	[BeginGroup("設定")]
	[SerializeField][DisplayName("段位上昇演出のスキップ時間")]
	private float m_LevelUpSkipSec = 0.0f;

	#region メンバ変数
	//================================================
	bool m_Initialized = false;

	// ---------------------------------
	// 更新用

	bool m_Pause	= false;
	/// <summary>
	/// Rank at the time SetData ran. Subtracting it from m_CurrentViewRank turns a rank into an
	/// index into grade_table.
	/// </summary>
	int m_StartViewRank		= 0;
	/// <summary>
	/// Rank the gauge currently shows. The reward callbacks raise it as each threshold's animations
	/// finish.
	/// </summary>
	int m_CurrentViewRank	= 0;
	/// <summary>
	/// Gauge position in points. It is a float so Update can add fractional per-frame steps, and it
	/// is truncated to int only for display.
	/// </summary>
	float m_CurrentGageValue	= 0;
	
	/// <summary>
	/// Rewards for the rank just reached, from GetRewardList; null when that rank has none or no
	/// reward is being shown.
	/// </summary>
	LantaTec.GradeRewardData[] m_CurrentRewardList	= null;
	/// <summary>
	/// Position in m_CurrentRewardList. OnStopRewardAnim advances it, and OnEndRewardAnim reads it
	/// to decide whether another reward follows.
	/// </summary>
	int m_CurrentRewardIndex						= 0;
	#endregion


    #region メソッド
    /// <summary>
    /// ラベルの初期化処理
    /// </summary>
    private void InitLabel()
    {
        // The reward note text is set on every SetData call, before any early return, so it
        // appears even when the event is closed.
        m_Labels.GetRewardNote.text = DrariLia.TextData.GetText("Mypage", 30604);
     }

    /// <summary>
    /// データセット
    /// </summary>
    public void SetData()
	{
        InitLabel();

		var result	= DrariLia.SceneBase.Instance as ResultScene;
		bool event_enable	= result.ShadowData.event_enable;

		// ユーザーデータ
		if ( m_userInfoObj != null )
			m_userInfoObj.SafeActive( event_enable );
		
		// イベントが開催されていない
		if ( m_endEventObj != null )
			m_endEventObj.SafeActive( !event_enable );

		// --------------

		// 昇格
		if ( m_gradeUpObj != null )
			m_gradeUpObj.SafeActive( false );

		// 報酬
		if ( m_rewardObj != null )
			m_rewardObj.SafeActive( false );

		// 次へボタン
		if ( m_nextButton != null )
			m_nextButton.SafeActive( false );

		// --------------
		// データ表示

		if ( event_enable == false )
		{
			// These calls repeat the hiding done above without the null checks, so in this branch
			// the three objects must be assigned.
			m_userInfoObj.SafeActive( false );
			m_gradeUpObj.SafeActive( false );
			m_rewardObj.SafeActive( false );
			ShowNextButton();

			if ( m_desableTextLabel != null )
				m_desableTextLabel.SafeText( DrariLia.TextData.GetText("Result", 59202) );

			// m_Initialized is set even though the gauge never runs here, because Update also
			// returns whenever event_enable is false.
			m_Initialized = true;
			return;
		}

        m_getGradePoint.SafeText(CMNUtil.StrFormat(DrariLia.TextData.GetText("Result", 59200), new string[] { result.ShadowData.get_grade_point.ToString() }));

		// 戦績データ
		LantaTec.PvSUserData afterData	= result.ShadowData.after_user_data;
		// Without after data there is nothing to animate toward. m_Initialized stays false, so
		// Update returns at once and only the next button is left.
		if ( afterData == null )
		{
			m_Pause	= true;
			ShowNextButton();
			return;
		}

		string battle_count_win = CMNUtil.StrFormat(DrariLia.TextData.GetText("Result", 59201),
                new string[] { afterData.battle_count.ToString(), afterData.battle_count_win.ToString() });
		if ( m_BattleCountLabel != null )
			m_BattleCountLabel.SafeText( battle_count_win );

		// ----------
		// ゲージのアニメは遅延表示
		LantaTec.PvSUserData beforeData = result.ShadowData.before_user_data;
		// The gauge starts from the saved before state. Update later switches to grade_table
		// bounds as it moves.
		SetGradePoint( beforeData.point_start, beforeData.point, beforeData.point_next );

		m_StartViewRank			= beforeData.event_rank;
		m_CurrentViewRank		= beforeData.event_rank;
		m_CurrentGageValue		= beforeData.point;

		// 昇格演出
		if ( result.ShadowData.before_user_data.event_rank < result.ShadowData.after_user_data.event_rank )
		{
			// 昇格演出は Update で進める
		}
		else
		{
			// No rank change: the next button appears at once, but m_Pause is still false, so
			// Update still fills the gauge up to the after point and then pauses.
			ShowNextButton();
		}

		m_Initialized = true;
	}

	/// <summary>
	/// 進捗グレージの更新
	/// </summary>
	public void Update()
	{
		var result	= DrariLia.SceneBase.Instance as ResultScene;
		// Update does nothing until SetData has finished and while the screen is fading.
		if ( m_Initialized == false || AppSystem.IsFading || result.ShadowData.event_enable == false )
			return;
		
		// ----------------
		// 昇格演出スキップ

		if ( m_gradeUpObj != null )
		{
			// The skip check comes before the m_Pause test because the gauge is always paused
			// while the grade-up animation plays.
			Animation anim = m_gradeUpObj.GetComponent<Animation>();
			if ( anim != null && anim.isPlaying == true &&
				Input.GetMouseButtonDown(0) == true )
			{	// 途中なら、任意の時間まで進める
				AnimationState state	= anim[ anim.clip.name ];
				if ( state != null && state.time < m_LevelUpSkipSec )
					state.time	= m_LevelUpSkipSec;
			}
		}

		// アニメーション中
		if ( m_Pause == true )
			return;

		// ---------------
		// ゲージアニメーション
		LantaTec.EventRankTableData beforeData	= null;
		LantaTec.EventRankTableData afterData		= null;
		// beforeIndex counts ranks gained since the start. Entry beforeIndex gives the gauge's
		// lower bound, and entry beforeIndex+1 gives the threshold for the next rank.
		int beforeIndex							= m_CurrentViewRank - m_StartViewRank;		// 最初に所属していたランクは参照しない
		int afterIndex							= beforeIndex + 1;
		int indexMax							= result.m_ServerData.shadowData.grade_table.Length;

		if ( beforeIndex < indexMax )
			beforeData	= result.m_ServerData.shadowData.grade_table[ beforeIndex ];

		if ( afterIndex < indexMax )
			afterData	= result.m_ServerData.shadowData.grade_table[ afterIndex ];

		if ( beforeData != null && afterData != null )
		{
			// The step scales with the width of the span, so each span takes about one second
			// whatever its size. For example, with bounds 100 and 300 the gauge gains 200 per
			// second, about 3.3 points per frame at 60 fps.
			m_CurrentGageValue	+= ( afterData.point - beforeData.point ) * Time.deltaTime;

			// 途中で、結果報告があった場合
			if ( result.m_ServerData.shadowData.after_user_data.event_rank <= m_CurrentViewRank &&
				result.m_ServerData.shadowData.after_user_data.point <= m_CurrentGageValue )
			{
				// The final rank and point have been reached: the gauge is clamped to the after
				// point and stops for good, since only the reward callbacks clear m_Pause again.
				m_Pause					= true;
				m_CurrentGageValue		= result.m_ServerData.shadowData.after_user_data.point;

				ShowNextButton();
			}
			else
			// 昇格した場合	
			if ( afterData.point <= m_CurrentGageValue )
			{
				// The gauge is clamped to the threshold, and the gauge stays paused until
				// OnEndGradeUpAnim or OnEndRewardAnim resumes it.
				m_CurrentGageValue		= afterData.point;
				SetGradeUp( beforeData.rank_name, afterData.rank_name );
				m_Pause					= true;
			}

			SetGradePoint( beforeData.point, m_CurrentGageValue, afterData.point );
		}
		else
		{
			// サーバーからのデータが最新かつ、演出上限に達した場合 (※ ここにくる時点の、Afterは、Before になっているはず)

			LantaTec.PvSUserData userData	= result.ShadowData.after_user_data;
			// Once the table has no entry beyond the current one, the after data is shown
			// directly. m_Pause is not set, so this branch runs again every frame.
			SetGradePoint( userData.point_start, userData.point, userData.point_next );

			ShowNextButton();
		}
	}
	
	/// <summary>
	/// 昇格アニメ
	/// </summary>
	public void SetGradeUp( string _preName, string _nowName )
	{
	   	DrariLia.SEPlayer.PlayOneShot("achievement" ,1,1);
	   
		// 設定
		m_gradeUpObj.SafeActive( true );

		// The Animation component on m_gradeUpObj must exist, and its end event has to reach
		// m_CtrlGradeUp so that OnEndGradeUpAnim runs.
		m_gradeUpObj.GetComponent<Animation>().Play();

		// コールバック
		m_CtrlGradeUp.EndFunc		= OnEndGradeUpAnim;

		// The reward callbacks are set here, before any reward animation is played. They depend on
		// the wait event firing before the end event.
		m_CtrlGradeReward.WaitFunc	= OnStopRewardAnim;
		m_CtrlGradeReward.EndFunc	= OnEndRewardAnim;

		m_gradeNowLabel.SafeText( _nowName );
		m_gradePreLabel.SafeText( _preName );
	}

	/// <summary>
	/// 段位ポイントの設定
	/// </summary>
	public void SetGradePoint( int _start, float _now, int _max )
	{
		// -------

		if ( m_gradePointTextLabel != null )
			m_gradePointTextLabel.SafeText( DrariLia.TextData.GetText("PvpMenu", 181121) );

		string pointText	= CMNUtil.StrFormat( DrariLia.TextData.GetText("PvpMenu", 181122), new string[] { ((int)_now).ToString() } );
		if ( m_gradePointValueLabel != null )
			m_gradePointValueLabel.SafeText( pointText );

		// -------

		if ( m_gradeNextTextLabel != null )
			m_gradeNextTextLabel.SafeText( DrariLia.TextData.GetText("PvpMenu", 181123) );

		// A _max of zero or below means there is no next grade. For example, _max 300 and _now
		// 250.7 show 50 points remaining.
		string nextText	= _max > 0 ? CMNUtil.StrFormat( DrariLia.TextData.GetText("PvpMenu", 181124), new string[] { (_max - (int)_now).ToString() } ) : "--P";
		if ( m_gradeNextValueLabel != null )
			m_gradeNextValueLabel.SafeText( nextText );

		// -------

		if ( _max <= 0 )
			m_gradePointSlider.value	= 1.0f;
		else
		{
			// The fill is the fraction of the span from _start to _max. For example, start 100,
			// now 250 and max 300 give 0.75.
			float rate	= ( _now - _start ) / ( _max - _start ) ;

			m_gradePointSlider.value	= rate;
			// The moving part of the slider is hidden while the fill is zero or negative.
			m_gradePointObj.SafeActive( rate > 0 );
		}
	}
	
	/// <summary>
	/// 報酬の設定
	/// </summary>
	public void SetGradeReward( LantaTec.GradeRewardData _reward )
	{
		// m_rewardIcon may have been replaced by OnCreateRewardIcon with the icon of a generated
		// prefab.
		m_rewardIcon.SetData( _reward );
		m_rewardNameLabel.SafeText( _reward.name );
		m_rewardNumLabel.SafeText( "×" + _reward.num.ToString() );

		// 設定
		m_rewardObj.SafeActive( true );

		m_rewardObj.GetComponent<Animation>().Play();
	}
	
	/// <summary>
	/// 報酬のリストを取得
	/// </summary>
	public LantaTec.GradeRewardData[] GetRewardList( int _rank )
	{
		var result	= DrariLia.SceneBase.Instance as ResultScene;
		if ( result.m_ServerData.shadowData.grade_reward == null || 
			result.m_ServerData.shadowData.grade_reward.Length <= 0 )
			return null;
		
		List<LantaTec.GradeRewardData> data_list	= new List<LantaTec.GradeRewardData>();
		foreach ( LantaTec.GradeRewardData data in result.m_ServerData.shadowData.grade_reward )
		{
			// Entries keep the server's order, which decides the order the rewards are shown in.
			if( data.event_rank == _rank )
				data_list.Add( data );
		}

		// Returns null rather than an empty array, so callers only check for null.
		if ( data_list.Count == 0 )
			return null;
		
		return data_list.ToArray();
	}
	#endregion
	
	#region 公開メソッド
	/// <summary>
	/// 有効化
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive( true );
	}
	
	/// <summary>
	/// 無効化
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive( false );
	}

	/// <summary>
	/// 次へボタンを押す
	/// </summary>
	public void OnClickNextButton()
	{
		var result	= DrariLia.SceneBase.Instance as ResultScene;
		result.OpenNextMenu();
	}
	
	/// <summary>
	/// 次へボタンの有効化
	/// </summary>
	public void ShowNextButton()
	{
		var result	= DrariLia.SceneBase.Instance as ResultScene;
		string text = string.Empty;
		// The alternate label is used only when friend data exists and the opponent is not a
		// friend; a null friend_data gives the default text.
		if (result.CommonData.friend_data != null && result.CommonData.friend_data.is_friend == false)
		{
			text = DrariLia.TextData.GetText("Result", 59301);
		}
		else
		{
			text = DrariLia.TextData.GetText("Result", 59300);
		}
		m_nextButtonLabel.SafeText(text);
		m_nextButton.SetActive(true);	// 現状ボタン一つで共通だが、戻り先を選択の場合, ラベルを2つから選択する必要がある
	}


	/// <summary>
	/// アイコンが生成されたとき
	/// </summary>
	public void OnCreateRewardIcon( LinkPrefab.SendParam _param )
	{
		// Replaces the serialized icon with the component on the generated object, so it must run
		// before SetGradeReward.
		m_rewardIcon	= _param.gmo.GetComponent<RewardIcon>();
	}
	#endregion
	
	#region アニメーションコールバック
	/// <summary>
	/// 昇格演出の終了
	/// </summary>
	public void OnEndGradeUpAnim()
	{		
		var result	= DrariLia.SceneBase.Instance as ResultScene;
		
		// 終了前にランクと報酬のチェック
		m_CurrentRewardList		= GetRewardList( m_CurrentViewRank + 1 );

		// -------

		// 報酬がある
		if ( m_CurrentRewardList != null )
		{
			// m_CurrentRewardIndex is normally 0 at this point, because both resume paths reset
			// it. m_CurrentViewRank is not raised in this path; OnStopRewardAnim raises it after
			// the last reward.
			SetGradeReward( m_CurrentRewardList[ m_CurrentRewardIndex ] );
		}
		// 報酬がない
		else
		if ( m_CurrentViewRank <= result.m_ServerData.shadowData.after_user_data.event_rank )
		{	// 上がる
			m_Pause					= false;
			// Resumes from the threshold just crossed, the same entry Update used as afterData.
			// The rank is raised after the index is read. For example, with start 3 and current 3,
			// entry 1 is used and the view rank becomes 4.
			m_CurrentGageValue		= result.m_ServerData.shadowData.grade_table[ m_CurrentViewRank - m_StartViewRank + 1 ].point;
			
			m_CurrentRewardIndex	= 0;
			m_CurrentRewardList		= null;
			
			m_CurrentViewRank		+= 1;
		}
	}
	
	/// <summary>
	/// 報酬お演出の終了
	/// </summary>
	public void OnEndRewardAnim()
	{	
		var result	= DrariLia.SceneBase.Instance as ResultScene;
			
		// 報酬がある
		if ( m_CurrentRewardList != null && m_CurrentRewardList.Length > m_CurrentRewardIndex )
		{
			// Another reward remains because OnStopRewardAnim already advanced the index. Without
			// that wait event the same reward would be played again.
			SetGradeReward( m_CurrentRewardList[ m_CurrentRewardIndex ] );
		}
		// 報酬がない
		else
		if ( m_CurrentViewRank <= result.m_ServerData.shadowData.after_user_data.event_rank )
		{	// 上がる
			m_Pause					= false;
			// m_CurrentViewRank was already raised in OnStopRewardAnim, so this index points at
			// the same threshold entry that OnEndGradeUpAnim would use.
			m_CurrentGageValue		= result.m_ServerData.shadowData.grade_table[ m_CurrentViewRank - m_StartViewRank ].point;
			
			m_CurrentRewardIndex	= 0;
			m_CurrentRewardList		= null;
		}
	}
	
	/// <summary>
	/// 演出の停止 ( アニメーション中なのに、次の結果報告があった場合 )
	/// </summary>
	public void OnStopRewardAnim()
	{	
		// The index moves past the reward whose animation is playing. When it reaches the list
		// length, the rank is either finished or advanced below.
		m_CurrentRewardIndex	+= 1;
		
		var result	= DrariLia.SceneBase.Instance as ResultScene;
		
		// 報酬がある
		if ( m_CurrentRewardList != null && m_CurrentRewardList.Length <= m_CurrentRewardIndex )
		{
			// もう報酬と結果が最後
			if ( m_CurrentViewRank >= result.m_ServerData.shadowData.after_user_data.event_rank )
			{
				// At the final rank the reward animation is cut short and the page ends, so no
				// further callback resumes the gauge.
				m_rewardObj.GetComponent<Animation>().Stop();
				ShowNextButton();
			}
			else
			{
				// The rank is raised only here in the reward path. OnEndRewardAnim then unpauses
				// with the matching table entry.
				m_CurrentViewRank		+= 1;
			}
		}
	}
	#endregion
}
