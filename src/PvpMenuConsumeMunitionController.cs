/*
 * Shows up to three stamina-cost options for a PVP stage and handles what happens when one is
 * picked. SetData stores the costs and the recovery price, then shows one slot per cost. A button
 * click saves its index in m_No and runs CheckStamina. If the user has enough stamina, the
 * matching stage is written into the scene parameters and the battle menu opens. Otherwise a
 * dialog offers recovery with currency, or opens the shop, whose close callback repeats the check
 * for the same saved index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using DrariLia;

// *********************************************************************
// ウィンドウコントローラー
//
// ・必要に応じてScreenBase からコンポーネントと一緒に渡しても良いかもしれません
//
// *********************************************************************

/// <summary>
/// PVP弾薬補充画面コントローラー
/// </summary>
public class PvpMenuConsumeMunitionController : AppWindowBase,IWindowController {

	/////////////////////////////////////////////////
	/// メンバ
	/////////////////////////////////////////////////
	#region メンバ

	// コンポーネント
	/// <summary>
	/// 消費弾薬１親
	/// </summary>
	[BeginGroup("消費弾薬１")]
	[SerializeField,DisplayName("消費弾薬親１")]
	GameObject m_objStone1Parent;

	/// <summary>
	/// 消費テキスト１
	/// </summary>
	[SerializeField,DisplayName("消費弾薬テキスト１")]
	UILabel		m_uiStone1Text;

	/// <summary>
	/// 消費弾薬数１
	/// </summary>
	[SerializeField,DisplayName("消費弾薬数１")]
	UILabel		m_uiStone1Num;

	/// <summary>
	/// 獲得段位ポイントテキスト１
	/// </summary>
	[SerializeField, EndGroup,DisplayName("獲得段位ポイントテキスト１")]
	UILabel		m_uiStone1PointText;

	/// <summary>
	/// 消費弾薬２
	/// </summary>
	[BeginGroup("消費弾薬２")]
	[SerializeField,DisplayName("消費弾薬親２")]
	GameObject m_objStone2Parent;

	/// <summary>
	/// 消費テキスト２
	/// </summary>
	[SerializeField,DisplayName("消費弾薬テキスト２")]
	UILabel		m_uiStone2Text;

	/// <summary>
	/// 消費弾薬数２
	/// </summary>
	[SerializeField,DisplayName("消費弾薬数２")]
	UILabel		m_uiStone2Num;

	/// <summary>
	/// 獲得段位ポイントテキスト２
	/// </summary>
	[SerializeField, EndGroup,DisplayName("獲得段位ポイントテキスト２")]
	UILabel		m_uiStone2PointText;

	/// <summary>
	/// 消費弾薬３
	/// </summary>
	[BeginGroup("消費弾薬３")]
	[SerializeField,DisplayName("消費弾薬親３")]
	GameObject m_objStone3Parent;

	/// <summary>
	/// 消費テキスト３
	/// </summary>
	[SerializeField,DisplayName("消費弾薬テキスト３")]
	UILabel		m_uiStone3Text;

	/// <summary>
	/// 消費弾薬数３
	/// </summary>
	[SerializeField,DisplayName("消費弾薬数３")]
	UILabel		m_uiStone3Num;

	/// <summary>
	/// 獲得段位ポイントテキスト３
	/// </summary>
	[SerializeField, EndGroup,DisplayName("獲得段位ポイントテキスト３")]
	UILabel		m_uiStone3PointText;

	/// <summary>
	/// Costs per slot, indexed by button index 0 to 2. This is null until SetData runs, and
	/// CheckStamina indexes it without a check, so SetData must come before any button click.
	/// </summary>
	int[] m_StaminaNums = null;
	/// <summary>
	/// Price of a stamina recovery. It is compared against the user's real_money and is inserted
	/// into every dialog message.
	/// </summary>
	int m_StaminaVmoney;
	/// <summary>
	/// Index of the last clicked option. It is kept so that ShopListEnd can repeat the check for
	/// that same option after the shop closes.
	/// </summary>
	int m_No;

	/// <summary>
	/// Created on first use by CreateShopList and reused afterwards.
	/// </summary>
	ShopListController m_ShopCtrlList;
	/// <summary>
	/// OK-only dialog, created on the first OpenDialog call and reused.
	/// </summary>
	private AppDialog m_Dialog;
	/// <summary>
	/// Yes/No dialog, kept apart from m_Dialog so the two kinds never overwrite each other's
	/// buttons or callback.
	/// </summary>
	private	AppDialog m_Dialog2;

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
        gameObject.SetActive(true);
    }

    /// <summary>
    /// ウィンドウ無効化
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }

	/// <summary>
	/// データセット
	/// </summary>
	public void SetData(int[] staminaNums, string[] pointStrs,int stamina,int staminaMax,int staminaVmoney)
	{
		//メニュー設定
		m_MenuData.text = TextData.GetText("PvpMenu",181565);
		// The menu text is assigned first so it is already in place when SettingMenu runs.
		SettingMenu ();

		m_StaminaNums = staminaNums;
		m_StaminaVmoney = staminaVmoney;

		// All slots are hidden first so that a shorter array leaves the unused slots hidden. For
		// example, length 2 hides slot 3 even if it was visible before.
		GameObjectExtension.SafeActive( m_objStone1Parent, false );
		GameObjectExtension.SafeActive( m_objStone2Parent, false );
		GameObjectExtension.SafeActive( m_objStone3Parent, false );

		// A null array leaves all three slots hidden.
		if (staminaNums != null)
		{
			if (staminaNums.Length >= 1)
			{
				UILabelExtension.SafeText	( m_uiStone1Text, TextData.GetText( "PvpMenu", 181570 ) );
				UILabelExtension.SafeText	( m_uiStone1Num, staminaNums[0].ToString() );
				// The point text is written only when pointStrs reaches this index; otherwise the
				// label keeps whatever text it had before.
				if (pointStrs != null && pointStrs.Length >= 1)
				{
					UILabelExtension.SafeText(m_uiStone1PointText, pointStrs[0]);
				}

				GameObjectExtension.SafeActive( m_objStone1Parent, true );
			}
			if (staminaNums.Length >= 2)
			{
				UILabelExtension.SafeText	( m_uiStone2Text, TextData.GetText( "PvpMenu", 181570 ) );
				UILabelExtension.SafeText	( m_uiStone2Num, staminaNums[1].ToString() );
				if (pointStrs != null && pointStrs.Length >= 2)
				{
					UILabelExtension.SafeText(m_uiStone2PointText, pointStrs[1]);
				}

				GameObjectExtension.SafeActive( m_objStone2Parent, true );
			}
			if (staminaNums.Length >= 3)
			{
				UILabelExtension.SafeText	( m_uiStone3Text, TextData.GetText( "PvpMenu", 181570 ) );
				UILabelExtension.SafeText	( m_uiStone3Num, staminaNums[2].ToString() );
				if (pointStrs != null && pointStrs.Length >= 3)
				{
					UILabelExtension.SafeText(m_uiStone3PointText, pointStrs[2]);
				}

				GameObjectExtension.SafeActive( m_objStone3Parent, true );
			}
		}
	}

	/// <summary>
	/// ショップリストウィンドウの生成
	/// </summary>
	public WindowBase CreateShopList()
	{
		// The shop prefab is instantiated only once, then reused on later calls.
		if(m_ShopCtrlList == null)
		{
			var scene = SceneBase.Instance as AppScene;
			var obj = scene.CreateLinkPrefab("CmnShopPanzerSoul");
			m_ShopCtrlList = obj.GetComponent<ShopListController>();
		}
		if(m_ShopCtrlList != null)
		{
			// Data and callback are reassigned on every open, so ShopListEnd always runs when this
			// shop closes.
			m_ShopCtrlList.SetData(ShopListController.SHOP_MODE.QUEST,ShopListEnd);
			m_ShopCtrlList.Open();
		}
		
		// This is null if the prefab has no ShopListController.
		return m_ShopCtrlList;
	}

	/// <summary>
	/// ショップ終了後のコールバック
	/// </summary>
	public void ShopListEnd()
	{
		// Re-checks the option saved in m_No, so after buying, the player either proceeds to
		// battle or gets the dialogs again.
		CheckStamina(m_No);
	}

	/// <summary>
	/// スタミナチェック
	/// </summary>
	/// <param name="no"></param>
	private void CheckStamina(int no)
	{
		var userData = FrontMenu.GetUserParam();
		// Cost 10 with stamina 6 takes the shortfall branch; stamina 10 or more goes straight to
		// battle.
		if (userData.stamina < m_StaminaNums[no])
		{
			// まずスタミナが上限オーバー状態のとき
			if (userData.stamina_max < m_StaminaNums[no])
			{
				string strTitle = TextData.GetText("Quest", 40606);
				string strMess = CMNUtil.StrFormat(TextData.GetText("Quest", 40607), new string[] { m_StaminaVmoney.ToString() });
				OpenDialog(strTitle, strMess, TextData.GetText("Quest", 40608));
				return;
			}

			// レアメダル所持している
			if (FrontMenu.GetUserParam().real_money >= m_StaminaVmoney)
			{
				string strTitle = TextData.GetText("Quest", 40430);
				string strMess = CMNUtil.StrFormat(TextData.GetText("Quest", 40431), new string[] { m_StaminaVmoney.ToString() });

				OpenDialogYesNo(strTitle, strMess, TextData.GetText("System", 10101), TextData.GetText("System", 10102), OnCheckUse);			
			}
			else
			{
				string strTitle = TextData.GetText("Quest", 40432);
				string strMess = CMNUtil.StrFormat(TextData.GetText("Quest", 40433), new string[] { m_StaminaVmoney.ToString() });

				OpenDialogYesNo(strTitle, strMess, TextData.GetText("System", 10101), TextData.GetText("System", 10102), OnCheckBuy);	
			}
		}
		else
		{
			var scene = SceneBase.Instance as PvpMenuScene;
			// m_Stages is indexed with the same no as m_StaminaNums, so the two arrays must line
			// up slot for slot.
			scene.m_SceneParam.m_StageNo = scene.m_ServerData.m_Stages[no];
			scene.OpenMenuAnimWait((int)PvpMenuScene.Menu.eBattle,false,true);
		}
	}

	/// <summary>
	/// レアメダル使って回復するかのチェック
	/// </summary>
	private void OnCheckUse(int result)
	{
		// Only Yes acts; any other button just closes with no effect.
		if (result == (int)AppDialog.ButtonType.Yes)
		{
			RecoverStamina();
		}
	}

	/// <summary>
	/// ショップ開くかのチェック
	/// </summary>
	/// <param name="result"></param>
	private void OnCheckBuy(int result)
	{
		if (result == (int)AppDialog.ButtonType.Yes)
		{
			CreateShopList();
		}
	}

	/// <summary>
	/// スタミナを回復させる
	/// </summary>
	public void RecoverStamina()
	{
		// Runs as a coroutine so that waiting for the server response does not block the frame.
		StartCoroutine(yieldRecoverStaminaRequest());
	}

	/// <summary>
	/// サーバーにスタミナ回復リクエスト
	/// </summary>
	/// <returns>The recover stamina request.</returns>
	private IEnumerator yieldRecoverStaminaRequest()
	{
		var scene = SceneBase.Instance as PvpMenuScene;
		// Input stays locked from the request until RequestWait finishes. The dialog opens only
		// after input is unlocked.
		scene.LockInput ();
		scene.RecoverStaminaRequest();
		yield return StartCoroutine(scene.RequestWait());
		scene.UnLockInput ();

		// スタミナ回復成功
		string strTitle = TextData.GetText("Quest", 40434);
		string strMess  = TextData.GetText("Quest", 40435);
		OpenDialog(strTitle, strMess, TextData.GetText("System", 10101));
	}

	/// <summary>
	/// ダイアログOpen
	/// </summary>
	/// <returns>The dialog.</returns>
	/// <param name="title">Title.</param>
	/// <param name="mess">Mess.</param>
	/// <param name="buttonText">Button text.</param>
	/// <param name="func">Func.</param>
	public AppDialog OpenDialog(string title, string mess, string buttonText, Action<int> func = null)
	{
		// Created once with the OK type, under the UI camera's "Panel" when a camera exists,
		// otherwise with a null parent.
		if(m_Dialog == null)
		{
			var uicamera = SceneBase.Instance.UICamera();
			m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL,
				AppDialog.EDialogType.eOk,
				"DialogWindowYesNo",
				uicamera != null ?uicamera.transform.Find("Panel"):null);
		}

		m_Dialog.SetData(title, mess);
		// Each call replaces the previous callback; the default null leaves the button with no
		// callback.
		m_Dialog.ButtonFunction = func;
		// Only the first button text is given because this dialog type has a single button.
		m_Dialog.SetButtonText(buttonText, null);

		m_Dialog.Open();

		return m_Dialog;
	}

	/// <summary>
	/// ダイアログ(YesNo)オープン
	/// </summary>
	public AppDialog OpenDialogYesNo(string title, string mess, string button1Text, string button2Text, Action<int> func)
	{
		// Created once with the Yes/No type, using the same parent lookup as OpenDialog.
		if(m_Dialog2 == null)
		{
			var uicamera = SceneBase.Instance.UICamera();
			m_Dialog2 = AppDialog.CreateDialog(AppDialog.EDialogSize.eL,
				AppDialog.EDialogType.eYesNo,
				"DialogWindowYesNo",
				uicamera != null ?uicamera.transform.Find("Panel"):null);
		}

		m_Dialog2.SetData(title, mess);
		m_Dialog2.ButtonFunction = func;
		// Both texts are set each time because the same instance serves the use-currency and
		// go-to-shop questions.
		m_Dialog2.SetButtonText(button1Text, button2Text);
		m_Dialog2.Open();

		return m_Dialog2;
	}

	#endregion

	/////////////////////////////////////////////////
	/// 処理
	/////////////////////////////////////////////////
	#region 処理

	/// <summary>
	/// ボタン１クリック時
	/// </summary>
	public void OnClickButton_1()
	{
		// The index is stored before the check so that a later ShopListEnd can reuse it.
		m_No = 0;
		CheckStamina(m_No);
	}

	/// <summary>
	/// ボタン２クリック時
	/// </summary>
	public void OnClickButton_2()
	{
		m_No = 1;
		CheckStamina(m_No);
	}

	/// <summary>
	/// ボタン３クリック時
	/// </summary>
	public void OnClickButton_3()
	{
		m_No = 2;
		CheckStamina(m_No);
	}

	#endregion

}
