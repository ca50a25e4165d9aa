/*
 * Shows a platoon's results after a battle. SetData pairs each team's before and after data,
 * sorted by AppUtil.GetSortTeamArray, with the ResultTeamInfo items collected through the
 * LinkPrefab callback. It fills the labels and experience, hides the three buttons and starts
 * yieldCheckLevelUp, plus the battle-result tutorial if it is due. Clicking a team opens a
 * character level-up dialog that is created on first use and then reused. The navigation handlers
 * clear the result history before changing scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

/// <summary>
/// 獲得部隊情報のCtrl
/// </summary>
public partial class ResultPlatoonInfoController : AppWindowBase , IWindowController
{
	/// <summary>
	/// Shows CommonData.chara_exp as plain text once SetData has result data.
	/// </summary>
	[DisplayName("獲得経験値"), SerializeField] private UILabel m_CharaExpLabel;
	[DisplayName("ボタン(左)オブジェ") , SerializeField] private GameObject m_LeftButtonObj;
	[DisplayName("ボタン(左)ラベル") , SerializeField] private UILabel m_LeftButtonLabel;
	[DisplayName("ボタン(中)オブジェ") , SerializeField] private GameObject m_CenterButtonObj;
	[DisplayName("ボタン(中)ラベル") , SerializeField] private UILabel m_CenterButtonLabel;
	[DisplayName("ボタン(右)オブジェ") , SerializeField] private GameObject m_RightButtonObj;
	[DisplayName("ボタン(右)ラベル") , SerializeField] private UILabel m_RightButtonLabel;
	[DisplayName("説明ラベル") , SerializeField] private UILabel m_MessageLabel;		
	/// <summary>
	/// チーム情報のリスト
	/// </summary>
	private List<ResultTeamInfo> m_TeamList = new List<ResultTeamInfo>();
	
	/// <summary>
	/// 再生中かどうか
	/// </summary>
	private bool m_IsPlaying;

	/// <summary>
	/// キャラ詳細情報
	/// </summary>
	private GameObject m_CharaInfoDialog;
	/// <summary>
	/// キャラ詳細情報
	/// </summary>
	private ResultCharaLevelUpController m_CharaInfoCtrl;

	
	[DisplayName("Labels")]
	[SerializeField]
	private LabelData m_Labels = new LabelData ();
	[System.Serializable] public struct LabelData
	{
		[DisplayName("TitleLabel")]public UILabel Title;
		[DisplayName("ExpTitleLabel")]public UILabel ExpTitle;
	}
	/// <summary>
	/// Unlike the button labels below, these two labels are not null-checked, so both must be
	/// assigned in the inspector.
	/// </summary>
	private void InitLabel()
	{
		m_Labels.Title.text = TextData.GetText("Result", 59030); // 今回の結果
		m_Labels.ExpTitle.text = TextData.GetText("Result", 59031);
	}

    /// <summary>
    /// データのセットを行う
    /// </summary>
    public void SetData()
    {
	    // Labels and menu are set up before the null check, so the static text appears even when
	    // there is no result data.
	    InitLabel();
        SettingMenu();
        ResultScene resultScene = SceneBase.Instance as ResultScene;
        if (resultScene.CommonData == null)
        {
	        return;
        }

        // Both arrays go through the same sort, so index val refers to the same team before and
        // after; the loop runs over m_TeamList.Count, so each array needs at least that many
        // entries.
        LantaTec.TeamData[] beforeTeamArray = AppUtil.GetSortTeamArray(resultScene.CommonData.beforePlatoonData);
        LantaTec.TeamData[] afterTeamArray = AppUtil.GetSortTeamArray(resultScene.CommonData.afterPlatoonData);
        for (int val = 0; val < m_TeamList.Count; ++val)
		{
			LantaTec.TeamData beforeTeam = beforeTeamArray[val];
			LantaTec.TeamData afterTeam = afterTeamArray[val];
			m_TeamList[val].SetData(beforeTeam, afterTeam, resultScene.SingleData.stage, afterTeam.IsLeader);
	    }

		if(m_LeftButtonLabel != null)
		{
			m_LeftButtonLabel.SafeText( TextData.GetText("Result",59032));// 妾の栄光
		}
		if(m_CenterButtonLabel != null)
		{
			m_CenterButtonLabel.SafeText( TextData.GetText("Result",59033));// 部隊編成
		}
		if(m_RightButtonLabel != null)
		{
			m_RightButtonLabel.SafeText( TextData.GetText("Result",59034));// 次のステージ
		}
		if(m_MessageLabel != null)
		{
			m_MessageLabel.SafeText( TextData.GetText("Result",59035));// もう少しよ。
		}

		// Hidden here; nothing in this method shows them again.
		m_LeftButtonObj.SafeActive(false);
		m_CenterButtonObj.SafeActive(false);
		m_RightButtonObj.SafeActive(false);

        //チームのレベルアップ・アニメーション・キャラクターのセット待ち
        StartCoroutine(yieldCheckLevelUp());

		
			m_CharaExpLabel.text = resultScene.CommonData.chara_exp.ToString();

        // Runs alongside yieldCheckLevelUp; the tutorial coroutine ends by changing to the Mypage
        // scene.
        if (AppUtil.IsNeedTutorial(Tutorial.RESULT_BATTLE))
        {
            StartCoroutine(PlayTutorial());
        }
    }

    /// <summary>
    /// メニューを表示をする
    /// </summary>
    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// メニューを非表示にする
    /// </summary>
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }
		
	/// <summary>
	/// リンクプレハブの記録処理
	/// </summary>
	/// <param name="_param">Param.</param>
	public void LinkPrefabTeamListItem(LinkPrefab.SendParam _param)
	{
		// The order of these LinkPrefab callbacks sets the index each item gets in m_TeamList, and
		// so which sorted team SetData gives it; items without ResultTeamInfo are skipped.
		ResultTeamInfo info = _param.gmo.GetComponent<ResultTeamInfo>();
		if(info == null)
		{
			return;
		}
		info.m_ClickFunc = ClickFunc;
		m_TeamList.Add(info);
	}
	public void ClickFunc(LantaTec.TeamData _beforeTeam , LantaTec.TeamData _afterTeam)
	{
		// Clicks are ignored while the window is opening or closing, or while m_IsPlaying is set.
		if(m_Closing == true || m_Opening == true)
		{
			return;
		}
		if(m_IsPlaying == true)
		{
			return;
		}
		// The dialog is created once and reused; later clicks only refresh its data and reopen it.
		if(m_CharaInfoCtrl == null)
		{
			ResultScene resultScene = SceneBase.Instance as ResultScene;
			m_CharaInfoDialog = resultScene.CreateLinkPrefab("ResultStudentLvUpInfo");

			m_CharaInfoCtrl = m_CharaInfoDialog.GetComponent<ResultCharaLevelUpController>();
		}

		m_CharaInfoCtrl.SetData(_beforeTeam , _afterTeam);
		// Each open creates a new background of black at 50 percent alpha.
		m_CharaInfoCtrl.BackGround = AppUtil.CreateBackGround(new Color(0f,0f,0f,0.5f));
		m_CharaInfoCtrl.Open();
	}

	/// <summary>
	/// 続けるボタンを押した時の処理
	/// </summary>
	public void OnPressContinueButton()
	{
		ResultScene resultScene = SceneBase.Instance as ResultScene;
		resultScene.ResultClearHistory();

        // Stages that are not permanent return to the limited quest menu with limited = true;
        // permanent ones go to the plain Quest scene.
        if (resultScene.SingleData.stage.permanent == false)
        {
            QuestScene.QuestCtrlParam param = new QuestScene.QuestCtrlParam();
            param.limited = true;
			AppScene.SceneParam aParam = new AppScene.SceneParam(E.QUEST_MENU_WINDOW, param);

            resultScene.ChangeScene("Quest_Limited",aParam, true, true);
        }
        else
        {
            resultScene.ChangeScene("Quest");
        }
    }

	/// <summary>
	/// ホームへ戻るを押した時の処理
	/// </summary>
	public void OnPressReturnMyPage ()
	{
		ResultScene resultScene = SceneBase.Instance as ResultScene;

		// キャラのテクスチャを解放する
		LantaTec.TeamData[] afterTeamArray = AppUtil.GetSortTeamArray(resultScene.CommonData.afterPlatoonData);
		// Frees the full-size texture of every non-null character in the after teams; only this
		// navigation path does so.
		foreach (LantaTec.TeamData val in afterTeamArray)
		{
			foreach (LantaTec.TeamCharaData chara in val.charaArray)
			{
				if (chara == null || chara.data == null)
					continue;
				string path = AppUtil.GetPathCharaTexture(chara.data.resource, ECharaTextureType.eFull, chara.data.resource_type);
				CMNResources.UnloadPath (path, true);
			}
		}
		
		// Each of the three navigation handlers clears the history before ChangeScene.
		resultScene.ResultClearHistory();
			
		resultScene.ChangeScene("Mypage");
	}

    /// <summary>
    /// 整備へ戻るを押した時の処理
    /// </summary>
    public void OnPressRepairButton()
    {
        ResultScene resultScene = SceneBase.Instance as ResultScene;
        resultScene.ResultClearHistory();
        AppScene.SceneParam param = new AppScene.SceneParam(E.FORMATION_SELECT_WINDOW);
        resultScene.ChangeScene("Formation", param);
    }

    /// <summary>
    /// チュートリアル再生
    /// </summary>
    private IEnumerator PlayTutorial()
    {
        ResultScene scene = SceneBase.Instance as ResultScene;
        TutorialManager mng = TutorialManager.Load();
        // yield return on the nested coroutine waits until this tutorial step finishes.
        yield return StartCoroutine(mng.Play("battle_second_result_4"));

        // ダイアログ表示
        GameObject obj = scene.CreateLinkPrefab("ResultTutorialWindow");
        ResultTutorialRewardController dlg = obj.GetComponent<ResultTutorialRewardController>();
        if (null != dlg) {
            bool opening = true;
            dlg.SetData();
            dlg.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
            // The local flag is captured by the lambda; the loop below polls it once per frame
            // until the dialog's close callback clears it.
            dlg.CloseFunction = () => { opening = false; };
            dlg.Open();
            SEPlayer.PlayOneShot("achievement");

            // ダイアログが閉じるまで待つ
            while (opening) { yield return null; }

            // 閉じ処理の後始末
            dlg.CloseFunction = null;
        }

        // チュートリアルの進行によってはチュートリアル中であるが、
        // ここでShowModalWindowの取得を実行すると例外が発生するので、
        // チュートリアルの終了とモーダルダイアログの表示は分離している
        yield return StartCoroutine(mng.Play("battle_second_result_5"));

        // それぞれ別処理
        AppUtil.TutorialFinish(Tutorial.RESULT_BATTLE, true);
        // Leaves for Mypage once the tutorial is marked finished, so the flow ends here.
        scene.ChangeScene("Mypage", null, true, true);
    }
}
