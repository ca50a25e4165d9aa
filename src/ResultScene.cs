/*
 * Runs the post-battle result screen. Start fetches or creates the scene parameter, then the
 * Create coroutine sends the result-init request and waits for it. The response handler stores the
 * server data and before/after platoon snapshots in m_ServerData. Create then loads the BGM,
 * preloads icons and voices for characters that levelled up or ranked up, and calls OpenNextMenu.
 * OpenNextMenu walks the EMenu values in ascending order and opens the first menu the result type
 * qualifies for. When none is left it clears history and leaves the scene. The m_requestCheck
 * counter is raised before each request and lowered in its response handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Battle;
using LantaTec;

public class ResultScene : AppScene {

    //--------------------------------------------------
    // member

    public enum EMenu
    {
        /// <summary>
        /// Values run 0 to 6 in this order, and OpenNextMenu compares MenuId against them with
        /// "&lt;", so the order here is the order the result menus appear in.
        /// </summary>
        eTop,
        ePvS,       //特殊表彰
        eFriend,    //友達申請
        eMission,   //クエストクリア
        eItem,      //戦闘支給品アイテム
        eUser,      //レベルアップ
        ePlatoon,    //戦隊情報
    }

    //サーバーデータ
    public class ResultSeverData
    {
        public int resultType;
        public ResultCMNData commonData;
        public ResultSingleData singleData;
        public ResultShadowData shadowData;
        public ResultSyncData syncData;
        /// <summary>
        /// The before and after arrays are matched by index; Create compares before[i].Level with
        /// after[i].Level to find characters that levelled up.
        /// </summary>
        public CharaData[] before_chara_data;
        public CharaData[] after_chara_data;
    }
    /// <summary>
    /// Filled only by ResponseResultInit, so the four accessors below return null until a
    /// successful response has arrived.
    /// </summary>
    public ResultSeverData m_ServerData = new ResultSeverData();
    public ResultCMNData CommonData { get { return m_ServerData.commonData; } }
    public ResultSingleData SingleData { get { return m_ServerData.singleData; } }
    public ResultShadowData ShadowData { get { return m_ServerData.shadowData; } }
    public ResultSyncData SyncData { get { return m_ServerData.syncData; } }

    // scene param用
    public class ResultCtrlParam : AppScene.CtrlParam {
        /// <summary>
        /// Set by ResponseFriendSendRequest whether or not the request succeeded.
        /// </summary>
        public HttpMsgPackRequest m_Response = null;
        /// <summary>
        /// Keyed by voice_resource. It is built in Create only for Quest_Single results and read by
        /// OnNoticeExpertShow, so other result types never play a voice.
        /// </summary>
        public Dictionary<string, CommonCharaVoiceList> m_VoiceDict = null;
        /// <summary>
        /// Replaced by the server's result_type in ResponseResultInit before any menu is chosen.
        /// </summary>
        public RoomType resultType = RoomType.Quest_Single;
    }
    public ResultCtrlParam m_SceneParam = new ResultCtrlParam();

    //--------
    private ResultPvsController m_CtrlPvS = null;
    private ResultWinFriendController m_CtrlFriend = null;
    private ResultMissionRewardController m_CtrlMission = null;
    private ResultQuestRewardController m_CtrlItem = null;
    private ResultUserLevelUpController m_CtrlUser = null;
    private ResultPlatoonInfoController m_CtrlPlatoon = null;
    private CmnNoticeExpertUpController m_CtrlNotice = null;

    //--------------------------------------------------
    // override

    // Start is called before the first frame update
    protected override void Start () {
        base.Start();

        CMNDebug.Log("Result Start");

        // シーンパラメータ
        m_MenuId = base.GetSceneParamMenuId();
        // Reuses the parameter object already set on the scene if there is one; otherwise a new
        // one is created and stored through SetSceneParamCtrl.
        m_SceneParam = GetSceneParamCtrl() as ResultCtrlParam;
        if (m_SceneParam == null) {
            m_SceneParam = new ResultCtrlParam();
            base.SetSceneParamCtrl(m_SceneParam);
        }

        StartCoroutine(Create(!base.GetSceneParamBackEnable()));
    }
    protected IEnumerator Create(bool historyEnable = true)
    {
        // データ取得
        EMenu eMenu = (EMenu)m_MenuId;

        // The request is sent before RequestWait runs, so the counter is already raised when the
        // wait starts.
        RequestResultInit();

        // Installed before the wait so leaving the scene analyses singleData; it is cleared again
        // below when the scene exits without data.
        m_PreChangeSceneCheckFunc = this.PreChangeSceneCheck;
        yield return StartCoroutine(RequestWait());

        // ロード画面終了
        DrariLia.CMNBehaviour<AppSystem>.Instance.ShowLoading(false);

        // commonData stays null when the init request failed, because ResponseResultInit assigns
        // it only on success; the scene then goes straight back to Mypage.
        if (m_ServerData.commonData == null)
        {
            m_PreChangeSceneCheckFunc = null;
            DrariLia.CMNBehaviour<AppSystem>.Instance.HideLoading(false);
            ChangeScene("Mypage", null, true, false);
            yield break;
        }

        // BGMロード
        yield return StartCoroutine(DrariLia.SoundManager.yieldGetSoundData("everyday_theme", DrariLia.SoundType.BGM, FinishLoadBGM ));

        // レベルアップした生主のアイコンのテクスチャをロードしてキャッシュに貯めておく
        for (int i = 0; i < m_ServerData.commonData.afterPlatoonData.teamArray.Length; i++)
        {
            // Before and after teams are paired by index, so beforePlatoonData needs at least as
            // many teams and character slots as afterPlatoonData.
            TeamData _beforeTeam = m_ServerData.commonData.beforePlatoonData.teamArray[i];
            TeamData _afterTeam = m_ServerData.commonData.afterPlatoonData.teamArray[i];
            for (int j = 0; j < _afterTeam.charaArray.Length; j++)
            {
                // Empty slots on either side are skipped.
                if (_afterTeam.charaArray[j].data == null || _beforeTeam.charaArray[j].data == null)
                {
                    continue;
                }
                // Example: a character going from level 10 to 12 gets its large face icon loaded
                // into the cache; one staying at 10 is skipped.
                if (_afterTeam.charaArray[j].data.level > _beforeTeam.charaArray[j].data.level)
                {
                    string _path = AppUtil.GetPathCharaTexture(_afterTeam.charaArray[j].data.resource, ECharaTextureType.eFIconL, _afterTeam.charaArray[j].data.resource_type);
                    // Each texture load is awaited in turn, so the loads run one after another.
                    yield return StartCoroutine(CMNResources.yieldLoad<Texture2D>(this, _path, null, false));
                }
            }
        }

        if (m_SceneParam.resultType == RoomType.Quest_Single)
        {
            // A new dictionary is made on each run of Create, replacing any earlier one.
            m_SceneParam.m_VoiceDict = new Dictionary<string, CommonCharaVoiceList>();

            //レベルアップした生主のボイスを取得しておく
            var _afterList = m_ServerData.after_chara_data;
            var _beforeList = m_ServerData.before_chara_data;

            if (_afterList != null && _beforeList != null)
            {
                // The count comes from the after list; the before list is indexed with the same i.
                int _count = _afterList.Length;
                for (int i = 0; i < _count; i++)
                {
                    CharaData _before = _beforeList[i];
                    CharaData _after = _afterList[i];
                    // The ContainsKey check stops a second character with the same voice resource
                    // from loading it twice. Because each load is awaited before the next check,
                    // an earlier Add is already visible here.
                    if (_before.Level < _after.Level &&
                        !string.IsNullOrEmpty(_after.voice_resource) &&
                        !m_SceneParam.m_VoiceDict.ContainsKey(_after.voice_resource) )
                    {
                        // The callback adds only non-null voice lists. _after is declared inside
                        // the loop, so each callback captures its own character.
                        yield return StartCoroutine( LoadVoiceList<CommonCharaVoiceList>(_after.voice_resource, LantaTec.ECharaVoiceType.eCommon, gameObject, false, (_voice) =>
                        {
                            if (_voice != null)
                            {
                                m_SceneParam.m_VoiceDict.Add(_after.voice_resource, _voice);
                            }
                        }));
                    }
                }
            }

            //今回プレイヤーが新専級になった生主のボイスを取得しておく
            if (CommonData.diff_expert_data != null)
            {
                foreach (var _expert in CommonData.diff_expert_data)
                {
                    if (_expert == null) { continue; }
                    if (!string.IsNullOrEmpty(_expert.voice_resource) &&
                        !m_SceneParam.m_VoiceDict.ContainsKey(_expert.voice_resource) &&
                        // 新専級昇級
                        _expert.expert_level > _expert.expert_level_before && _expert.expert_level > 1 && _expert.expert_level_before > 0 )
                    {
                        yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(_expert.voice_resource, LantaTec.ECharaVoiceType.eCommon, gameObject, false, (_voice) =>
                        {
                            if (_voice != null)
                            {
                                m_SceneParam.m_VoiceDict.Add(_expert.voice_resource, _voice);
                            }
                        }));
                    }
                }
            }
        }

        // Opens the first result menu that qualifies for this result type, or leaves the scene if
        // none does.
        OpenNextMenu();

        DrariLia.CMNBehaviour<AppSystem>.Instance.HideLoading(false);
        StartCoroutine(AfterStart());
    }
    /// <summary>
    /// Always returns true, so it never blocks a scene change; it only passes singleData to
    /// AnalyzeStageData first.
    /// </summary>
    bool PreChangeSceneCheck( string sceneName, object param )
    {
        CMNDebug.Log("PreChangeSceneCheck: " + sceneName );

        DrariLia.CMNBehaviour<AskEvaluateManager>.Instance.AnalyzeStageData( m_ServerData.singleData );

        return true;
    }
    void FinishLoadBGM(DrariLia.SoundData data ) {
        DrariLia.BGMPlayer.Play( data, true, 1.0f, 1.0f );
    }

    //--------
    public override void OpenMenu( int menuId, AppScene.CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true )
    {
        base.OpenMenu( menuId, ctrlParam, historyEnable, closeEnable );

        EMenu eMenu = (EMenu)menuId;
        // eTop has no case, so opening it does only the base handling.
        switch( eMenu )
        {
            case EMenu.ePvS:
                AddMenu( OpenPvS() );
                break;
            case EMenu.eFriend:
                AddMenu( OpenFriend() );
                break;
            case EMenu.eMission:
                AddMenu( OpenMission() );
                break;
            case EMenu.eUser:
                AddMenu( OpenUser() );
                break;
            case EMenu.ePlatoon:
                AddMenu(OpenPlatoon());
                break;
            case EMenu.eItem:
                AddMenu( OpenItem() );
                break;
        }
    }
    public override void CloseMenu( AppScene.SceneParam prm )
    {
        base.CloseMenu( prm );
    }
    //--------
    WindowBase OpenPvS()
    {
        if( m_CtrlPvS == null )
        {
            var go = CreateLinkPrefab("ResultPvs");
            m_CtrlPvS = go.GetComponent<ResultPvsController>();
        }

        m_CtrlPvS.Open();
        m_CtrlPvS.SetData();

        return m_CtrlPvS;
    }
    WindowBase OpenFriend()
    {
        if( m_CtrlFriend == null )
        {
            var go = CreateLinkPrefab("ResultWinFriend");
            m_CtrlFriend = go.GetComponent<ResultWinFriendController>();
        }

        m_CtrlFriend.Open();
        m_CtrlFriend.SetData();

        return m_CtrlFriend;
    }
    WindowBase OpenMission()
    {
        if( m_CtrlMission == null )
        {
            var go = CreateLinkPrefab("ResultClearReward");
            m_CtrlMission = go.GetComponent<ResultMissionRewardController>();
        }

        m_CtrlMission.Open();
        m_CtrlMission.SetData();

        return m_CtrlMission;
    }
    WindowBase OpenItem()
    {
        if( m_CtrlItem == null )
        {
            var go = CreateLinkPrefab("ResultTrainingReward");
            m_CtrlItem = go.GetComponent<ResultQuestRewardController>();
        }

        m_CtrlItem.Open();
        m_CtrlItem.SetData();

        return m_CtrlItem;
    }

    WindowBase OpenUser()
    {
        if( m_CtrlUser == null )
        {
            var go = CreateLinkPrefab("ResultLevelUp");
            m_CtrlUser = go.GetComponent<ResultUserLevelUpController>();
        }

        m_CtrlUser.Open();
        m_CtrlUser.SetData();

        return m_CtrlUser;
    }

    WindowBase OpenPlatoon()
    {
        if ( m_CtrlPlatoon == null)
        {
            var go = CreateLinkPrefab("ResultPlatoonInfo");
            m_CtrlPlatoon = go.GetComponent<ResultPlatoonInfoController>();
        }

        m_CtrlPlatoon.Open();
        m_CtrlPlatoon.SetData();

        return m_CtrlPlatoon;
    }

    //--------
    public void OpenNextMenu()
    {
        // Nothing happens without a scene parameter, including no scene change.
        if (m_SceneParam == null) { return; }
        switch (m_SceneParam.resultType)
        {
            case RoomType.Quest_Single:
                // 友達申請
                if (MenuId < (int)EMenu.eFriend && CommonData.IsEnableFriend && !CommonData.friend_data.is_friend && CommonData.friend_data.user_id != 0 ) {
                    OpenMenu((int)EMenu.eFriend);
                    return;
                }
                // 獲得資源
                if( MenuId < (int)EMenu.eMission && SingleData.IsMissionClear ) {
                    OpenMenu((int)EMenu.eMission);
                    return;
                }
                // 支給アイテム
                if( MenuId < (int)EMenu.eItem ) {
                    OpenMenu((int)EMenu.eItem);
                    return;
                }
                // レベルアップ
                if( MenuId < (int)EMenu.eUser && CommonData.IsUserLevelUp ) {
                    OpenMenu((int)EMenu.eUser);
                    return;
                }
                // 戦車情報
                if (MenuId < (int)EMenu.ePlatoon && CommonData.IsEnablePlatoon)
                {
                    OpenMenu((int)EMenu.ePlatoon);
                    return;
                }
                break;
            case RoomType.PvP_Shadow:
                // The PvS screen shows only when shadow data came back. The friend check for this
                // type does not look at is_friend or user_id.
                if( MenuId < (int)EMenu.ePvS && ShadowData != null ) {
                    OpenMenu((int)EMenu.ePvS);
                    return;
                }
                if( MenuId < (int)EMenu.eFriend && CommonData.IsEnableFriend ) {
                    OpenMenu((int)EMenu.eFriend);
                    return;
                }
                break;
			case RoomType.PvP_Rating:
				if( MenuId < (int)EMenu.eFriend && CommonData.IsEnableFriend ) {
					OpenMenu((int)EMenu.eFriend);
					return;
				}
				break;
			case RoomType.PvP_Dummy:
				if( MenuId < (int)EMenu.eFriend && CommonData.IsEnableFriend ) {
					OpenMenu((int)EMenu.eFriend);
					return;
				}
				break;
        }

        // Reached only when no further menu qualified; history is cleared before the scene change
        // below.
        ClearHistory();


        //やり直しのフローを組むためにチュートリアル関係はじく
        if (AppUtil.IsNeedTutorial(1090))
        {
            AppUtil.TutorialFinish(1090, true);

            TitleScene.TitleCtrlParam _ctrlParam = new TitleScene.TitleCtrlParam();
            _ctrlParam.m_TitleType = TitleTopController.EType.eGameStart;
            ChangeScene("Title", new AppScene.SceneParam(0, _ctrlParam ));
        }
        else if (m_SceneParam.resultType == RoomType.PvP_Shadow)
        {
            //現状、ランキングの遷移していない。つまりPvSしか画面に遷移しえないので、常にPvSの画面に戻れば問題ない。
            PvpMenuScene.PvpMenuCtrlParam _pvp_ctrlParam = new PvpMenuScene.PvpMenuCtrlParam();
            ChangeScene("PvpMenu", new AppScene.SceneParam(8, _pvp_ctrlParam), true, false);
        }
		else if( m_SceneParam.resultType == RoomType.PvP_Rating || m_SceneParam.resultType == RoomType.PvP_Dummy )
		{
			PvpMenuScene.PvpMenuCtrlParam ctrlParam = new PvpMenuScene.PvpMenuCtrlParam();
			ChangeScene("PvpMenu", new AppScene.SceneParam(0, ctrlParam), true, false);
		}
        else
        {
            ChangeScene("Mypage", null, true, false);
        }
    }
    //生主のレベルアップポップアップ
    public WindowBase OpenNoticeExpertUp(CharaData[] array)
    {
        // A null or empty array produces no popup and returns null.
        if (array == null || array.Length <= 0) { return null; }

        // 生主が新専級に昇級したかチェック
        var _flag = false;
        foreach (var _data in array)
        {
            // Stops at the first character that reached a new expert rank; without one, no popup
            // is made.
            if (_data.expert_level > _data.expert_level_before && _data.expert_level > 1 && _data.expert_level_before > 0)
            {
                _flag = true;
                break;
            }
        }
        if (!_flag) { return null; }

        // If the link prefab cannot be found, the controller stays null and the method returns
        // null.
        if (m_CtrlNotice == null )
        {
            var _linkPrefab = GetLinkPrefab("CmnNoticeExpertUp");
            if (_linkPrefab != null)
            {
                var go = _linkPrefab.Create();
                m_CtrlNotice = go.GetComponent<CmnNoticeExpertUpController>();
            }
        }

        if (m_CtrlNotice != null)
        {
            // A new half-transparent black background (alpha 0.5) is created on every call.
            m_CtrlNotice.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f));
            // OnNoticeExpertShow is passed as the callback that plays the rank-up voice for a
            // character.
            m_CtrlNotice.SetData(array, OnNoticeExpertShow);
        }
        return m_CtrlNotice;
    }

    public void OnNoticeExpertShow(CharaData chara)
    {
        // Plays only voices that Create preloaded into m_VoiceDict; any other character is
        // silently skipped.
        if (chara ==null || string.IsNullOrEmpty(chara.voice_resource)) { return; }
        string _id = chara.voice_resource;
        if (m_SceneParam.m_VoiceDict != null && m_SceneParam.m_VoiceDict.ContainsKey(_id))
        {
            var _voice = m_SceneParam.m_VoiceDict[_id];
            if (_voice != null)
            {
                _voice.Play(CommonCharaVoiceList.EVoiceType.eExpertUp);
            }
        }
    }

    //--------
    public void ResultClearHistory() {
        ClearHistory();
    }

    /// <summary>
    /// Every scene change from this scene, including the Mypage fallback, first clears the user
    /// info and footer badge UI and then calls the base transition.
    /// </summary>
    public override void ChangeScene(string sceneName, object param = null, bool fadeEnable = true, bool historyEnable = true)
    {
        //前面UIを抑えておく
        UserInfoController _userParamController = FrontMenu.GetUserParamController();
        _userParamController.SetData(null);

        FooterBadgeController _badge = FrontMenu.GetFooterBadgeController();
        _badge.SetData(null);

        base.ChangeScene(sceneName, param, fadeEnable, historyEnable);
    }

    #region 通信
    //--------
    //リザルト初期化
    void RequestResultInit()
    {
        // Lowered again in ResponseResultInit on both the success and the failure path.
        ++m_requestCheck;

        RequestData_ResultInit _elem = new RequestData_ResultInit();
        // The battle and enemy ids are copied into the request before they are zeroed below.
        _elem.battle_id = RuntimeData.CurrentBattleId;
        _elem.enemy_id = RuntimeData.DummyEnemyId;

        //初期化
        RuntimeData.CurrentBattleId = 0;
        RuntimeData.CreateRoomType = 0;
        RuntimeData.DummyEnemyId = 0;

        HttpRequestManager.Request(HttpRequestDefine.RESULT_INIT, _elem, ResponseResultInit);
    }
    void ResponseResultInit(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_ResultInit _recieveData = response.GetResponseData<ResponseData_ResultInit>();

            m_ServerData.commonData = _recieveData.common_data;
            m_ServerData.singleData = _recieveData.single_data;
            m_ServerData.shadowData = _recieveData.shadow_data;
            m_ServerData.syncData = _recieveData.sync_data;
            // The server's result type replaces any value the scene parameter arrived with;
            // OpenNextMenu branches on it.
            m_SceneParam.resultType = (RoomType)_recieveData.common_data.result_type;

            int _no = _recieveData.common_data.select_platoon_no;
            // Example: select_platoon_no 0 becomes 1; a value of 3 is kept.
            if(_no <= 0)
            {
                _no = 1; //初期値がエラー値の0なら1に修正しておく
            }
            // 次のコードではbeforeのパネル部分と修正後両方が帰ってくるので分解して格納
            {
                PlatoonData _data = new PlatoonData();

                //前処理
                foreach (var _panzer in _recieveData.before_panzer_data)
                {
                    _panzer.Init();
                }
                _data = new PlatoonData(_no);
                _data.Convert(_recieveData.before_platoon_data, _recieveData.before_panzer_data, _recieveData.before_chara_data);

                m_ServerData.commonData.beforePlatoonData = _data;
            }
            {
                PlatoonData _data = new PlatoonData();

                //前処理
                foreach (var _panzer in _recieveData.after_panzer_data)
                {
                    _panzer.Init();
                }
                _data = new PlatoonData(_no);
                _data.Convert(_recieveData.after_platoon_data, _recieveData.after_panzer_data, _recieveData.after_chara_data);

                m_ServerData.commonData.afterPlatoonData = _data;
            }

            // The raw character arrays are kept for the levelled-up voice loop in Create.
            m_ServerData.after_chara_data = _recieveData.after_chara_data;
            m_ServerData.before_chara_data = _recieveData.before_chara_data;
        }
        else
        {

        }

        --m_requestCheck;
    }

    //--------
    // フレンド申請
    public void RequestFriendSendRequest(int userId,string friendName) {
        // Lowered in ResponseFriendSendRequest.
        ++m_requestCheck;

        RequestData_FriendSendRequest _elem = new RequestData_FriendSendRequest();
        _elem.target_user_id = userId;

        // システムダイアログ
        AppSystemDialog _dialog = DrariLia.CMNBehaviour<AppSystem>.Instance.SystemDialog;
        if( _dialog != null ) {
            // The friend name is set as the system dialog's text argument before the request is
            // sent.
            _dialog.SetTextArgs( friendName );
        }

        HttpRequestManager.Request(HttpRequestDefine.RESULT_SEND_REQUEST, _elem, ResponseFriendSendRequest);
    }
    void ResponseFriendSendRequest(HttpMsgPackRequest response)
    {
        if (response.isSuccess) {
        }
        m_SceneParam.m_Response = response;

        --m_requestCheck;
    }
    #endregion 通信
}
