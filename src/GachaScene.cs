/*
 * Runs the gacha scene. Start restores or creates the control parameter and starts Create. Create
 * sends the init request, waits for it, loads the BGM and any voices, then opens the top or result
 * menu. ResponseInit fills the shared server data that the top window reads, and a request counter
 * is raised before each request and lowered in its response. A draw goes through RequestPlay and
 * ResponsePlay, which copy the outcome into the control parameter and change to the GachaMovie
 * scene with the result menu id. The expert-up notice and the error dialog are created on first
 * use and reused afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using UnityEngine;
using LantaTec;

public class GachaScene : AppScene
{
    /// <summary>
    /// ガチャシーンのサーバーデータ
    /// </summary>
    [Serializable]
    public class GachaServerData
    {
        /// <summary>
        /// Filled from the init response in ResponseInit; the top window reads this same instance
        /// rather than a copy.
        /// </summary>
        public GachaData[] gachaArray;
        public CardManageData cardManageData;
        public TankManageData tankManageData;
        public SceneVoiceData topVoiceData;
    }

    /// <summary>
    /// コントロール用のパラメーター
    /// </summary>
    [Serializable]
    public class GachaCtrlParam : AppScene.CtrlParam
    {
        /// <summary>
        /// Carried in the scene param, so values set here go with the scene change to GachaMovie.
        /// ResponsePlay fills the play fields and Create fills the voice fields.
        /// </summary>
        public GachaResultData[] m_PrizeArray;
        public GachaResultData[] m_BonusArray;
        public int m_PlayGroupID;
        public GachaData.Gacha m_PlayGacha;
        public EGachaCategory m_PlayCategory;
        public EGachaCategory m_InitCategory;
        public LantaTec.GachaMovie.GachaMovieWordData m_CharaVoice;
        /// <summary>
        /// Tutorial type of the last draw; ResponsePlay finishes tutorial 9999 when it is 1100.
        /// </summary>
        public int m_TutorialType;
        public VoiceDataGroup m_TopVoice;
        /// <summary>
        /// Set by ResponseInit or by the top voice load, and cleared by OpenMenu right after the
        /// menu opens, so the top voice plays on one opening only.
        /// </summary>
        public bool m_PlayTopVoice;
        /// <summary>
        /// Keyed by card voice resource; built in Create for the result menu and read by
        /// OnNoticeExpertShow.
        /// </summary>
        public Dictionary<string, CommonCharaVoiceList> m_VoiceDict;
    }

    /// <summary>
    /// 開くメニュー
    /// </summary>
    public enum EMenu
    {
        eTop,
        eResult
    }

    // インスタンスデータ
    public GachaCtrlParam m_CtrlParam;

    // サーバーデータ
    public GachaServerData m_ServerData = new GachaServerData();

    // ウィンドウ
    GachaTopController m_CtrlTop;
    GachaResultController m_CtrlResult;
    CmnNoticeExpertUpController m_CtrlNotice;

    AppDialog m_DialogErrorInventory;

    // サーバーリクエスト結果反映用
    GachaData.Gacha m_PlayGacha;
    /// <summary>
    /// Remembered by RequestPlay because ResponsePlay only receives the response; they are copied
    /// into the control parameter on success.
    /// </summary>
    EGachaCategory m_PlayGachaCategory;
    int m_PlayGroupID;

    /// <summary>
    /// 開始
    /// </summary>
    protected override void Start()
    {
        base.Start();
        CMNDebug.Log("Gacha Start");

        m_MenuId = GetSceneParamMenuId();

        // A control parameter passed in from the previous scene is reused; otherwise a new one is
        // created and stored back so later scene changes carry it.
        m_CtrlParam = GetSceneParamCtrl() as GachaCtrlParam;
        if (m_CtrlParam == null)
        {
            m_CtrlParam = new GachaCtrlParam();
            SetSceneParamCtrl(m_CtrlParam);
        }

        // History is recorded only when the scene was not entered by going back.
        StartCoroutine(Create(!GetSceneParamBackEnable()));
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected IEnumerator Create(bool historyEnable = true)
    {
        switch ((EMenu)m_MenuId)
        {
            case EMenu.eResult:
                // The result menu never records history, whatever the caller asked.
                historyEnable = false;

                RequestInit();
                break;
            default:
                RequestInit();
                break;
        }

        // リクエストが全て完了する待つようにしようね
        yield return StartCoroutine(RequestWait());

        // ローディングを閉じるよ
        AppSystem.Instance.ShowLoading(false);

        // ゲーム内BGM読み込み
        yield return StartCoroutine(SoundManager.yieldGetSoundData("everyday_theme", SoundType.BGM, FinishLoadBGM));

        // Result menu: each card's common voice list is loaded once per resource, but only when
        // its expert level rose from at least 1 to at least 2. For example, before 1 and after 2
        // loads, while before 0 and after 1 is skipped. Loads run one after another.
        if (m_MenuId == (int)EMenu.eResult && m_CtrlParam.m_PrizeArray != null)
        {
            m_CtrlParam.m_VoiceDict = new Dictionary<string, CommonCharaVoiceList>();
            GachaResultData[] resultArray = m_CtrlParam.m_PrizeArray;
            for (int i = 0; i < resultArray.Length; i++)
            {
                GachaResultData result = resultArray[i];
                if (result.card != null)
                {
                    if (!string.IsNullOrEmpty(result.card.voice_resource))
                    {
                        if (!m_CtrlParam.m_VoiceDict.ContainsKey(result.card.voice_resource))
                        {
                            if (result.card.expert_level > result.card.expert_level_before &&
                                result.card.expert_level > 1 && result.card.expert_level_before > 0)
                            {
                                yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(result.card.voice_resource, ECharaVoiceType.eCommon, this.gameObject, false,
                                    (_voice) =>
                                    {
                                        if (_voice != null)
                                        {
                                            // Only a non-null list is added; a failed load leaves
                                            // the resource out, so no expert-up voice plays for
                                            // that card.
                                            m_CtrlParam.m_VoiceDict.Add(result.card.voice_resource, _voice);
                                        }
                                    }));
                            }
                        }
                    }
                }
            }
        }
        else if (m_MenuId == (int)EMenu.eTop && m_ServerData.topVoiceData != null && !string.IsNullOrEmpty(m_ServerData.topVoiceData.list_resource))
        {
            // Top menu: the server's top voice is wrapped with its loaded list and flagged to
            // play; a failed load leaves m_TopVoice and the flag as they were.
            yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(m_ServerData.topVoiceData.list_resource, ECharaVoiceType.eCommon, gameObject, false,
               (_voice) =>
               {
                   if (_voice != null)
                   {
                       m_CtrlParam.m_TopVoice = new VoiceDataGroup();
                       m_CtrlParam.m_TopVoice.voice_data = m_ServerData.topVoiceData;
                       m_CtrlParam.m_TopVoice.voice_list = _voice;
                       m_CtrlParam.m_PlayTopVoice = true;
                   }
               }));
        }

        // メニューを開く
        OpenMenu(m_MenuId, m_CtrlParam, historyEnable);

        // ローディングを閉じる
        AppSystem.Instance.HideLoading();

        // シーン開始後の処理
        StartCoroutine(AfterStart());
    }

    void FinishLoadBGM(SoundData data)
    {
        BGMPlayer.Play(data, true);
    }

    /// <summary>
    /// メニューを開く
    /// </summary>
    public override void OpenMenu(int menuId, CtrlParam ctrlParam = null, bool historyEnable = true, bool closeEnable = true)
    {
        base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);

        EMenu menu = (EMenu)menuId;
        switch (menu)
        {
            case EMenu.eTop:
                AddMenu(OpenTop());
                break;
            case EMenu.eResult:
                AddMenu(OpenResult());
                break;
        }

        // Opening the top menu runs GachaTopController.SetData, which plays the top voice if
        // flagged; clearing the flag here keeps later openings from replaying it.
        m_CtrlParam.m_PlayTopVoice = false;
    }

    /// <summary>
    /// メニューを閉じる
    /// </summary>
    public override void CloseMenu(SceneParam prm)
    {
        base.CloseMenu(prm);
        int menu = prm.id;

        CMNDebug.Log("MenuID: " + menu);
    }

    WindowBase OpenTop()
    {
        // The window is created from its linked prefab only once; if the link is missing the
        // result stays null and nothing opens. SetData runs on every opening so the window shows
        // current data.
        if (m_CtrlTop == null)
        {
            // 生成
            LinkPrefab link = GetLinkPrefab("GachaTop");
            if (link != null)
            {
                GameObject obj = link.Create();
                m_CtrlTop = obj.GetComponent<GachaTopController>();
            }
        }

        if (m_CtrlTop != null)
        {
            m_CtrlTop.Open();
            m_CtrlTop.SetData(m_ServerData, m_CtrlParam);
        }

        return m_CtrlTop;
    }

    WindowBase OpenResult()
    {
        if (m_CtrlResult == null)
        {
            // 生成
            LinkPrefab link = GetLinkPrefab("GachaResult");
            if (link != null)
            {
                GameObject obj = link.Create();
                m_CtrlResult = obj.GetComponent<GachaResultController>();
            }
        }

        if (m_CtrlResult != null)
        {
            m_CtrlResult.Open();
            m_CtrlResult.SetData(m_CtrlParam);
        }

        return m_CtrlResult;
    }

    /// <summary>
    /// Returns the first character whose expert level rose, or null when none did; the array must
    /// not be null.
    /// </summary>
    CharaData FindCharaData(CharaData[] array)
    {
        CharaData result = null;

        int length = array.Length;
        for (int i = 0; i < length; i++)
        {
            if (array[i].expert_level > array[i].expert_level_before)
            {
                result = array[i];
                break;
            }
        }

        return result;
    }

    public WindowBase OpenNoticeExpertUp(CharaData[] array)
    {
        // The notice is set up only when at least one character rose; otherwise the existing
        // controller, possibly null, is returned untouched.
        if (FindCharaData(array) != null)
        {
            // 生成
            if (m_CtrlNotice == null)
            {
                LinkPrefab link = GetLinkPrefab("CmnNoticeExpertUp");
                if (link != null)
                {
                    GameObject obj = link.Create();
                    m_CtrlNotice = obj.GetComponent<CmnNoticeExpertUpController>();
                }
            }

            if (m_CtrlNotice != null)
            {
                // A new half-transparent black background is created on each call.
                m_CtrlNotice.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
                m_CtrlNotice.SetData(array, OnNoticeExpertShow);
            }
        }

        return m_CtrlNotice;
    }

    /// <summary>
    /// Callback from the notice for a shown character; it plays the expert-up voice only if Create
    /// loaded that character's list into m_VoiceDict, and otherwise does nothing.
    /// </summary>
    public void OnNoticeExpertShow(CharaData chara)
    {
        if (chara != null )
        {
            if (!string.IsNullOrEmpty(chara.voice_resource) && m_CtrlParam.m_VoiceDict != null )
            {
                if (m_CtrlParam.m_VoiceDict.ContainsKey(chara.voice_resource))
                {
                    CommonCharaVoiceList voiceList = m_CtrlParam.m_VoiceDict[chara.voice_resource];
                    if (voiceList != null)
                    {
                        voiceList.Play(CommonCharaVoiceList.EVoiceType.eExpertUp, -1, true);
                    }
                }
            }
        }
    }

    public AppDialog OpenDialogErrorInventory()
    {
        // Created once and reused; it is parented to the UI camera's Panel child, or to nothing
        // when there is no UI camera.
        if (m_DialogErrorInventory == null)
        {
            Camera cameraUI = this.UICamera();
            m_DialogErrorInventory = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNoClose, "DialogErrorInventory", cameraUI != null ? cameraUI.transform.Find("Panel") : null);
        }

        return m_DialogErrorInventory;
    }

    /// <summary>
    /// エラーダイアログを閉じる
    /// </summary>
    protected override void CloseErrorDialog()
    {
        base.CloseErrorDialog();

        // Unlocks input so the lock taken by RequestPlay does not remain after an error dialog
        // closes.
        UnLockInput();
    }

    /// <summary>
    /// インベントリチェック
    /// </summary>
    public bool CheckInventory(int type)
    {
        // Returns true when the inventory for the gacha type is full. Characters use the card
        // limit, panzers count as full when either frames or parts are full, and any other type
        // counts as full.
        switch ((EGachaType)type)
        {
            case EGachaType.eChara:
                return m_ServerData.cardManageData.IsFull;
            case EGachaType.ePanzer:
                return m_ServerData.tankManageData.IsFullFrame || m_ServerData.tankManageData.IsFullParts;
            default:
                return true;

        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void RequestInit()
    {
        // The counter is lowered in ResponseInit whether or not the response succeeded, which
        // keeps it balanced.
        ++m_requestCheck;

        RequestSceneInit(HttpRequestDefine.GACHA_INIT, null, ResponseInit);
    }

    /// <summary>
    /// ガチャ情報確認
    /// </summary>
    /// <param name="response">レスポンスデータ</param>
    void ResponseInit(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_GachaInit data = response.GetResponseData<ResponseData_GachaInit>();
            if (data != null && data.isSuccess)
            {
                m_ServerData.gachaArray = data.gachaList;
                m_ServerData.cardManageData = data.card_manage;
                m_ServerData.tankManageData = data.tank_manage;
                m_ServerData.topVoiceData = data.voice;

                // True when the control parameter already holds a top voice group; Create may set
                // it again after loading the new voice.
                m_CtrlParam.m_PlayTopVoice = m_CtrlParam.m_TopVoice != null;

                var infoController = FrontMenu.GetUserParamController();

                // The user info panel's panzer soul value is set from the response's real_money.
                infoController.SetPanzerSoul(data.real_money);
            }
        }

        --m_requestCheck;
    }

    /// <summary>
    /// ガチャ開始リクエスト
    /// </summary>
    public void RequestPlay(int gacha_group_id, GachaData.Gacha gacha, EGachaCategory category, int _tutorial_type = 0)
    {
        // Input is locked for the request; CloseErrorDialog unlocks it on error.
        LockInput();

        m_PlayGacha = gacha;
        m_PlayGachaCategory = category;

        m_PlayGroupID = gacha_group_id;

        m_CtrlParam.m_TutorialType = _tutorial_type;

        ++m_requestCheck;

        RequestData_GachaPlay data = new RequestData_GachaPlay();
        data.gacha_group_id = gacha_group_id;
        data.gacha_id = gacha.gacha_id;
        // The button and play count come from the gacha's available button, which ResponsePlay
        // also reads to know what to deduct.
        data.button_id = gacha.available_button.button_id;
        data.play_count = gacha.available_button.play_count;
        data.tutorial_type = _tutorial_type;

        HttpRequestManager.Request(HttpRequestDefine.GACHA_PLAY, data, ResponsePlay);
    }

    /// <summary>
    /// ガチャ開始のレスポンス
    /// </summary>
    /// <param name="response">レスポンス</param>
    void ResponsePlay(HttpMsgPackRequest response)
    {
        // 成功？
        if (response.isSuccess)
        {
            ResponseData_GachaPlay data = response.GetResponseData<ResponseData_GachaPlay>();
            if (data != null && data.isSuccess)
            {
                UserInfoController infoController = FrontMenu.GetUserParamController();
                if (infoController != null && m_PlayGacha != null)
                {
                    // 使用金額を減らすよ
                    LantaTec.GachaData.Gacha.GachaButton button = m_PlayGacha.available_button;
                    LantaTec.ItemData item = button.item;
                    switch ((ItemCategory)item.category)
                    {
                        case ItemCategory.eGameMoney:
                            infoController.UseMoney(button.num);
                            break;
                        case ItemCategory.eFriendPoint:
                            break;
                        case ItemCategory.eBasseStone:
                        case ItemCategory.eChargeStone:
                        case ItemCategory.eFreeStone:
                            infoController.UsePanzerSoul(button.num);
                            break;
                    }
                }

                // Results and the remembered play settings travel in the control parameter into
                // GachaMovie, with the result menu id as the scene param id.
                m_CtrlParam.m_PrizeArray = data.prizeArray;
                m_CtrlParam.m_BonusArray = data.bonusArray;
                m_CtrlParam.m_PlayGroupID = m_PlayGroupID;
                m_CtrlParam.m_PlayCategory = m_PlayGachaCategory;
                m_CtrlParam.m_PlayGacha = m_PlayGacha;
                m_CtrlParam.m_CharaVoice = data.voice;

                // A draw made as tutorial type 1100 marks tutorial 9999 finished.
                if (m_CtrlParam.m_TutorialType == 1100)
                {
                    AppUtil.TutorialFinish(9999, true);
                }

                SceneParam prm = GetSceneParam();
                prm.id = (int)EMenu.eResult;
                prm.param = m_CtrlParam;
                ChangeScene("GachaMovie", prm, true, false);
            }
        }

        // Lowered on every response, successful or not, to balance the increment in RequestPlay.
        --m_requestCheck;
    }
}
