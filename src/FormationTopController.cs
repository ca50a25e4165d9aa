/*
 * Drives the formation top menu screen. SetData fills the labels and fixed textures, sets the
 * scene's clear flags, and works out the repair badges from server data. It then starts the
 * tutorial and plays the top voice. The three badge sprites may be replaced through
 * ReceiveLinkPrefab, so the badge state applies to whichever sprites are linked when SetData runs.
 * Two countdown timers are created on the first SetData and reused afterwards: one later shows the
 * repair-complete badge and the other hides the in-progress badge. Each button handler passes a
 * menu id to the scene's OpenMenuAnimWait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FormationTopController : AppWindowBase, IWindowController
{
    #region サブクラス定義

    /// <summary>
    /// 修理バッチ
    /// </summary>
    [Serializable]
    public class RepairBadge
    {
        [DisplayName("故障中")]
        public UISprite m_Broken;	// 故障

        [DisplayName("修理中")]
        public UISprite m_Repair;	// 修理中

        [DisplayName("修理完了")]
        public UISprite m_Repaied;	// 修理完了

        /// <summary>
        /// Turns all three badge objects on or off together, skipping any sprite that has not been
        /// assigned or linked.
        /// </summary>
        public void Enable()
        {
            if(m_Broken != null) m_Broken.gameObject.SetActive(true);
            if(m_Repair != null) m_Repair.gameObject.SetActive(true);
            if(m_Repaied != null) m_Repaied.gameObject.SetActive(true);
        }

        public void Disable()
        {
            if(m_Broken != null) m_Broken.gameObject.SetActive(false);
            if(m_Repair != null) m_Repair.gameObject.SetActive(false);
            if(m_Repaied != null) m_Repaied.gameObject.SetActive(false);
        }

        /// <summary>
        /// These setters are write-only, so the badge state is never read back here. Each one does
        /// nothing while its sprite is null.
        /// </summary>
        public bool IsBroken{set{if(m_Broken != null) m_Broken.gameObject.SetActive(value);}}
        public bool IsRepair{set{if(m_Repair != null) m_Repair.gameObject.SetActive(value);}}
        public bool IsRepaied{set{if(m_Repaied != null) m_Repaied.gameObject.SetActive(value);}}
    }

    #endregion

	////////////////////////////////////////////////////////////////

	#region UnityObject参照

    [DisplayName("戦車修理ボタンバッチ")]
    [SerializeField]
    private RepairBadge m_RepairBadge;

    [DisplayName("部隊編成ボタンオブジェ")]
    [SerializeField]
    private GameObject m_PlatoonButtonObj;

	#endregion

	////////////////////////////////////////////////////////////////

	#region メンバ変数

	CountDownTimer m_ShowTimerBadge;				// 表示タイマー
	/// <summary>
	/// Both timers are added as components the first time SetData runs and stay on this game
	/// object.
	/// </summary>
	CountDownTimer m_HideTimerBadge;				// 非表示タイマー

    #endregion

	////////////////////////////////////////////////////////////////

	#region 関数

	/// <summary>
	/// ラベルデータ
	/// </summary>
	[Serializable]
	public struct LabelData
	{
		[DisplayName("Formation")]
		[BeginGroup("Formation")]
		[EndGroup]
		public UILabel Formation;

		[DisplayName("Chara")]
		[BeginGroup("Chara")]
		public UILabel Chara;

		[DisplayName("CharaSkillUp")]
		public UILabel CharaSkillUp;

		[DisplayName("CharaAwake")]
		public UILabel CharaAwake;

		[DisplayName("CharaAlbum")]
		[EndGroup]
		public UILabel CharaAlbum;

		[DisplayName("Panzer")]
		[BeginGroup("Panzer")]
		public UILabel Panzer;

		[DisplayName("PanzerParts")]
		public UILabel PanzerParts;

		[DisplayName("PanzerRepair")]
		public UILabel PanzerRepair;

		[DisplayName("PanzerFrameBuy")]
		[EndGroup]
		public UILabel PanzerFrameBuy;
	}

	[DisplayName("Labels")]
	[SerializeField]
	private LabelData	m_Labels;


	[DisplayName("CharTexture")]
	[SerializeField]
	private UITexture CharTexture;

	[DisplayName("PanzerTexture")]
	[SerializeField]
	private UITexture PanzerTexture;






	/// <summary>
	/// ラベルを初期化する
	/// </summary>
	private void InitLabel()
	{
		// Each label takes its text from the "Formation" text table by numeric id. All nine labels
		// must be assigned, or the first null one throws a NullReferenceException.
		m_Labels.Formation.text = DrariLia.TextData.GetText( "Formation", 60000 );
		m_Labels.Chara.   text = DrariLia.TextData.GetText( "Formation", 60005 );
		m_Labels.CharaSkillUp.  text = DrariLia.TextData.GetText( "Formation", 60019 );
		m_Labels.CharaAwake.    text = DrariLia.TextData.GetText( "Formation", 60020 );
		m_Labels.CharaAlbum.    text = DrariLia.TextData.GetText( "Formation", 60016 );
		m_Labels.Panzer.  text = DrariLia.TextData.GetText( "Formation", 60004 );
		m_Labels.PanzerParts.text = DrariLia.TextData.GetText( "Formation", 60012 );
		m_Labels.PanzerRepair.   text = DrariLia.TextData.GetText( "Formation", 60010 );
		m_Labels.PanzerFrameBuy.   text = DrariLia.TextData.GetText( "Formation", 60011 );
    }

	/// <summary>
	/// テクスチャを初期化する
	/// </summary>
	private void InitTexture()
	{
		// The character and panzer images are fixed here and do not depend on the server data
		// passed to SetData.
		AppUtil.ChangeCharaTexture( CharTexture, "chr_miho", LantaTec.ECharaTextureType.eFull, "3");
		AppUtil.ChangePanzerTexture( PanzerTexture , "pnz_4d_pract" , LantaTec.EPanzerTextureType.eFullRD);
	}

	#endregion

	////////////////////////////////////////////////////////////////

	#region UI通信

	/// <summary>
	/// 有効化
	/// </summary>
	public void Enable() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 無効化
	/// </summary>
	public void Disable() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 通信機能：リンクプレハブ
	/// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam p_param)
	{
		// GetComponentInChildren searches p_param.gmo itself as well as its children and returns
		// the first UISprite found, or null if there is none.
		UISprite l_sprite = p_param.gmo.GetComponentInChildren<UISprite>();

		// Number 1 replaces the broken sprite, 2 the repairing sprite and 3 the repaired sprite.
		// Any other number is ignored.
		if(p_param.number == 1) m_RepairBadge.m_Broken   = l_sprite;	// 故障
		if(p_param.number == 2) m_RepairBadge.m_Repair   = l_sprite;	// 修理中
		if(p_param.number == 3) m_RepairBadge.m_Repaied  = l_sprite;	// 修理完了
	}

	#endregion

	////////////////////////////////////////////////////////////////

	#region バッチ（修理・故障）

	/// <summary>
	/// データをセットする
	/// </summary>
	public void SetData(FormationScene.FormationServerData serverData,FormationScene.FormationCtrlParam p_ctrlParam)
	{
		//-------------------------
		// ラベル・画像の初期化

		InitLabel();
		InitTexture();

		// メニューの設定を行う
		SettingMenu();

		//-------------------------
		// 画面遷移パラメータ

		p_ctrlParam.m_ClearCharaCatalog    = true;
		p_ctrlParam.m_ClearCharaCustom     = true;
		p_ctrlParam.m_ClearCharaAlbum      = true;
		p_ctrlParam.m_ClearPanzerCatalog   = true;
		p_ctrlParam.m_ClearPanzerCustom    = true;
		p_ctrlParam.m_ClearPanzerRepair    = true;
		p_ctrlParam.m_ClearPanzerRepairSelect = true;
		p_ctrlParam.m_ClearPartsCatalog    = true;

		//------------------------
		// バッチ3種を非表示に初期化

		m_RepairBadge.Disable();

		// バッチ表示タイマーを初期化する
		if(m_ShowTimerBadge == null)
		{
			// Adding the component and subscribing the handler only while the field is null stops
			// repeated SetData calls from stacking extra timers or running ShowRepaied more than
			// once per expiry.
			m_ShowTimerBadge = this.gameObject.AddComponent<CountDownTimer>();
			m_ShowTimerBadge.m_EndEvent += this.ShowRepaied;
		}

		// バッチ非表示タイマーを初期化する
		if(m_HideTimerBadge == null)
		{
			m_HideTimerBadge = this.gameObject.AddComponent<CountDownTimer>();
			m_HideTimerBadge.m_EndEvent += this.HideRepair;
		}

		//--------------------------------
		// 故障バッチを表示するかどうか

		bool l_IsTutorialPanzerRepair = false;

		// The broken badge relies on the Disable call above to stay hidden when no panzer
		// qualifies, because nothing here sets it back to false.
		if(serverData != null)
		{
			foreach(KeyValuePair<int, LantaTec.PanzerData> pair in serverData.m_DictPanzer)
			{
				// 戦車データ
				if(pair.Value == null) continue;						// 無い
				if(!pair.Value.IsFailure) continue;						// 故障していない
				if( pair.Value.IsRepair ) continue;						// 修理している

				// Only the first panzer that is in failure and not being repaired matters. It
				// shows the broken badge, enables the repair tutorial check, and stops the loop.
				m_RepairBadge.IsBroken = true;
				l_IsTutorialPanzerRepair = true;
				break;
			}
		}

		//--------------------------
		// 修理中・完了バッチを表示するかどうか

		bool l_Timer    = false;
		// The repair badges are cleared again, and the minimum starts at int.MaxValue so the first
		// active repair time replaces it.
		m_RepairBadge.IsRepair  = false;
		m_RepairBadge.IsRepaied = false;
		int l_minTime   = int.MaxValue;
		int l_maxTime   = 0;

		if(serverData != null)
		{
			foreach(LantaTec.GarageData garageData in serverData.m_GarageArray)
			{
				if(garageData == null) continue;

				// A garage under repair with time left marks the badge as in progress and widens
				// the min and max range. A garage with zero or negative time counts as finished.
				// For example, times 30, 120 and 0 give both badges shown, min 30 and max 120.
				if(garageData.IsRepair)
				{
					if(garageData.RepairTime > 0)
					{
						l_Timer = true;
						m_RepairBadge.IsRepair = true;
						if(garageData.RepairTime < l_minTime) l_minTime = garageData.RepairTime;
						if(garageData.RepairTime > l_maxTime) l_maxTime = garageData.RepairTime;
					}
					else
					{
						m_RepairBadge.IsRepaied = true;
					}
				}
			}

			// The timers are restarted only when at least one repair has time left. With min 30
			// and max 120, the completed badge appears when the 30 count ends, and the in-progress
			// badge is hidden when the 120 count ends, in the units RepairTime uses.
			if(l_Timer)
			{
				if(m_ShowTimerBadge != null)
				{
					m_ShowTimerBadge.Reset();
					m_ShowTimerBadge.SetCount( l_minTime , string.Empty );
				}

				if(m_HideTimerBadge != null)
				{
					m_HideTimerBadge.Reset();
					m_HideTimerBadge.SetCount( l_maxTime , string.Empty );
				}
			}
		}

		#region チュートリアル

		// When tutorial 9999 is pending, only 1060 is checked. Otherwise 72 takes priority, and 73
		// runs only if the broken badge was raised above.
		if(AppUtil.IsNeedTutorial(9999)){

			// 部隊編成再指示
			if(AppUtil.IsNeedTutorial(1060)){
				PlayForcedTutorial( "forced_formation_top",m_PlatoonButtonObj,TutorialTapArrow.EType.eLeft );
			}
		}
		else
		if( AppUtil.IsNeedTutorial( 72 ) ){
			PlayTutorial( 72 , "formation_top" );
		}
		else
		// 「故障メカニックの修理」一回目
		if( AppUtil.IsNeedTutorial( 73 ) && l_IsTutorialPanzerRepair )
		{
			PlayTutorial( 73 , "formation_top_repair" );
		}

		#endregion

        // The voice plays only when the scene's control parameters both request it and hold a
        // voice object.
        FormationScene l_scene = DrariLia.SceneBase.Instance as FormationScene;
        if (l_scene.m_CtrlParam.m_PlayTopVoice && l_scene.m_CtrlParam.m_TopVoice != null)
        {
            l_scene.m_CtrlParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eFormationTop, -1, true);
        }
	}

	/// <summary>
	/// 修理完了バッチ表示
	/// </summary>
	private void ShowRepaied()
	{
		// Called when the show timer ends, at the shortest remaining repair time.
		if( m_RepairBadge != null ){
			m_RepairBadge.IsRepaied = true;
		}
	}

	/// <summary>
	/// 修理バッチ非表示
	/// </summary>
	private void HideRepair()
	{
		// Called when the hide timer ends, at the longest remaining repair time. By then every
		// counted repair has reached its end.
		if( m_RepairBadge != null ){
			m_RepairBadge.IsRepair = false;
		}
	}

	#endregion

	////////////////////////////////////////////////////////////////

	#region アクション

    /// <summary>
    /// 選択されたボタン
    /// </summary>
    /// <param name="menuId"></param>
    private void OnClickButton(FormationScene.EMenu menuId)
    {
        // Every button goes through here, casting the menu enum to int for the scene.
        FormationScene l_scene = DrariLia.SceneBase.Instance as FormationScene;
        l_scene.OpenMenuAnimWait((int)menuId);
    }
	
	/// <summary>
	/// ボタン押下：部隊編成
	/// </summary>
	public void OnClickButtonPlatoon()
	{
        // Opens the platoon menu. The forced tutorial in SetData points at this same button
        // object.
        this.OnClickButton(FormationScene.EMenu.ePlatoonCustom);
	}

	/// <summary>
	/// ボタン押下：隊員編成
	/// </summary>
	public void OnClickButtonCharaCatalog()
	{
        this.OnClickButton(FormationScene.EMenu.eCharaCatalog);
	}

    /// <summary>
    /// ボタン押下：隊員編成（スキルアップ）
    /// </summary>
    public void OnClickButtonCharaSkillUp()
    {
        this.OnClickButton(FormationScene.EMenu.eCharaCatalogSkillUp);
    }

	/// <summary>
	/// ボタン押下：隊員編成（覚醒）
	/// </summary>
	public void OnClickButtonCharaAwake()
	{
		this.OnClickButton(FormationScene.EMenu.eCharaCatalogAwake);
	}

	/// <summary>
	/// ボタン押下：隊員図録
	/// </summary>
	public void OnClickButtonCharaAlbum()
	{
        this.OnClickButton(FormationScene.EMenu.eCharaAlbum);
	}

	/// <summary>
    /// ボタン押下：戦車編成
	/// </summary>
	public void OnClickButtonPanzer()
	{
        this.OnClickButton(FormationScene.EMenu.ePanzer);
	}

	/// <summary>
	/// ボタン押下：戦車パーツ
	/// </summary>
	public void OnClickButtonPanzerParts()
	{
        this.OnClickButton(FormationScene.EMenu.ePanzerParts);
	}

	/// <summary>
	/// ボタン押下：戦車フレームバイ
	/// </summary>
	public void OnClickButtonPanzerFrameBuy()
	{
        this.OnClickButton(FormationScene.EMenu.ePanzerFrameBuy);
	}

	/// <summary>
	/// ボタン押下：戦車修理
	/// </summary>
	public void OnClickButtonPanzerRepair()
	{
        this.OnClickButton(FormationScene.EMenu.ePanzerRepair);
	}

    #endregion
}
