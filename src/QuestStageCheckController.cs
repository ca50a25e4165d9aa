/*
 * Fills the quest stage-detail window from the scene's selected stage, platoon and friend, and
 * handles every button on it. SetData reads QuestScene.SelectStage to set the texts and to show or
 * hide the cost limit, the extra lose condition, the mission parts, the restriction button and
 * badge, and the friend button states. The attack button runs StageSelectUtil.CheckPlatoon and
 * then CheckAllCondition. When both pass, a coroutine sends the create-room request, plays the
 * leader voice, waits for it to finish and changes to the Battle scene. When stamina is short, the
 * dialogs lead either to stamina recovery or to the shop, and closing the shop runs the attack
 * check again. Sub-windows and dialogs are created on first use, kept in fields and reused.
 */
using UnityEngine;
using System;
using System.Collections;
using DrariLia;
using LantaTec;

/// <summary>
/// クエストシーンのステージ情報確認ウィンドウのコントローラ
/// </summary>
public class QuestStageCheckController : AppWindowBase, IWindowController
{
	#region 定義

	/// <summary>
	/// Holds the title and button labels, which InitLabel rewrites with localized text on every
	/// SetData call.
	/// </summary>
	[Serializable] public struct LabelData
	{
		[DisplayNameAttribute("WinCondTitle")]		public UILabel WinCondTitle;
		[DisplayNameAttribute("LoseCondTitle")]		public UILabel LoseCondTitle;
		[DisplayNameAttribute("FightCondTitle")]	public UILabel FightCondTitle;
		[DisplayNameAttribute("AmmunitionTitle")]	public UILabel AmmunitionTitle;
		[DisplayNameAttribute("RewardCondTitle")]	public UILabel RewardCondTitle;
		[DisplayNameAttribute("RewardButton")]		public UILabel RewardButton;
		[DisplayNameAttribute("FightLimitButton")]	public UILabel FightLimitButton;
		[DisplayNameAttribute("SelectFriendTitle")]	public UILabel SelectFriendTitle;
		[DisplayNameAttribute("SelectFriendSupport")]	public UILabel SelectFriendSupport;
		[DisplayNameAttribute("CannotFriendTitle")]	public UILabel CannotFriendTitle;
		[DisplayNameAttribute("CannotFriendSupport")]	public UILabel CannotFriendSupport;
		[DisplayNameAttribute("FightButton")]		public UILabel FightButton;
	}
	#endregion

	#region エディタ設定項目
	[BeginGroup("ステージ情報")]
	[SerializeField, DisplayName("ステージ名表示用ラベル")] private UILabel m_StageNameLabel;			// ステージ名
	[SerializeField, DisplayName("弾薬数表示用ラベル")]		private UILabel m_ActionPointLabel;			// 弾薬数
	[SerializeField, DisplayName("勝利条件表示用ラベル")]	private UILabel m_WinRegulationLabel;		// 勝利条件
	[SerializeField, DisplayName("敗北条件A表示用ラベル")]	private UILabel m_LoseRegulation_A_Label;	// 敗北条件名前
	[SerializeField, DisplayName("敗北条件B表示用ラベル")]	private UILabel m_LoseRegulation_B_Label;	// 敗北条件名前
	[SerializeField, DisplayName("特殊クリア条件表示用ラベル")]	private UILabel m_SpecialRegulationLabel;	// 特殊クリア条件名前
	[SerializeField, DisplayName("出撃条件(コスト)ベース")]	private GameObject	m_CostLimitObj;	// 出撃条件(コスト)ベース
	[SerializeField, DisplayName("出撃条件(コスト)ラベル")]	private UILabel	m_CostLimitLabel;	// 出撃条件(コスト)
	[SerializeField, DisplayName("出撃不可情報表示用ラベル")]	private UILabel m_InfoLabel;				// 出撃不可情報

	[EndGroup]
	[SerializeField, DisplayName("マップタイプのスプライト")] private UISprite m_MapTypeSprite;			// マップタイプ
	[SerializeField, DisplayName("Labels")]	private LabelData m_Labels;				// テキストリファレンス

	[BeginGroup("友軍ボタン")]
	[SerializeField, DisplayName("選択済み")] private GameObject m_FriendExist;			// ボタン
	[SerializeField, DisplayName("未選択")] private GameObject m_FriendNothing;			// ボタン
	[SerializeField, DisplayName("禁止")] private GameObject m_FriendDisable;			// ボタン

	[SerializeField, DisplayName("戦車テクスチャ")] private UITexture m_FriendPanzerTex;		// 選択済戦車
	[EndGroup]
	[SerializeField, DisplayName("キャラテクスチャ")] private UITexture m_FriendCharaTex;		// 選択済キャラ

	[EndGroup, BeginGroup("出撃ボタン")] 
	[SerializeField, DisplayName("出撃ボタン")]	private UIButton m_AttackButton;			// 出撃ボタン

	[BeginGroup("ミッション関連")]
	[SerializeField, DisplayName("特殊クリア条件")] private GameObject m_SpecialRegulation;	// 特殊クリア条件描画部
	[SerializeField, DisplayName("ミッション報酬確認ボタン")] private GameObject m_ButtonMissionReward;	// ミッション報酬確認ボタン
	[SerializeField, DisplayName("出撃制限ボタン")] private GameObject m_RestrictObj;	// 出撃制限ボタン
	[EndGroup]
	[SerializeField, DisplayName("出撃制限バッジ(Link)")] private GameObject m_RestrictBadge;	// 出撃制限バッジ
	#endregion

	#region プライベート変数
	private CmnPlatoonSelectController m_CtrlPlatoon;
	private RewardDialogController m_CtrlReward;
	private QuestAttackRestrictController m_CtrlRestrict;
	private GameObject m_ObjPlatoon;
	private GameObject m_ObjReward;
	private CmnPlatoonInfo m_PlatoonInfo;
	private AppDialog	m_RequiredCheckDialog = null;		// AppDialog
	private AppDialog	m_AttackCheckDialog = null;		// AppDialog
	private AppDialog	m_UseSoulDialog = null;		// AppDialog
	private AppDialog	m_BuySoulDialog = null;		// AppDialog
	private AppDialog	m_MaxStaminaDialog = null;		// AppDialog
	private AppDialog	m_FriendErrorDialog = null;		// AppDialog
	private AppDialog	m_RecoverStaminaDialog = null;		// AppDialog
	private AppDialog	m_FriendDisableDialog = null;		// AppDialog
	private ShopListController	m_ShopCtrlList = null;		// Shopリスト
	private CommonCharaVoiceList m_Voice = null;		// キャラ音声用コンポーネント
	#endregion

	#region ラベルのテキスト更新処理
	/// <summary>
	/// Each label text is looked up from TextData by category and ID. SelectFriendTitle and
	/// CannotFriendTitle use the same ID, so both friend button states show the same heading.
	/// </summary>
	private void InitLabel()
	{
		m_Labels.WinCondTitle.text			= TextData.GetText("Zalvanor",   900042);		// 勝利条件
		m_Labels.LoseCondTitle.text			= TextData.GetText("Zalvanor",   900043);		// 敗北条件
		m_Labels.FightCondTitle.text		= TextData.GetText("Zalvanor",   900044);		// 出撃条件
		m_Labels.AmmunitionTitle.text		= TextData.GetText("Mypage",    30210);			// 弾薬数
		m_Labels.RewardCondTitle.text		= TextData.GetText("Zalvanor",   900045);		// 追加報酬条件
		m_Labels.RewardButton.text			= TextData.GetText("Zalvanor",   900046);		// 追加報酬条件

		m_Labels.FightLimitButton.text			= TextData.GetText("Zalvanor",   900052);		// 出撃制限ボタン
		m_Labels.SelectFriendTitle.text		= TextData.GetText("Zalvanor",   900047);		// 友軍選択画面
		m_Labels.SelectFriendSupport.text	= TextData.GetText("Zalvanor",   900048);		// 友軍サポート機体を選んでください
		m_Labels.CannotFriendTitle.text		= TextData.GetText("Zalvanor",   900047);		// 友軍選択画面
		m_Labels.CannotFriendSupport.text	= TextData.GetText("Zalvanor",   900049);		// このステージでは一緒に出撃できない
		m_Labels.FightButton.text			= TextData.GetText("Zalvanor",   900050);		// ×××出撃
	}
	#endregion
	
	#region データのセット
	/// <summary>
	/// 設定項目の初期化
	/// </summary>
	public void SetData()
	{
		// ラベルの設定
		InitLabel();

		// 設定メニューがあれば適用する
		SettingMenu();
		
		// SetData assumes the active scene is a QuestScene; the cast result is used without a null
		// check.
		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		// m_PlatoonInfo is only set by the CreateCmnPlatoonInfo link callback, so the platoon
		// summary is skipped until that prefab has arrived.
		if (m_PlatoonInfo != null)
		{
			m_PlatoonInfo.SetData(scene.m_ServerData.platoonData, scene.m_ServerData.settingData.select_platoon_no, true, scene.SelectStage);
		}

		// ステージ情報を取得する
		StageData stage = scene.SelectStage;

		// ステージ名を表示する
		m_StageNameLabel.text = stage.stage_name;

		// 弾薬数を表示する
		m_ActionPointLabel.text = stage.stamina_use.ToString();

		// マップタイプを表示する
		m_MapTypeSprite.spriteName = stage.topographical_icon;

		// 勝利条件名前を取得/表示する
		m_WinRegulationLabel.text = AppUtil.GetWinRequirement(stage.rule_type);

		// 敗北条件名前を取得/表示する
		m_LoseRegulation_A_Label.text = AppUtil.GetLoseRequirement(stage.rule_type);

		// The B label text is written only when an extra lose condition exists. The label is
		// hidden otherwise, so any older text on it stays out of view.
		if (stage.add_lose.condition_value>0)
		{
			// 敗北条件名前を取得/表示する
			m_LoseRegulation_B_Label.text = AppUtil.GetAddLoseRequirement(stage.add_lose);
		}
		m_LoseRegulation_B_Label.gameObject.SafeActive(stage.add_lose.condition_value>0);

		// 表示しないものは非アクティブにしておく
		bool isVisible = stage.cost_limit > 0;
		m_CostLimitObj.SafeActive( isVisible );

		if( isVisible ) {
			// 設定コスト設定
			m_CostLimitLabel.SafeText( CMNUtil.StrFormat( TextData.GetText("Quest", 40700), stage.cost_limit.ToString() ) );
		}

		// 出撃不可情報を表示する
		m_InfoLabel.text = StageSelectUtil.GetStageCheckConditionText(scene.SelectPlatoon, stage);

		// ミッション設定状況を取得
		bool isSpecialRegulationActive = (stage.mission != null && stage.mission.mission_no > 0);

		// 特殊クリアルール部を表示するか
		m_SpecialRegulation.SetActive(isSpecialRegulationActive);

		// ミッション報酬確認ボタンを表示するか
		m_ButtonMissionReward.SetActive(isSpecialRegulationActive);

		// ミッション報酬がなければ表示しない
		bool hasMissionReward = ( stage.mission != null && stage.mission.reward != null );
		// This call replaces the one just above it, so the reward button's final state depends
		// only on whether the mission has a reward object.
		m_ButtonMissionReward.SetActive(hasMissionReward);

		// ミッション設定が行われている場合は表示
		if (isSpecialRegulationActive)
		{
			m_SpecialRegulationLabel.text = stage.mission.condition_text;
		}

		// The restriction button is optional in the inspector, so it is only toggled when it is
		// assigned.
		if (m_RestrictObj != null)
		{
			m_RestrictObj.SafeActive(stage.isLimitCharaOrPanzer);
		}
		// UpdateRestrictBadge does nothing to the badge while m_RestrictBadge is still null before
		// CreateRestrictBadge has run.
		UpdateRestrictBadge(scene.SelectPlatoon, scene.SelectStage);

		// 友軍:
		bool bSelectFriend = (scene.SelectFriend != null);
		// Exactly one of the three friend objects stays active: selected when friends are allowed
		// and one is chosen, empty when they are allowed but none is chosen, and disabled when the
		// stage forbids friends.
		m_FriendExist.SafeActive(stage.enable_friend && bSelectFriend);
		m_FriendNothing.SafeActive(stage.enable_friend && !bSelectFriend);
		m_FriendDisable.SafeActive(!stage.enable_friend);

		// The friend textures are loaded whenever a friend is selected, even on a stage that
		// forbids friends, where the selected-state object is hidden.
		if (bSelectFriend)
		{
			AppUtil.ChangePanzerTexture(m_FriendPanzerTex, scene.SelectFriend.model_resource, EPanzerTextureType.eFullLD);
			AppUtil.ChangeCharaTexture (m_FriendCharaTex , scene.SelectFriend.leader_resource, ECharaTextureType.eFIconL,scene.SelectFriend.leader_resource_type);
		}
		//初回チュートリアル
		if (!scene.m_SceneParam.IsNumOrver && AppUtil.IsNeedTutorial(9999) && AppUtil.IsNeedTutorial(1070))
		{
			if (!bSelectFriend)
			{
				// 友軍未設定
				PlayForcedTutorial("forced_quest_stage_detail1", m_FriendNothing, TutorialTapArrow.EType.eRight);
			}
			else
			{
				// 出撃演出
				PlayForcedTutorial("forced_quest_stage_detail2", m_AttackButton.gameObject, TutorialTapArrow.EType.eRight);
			}
		}
	}
	#endregion

	#region Windowの有効化 / 無効化	
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
	}
	#endregion

	#region ラバード部品関数
	/// <summary>
	/// The platoon-select window is created and its callbacks are wired only on the first call.
	/// After that, each open refreshes its data and adds a new half-transparent black background.
	/// UpdateFunc refreshes this window through OnSelectPlatoon, and LeftButtonFunc opens the
	/// restriction dialog for the platoon that the selection window passes in.
	/// </summary>
	public void OpenPlatoonSelectDialog()
	{
		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		if (m_CtrlPlatoon == null)
		{
			m_ObjPlatoon = scene.CreateLinkPrefab("CmnWinPlatoonSelect");
			m_CtrlPlatoon = m_ObjPlatoon.GetComponent<CmnPlatoonSelectController>();

			m_CtrlPlatoon.UpdateFunc = OnSelectPlatoon;
			m_CtrlPlatoon.LeftButtonFunc = OnClickButtonStageLimitSelect;
		}

		m_CtrlPlatoon.SetData(gameObject, scene.m_ServerData.platoonData, scene.m_ServerData.settingData, CmnPlatoonSelectController.EType.ePvE, scene.SelectStage, scene.SelectStage.cost_limit);

		m_CtrlPlatoon.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
		m_CtrlPlatoon.Open();
	}

	/// <summary>
	/// 追加報酬条件ボタンクリック
	/// </summary>
	public void OnClickButtonMissionReward()
	{
		// Clicks are ignored while this window is opening or closing.
		if (m_Closing || m_Opening)
			return;

		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		if (m_CtrlReward == null)
		{
			m_ObjReward = scene.CreateLinkPrefab("DialogWindowClearReward");
			m_CtrlReward = m_ObjReward.GetComponent<RewardDialogController>();
		}

		// ミッション情報を受け渡す
		m_CtrlReward.SetData(scene.SelectStage);

		// 黒い幕をつける
		m_CtrlReward.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
		m_CtrlReward.Open();
	}

	/// <summary>
	/// 出撃制限更新ボタンクリック
	/// </summary>
	/// <param name="_platoon">小隊</param>
	public void OnClickButtonStageLimitSelect(PlatoonData _platoon)
	{
		OpenStageLimitDialog(_platoon);
	}

	/// <summary>
	/// 出撃制限ボタンクリック
	/// </summary>
	public void OnClickButtonStageLimit()
	{
		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		OpenStageLimitDialog(scene.SelectPlatoon);
	}

	/// <summary>
	/// 出撃制限ダイアログを開く
	/// </summary>
	/// <param name="_platoon">小隊情報</param>
	public void OpenStageLimitDialog(PlatoonData _platoon)
	{
		// Like the other click handlers, this does nothing while this window's open or close
		// animation is running.
		if (m_Closing || m_Opening)
			return;

		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		if (m_CtrlRestrict == null)
		{
			GameObject obj = scene.CreateLinkPrefab("QuestAttackRestrict");
			m_CtrlRestrict = obj.GetComponent<QuestAttackRestrictController>();
		}

		m_CtrlRestrict.SetData(scene.SelectStage, _platoon);
		m_CtrlRestrict.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
		m_CtrlRestrict.Open();
	}

	/// <summary>
	/// 攻撃ボタン押したとき
	/// </summary>
	public void OnClickButtonAttackReady( )
	{
		// Because of the short-circuit &&, CheckAllCondition and its dialogs run only after
		// StageSelectUtil.CheckPlatoon has passed.
		if (m_Closing || m_Opening)
			return;

		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		if (StageSelectUtil.CheckPlatoon(scene.SelectPlatoon, scene.SelectStage, m_RequiredCheckDialog) && CheckAllCondition())
		{
			AttackReady();
		}
	}

	/// <summary>
	/// 条件のチェック
	/// </summary>
	private bool CheckAllCondition()
	{
		// Returns true only when the user parameters exist, the stamina is enough and no tank
		// breaks a rule. Every false path except a missing parameter opens a dialog, and a yes on
		// that dialog continues the flow.
		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		StageData stage = scene.SelectStage;
		PlatoonData platoon = scene.SelectPlatoon;

		LantaTec.UserParamData userParam = FrontMenu.GetUserParam();
		if (userParam == null)
		{
			CMNDebug.Log("ユーザーパラメータが取得できません！");
			return false;
		}

		//スタミナが足りないドロップウエイブダイアログ表示
		if (userParam.stamina < stage.stamina_use)
		{
			// The note value is the price inserted into the stamina dialogs and compared with
			// real_money.
			int note = scene.m_ServerData.stamina_vmoney_value;

			// The three stamina branches are checked in order. If even full stamina cannot cover
			// the cost, only an OK notice is shown. Otherwise, if real_money covers the price,
			// spending is offered; if it doesn't, the shop is offered. Example: stamina 3, cost 5,
			// maximum 20, price 10 and real_money 15 lead to the spend dialog.
			if (userParam.stamina_max < stage.stamina_use)
			{
				string title = TextData.GetText("Quest", 40606);
				string text = CMNUtil.StrFormat(TextData.GetText("Quest", 40607), note.ToString());

				Camera camera = SceneBase.Instance.FrontCamera();
				// Each dialog field is created once and then reused. When a front camera exists,
				// the dialog is parented to that camera's "Panel" child.
				if (m_MaxStaminaDialog == null)
					m_MaxStaminaDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", ((camera != null) ? camera.transform.Find("Panel") : null));

				m_MaxStaminaDialog.SetData(title, text, null);
				m_MaxStaminaDialog.SetButtonText(TextData.GetText("Quest", 40608), null);
				m_MaxStaminaDialog.Open();
			}
			else if (userParam.real_money >= note)
			{
				string title = TextData.GetText("Quest", 40430);
				string text = CMNUtil.StrFormat(TextData.GetText("Quest", 40431), note.ToString());

				Camera camera = SceneBase.Instance.FrontCamera();
				if (m_UseSoulDialog == null)
					m_UseSoulDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", ((camera != null) ? camera.transform.Find("Panel") : null));

				m_UseSoulDialog.SetData(title, text, null);
				m_UseSoulDialog.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
				m_UseSoulDialog.ButtonFunction = UseSoulDialogFunc;
				m_UseSoulDialog.Open();
			}
			else
			{
				string title = TextData.GetText("Quest", 40432);
				string text = CMNUtil.StrFormat(TextData.GetText("Quest", 40433), note.ToString());

				Camera camera = SceneBase.Instance.FrontCamera();
				if (m_BuySoulDialog == null)
					m_BuySoulDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", ((camera != null) ? camera.transform.Find("Panel") : null));

				m_BuySoulDialog.SetData(title, text, null);
				m_BuySoulDialog.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
				m_BuySoulDialog.ButtonFunction = BuySoulDialogFunc;
				m_BuySoulDialog.Open();
			}

			return false;
		}

		// ステージ規定ルール
		string message = string.Empty;
		string title2 = TextData.GetText("Quest", 40420);
		string text2 = TextData.GetText("Quest", 40422);
		string format = TextData.GetText("Quest", 40421);							// 戦車を交換してください

		//戦車チェック
		string[] Param = new string[2];
		// A tank is flagged when its status check fails, when CheckBoarding returns true, or when
		// it is not available for this stage. Each flagged tank adds one line with its 1-based
		// slot and short model name, so the second team gives "2". Param is reused for every line
		// because it is formatted before the next overwrite.
		for (int i = 0; i < platoon.teamArray.Length; i++)
		{
			PanzerData panzer = platoon.teamArray[i].panzer.data;
			if (!StageSelectUtil.CheckPanzerStatus(panzer) ||					// 戦車ステータス
			     StageSelectUtil.CheckBoarding(platoon.teamArray[i], stage) ||		// ステージ規定ルール
			    !StageSelectUtil.CheckPanzerAvailable(panzer, stage))
			{
				Param[0] = (i + 1).ToString();
				Param[1] = panzer.short_name_model;
				message += CMNUtil.StrFormat(format, Param) + '\n'; // 戦車［{0}］を交換してください
			}
		}


		if (!string.IsNullOrEmpty(message))
		{
			Camera camera = SceneBase.Instance.FrontCamera();
			if (m_AttackCheckDialog == null)
				m_AttackCheckDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", ((camera != null) ? camera.transform.Find("Panel") : null));

			// TrimEnd removes the newline left after the last tank line.
			m_AttackCheckDialog.SetData(title2, message.TrimEnd('\n'), text2, null);
			m_AttackCheckDialog.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
			// A yes on this warning calls AttackReady directly, so the player can sortie with
			// flagged tanks, and CheckPlatoon is not run again.
			m_AttackCheckDialog.ButtonFunction = AttackCheckDialogFunc;
			m_AttackCheckDialog.Open();
			return false;
		}

		return true;

	}

	/// <summary>
	/// 出撃ダイアログ
	/// </summary>
	public void AttackCheckDialogFunc(int _type)
	{
		// Only button type 1, the yes button, does anything; every other value is ignored.
		switch (_type)
		{
		case 1:	// [はい：YES]
			AttackReady();
			break;
		}
	}

	/// <summary>
	/// A yes here only recovers stamina and shows a notice; the player must press attack again to
	/// sortie.
	/// </summary>
	public void UseSoulDialogFunc(int _type)
	{
		switch (_type)
		{
		case 1:	// [はい：YES]
			RecoverStamina();
			break;
		}
	}

	/// <summary>
	/// 友軍選択ボタン ＆ チュートリアル
	/// </summary>
	public void OnClickFriendButton()
	{
		// On a stage that allows friends, the companion list is fetched first. On a stage that
		// doesn't, an OK dialog explains that friends are blocked.
		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;

		if (scene.SelectStage.enable_friend)
		{
			StartCoroutine(yieldGetCampanionListRequest());
		}
		else
		{
			Camera camera = SceneBase.Instance.FrontCamera();
			string title = TextData.GetText("Quest", 40610);
			string text = TextData.GetText("Quest", 40611);
			string button = TextData.GetText("Quest", 40612);
			if (m_FriendDisableDialog == null)
				m_FriendDisableDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", ((camera != null) ? camera.transform.Find("Panel") : null));

			m_FriendDisableDialog.SetData(title, text, null);
			m_FriendDisableDialog.SetButtonText(button, null);
			m_FriendDisableDialog.Open();
		}
	}

	/// <summary>
	/// A yes opens the shop, whose end callback runs the attack check again.
	/// </summary>
	public void BuySoulDialogFunc(int _type)
	{
		switch (_type)
		{
		case 1:	// [はい：YES]
			CreateShopList();
			break;
		}
	}

	/// <summary>
	/// The shop window is created once through an AppScene cast. It is opened only if the component
	/// was found, and the return value can be null when it was not.
	/// </summary>
	public WindowBase CreateShopList()
	{
		if (m_ShopCtrlList == null)
		{
			AppScene scene = DrariLia.SceneBase.Instance as AppScene;
			GameObject obj = scene.CreateLinkPrefab("CmnShopPanzerSoul");
			m_ShopCtrlList = obj.GetComponent<ShopListController>();

		}
		if (m_ShopCtrlList != null)
		{
			m_ShopCtrlList.SetData(ShopListController.SHOP_MODE.QUEST, ShopListEnd);
			m_ShopCtrlList.Open();
		}
		return m_ShopCtrlList;
	}

	public void ShopListEnd()
	{
		OnClickButtonAttackReady();
	}

	/// <summary>
	/// Refreshes only the parts that depend on the platoon: the summary, the sortie warning text
	/// and the restriction badge.
	/// </summary>
	public void OnSelectPlatoon()
	{
		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		if (m_PlatoonInfo != null)
		{
			m_PlatoonInfo.SetData(scene.m_ServerData.platoonData, scene.m_ServerData.settingData.select_platoon_no, true, scene.SelectStage);
		}
		m_InfoLabel.text = StageSelectUtil.GetStageCheckConditionText(scene.SelectPlatoon, scene.SelectStage);

		UpdateRestrictBadge(scene.SelectPlatoon, scene.SelectStage);
	}

	/// <summary>
	/// The badge is shown only when the stage has a character or tank limit and the platoon breaks
	/// it, either because a tank is not available or because CheckBoarding reports a problem. If
	/// the platoon or stage is null, the badge is left as it was.
	/// </summary>
	private void UpdateRestrictBadge(PlatoonData _platoon, StageData _stage)
	{
		// 必須チェック
		if (_platoon == null) return;
		if (_stage == null) return;

		if (m_RestrictBadge != null)
		{
			m_RestrictBadge.SafeActive(_stage.isLimitCharaOrPanzer && (!StageSelectUtil.CheckPanzerAvailable(_platoon, _stage) || StageSelectUtil.CheckBoarding(_platoon, _stage)));
		}
	}
	#endregion


	#region -------- Request -------
	/// <summary>
	/// 部屋作成Request
	/// </summary>
	public void AttackReady()
	{
		StartCoroutine(yieldCreateRoomRequest());
	}

	/// <summary>
	/// 魂回復
	/// </summary>
	public void RecoverStamina()
	{
		StartCoroutine(yieldRecoverStaminaRequest());
	}

	/// <summary>
	/// Input stays locked from the request until the voice ends, and only then is the scene
	/// changed. Waiting one frame after PlayVoice is needed because isPlaying is not yet true on
	/// the frame playback starts.
	/// </summary>
	private IEnumerator yieldCreateRoomRequest()
	{
		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		scene.LockInput();
		scene.CreateRoomRequest();
		yield return StartCoroutine(scene.RequestWait());

		// ルームに入る前隊長音声
		PlayVoice();

		// １フレーム待たないと再生が始まらない
		yield return null;

		// 音声の再生終了を待つ
		yield return StartCoroutine(yieldWaitVoice());

		scene.UnLockInput();
		scene.UnLockAllVoiceInfo();

		// シーン遷移
		SceneBase.Instance.ChangeScene("Battle");
	}
	
	/// <summary>
	/// The voice is looked up by the selected platoon number. If the dictionary has no entry for
	/// that number, m_Voice keeps its previous value.
	/// </summary>
	private void PlayVoice()
	{
		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		int platoon_no = scene.m_ServerData.settingData.select_platoon_no;
		if( scene.m_SceneParam.m_LeaderVoiceDict.ContainsKey (platoon_no) )
		{
			m_Voice = scene.m_SceneParam.m_LeaderVoiceDict[platoon_no].voice_list;
			if (m_Voice != null)
			{
				m_Voice.Play(CommonCharaVoiceList.EVoiceType.eQuestAction, -1, true, 1.0f);
			}
		}
	}

	/// <summary>
	/// 音声待ち
	/// </summary>
	private IEnumerator yieldWaitVoice()
	{
		// 音声再生中はここでループにはいる
		if (m_Voice != null)
		{
			// Waits one frame at a time while the voice plays, and ends at once when m_Voice is
			// null.
			while (m_Voice.isPlaying)
				yield return null;
		}
	}

	/// <summary>
	/// Input is locked only while the recovery request runs. The notice dialog opens after
	/// unlocking.
	/// </summary>
	private IEnumerator yieldRecoverStaminaRequest()
	{
		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		scene.LockInput();
		scene.RecoverStaminaRequest();
		yield return StartCoroutine(scene.RequestWait());
		scene.UnLockInput();

		// ドロップウエイブ追加完了ダイアログ
		string Title = TextData.GetText("Quest", 40434);
		string Text = TextData.GetText("Quest", 40435);

		Camera camera = SceneBase.Instance.FrontCamera();
		if (m_RecoverStaminaDialog == null)
			m_RecoverStaminaDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", ((camera != null) ? camera.transform.Find("Panel") : null));

		m_RecoverStaminaDialog.SetData(Title, Text, null);
		m_RecoverStaminaDialog.SetButtonText(TextData.GetText("System", 10101), null);
		m_RecoverStaminaDialog.Open();
	}

	/// <summary>
	/// 仲間リスト取得
	/// </summary>
	private IEnumerator yieldGetCampanionListRequest()
	{
		// If the server returns at least one friend, the scene switches to menu 1. If friendData
		// is null or empty, an OK error dialog is shown instead.
		QuestScene scene = DrariLia.SceneBase.Instance as QuestScene;
		scene.LockInput();
		scene.GetCampanionListRequest();
		yield return StartCoroutine(scene.RequestWait());
		scene.UnLockInput();

		//友軍が存在するならウインドウ切り替え
		if (scene.m_ServerData.friendData != null && scene.m_ServerData.friendData.Length > 0)
		{
			scene.OpenMenuAnimWait(1, true);
		}
		else
		{
			Camera camera = SceneBase.Instance.FrontCamera();
			string Title = TextData.GetText("Quest", 40603);
			string Str = TextData.GetText("Quest", 40604);
			string Button = TextData.GetText("System", 10101);
			if (m_FriendErrorDialog == null)
				m_FriendErrorDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", ((camera != null) ? camera.transform.Find("Panel") : null));

			m_FriendErrorDialog.SetData(Title, Str, null);
			m_FriendErrorDialog.SetButtonText(Button, null);
			m_FriendErrorDialog.Open();
		}
	}

	#endregion

	/// <summary>
	/// Called when the linked platoon-info prefab is created. It stores the component that SetData
	/// and OnSelectPlatoon refresh, and routes that component's select action to
	/// OpenPlatoonSelectDialog.
	/// </summary>
	public void CreateCmnPlatoonInfo(LinkPrefab.SendParam _param)
	{
		m_PlatoonInfo = _param.gmo.GetComponent<CmnPlatoonInfo>();
		m_PlatoonInfo.OpenPlatoonSelectFunc = OpenPlatoonSelectDialog;
	}

	/// <summary>
	/// Stores the linked badge and hides it until UpdateRestrictBadge decides whether it should be
	/// shown.
	/// </summary>
	public void CreateRestrictBadge(LinkPrefab.SendParam _param)
	{
		m_RestrictBadge = _param.gmo;
		if (m_RestrictBadge != null)
		{
			m_RestrictBadge.SafeActive(false);
		}
	}
}
