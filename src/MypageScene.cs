/*
 * Runs the my-page scene. Start resets navigation history, reuses or creates the carried-over
 * MypageCtrlParam, and starts Create. Create sends the init request, waits for it, and loads
 * background music and character voices in parallel. It then opens the top window and plays its
 * entry animation. Server results land in m_ServerData, which the top controller reads when it
 * fills itself. The scene also owns a popup queue: callers register open actions, each popup's
 * close handler calls NextPopup to open the next one, and PopupFinishFunc runs once the queue is
 * used up.
 */
using System.Collections;
using System.Collections.Generic;
using LantaTec;


using DrariLia;

using UnityEngine;
/// <summary>
/// マイページのシーン
/// </summary>
public class MypageScene : AppScene
{
    /// <summary>
    /// Serialized header text, written to the front menu title in Start.
    /// </summary>
    [SerializeField] private MenuTitle menuTitle = new MenuTitle("マイページ");

    private MypageTopController m_CtrlTop;
    /// <summary>
    /// Carried between scene loads through SetSceneParamCtrl; voice callbacks in Create fill it and
    /// the popup queue clears its flags.
    /// </summary>
    public MypageCtrlParam m_SceneParam = new MypageCtrlParam();
    /// <summary>
    /// Filled by ResponseMypageInit and ReceivePresentResponse, and read by the top controller when
    /// it builds its widgets.
    /// </summary>
    public MypageSeverData m_ServerData = new MypageSeverData();
    
    /// <summary>
    /// Index of the next action in m_PopupList to run; neither it nor the list is reset in this
    /// class, so later registrations continue from where the queue stopped.
    /// </summary>
    private int m_PopupCount;
    private List<System.Action> m_PopupList = new List<System.Action>();
    private System.Action m_PopupFinishFunc;

    /// <summary>
    /// Holder for the init response; each field stays null until a successful ResponseMypageInit,
    /// and successPresentData is set only by a present receipt.
    /// </summary>
    public class MypageSeverData
    {
        public UserParamData userData;
        public PresentBoxData[] presentData;
        public PresentBoxData[] successPresentData;
        public CharaData_Mypage[] characterData;
        public PanzerData_Mypage[] panzerData;
        public LoginBonusData loginBonusData;
        public BannerData[] bannerData;
        public PvSResultData pvsResultData;
        public SceneVoiceData topVoiceData;
        public string telopText;
    }

    /// <summary>
    /// State kept for later visits: from_title and register_popup steer the popup queue, and the
    /// voice fields hold what Create loaded.
    /// </summary>
    public class MypageCtrlParam : AppScene.CtrlParam
    {
        public bool from_title = false;
        public bool register_popup = false;
        public VoiceDataGroup m_TopVoice = null;
        /// <summary>
        /// Raised only when the top voice list loads; PlayTopVoice needs both this flag and
        /// m_TopVoice.
        /// </summary>
        public bool m_PlayTopVoice;
        /// <summary>
        /// Stays null until the first character voice arrives; entries are appended in completion
        /// order and carry no voice_data.
        /// </summary>
        public List<VoiceDataGroup> m_PresentVoiceList = null;
        public VoiceDataGroup m_LoginVoice = null;
    }

    /// <summary>
    /// メニュー型
    /// </summary>
    public enum EMenu
    {
        eTop = 0,
    };

    public PresentBoxData[] presentData 
    {
        get {return m_ServerData.presentData;}
    }

    public LoginBonusData loginBonusData
    {
        get { return m_ServerData.loginBonusData; }
    }

    protected override void Start()
    {
        base.Start();

        CMNDebug.Log("Mypage Start");

        // メニュータイトル表記
        CMNBehaviour<FrontMenu>.Instance.Header.Title = menuTitle.Text;

        //履歴情報を初期化
        ClearHistory();
        //メニュー直下でのブラウザバックは終了ダイアログを表示させる
        AddHistory(m_ActiveSceneName, null, SceneBase.HISTORY_MODE.SCENE);

        //シーンを起動した時のモードをセットする
        m_MenuId = GetSceneParamMenuId();

        //コントローラーの引継ぎ情報を取得
        m_SceneParam = GetSceneParamCtrl() as MypageCtrlParam;
        
        // The as cast yields null when nothing was carried over or it is a different CtrlParam
        // type; the fresh object is stored back so later code sees the same instance.
        if (m_SceneParam == null)
        {
            m_SceneParam = new MypageCtrlParam();
            SetSceneParamCtrl(m_SceneParam);
        }

        // Create runs as a coroutine because it waits on the network and on asset loads.
        StartCoroutine(Create());
    }

    /// <summary>
    /// ローディング終了演出
    /// </summary>
    /// <returns></returns>
    protected IEnumerator Create(bool historyEnable = true)
    {
        EMenu option = (EMenu)m_MenuId;

        // The request raises m_requestCheck and its response lowers it again, success or not;
        // RequestWait is yielded right after.
        RequestMypageInit();

        yield return StartCoroutine(RequestWait());

        AppSystem.Instance.ShowLoading(false);

        // SE, BGMのDL
        yield return null;
        // All loads are started before any is awaited, so they download in parallel; waiting on
        // them in list order still holds Create until the slowest one is done.
        List<Coroutine> soundLoadCor = new List<Coroutine>();

        // BGM
        Coroutine bgmCor = StartCoroutine(SoundManager.yieldGetSoundData(
            "everyday_theme", SoundType.BGM, FinishLoadBGM));
        soundLoadCor.Add(bgmCor);

        // TOP ボイス
        if (m_ServerData.topVoiceData != null && !string.IsNullOrEmpty(m_ServerData.topVoiceData.list_resource))
        {
            // Top voice: the loaded list and the server voice entry are paired into m_TopVoice and
            // m_PlayTopVoice is raised; a null result leaves both untouched, so no top voice is
            // set up.
            Coroutine cor = StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(
                m_ServerData.topVoiceData.list_resource,
                ECharaVoiceType.eCommon,
                gameObject, false, (CommonCharaVoiceList _voice) =>
                {
                    if (_voice != null)
                    {
                        m_SceneParam.m_TopVoice = new VoiceDataGroup();
                        m_SceneParam.m_TopVoice.voice_data = m_ServerData.topVoiceData;
                        m_SceneParam.m_TopVoice.voice_list = _voice;

                        m_SceneParam.m_PlayTopVoice = true;
                    }
                }));
            soundLoadCor.Add(cor);
        }

        // プレゼントボイス
        if (m_ServerData.characterData != null)
        {
            // One load per character that has a voice resource; null entries and empty resources
            // are skipped.
            foreach (var chara in m_ServerData.characterData)
            {
                if (chara == null || string.IsNullOrEmpty(chara.voice_resource))
                {
                    continue;
                }

                Coroutine cor = StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(
                    chara.voice_resource,
                    ECharaVoiceType.eCommon,
                    gameObject, true, (CommonCharaVoiceList _voice) =>
                    {
                        if (_voice != null)
                        {
                            // Created lazily, so the list stays null when no character voice
                            // loads.
                            if (m_SceneParam.m_PresentVoiceList == null)
                            {
                                m_SceneParam.m_PresentVoiceList = new List<VoiceDataGroup>();
                            }
                            VoiceDataGroup group = new VoiceDataGroup();
                            group.voice_data = null;
                            group.voice_list = _voice;
                            m_SceneParam.m_PresentVoiceList.Add(group);
                        }
                    }));
                soundLoadCor.Add(cor);
            }
        }
        
        // ログインボーナスボイス
        if (m_ServerData.loginBonusData != null &&
            m_ServerData.loginBonusData.voice != null &&
            !string.IsNullOrEmpty(m_ServerData.loginBonusData.voice.list_resource))
        {
            // Login bonus voice: a successful load replaces m_LoginVoice with a group holding only
            // the voice list.
            Coroutine cor = StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(
                m_ServerData.loginBonusData.voice.list_resource,
                ECharaVoiceType.eCommon,
                gameObject, false, (CommonCharaVoiceList _voice) =>
                {
                    if (_voice != null)
                    {
                        VoiceDataGroup group = new VoiceDataGroup();
                        group.voice_data = null;
                        group.voice_list = _voice;
                        m_SceneParam.m_LoginVoice = group;
                    }
                }));
            soundLoadCor.Add(cor);
        }

        // サウンド読み込み待ち
        if (soundLoadCor != null && soundLoadCor.Count > 0)
        {
            foreach (var cor in soundLoadCor)
            {
                if (cor != null)
                {
                    yield return cor;
                }
            }
        }

        //メニューを開く
        OpenMenu(m_MenuId, historyEnable);

        // The entry animation starts only after WaitChangeTexture completes.
        yield return StartCoroutine(WaitChangeTexture());

        m_CtrlTop.PlayAnim(MypageTopController.ANIM_TYPE.IN);

        //レイヤーの非表示を解除
        AppSystem.Instance.HideLoading(false);

        // AfterStart runs as its own coroutine, so Create ends without waiting for it.
        StartCoroutine(AfterStart());
    }

    /// <summary>
    /// Callback from the BGM download; it plays the music as soon as it arrives, independent of the
    /// voice loads.
    /// </summary>
    private void FinishLoadBGM(SoundData data)
    {
        CMNDebug.Log("FinishLoadBGM");
        BGMPlayer.Play(data);
    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// メニューを開く
    /// </summary>
    public override void OpenMenu(int _menuId, AppScene.CtrlParam ctrlParam = null, bool _historyEnable = true, bool closeEnable = true)
    {
        int id = _menuId;

        bool enable = _historyEnable;

        base.OpenMenu(id, ctrlParam, enable, closeEnable);

        // Only eTop exists; any other id still reaches base.OpenMenu but adds no window.
        EMenu pageType = (EMenu)_menuId;
        switch (pageType)
        {
            case EMenu.eTop:
                AddMenu(OpenTop());
                break;
        }
    }

    /// <summary>
    /// The top prefab is instantiated once and reused; each call reopens it, and SetData refreshes
    /// it from m_ServerData and queues this visit's popups.
    /// </summary>
    private WindowBase OpenTop()
    {
        if (m_CtrlTop == null)
        {
            GameObject top = CreateLinkPrefab("MypageTop");
            m_CtrlTop = top.GetComponent<MypageTopController>();
        }

        m_CtrlTop.Open();
        m_CtrlTop.SetData();

        return m_CtrlTop;
    }

    /// <summary>
    /// Queues an open action and marks the queue active; the action runs later from NextPopup, not
    /// here.
    /// </summary>
    public void RegisterPopup(System.Action _openFunc)
    {
        m_SceneParam.register_popup = true;
        m_PopupList.Add(_openFunc);
    }

    /// <summary>
    /// Opens the next queued popup or, when none remain, ends the queue. Example: with three
    /// registered actions, the first three calls open them in order, and the fourth clears
    /// register_popup and from_title and runs m_PopupFinishFunc. Popups chain by using NextPopup as
    /// their close handler.
    /// </summary>
    public void NextPopup()
    {
        // An empty list counts as finished, so a call with nothing registered still runs the
        // finish callback.
        if(m_PopupList.Count <= 0 ||
            m_PopupList.Count <= m_PopupCount)
        {
            m_SceneParam.register_popup = false;
            m_SceneParam.from_title = false;

            if (m_PopupFinishFunc != null)
            {
                m_PopupFinishFunc.Invoke();
            }

            return;
        }

        // The index advances only after the action returns.
        if (m_PopupList.Count > m_PopupCount)
        {
            m_PopupList[m_PopupCount].Invoke();
            ++m_PopupCount;
        }
    }

    /// <summary>
    /// With the top window present, the exit animation starts and the real scene change is delayed
    /// in CloasePlayAnim; otherwise the base change happens at once.
    /// </summary>
    public override void ChangeScene(string sceneName, object param = null, bool fadeEnable = true, bool historyEnable = true)
    {
        if (m_CtrlTop != null)
        {
            m_CtrlTop.PlayAnim(MypageTopController.ANIM_TYPE.OUT);
            StartCoroutine(CloasePlayAnim(sceneName, param, fadeEnable, historyEnable));
        }
        else
        {
            base.ChangeScene(sceneName, param, fadeEnable, historyEnable);
        }
    }

    private IEnumerator CloasePlayAnim(string sceneName, object param, bool fadeEnable, bool historyEnable)
    {
        // Yielding 0 waits a single frame, so the change begins just after the OUT animation
        // starts, not after it ends.
        yield return 0;
        base.ChangeScene(sceneName, param, fadeEnable, historyEnable);
    }
    
    #region 通信
    /// <summary>
    /// マイページ初期化リクエスト
    /// </summary>
    private void RequestMypageInit()
    {
        // m_requestCheck counts requests in flight; ResponseMypageInit lowers it on every outcome.
        ++m_requestCheck;
        RequestSceneInit (HttpRequestDefine.MYPAGE_INIT, null, ResponseMypageInit);
    }

    /// <summary>
    /// マイページ初期化レスポンス
    /// </summary>
    /// <param name="response">レスポンス</param>
    private void ResponseMypageInit(HttpMsgPackRequest response)
    {
        // On failure nothing in m_ServerData changes; only the counter is lowered.
        if(response.isSuccess)
        {
            ResponseData_MypageInit responseData = response.GetResponseData<ResponseData_MypageInit>();

            // Init runs on the user data before it is stored and pushed to the footer.
            responseData.userData.Init();
            m_ServerData.userData = responseData.userData;

            // フッターのユーザー情報更新
            FrontMenu.SetUserParam(m_ServerData.userData);

            m_ServerData.presentData = responseData.presentData;
            m_ServerData.characterData = responseData.characters;
            m_ServerData.panzerData = responseData.tanks;
            m_ServerData.loginBonusData = responseData.loginBonusData;
            m_ServerData.bannerData = responseData.bannerData;
            m_ServerData.pvsResultData = responseData.pvsResultData;
            m_ServerData.topVoiceData = responseData.voice;
            m_ServerData.telopText = responseData.telop_text;

            CMNBehaviour<FrontMenu>.Instance.Header.SetLimitedQuestButton(responseData.limited_quest_enable);

            // フッターのランキング要素可視化
            CMNBehaviour<FrontMenu>.Instance.Footer.SetPvPActive(responseData.competition_enable);

            // バッジ情報
            FooterBadgeData badges = new FooterBadgeData();
            badges.quest_new = responseData.quest_new_enable;
            badges.formation_data = responseData.formation_badge_data;
            // Formation badge data is optional; Init runs only when it was sent.
            if (badges.formation_data != null)
            {
                badges.formation_data.Init();
            }
            badges.gacha_data = responseData.gacha_badge_data;
            badges.menu_new = responseData.menuNewEnable;
            FooterBadgeController footer = FrontMenu.GetFooterBadgeController();
            footer.SetData(badges);

            // チュートリアル状態
            if (responseData.tutorial_state != null && responseData.tutorial_state.Length > 0)
            {
                // Loaded on demand so the read flags apply to the current save.
                if (!SaveDataAccessor<SDUserData>.IsLoaded)
                {
                    SaveDataAccessor<SDUserData>.Load();
                }
                SDUserData userData = SaveDataAccessor<SDUserData>.Data;

                bool need_fellow_tutorial = true;
                bool need_unit_tutorial = true;
                // Every number from the server is marked read locally, and two are tracked while
                // looping. Example: a list holding only eFellow leaves need_fellow_tutorial false
                // and need_unit_tutorial true.
                foreach (int num in responseData.tutorial_state)
                {
                    // フェロー紹介チュートリアルチェック
                    if (num == (int)ETutorialArgType.eFellow)
                    {
                        need_fellow_tutorial = false;
                    }
                    // ユニットチュートリアルチェック
                    if (num == (int)ETutorialArgType.ePanzerChange)
                    {
                        need_unit_tutorial = false;
                    }

                    userData.user.SetTutorialReadFlag(num);
                }

                // Without an ePanzerChange entry from the server, the three unit tutorial flags
                // are removed locally so those tutorials show again, even if they were read
                // before.
                if (need_unit_tutorial)
                {
                    userData.user.RemoveTutorialReadFlag((int)ETutorialArgType.ePanzerChange);
                    userData.user.RemoveTutorialReadFlag((int)ETutorialArgType.ePanzerLevelUp);
                    userData.user.RemoveTutorialReadFlag((int)ETutorialArgType.ePanzerRankUp);
                }
                // The changed data is written back and saved before the fellow check below.
                SaveDataAccessor<SDUserData>.Data = userData;
                SaveDataAccessor.Save(typeof(SDUserData));
                // When the local record says the fellow tutorial is done but the server list
                // lacked it, TutorialFinish is called for it.
                if (!AppUtil.IsNeedTutorial((int)ETutorialArgType.eFellow) && need_fellow_tutorial)
                {
                    AppUtil.TutorialFinish((int)ETutorialArgType.eFellow, true);
                }
            }
        }

        // Lowered outside the success check so a failed response still balances the increment.
        --m_requestCheck;
    }

    /// <summary>
    /// プレゼント受け取りリクエスト
    /// </summary>
    public void ReceivePresentRequest(int[] _mailIds)
    {
        // Raised here and lowered in ReceivePresentResponse; unlike init, this request goes
        // straight to HttpRequestManager.
        ++m_requestCheck;

        RequestData_MypageReceivePresent requestData = new RequestData_MypageReceivePresent();

        requestData.mail_id_list = _mailIds;

        HttpRequestManager.Request(HttpRequestDefine.MYPAGE_RECEIVE_PRESENT, requestData, ReceivePresentResponse);
    }

    private void ReceivePresentResponse(HttpMsgPackRequest response)
    {
        if(response.isSuccess)
        {
            ResponseData_MypageReceivePresent responseData = response.GetResponseData<ResponseData_MypageReceivePresent>();
            
            // The server's remaining mail list replaces presentData as a whole, and the received
            // items go to successPresentData.
            m_ServerData.presentData = responseData.mail_list;
            m_ServerData.successPresentData = responseData.mail_list_success;
        }
        
        --m_requestCheck;
    }
    #endregion 通信

    /// <summary>
    /// Popup終了後関数
    /// </summary>
    public System.Action PopupFinishFunc
    {
        // Run by NextPopup once the queue is used up; the top controller sets it to play the top
        // voice.
        get { return m_PopupFinishFunc; }
        set { m_PopupFinishFunc = value; }
    }
}
