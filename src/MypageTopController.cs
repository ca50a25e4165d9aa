/*
 * Drives the my-page top window. SetData copies the scene's m_ServerData into the gadget,
 * character, panzer and banner widgets, which the OnCreate callbacks hand over as their linked
 * prefabs appear. CheckPopup then queues popups on the scene in a fixed order and starts the
 * queue, and the top voice plays when the queue ends. Each popup window is instantiated once and
 * reused, and most chain to the next by taking the scene's NextPopup as their close function while
 * register_popup is set. Once the ninja challenge tutorial ends, an invitation dialog may open,
 * and its OK sends an event request and reloads the scene.
 */
using System;
using System.Collections;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// マイページトップコントローラー
/// </summary>
public class MypageTopController : AppWindowBase, IWindowController
{
    #region SerializeField
    #region Banner
    /// <summary>
    /// バナー管理コントローラー
    /// </summary>
    [BeginGroup("設定")]
    [EndGroup]
    [DisplayName("バナーのコントローラー")]
    [SerializeField]
    private MypageBannerController m_BannerCtrl;
    #endregion Banner
    #endregion SerializeField

    #region パラメーター
    #region GameObject
    /// <summary>
    /// プレゼントボックスダイアログ
    /// </summary>
    private GameObject m_PresentBoxDialog;
    /// <summary>
    /// プレゼントボックスコントローラー
    /// </summary>
    private MypagePresentBoxController m_PresentBoxCtrl;
    /// <summary>
    /// お知らせのコントローラー
    /// </summary>
    private WebViewDialog m_WebViewInfo;

    //ログインボーナス
    private MypageLoginStampController m_LoginStampCtrl;
    //ログインボーナス
    private MypageLoginBonusController m_LoginBonusCtrl;

    /// <summary>
    /// Result and reward windows for the PvS ranking popups, each created on first use.
    /// </summary>
    private MypagePvsResultController m_PvSResultCtrl;
    private MypagePvsRewardController m_PvSRewardCtrl;

    /// <summary>
    /// ガジェットコントローラ
    /// </summary>
    private MypageGadget m_Gadget = null;

    /// <summary>
    /// キャラクターウィンドウ
    /// </summary>
    private MypageCharacterWindow m_CharacterWindow = null;

    /// <summary>
    /// パンツァーウィンドウ
    /// </summary>
    private MypagePanzerWindow m_PanzerWindow = null;

    /// <summary>
    /// マイページコントローラ
    /// </summary>
    private MypageScene m_Mypage = null;
    #endregion GameObject

    /// <summary>
    /// Built once by OpenFacebookPageInvitation and kept hidden until the feature check passes.
    /// </summary>
    private AppDialog m_FacebookInvitationDialog = null;
    #endregion パラメーター

    /// <summary>
    /// アニメタイプ
    /// </summary>
    public enum ANIM_TYPE
    {
        IN,             // in
        OUT,            // out
    }

    /// <summary>
    /// Start関数
    /// </summary>
    public override void Start()
    {
        base.Start();

        // シーン制御取得
        if (m_Mypage == null)
        {
            // Resolved here and again in SetData, since SetData can run before Unity calls Start
            // on a freshly created window.
            m_Mypage = SceneBase.Instance as MypageScene;
        }
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// データを設定
    /// </summary>
    public void SetData()
    {
        // The lookup is repeated because OpenTop calls SetData right after creating the prefab.
        if (m_Mypage == null)
        {
            m_Mypage = SceneBase.Instance as MypageScene;
        }

        // An empty or missing telop leaves the label's current text in place.
        if(!string.IsNullOrEmpty(m_Mypage.m_ServerData.telopText))
        {
            m_TelopData.text = m_Mypage.m_ServerData.telopText;
        }

        SettingMenu();

        // Both badges depend on the gadget, which exists only after OnCreateGadget has run.
        if (m_Gadget != null)
        {
            m_Gadget.SetBoxBadge(m_Mypage.presentData);
        }
        if (m_Gadget != null)
        {
            m_Gadget.SetInfoBadge();
        }

        if (m_CharacterWindow != null)
        {
            m_CharacterWindow.SetData(m_Mypage.m_ServerData.characterData);
        }

        if (m_PanzerWindow != null)
        {
            m_PanzerWindow.SetData(m_Mypage.m_ServerData.panzerData);
        }

        if (m_BannerCtrl != null)
        {
            m_BannerCtrl.SetData(m_Mypage.m_ServerData.bannerData);
        }

        // Set before the queue starts, so the top voice waits until every popup has closed.
        m_Mypage.PopupFinishFunc = PlayTopVoice;

        CheckPopup();
    }

    /// <summary>
    /// ポップアップが必要か確認する
    /// </summary>
    private void CheckPopup()
    {
        // Registration order is display order: login stamp, PvS result, PvS reward, notices,
        // tutorial, then the rating ask. Example: with login stamps and a result holding two
        // rewards, the first three NextPopup calls open stamp, result and reward.
        if(m_Mypage.loginBonusData != null && m_Mypage.loginBonusData.login_stamp_list != null)
        {
            //ログインスタンプWindow開く
            m_Mypage.RegisterPopup(OpenLoginStamp);
        }
        if(m_Mypage.m_ServerData.pvsResultData != null)
        {
            //順位Window
            m_Mypage.RegisterPopup(OpenPvSResult);

            // The reward window is queued only when the reward list is non-empty.
            if(m_Mypage.m_ServerData.pvsResultData.reward_list != null &&
                m_Mypage.m_ServerData.pvsResultData.reward_list.Length > 0)
            {
                m_Mypage.RegisterPopup(OpenPvSReward);
            }
        }
        // Notices open automatically only on arrival from the title, and only once the whole
        // tutorial is done.
        if(!AppUtil.IsNeedTutorial((int)ETutorialArgType.eAll) &&
            m_Mypage.m_SceneParam.from_title)
        {
            m_Mypage.RegisterPopup(OpenWebViewInfo);
        }

        //チュートリアルのチェック
        CheckTutorial();

        CheckAskEvaluate();

        // Opens the first queued popup; the rest follow as each one closes.
        m_Mypage.NextPopup();
    }

    /// <summary>
    /// 評価選択アスク確認
    /// </summary>
    private void CheckAskEvaluate()
    {
        // 評価選択アスクのチェック
        m_Mypage.RegisterPopup(
            () =>
            {
                // ポップアップ親となる
                Camera cam = SceneBase.Instance.FrontCamera();
                Transform popupParent = cam != null ? cam.transform.Find("Panel") : null;

                AskEvaluateManager.Instance.DoAsk(popupParent, m_Mypage.NextPopup);
            }
        );
    }

    private void PlayTopVoice()
    {
        MypageScene mypage = SceneBase.Instance as MypageScene;
        // Both the flag and the voice group must be set, and Create sets them together when the
        // top voice list loads.
        if (mypage.m_SceneParam.m_PlayTopVoice && mypage.m_SceneParam.m_TopVoice != null)
        {
            mypage.m_SceneParam.m_TopVoice.voice_list.Play(
                CommonCharaVoiceList.EVoiceType.eMypageTop,
                mypage.m_SceneParam.m_TopVoice.voice_data.voice_resource,
                true);
        }
    }

    /// <summary>
    /// ポップアップを待機
    /// (必要性不明)
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitPopup()
    {
        while (m_Mypage.m_SceneParam.register_popup)
        {
            yield return null;
        }
    }

    #region ポップアップ
    /// <summary>
    /// ログインスタンプウィンドウを開く
    /// </summary>
    private void OpenLoginStamp()
    {
        // The stamp window is created once and reused across calls.
        if (m_LoginStampCtrl == null)
        {
            GameObject stamp = m_Mypage.CreateLinkPrefab("CmnLoginStamp");
            m_LoginStampCtrl = stamp.GetComponent<MypageLoginStampController>();
        }

        if (m_Mypage.m_SceneParam.register_popup)
        {
            m_LoginStampCtrl.CloseFunction = m_Mypage.NextPopup;
        }
        else
        {
            m_LoginStampCtrl.CloseFunction = null;
        }

        m_LoginStampCtrl.CloseFunction = m_Mypage.NextPopup;
        // Tapping the stamp screen opens the bonus window on top of it.
        m_LoginStampCtrl.ScreenTapFunc = OpenLoginBonus; //ボーナスWindowを開く処理
        m_LoginStampCtrl.SetData();
        // Each open creates a new half-transparent black background.
        m_LoginStampCtrl.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
        m_LoginStampCtrl.Open();
    }
    /// <summary>
    /// ログインボーナスウィンドウを開く
    /// </summary>
    private void OpenLoginBonus()
    {
        if (m_LoginBonusCtrl == null)
        {
            GameObject co = m_Mypage.CreateLinkPrefab("CmnLoginBonus");
            m_LoginBonusCtrl = co.GetComponent<MypageLoginBonusController>();
        }
        if (m_LoginStampCtrl != null)
        {
            // Closing the bonus window also closes the stamp window, whose close function moves
            // the popup queue on.
            m_LoginBonusCtrl.CloseFunction = m_LoginStampCtrl.Close;
        }

        m_LoginBonusCtrl.SetData();
        m_LoginBonusCtrl.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
        m_LoginBonusCtrl.Open();
    }
    /// <summary>
    /// 順位ウィンドウを開く
    /// </summary>
    private void OpenPvSResult()
    {
        PvSResultData pvsResultData = m_Mypage.m_ServerData.pvsResultData;
        // Returns early if the result data is gone by the time the queued action runs.
        if (pvsResultData == null)
        {
            return;
        }

        if (m_PvSResultCtrl == null)
        {
            GameObject pvs = m_Mypage.CreateLinkPrefab("CmnEventResult");
            m_PvSResultCtrl = pvs.GetComponent<MypagePvsResultController>();
        }
        if (m_Mypage.m_SceneParam.register_popup)
        {
            m_PvSResultCtrl.CloseFunction = m_Mypage.NextPopup;
        }
        else
        {
            m_PvSResultCtrl.CloseFunction = null;
        }

        // Both flags compare against borders. Example: position 8 with position_border 10 gives
        // true, and an event_rank at or above rank_border gives true.
        m_PvSResultCtrl.SetData(
            pvsResultData.ranking_position,
            pvsResultData.ranking_position <= pvsResultData.position_border,
            pvsResultData.rank_name,
            pvsResultData.event_rank >= pvsResultData.rank_border);
        m_PvSResultCtrl.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
        m_PvSResultCtrl.Open();
    }
    /// <summary>
    /// 順位報酬ウィンドウを開く
    /// </summary>
    private void OpenPvSReward()
    {
        PvSResultData pvsResultData = m_Mypage.m_ServerData.pvsResultData;
        if (pvsResultData == null || pvsResultData.reward_list == null || pvsResultData.reward_list.Length == 0)
        {
            return;
        }

        if (m_PvSRewardCtrl == null)
        {
            GameObject pvs = m_Mypage.CreateLinkPrefab("CmnPvsResultWindow");
            m_PvSRewardCtrl = pvs.GetComponent<MypagePvsRewardController>();
        }
        if (m_Mypage.m_SceneParam.register_popup)
        {
            m_PvSRewardCtrl.CloseFunction = m_Mypage.NextPopup;
        }
        else
        {
            m_PvSRewardCtrl.CloseFunction = null;
        }

        m_PvSRewardCtrl.SetData(pvsResultData.ranking_start, pvsResultData.ranking_end, pvsResultData.reward_list);
        m_PvSRewardCtrl.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
        m_PvSRewardCtrl.Open();
    }

    private void OpenWebViewInfo()
    {
        if (m_WebViewInfo == null)
        {
            GameObject co = m_Mypage.CreateLinkPrefab("CmnWebInfo");
            m_WebViewInfo = co.GetComponent<WebViewDialog>();
        }
        CMNDebug.Log(HttpMsgPackRequest.GetRequestUrl("info/Index/"));
        // Chains to the next popup only during the automatic queue after arriving from the title;
        // when opened from the button, closing it does nothing more.
        if (m_Mypage.m_SceneParam.from_title && m_Mypage.m_SceneParam.register_popup)
        {
            m_WebViewInfo.CloseFunction = m_Mypage.NextPopup;
        }
        else
        {
            m_WebViewInfo.CloseFunction = null;
        }
        m_WebViewInfo.SetData(HttpMsgPackRequest.GetRequestUrl("info/Index/"), TextData.GetText("Mypage", 30400)); //お知らせ
        m_WebViewInfo.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
        m_WebViewInfo.Open();
    }
    #endregion ポップアップ
    /// <summary>
    /// アニメ再生
    /// </summary>
    /// <param name="animType"></param>
    public void PlayAnim(ANIM_TYPE animType)
    {
        string aniName;
        // Only IN maps to "In"; any other value plays "Out" on both windows.
        if (animType == ANIM_TYPE.IN)
        {
            aniName = "In";
        }
        else
        {
            aniName = "Out";
        }

        m_CharacterWindow.PlayAnim(aniName);
        m_PanzerWindow.PlayAnim(aniName);
    }

    /// <summary>
    /// Called back by the present box so the mail badge shows the presentData that remains after a
    /// receipt.
    /// </summary>
    public void UpdateFunc()
    {
        if (m_Gadget != null)
        {
            m_Gadget.SetBoxBadge(m_Mypage.presentData);
        }
    }
    public void OnPressMailBoxButton()
    {
        // Ignored while this window is opening or closing.
        if (m_Closing || m_Opening)
        {
            return;
        }

        // The present box is created once, and UpdateFunc is hooked only then; its data is
        // refreshed on every open.
        if (m_PresentBoxCtrl == null)
        {
            m_PresentBoxDialog = m_Mypage.CreateLinkPrefab("MypageWindowPresentBox");
            m_PresentBoxCtrl = m_PresentBoxDialog.GetComponent<MypagePresentBoxController>();
            m_PresentBoxCtrl.UpdateFunc = UpdateFunc; //コールバック登録
        }

        m_PresentBoxCtrl.SetData(m_Mypage.m_ServerData.presentData);
        m_PresentBoxCtrl.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
        m_PresentBoxCtrl.Open();
    }

    public void OnPressInfoButton()
    {
        if (m_Closing || m_Opening)
        {
            return;
        }
        // Cleared first for a manual open; OpenWebViewInfo then sets the close function again from
        // the scene flags, which are reset once the queue ends.
        if (m_WebViewInfo != null)
        {
            m_WebViewInfo.CloseFunction = null;
        }
        OpenWebViewInfo();
    }

    /// <summary>
    /// ガジェット作成時
    /// </summary>
    /// <param name="_param">パラメータ</param>
    public void OnCreateGadget(LinkPrefab.SendParam _param)
    {
        // Linked-prefab callback: keeps the gadget component and routes its mail and info buttons
        // to this window's handlers.
        m_Gadget = _param.gmo.GetComponent<MypageGadget>();
        m_Gadget.MailFunc = OnPressMailBoxButton;
        m_Gadget.InfoFunc = OnPressInfoButton;
    }

    /// <summary>
    /// キャラクター作成時
    /// </summary>
    /// <param name="_param">パラメータ</param>
    public void OnCreateCharacter(LinkPrefab.SendParam _param)
    {
        m_CharacterWindow = _param.gmo.GetComponent<MypageCharacterWindow>();
    }

    /// <summary>
    /// パンツァー作成時
    /// </summary>
    /// <param name="_param">パラメータ</param>
    public void OnCreatePanzer(LinkPrefab.SendParam _param)
    {
        m_PanzerWindow = _param.gmo.GetComponent<MypagePanzerWindow>();
    }

    /// <summary>
    /// バナー作成時
    /// </summary>
    /// <param name="_param">パラメータ</param>
    public void OnCreateBanner(LinkPrefab.SendParam _param)
    {
        m_BannerCtrl = _param.gmo.GetComponent<MypageBannerController>();
    }

    #region チュートリアル
    /// <summary>
    /// While the overall tutorial is pending, the first forced step still needed, in this fixed
    /// order, is queued as a popup pointing at a footer menu button.
    /// </summary>
    private void CheckTutorial()
    {
        string tutorial_name = string.Empty;
        GameObject button_obj = null;

        if (AppUtil.IsNeedTutorial((int)ETutorialArgType.eAll))
        {
            if (AppUtil.IsNeedTutorial((int)ETutorialArgType.eForcedHomeToCommon))
            {
                tutorial_name = "forced_mypage";
                button_obj = CMNBehaviour<FrontMenu>.Instance.Footer.GetGlobalMenuObj(4);
            }
            else if (AppUtil.IsNeedTutorial((int)ETutorialArgType.eForcedMypageToCharaGacha))
            {
                tutorial_name = "forced_mypage_to_chara_gacha";
                button_obj = CMNBehaviour<FrontMenu>.Instance.Footer.GetGlobalMenuObj(4);
            }
            else if (AppUtil.IsNeedTutorial((int)ETutorialArgType.eForcedMypageToMaking))
            {
                tutorial_name = "forced_mypage_to_formation";
                button_obj = CMNBehaviour<FrontMenu>.Instance.Footer.GetGlobalMenuObj(3);
            }
            else if (AppUtil.IsNeedTutorial((int)ETutorialArgType.eForcedMypageToQuestSelect))
            {
                tutorial_name = "forced_mypage_to_quest";
                button_obj = CMNBehaviour<FrontMenu>.Instance.Footer.GetGlobalMenuObj(1);
            }
            else if (AppUtil.IsNeedTutorial((int)ETutorialArgType.eForcedMypageToPanzerGacha))
            {
                tutorial_name = "forced_mypage_to_panzer_gacha";
                button_obj = CMNBehaviour<FrontMenu>.Instance.Footer.GetGlobalMenuObj(4);
            }
            else
            {
                // No forced step remains, so the overall tutorial is marked finished and the ninja
                // challenge tutorial may be queued instead; the return skips the forced-step
                // registration below.
                AppUtil.TutorialFinish((int)ETutorialArgType.eAll, true);

                //チュートリアル全完了で忍チャレンジチュートリアル表示
                if (AppUtil.IsNeedTutorial((int)ETutorialArgType.eNinjaChallenge))
                {
                    m_Mypage.RegisterPopup(() =>
                    {
                        PlayTutorial((int)ETutorialArgType.eNinjaChallenge, "mypage");
                    });
                }
                return;
            }

            // Registered only when both a step name and its target button were found.
            if (button_obj != null && !string.IsNullOrEmpty(tutorial_name))
            {
                m_Mypage.RegisterPopup(() =>
                {
                    PlayForcedTutorial(tutorial_name, button_obj, TutorialTapArrow.EType.eLeft);
                });
            }
        }
        else if (AppUtil.IsNeedTutorial((int)ETutorialArgType.eNinjaChallenge))
        {
            // After the overall tutorial, the ninja challenge tutorial is queued, and its
            // completion is watched so the invitation dialog can follow.
            m_Mypage.RegisterPopup(() =>
            {
                PlayTutorial((int)ETutorialArgType.eNinjaChallenge, "mypage");
                StartCoroutine(WaitUnitTutorialFinished((int)ETutorialArgType.eNinjaChallenge, OpenFacebookPageInvitation));
            });
        }
    }

    /// <summary>
    /// Polls once per frame until the tutorial type is no longer needed, then runs the callback
    /// once; it keeps waiting for as long as the tutorial stays needed.
    /// </summary>
    private IEnumerator WaitUnitTutorialFinished(int tutorialType, Action onTutorialFinished)
    {
        while (AppUtil.IsNeedTutorial(tutorialType))
        {
            yield return null;
        }

        if (onTutorialFinished != null)
        {
            onTutorialFinished();
        }
    }
    #endregion

    private void OpenFacebookPageInvitation()
    {
        // The dialog is built only once, left inactive, and its touch-blocking background is
        // hidden.
        if (m_FacebookInvitationDialog == null)
        {
            Camera cam = SceneBase.Instance.FrontCamera();
            m_FacebookInvitationDialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eScrollImage, 
                AppDialog.EDialogType.eOk,
                "DialogWindowYesNo",
                cam != null ? cam.transform.Find("Panel") : null);

            // Scrolling is custom-driven, and scroll bars show only while dragging.
            m_FacebookInvitationDialog.ExplainScrollView.movement = UIScrollView.Movement.Custom;
            m_FacebookInvitationDialog.ExplainScrollView.showScrollBars = UIScrollView.ShowCondition.WhenDragging;
            m_FacebookInvitationDialog.SetData(
                TextData.GetText("Zalvanor", 900033),
                TextData.GetText("Zalvanor", 900034)
            );
            m_FacebookInvitationDialog.SetMessageTextureAsChara("chr_kinuyo_pnzjacket_1", ECharaTextureType.eFull, "3");
            m_FacebookInvitationDialog.SetButtonText(
                TextData.GetText("Zalvanor", 900035)
            );
            m_FacebookInvitationDialog.ButtonFunction = OnFacebookInvitationDialogOkClick;

            m_FacebookInvitationDialog.gameObject.SetActive(false);

            // タッチブロッカーを消す
            if(m_FacebookInvitationDialog.BackGround != null)
            {
                m_FacebookInvitationDialog.BackGround.SetActive(false);
            }
        }

        // Each call refreshes the feature switches first; the dialog opens only if
        // IsFeatureEnabled(2) reports true inside the callback, and otherwise stays hidden.
        DrariLia.CMNBehaviour<ZalvanorFeatures>.Instance.RequestSwitchInfo(() =>
        {
            if(DrariLia.CMNBehaviour<ZalvanorFeatures>.Instance.IsFeatureEnabled(2))
            {
                 m_FacebookInvitationDialog.Open();
            }
        });
    }

    private void OnFacebookInvitationDialogOkClick(int result)
    {
        // Only result 1 acts: the page opens in the system browser and the event request is sent.
        if (result == 1)
        {
            Application.OpenURL("https://www.facebook.com/ExampleGamePage/");

            RequestAskFacebookReward();
        }
    }

    private void RequestAskFacebookReward()
    {
        CMNDebug.Log("RequestAskFacebookReward");
        RequestData_ZalvanorEvent requestData = new RequestData_ZalvanorEvent() { eventId = 1 };
        // The response handler only logs when the request fails.
        HttpRequestManager.Request(HttpRequestDefine.ZALVANOR_EVENT, requestData, ResponseAskFacebookReward);
    }

    private void ResponseAskFacebookReward(HttpMsgPackRequest response)
    {
        CMNDebug.Log(string.Format("ResponseAskFacebookReward: {0}", response.isSuccess));
        if (response.isSuccess)
        {
            // On success the Mypage scene is loaded again through MypageScene.ChangeScene, which
            // starts the exit animation first.
            m_Mypage.ChangeScene("Mypage");
        }
    }
}
