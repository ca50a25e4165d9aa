/*
 * Drives the PVP event entrance screen. SetData reads the event and user data held by the
 * PvpMenuScene, passes them to the two info panels, and picks the banner text by schedule phase.
 * It also enables the join button when the event is open and the ranking buttons unless results
 * are being calculated. A countdown timer started there disables those buttons when it ends.
 * Button handlers switch scene menus. Join first checks the selected platoon's cost against the
 * event limit and the owned-item counts before opening the pre-test menu. Pausing resets the
 * timer, and resuming rebuilds the screen through SetData.
 */
using UnityEngine;
using System;

using DrariLia;

// *********************************************************************
// ウィンドウコントローラー
//
// ・必要に応じてScreenBase からコンポーネントと一緒に渡しても良いかもしれません
//
// *********************************************************************

/// <summary>
/// PVP入口画面コントローラー
/// </summary>
public class PvpMenuEventEntranceController : AppWindowBase
	,IWindowController
{
	/////////////////////////////////////////////////
	/// メンバ
	/////////////////////////////////////////////////
	#region メンバ

	/// <summary>
	/// イベント情報クラス
	/// </summary>
	[BeginGroup("情報"),DisplayName("イベント情報")]
	[SerializeField]
	private PvpMenuEventInfo m_EventInfo = null;

	/// <summary>
	/// ユーザー情報クラス
	/// </summary>
	[EndGroup,DisplayName("ユーザー情報")]
	[SerializeField]
	private PvpMenuUserInfo m_UserInfo = null;

	/// <summary>
	/// ヘルプボタン
	/// </summary>
	[BeginGroup("ボタン")]
	[SerializeField,DisplayName("ヘルプボタン")]
	private UIButton m_HelpButton = null;
	/// <summary>
	/// Label for the help button's text.
	/// </summary>
	[SerializeField,DisplayName("ヘルプボタンラベル")]
	private UILabel m_HelpButtonLabel = null;

	/// <summary>
	/// ランキングボタン
	/// </summary>
	[SerializeField,DisplayName("ランキングボタン")]
	private UIButton m_RankButton = null;
	[SerializeField,DisplayName("ランキングボタンラベル")]
	private UILabel m_RankButtonLabel = null;

	/// <summary>
	/// ランキング報酬ボタン
	/// </summary>
	[SerializeField,DisplayName("ランキング報酬ボタン")]
	private UIButton	m_RankRewardButton = null;
	[SerializeField,DisplayName("ランキング報酬ボタンラベル")]
	private UILabel m_RankRewardButtonLabel = null;

	/// <summary>
	/// 段位報酬ボタン
	/// </summary>
	[SerializeField,DisplayName("段位報酬ボタン")]
	private UIButton	m_GradeRewardButton = null;
	[SerializeField,DisplayName("段位報酬ボタンラベル")]
	private UILabel m_GradeRewardButtonLabel = null;

	/// <summary>
	/// 参加するボタン
	/// </summary>
	[SerializeField,DisplayName("参加するボタン")]
	private UIButton	m_JoinButton = null;
	[SerializeField, EndGroup,DisplayName("参加するボタンラベル")]
	private UILabel m_JoinButtonLabel = null;

	/// <summary>
	/// 公式掲示板WebViewクラス
	/// </summary>
	private WebViewDialog m_WebViewInfo = null;

	/// <summary>
	/// ランキングコントローラークラス
	/// </summary>
	private	PvpMenuEventRankingController m_CtrlRanking = null;

	/// <summary>
	/// 編成数オーバーダイアログ
	/// </summary>
	private AppDialog m_NumOverDialog;

	/// <summary>
	/// ダイアログ
	/// </summary>
	private AppDialog m_CostOverDialog;

	/// <summary>
	/// 表示用カウンター
	/// </summary>
	private CountDownTimer m_Timer = null;

	/// <summary>
	/// 部隊選択
	/// </summary>
	private CmnPlatoonSelectController m_CtrlPlatoon = null;

	#endregion

	/////////////////////////////////////////////////
	/// インターフェース
	/////////////////////////////////////////////////
	#region インターフェース

	/// <summary>
	/// ウィンドウ有効化
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive (true);
	}

	/// <summary>
	/// ウィンドウ無効化
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive (false);
	}

	/// <summary>
	/// データセット
	/// </summary>
	public void SetData()
	{
		// The cast is not null-checked, so this controller must run inside a PvpMenuScene.
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;

		if(m_EventInfo != null) { 
			m_EventInfo.SetData( scene.m_ServerData.m_PvSEventData );
		}

		if(m_UserInfo != null) { 
			m_UserInfo.SetData( scene.m_ServerData.m_PvSUserData );
		}

		LantaTec.PvSEventData eventData = scene.m_ServerData.m_PvSEventData;

		//バナーデータセット
		m_TelopData.textType	= "Telop";
		// One telop text ID is used while the current schedule is the result phase, and the other
		// in every other phase.
		m_TelopData.textID	= eventData.current_schedule_type == (int)LantaTec.EPvSScheduleType.eResult ? 300061 : 300060;

		//メニュー設定
		SettingMenu ();

		if (m_JoinButton != null) 
		{ 
			// Joining follows IsEventOpen; CountEnd later forces it off when the timer expires.
			m_JoinButton.isEnabled = eventData.IsEventOpen;
		}
		
		if (m_JoinButtonLabel != null) 
		{
			UILabelExtension.SafeText( m_JoinButtonLabel, TextData.GetText( "PvpMenu", 181254 ) );
		}

		// 決算中だったらランキング系をimpossible
		SetButton(!eventData.under_calculation);

		// 期間終了のお知らせ
		if (m_Timer == null) 
		{
			// The timer is added and CountEnd is subscribed only once. Repeated SetData calls,
			// such as on resume, therefore never stack handlers or timers.
			m_Timer = gameObject.AddComponent<CountDownTimer>();

			m_Timer.m_EndEvent += CountEnd;
		}

		// Reset before SetCount restarts the countdown from the current schedule's Limit instead
		// of continuing an older count.
		m_Timer.Reset ();
		m_Timer.SetCount (scene.m_ServerData.m_PvSEventData.CurrentSchedule.Limit, String.Empty);


		//途中でチュートリアル実装済みになった場合のみ。  
		if (AppUtil.IsNeedTutorial(AppUtil.ETutorialMenu.PvS))
		{
			// Runs only while AppUtil reports that the PvS tutorial is still needed.
			PlayTutorial(AppUtil.ETutorialMenu.PvS, "pvs_official_competition");
		}
	}

	/// <summary>
	/// ボタンセット
	/// </summary>
	private void SetButton(bool _flg)
	{
		// Help stays enabled whatever the flag, so it remains usable during calculation and after
		// the countdown ends.
		if (m_HelpButton != null) { 
			m_HelpButton.isEnabled = true;
		}

		if (m_HelpButtonLabel != null) {
			UILabelExtension.SafeText( m_HelpButtonLabel, TextData.GetText( "PvpMenu", 181250 ) );
		}

		if (m_RankButton != null) { 
			// The flag gates only the ranking, ranking-reward and grade-reward buttons; joining is
			// handled separately.
			m_RankButton.isEnabled = _flg;
		}

		if (m_RankButtonLabel != null) {
			UILabelExtension.SafeText( m_RankButtonLabel, TextData.GetText( "PvpMenu", 181251 ) );
		}

		if (m_RankRewardButton != null) { 
			m_RankRewardButton.isEnabled = _flg;
		}

		if (m_RankRewardButtonLabel != null) {
			UILabelExtension.SafeText( m_RankRewardButtonLabel, TextData.GetText( "PvpMenu", 181252 ) );
		}

		if (m_GradeRewardButton != null) { 
			m_GradeRewardButton.isEnabled = _flg;
		}

		if (m_GradeRewardButtonLabel != null) {
			UILabelExtension.SafeText( m_GradeRewardButtonLabel, TextData.GetText( "PvpMenu", 181253 ) );
		}
	}

	/// <summary>
	/// 終了アクション
	/// </summary>
	private void CountEnd()
	{
		// ランキング系ボタンを使えなくする
		SetButton (false);

		// SetButton leaves the join button alone, so it is turned off here explicitly.
		if (m_JoinButton != null) 
		{ 
			m_JoinButton.isEnabled = false;
		}
	}

	/// <summary>
	/// 公式掲示板の生成
	/// </summary>
	private void OpenWebViewHelp()
	{
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;

		// The web view prefab is instantiated on first use and reused afterwards.
		if (m_WebViewInfo == null) {
			var obj = scene.CreateLinkPrefab("CmnWebInfo");
			m_WebViewInfo = obj.GetComponent<WebViewDialog>();
		}
		m_WebViewInfo.SetData(HttpMsgPackRequest.GetResourceUrl("resource/help/?category=battle&title=pvs"), TextData.GetText( "AppMenu", 19004 ));
		// A fresh half-transparent black background is created on every open.
		m_WebViewInfo.BackGround = AppUtil.CreateBackGround( new Color(0.0f,0.0f,0.0f,0.5f) );
		m_WebViewInfo.Open();
	}
	#endregion

	/////////////////////////////////////////////////
	/// 処理
	/////////////////////////////////////////////////
	#region 処理

	/// <summary>
	/// ボタン1クリック時コールバック
	/// </summary>
	public void OnClickButton_Help()
	{
		OpenWebViewHelp ();
	}

	/// <summary>
	/// ボタン2クリック時コールバック
	/// </summary>
	public void OnClickButton_Rank()
	{
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;

		scene.OpenMenu(((int)PvpMenuScene.Menu.eRanking),true,true);
	}

	/// <summary>
	/// ボタン3クリック時コールバック
	/// </summary>
	public void OnClickButton_RankReward()
	{
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;

		scene.OpenMenu(((int)PvpMenuScene.Menu.eRankingReward),true,true);
	}

	/// <summary>
	/// ボタン4クリック時コールバック
	/// </summary>
	public void OnClickButton_GreadReward()
	{
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;

		scene.OpenMenu(((int)PvpMenuScene.Menu.eGradeReward),true,true);
	}

	/// <summary>
	/// ボタン5クリック時コールバック
	/// </summary>
	public void OnClickButton_Join()
	{
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;

		//所持チェック
		LantaTec.PlatoonData data = AppUtil.SearchPlatoon(scene.m_ServerData.m_PlatoonList, scene.m_ServerData.m_FormationSetting.select_platoon_no);
		// A limit of 0 or less means there is no cost limit. For example, a limit of 300 with a
		// cost of 320 shows the cost-over dialog, while a limit of 0 skips the check.
		int limit = scene.m_ServerData.m_PvSEventData.cost_limit;
		//コスト制限があり、部隊のコストが制限を超えている
		bool flg = limit > 0 && limit < data.Cost;
		//コストオーバー
		if (flg)
		{
			OpenCostOverDialog(data.Cost, limit);
			return;
		}
		
		//保有数チェック
		bool numOverFlg = AppUtil.CheckNumOver( m_NumOverDialog,
											scene.m_ServerData.m_CardNum,
											scene.m_ServerData.m_PanzerNum,
											scene.m_ServerData.m_PartsNum, false,
											AppDialog.EDialogType.eYesNo );
		// When the ownership check reports over-limit, the pre-test menu is not opened.
		if (numOverFlg) {
			return;
		}
		
		scene.OpenMenu(((int)PvpMenuScene.Menu.ePreTest),true,true);

	}

	/// <summary>
	/// コストオーバーダイアログ生成
	/// </summary>
	public AppDialog OpenCostOverDialog(int _now, int _limit)
	{
		//ダイアログ生成
		if( m_CostOverDialog == null )
		{
			// Created once, under the front camera's "Panel" when a camera exists, otherwise with
			// a null parent.
			var uiCamera = SceneBase.Instance.FrontCamera();
			var parentT = ( uiCamera != null ) ? uiCamera.transform.Find("Panel") : null;
			m_CostOverDialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL,
				AppDialog.EDialogType.eYesNoClose,
				"DialogWindowYesNo",
				parentT );
		}
		
		// この部隊のまま参加しますか？
		string strTitle = TextData.GetText( "PvpMenu", 181400 );
		// 部隊のコストが%s%（元：%s%）を超えています
		string strMess = CMNUtil.StrFormat( TextData.GetText( "PvpMenu", 181401 ), new string[]{_now.ToString(),_limit.ToString()});
		// 本バトルは参加コストに制限があります。この部隊のまま参加時は[部隊を選択]ボタンを押下ください。
		string strMess2 = TextData.GetText( "PvpMenu", 181402 );
		// この部隊のまま参加
		string strButton1 = TextData.GetText( "Zalvanor", 900014 );
		//部隊を選択
		string strButton2 = TextData.GetText( "Formation", 60014 );

		// The cost message is filled with the platoon's cost first and the limit second.
		m_CostOverDialog.SetData( strTitle, strMess, strMess2, null );
		m_CostOverDialog.SetButtonText( strButton1, strButton2 );
		// The callback is reassigned on every open so the answer always goes to
		// CostOverDialogFunc.
		m_CostOverDialog.ButtonFunction = CostOverDialogFunc;
		m_CostOverDialog.Open();
		
		return m_CostOverDialog;
	}
	
	/// <summary>
	/// コストオーバーダイアログコールバック
	/// </summary>
	public void CostOverDialogFunc(int _type)
	{
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
		// Yes opens platoon selection and No leaves for the Formation scene. Any other button
		// type, such as close, does nothing.
		if( _type == (int)AppDialog.ButtonType.Yes )
		{
			//部隊選択を行う
			OpenPlatoonSelectDialog();
		}
		else
		if( _type == (int)AppDialog.ButtonType.No )
		{
			//編成画面へ
			AppScene.SceneParam p = new AppScene.SceneParam(1, null);
			scene.ChangeScene("Formation", p, true, false);
		}
	}

	/// <summary>
	/// 部隊選択ダイアログ生成
	/// </summary>
	public void OpenPlatoonSelectDialog()
	{
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
		if(m_CtrlPlatoon == null)
		{
			// The selector is created once, and OnSelectPlatoon is registered only at creation.
			var obj = scene.CreateLinkPrefab("CmnWinPlatoonSelect");
			m_CtrlPlatoon = obj.GetComponent<CmnPlatoonSelectController>();
			m_CtrlPlatoon.UpdateFunc = OnSelectPlatoon;
		}
		// The event's cost limit is passed so the selector works against the same limit that
		// OnClickButton_Join checks.
		m_CtrlPlatoon.SetData(gameObject, scene.m_ServerData.m_PlatoonList, scene.m_ServerData.m_FormationSetting, CmnPlatoonSelectController.EType.ePvS, null, scene.m_ServerData.m_PvSEventData.cost_limit);
		m_CtrlPlatoon.BackGround = AppUtil.CreateBackGround( new Color(0.0f,0.0f,0.0f,0.5f) );
		m_CtrlPlatoon.Open();
	}

	/// <summary>
	/// 部隊選択時
	/// </summary>
	public void OnSelectPlatoon()
	{
	}

	/// <summary>
	/// 末ほど通ってきたはずのデバッグのデータがフリーズする可能性あるのでその防止  
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	void OnApplicationPause(bool pause)
	{
		// On pause only the countdown is reset. On resume SetData rebuilds everything from the
		// data already held by the scene and restarts the timer.
		if(pause)
		{
			if(m_Timer != null)
			{
				m_Timer.Reset();
			}
		}
		else
		{
			//本当はサーバーからデータ取りたいけど
			SetData();
		}
	}

	/// <summary>
	/// メニューバーデバックメニューコンテンツ
	/// </summary>
	public override void DrawMenuDebugMenu ()
	{
	}
	#endregion

}
