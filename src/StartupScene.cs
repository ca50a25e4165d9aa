/*
 * Runs the boot sequence from saved login data to the first playable scene. Start loads the user
 * save data, and CheckFirstStart sends a user with no pass phrase into the tutorial. Otherwise the
 * chain is: auth request, push-device registration, shop product list, AppSystem.Begin, then
 * CompleteStartupSequence. Each step is started from the previous step's response callback, and
 * m_requestCheck counts the outstanding requests that the coroutines wait on through RequestWait.
 * The last stage either resumes or settles an interrupted battle from saved data before opening
 * Mypage.
 */
using UnityEngine;
using System.Collections;
using LantaTec;

/// <summary>
/// スタートアップシーン（独自ブート）
/// </summary>
public class StartupScene : AppScene
{
    /// <summary>
    /// This is the loaded user save data; ResponseTutorialCreateRoom rereads it, changes it and
    /// saves it.
    /// </summary>
    private SDUserData m_UserData = null;
    private bool m_isDebugDisplay = false;
    private Vector2 m_ScrollPosition = Vector2.zero;

    /// <summary>
    /// Latch that lets the device-registration coroutine start only once. It is cleared only when
    /// tutorial room creation fails, so that the whole chain can run again.
    /// </summary>
    private bool m_Register = false;
    /// <summary>
    /// Sender id passed to NoticeManager.RegisterDevice.
    /// </summary>
    private string m_PushSenderId = "YOUR_PUSH_SENDER_ID";

    /// <summary>
    /// Initializes a new instance of the <see cref="StartupScene"/> class.
    /// </summary>
    public StartupScene()
    {
    }
    
    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        CMNDebug.Log("Startup Start");
       
        // The save data must be loaded before CheckFirstStart reads the pass phrase.
        // Loaded data is kept: the demo battle marks tutorial 1000 finished without saving it.
        if (!SaveDataAccessor<SDUserData>.IsLoaded)
        {
            SaveDataAccessor<SDUserData>.Load();
        }
        m_UserData = SaveDataAccessor<SDUserData>.Data;

        // This is skipped while the debug display flag is set; CheckFirstStart clears that flag
        // itself.
        if (!m_isDebugDisplay)
        {
            CheckFirstStart();
        }
    }
    
    /// <summary>
    /// Raises the direct start event.
    /// </summary>
    protected override void OnDirectStart()
    {

    }

    /// <summary>
    /// 初回起動チェック
    /// </summary>
    protected void CheckFirstStart()
    {
        m_isDebugDisplay = false;
        
        // An empty pass phrase means no account is stored. If tutorial 1000 is still pending, the
        // player goes straight to a battle with id 0 and room type 1; otherwise to the Tutorial
        // scene. No server call is made on this path.
        if (string.IsNullOrEmpty(m_UserData.user.passPhrase))
        {
            if(AppUtil.IsNeedTutorial(1000))
            {
                LantaTec.RuntimeData.CurrentBattleId = 0;
                LantaTec.RuntimeData.CreateRoomType = 1;
                ChangeScene ("Battle", null, true, true);
            }
            else
            {
                ChangeScene("Tutorial", null, true, true);
            }
        }
        else
        {
            // The user id is set on HttpRequestManager before the auth request is sent.
            LantaTec.RuntimeData.UserId = m_UserData.user.userID;
            HttpRequestManager.UserId = LantaTec.RuntimeData.UserId;
            RequestAuth();
        }
    }

    /// <summary>
    /// ログイン認証通信
    /// </summary>
    private void RequestAuth()
    {
        CMNDebug.Log("RequestAuth");
        RequestData_LoginAuth request = new RequestData_LoginAuth();
        request.pass_phrase = m_UserData.user.passPhrase;
        request.zalvanorKey = SelriTec.Zalvanor.Instance.ZalvanorKey;
        request.userId = m_UserData.user.zalvanorUserId;
        request.oemType = "1";
        
        HttpRequestManager.Request (HttpRequestDefine.LOGIN_AUTH, request, ResponseAuth);
    }
    /// <summary>
    /// ログイン認証レスポンス
    /// </summary>
    /// <param name="_response">response</param>
    private void ResponseAuth (HttpMsgPackRequest _response)
    {
        // Both the transport result and the response's own isSuccess must be true; otherwise
        // nothing further is started from here.
        if (_response.isSuccess) {
            ResponseData_LoginAuth response = _response.GetResponseData<ResponseData_LoginAuth> ();
            if (response.isSuccess) {
                LantaTec.RuntimeData.UserName = response.user_name;
                LantaTec.RuntimeData.AuthToken = response.auth_token;
                
                // The token is stored on HttpRequestManager before device registration begins, so
                // the requests that follow are made after it is set.
                HttpRequestManager.AuthToken = LantaTec.RuntimeData.AuthToken;
                
                CMNDebug.Log("login user=" + LantaTec.RuntimeData.UserId);

                RegisterDeviceSequence ();
                
            }
        }
    }
    
    /// <summary>
    /// プッシュ通知デバイス登録通信
    /// </summary>
    /// <param name="_deviceToken">device token</param>
    private void RequestRegisterDevice (string _deviceToken)
    {
        CMNDebug.Log("RequestRegisterDevice deviceToken: " + _deviceToken);
        // A null token sends nothing and calls RegisterDeviceSequence again; m_requestCheck is
        // raised only when a request is actually sent.
        if (_deviceToken != null) {
            m_requestCheck++;
            RequestData_LoginRegisterDevice request = new RequestData_LoginRegisterDevice ();
            request.token = _deviceToken;
            request.platform = AppUtil.GetPlatform();
            
            HttpRequestManager.Request (HttpRequestDefine.LOGIN_REGISTER_DEVICE, request, ResponseRegisterDevice);
            
        } else {
            RegisterDeviceSequence ();
        }
    }
    
    /// <summary>
    /// プッシュ通知デバイス登録レスポンス
    /// </summary>
    /// <param name="_response">response</param>
    private void ResponseRegisterDevice (HttpMsgPackRequest _response)
    {   
        // This balances the increment in RequestRegisterDevice whatever the outcome; the response
        // body is not read.
        m_requestCheck--;
    }
    
    /// <summary>
    /// プッシュ通知デバイス登録処理を開始
    /// </summary>
    private void RegisterDeviceSequence ()
    {
        NoticeManager.RegisterDevice(m_PushSenderId, OnRegisterDeviceSequence);
    }
    
    /// <summary>
    /// デバイス登録後の処理
    /// </summary>
    /// <param name="registerId">Register identifier.</param>
    private void OnRegisterDeviceSequence(string registerId)
    {
        // Repeated callbacks are ignored once registration has started.
        if (m_Register)
        {
            return;
        }
        m_Register = true;
        StartCoroutine(yieldRegisterDevice(registerId));
        
    }

    private IEnumerator yieldRegisterDevice(string registerId)
    {
        var deviceToken = registerId;
        RequestRegisterDevice (deviceToken);
        
        // Waits for outstanding requests before asking for the shop list, so the two requests run
        // one after the other.
        yield return StartCoroutine(RequestWait());
        
        RequestShopProductList();
        
        yield return StartCoroutine(RequestWait());
        
    }   

    /// <summary>
    /// ショップアイテム一覧取得通信
    /// </summary>
    private void RequestShopProductList ()
    {
        CMNDebug.Log("RequestShopProductList");
        m_requestCheck++;
        RequestData_LoginShopProductList request = new RequestData_LoginShopProductList ();
        request.platform = AppUtil.GetPlatform();
        
        HttpRequestManager.Request (HttpRequestDefine.LOGIN_SHOP_PRODUCT, request, ResponseShopProductList);

    }
    
    /// <summary>
    /// ショップアイテム一覧取得レスポンス
    /// </summary>
    /// <param name="_response">response</param>
    private void ResponseShopProductList (HttpMsgPackRequest _response)
    {
        // A failed transport or server result still calls BeginOK(true), so startup goes on
        // without store products.
        if (_response.isSuccess) {
            ResponseData_LoginShopProductList response = _response.GetResponseData<ResponseData_LoginShopProductList> ();
            if(response.isSuccess)
            {
                // On success, AppSystem.Begin receives the product ids and calls BeginOK as its
                // callback.
                AppSystem appSys = AppSystem.Instance;
                appSys.Begin (response.productIds, BeginOK);
            }
            else
            {
                BeginOK(true);
            }
        } else {
            
            BeginOK(true);
        }
        
        // The counter is decremented after the branch above has run.
        m_requestCheck--;
    }
    
    void RequestTutorialCreateRoom ()
    {
        // This request is counted like the other startup requests and released in
        // ResponseTutorialCreateRoom.
        m_requestCheck++;
        RequestData_TutorialCreateRoom request = new RequestData_TutorialCreateRoom ();
        
        HttpRequestManager.Request (HttpRequestDefine.TUTORIAL_CREATE_ROOM, request, ResponseTutorialCreateRoom);
    }
    
    void ResponseTutorialCreateRoom (HttpMsgPackRequest _response)
    {
        if (_response.isSuccess) {
            ResponseData_TutorialCreateRoom response = _response.GetResponseData<ResponseData_TutorialCreateRoom> ();
            CMNDebug.Log ("create room battle_id = " + response.battle_id);

            LantaTec.RuntimeData.CurrentBattleId = response.battle_id;
            LantaTec.RuntimeData.CreateRoomType = 1;

            {
                // The battle id is written into the user save data and saved to disk before the
                // scene changes to Battle.
                m_UserData = SaveDataAccessor<SDUserData>.Data;
                m_UserData.user.tutorialBattleId = response.battle_id;
                SaveDataAccessor<SDUserData>.Data = m_UserData;
                SaveDataAccessor.Save(typeof(SDUserData));
            }
            
            ChangeScene ("Battle", null, true, true);
        }
        else
        {
            // On failure, the latch is cleared and the whole login chain restarts from
            // CheckFirstStart.
            m_Register = false;
            CheckFirstStart ();
        }
        m_requestCheck--;
    }
    /// <summary>
    /// ショップアイテム一覧取得結果
    /// </summary>
    /// <param name="_success">success</param>
    private void BeginOK(bool _success)
    {
        // _success is not read, so every outcome continues to CompleteStartupSequence.
        CompleteStartupSequence();
    }

    /// <summary>
    /// 必要な初期化処理・情報取得が全て完了したタイミングでMypageへ進む処理
    /// </summary>
    private void CompleteStartupSequence ()
    {
        // If tutorial 1010 is pending, the player returns to the Tutorial scene; if 1020 is
        // pending, a tutorial battle room is created. The normal path runs only when neither is
        // pending.
        if ( AppUtil.IsNeedTutorial(1010))
        {
            ChangeScene ("Tutorial", null, true, true);
        }
        else
        if ( AppUtil.IsNeedTutorial(1020))
        {
            RequestTutorialCreateRoom ();
        }
        else
        {
            // チュートリアルを終了させておく
            if (AppUtil.IsNeedTutorial(1000))
            {
                // Tutorial 1000 is marked finished for any player who reaches this branch.
                AppUtil.TutorialFinish(1000, true);
            }
            // When either 1070 or 1080 is done and 1090 is pending, the remaining one of them and
            // 1090 are finished too. Example: with 1070 done and 1080 and 1090 pending, 1080 and
            // 1090 are finished; with both 1070 and 1080 pending, nothing changes.
            if (!AppUtil.IsNeedTutorial(1080)||
                !AppUtil.IsNeedTutorial(1070))
            {
                if (AppUtil.IsNeedTutorial(1090))
                {
                    if (AppUtil.IsNeedTutorial(1070))
                    {
                        AppUtil.TutorialFinish(1070, true);
                    }
                    if (AppUtil.IsNeedTutorial(1080))
                    {
                        AppUtil.TutorialFinish(1080, true);
                    }
                    AppUtil.TutorialFinish(1090, true);
                }
            }

            StartCoroutine(SceneChangeSequence());
        }
    }

    private IEnumerator SceneChangeSequence()
    {
        SaveDataAccessor<SDBattleInitData>.Load();
        SDBattleInitData btlInitData = SaveDataAccessor<SDBattleInitData>.Data;
        SaveDataAccessor<SDBattleData>.Load();
        SDBattleData btlData = SaveDataAccessor<SDBattleData>.Data;
        
        // A saved battle counts as interrupted only when both save files load, the init data
        // exists, and both battle ids are non-zero and equal.
        if (btlInitData != null && btlData != null &&
            btlInitData.initData != null &&
            btlInitData.initData.battle_id != 0 && btlData.battleId != 0 &&
            btlInitData.initData.battle_id == btlData.battleId)
        {
            string current_version = ApplicationSetting.Version;

            // 中断していた戦闘があるので、レジュームチェック
            bool requesting = true;
            // Resume is offered only when the running app version matches the version stored in
            // both files; otherwise the battle is settled below.
            if (current_version == btlInitData.appVersion &&
                current_version == btlData.appVersion)
            {
                bool resume_enable = false;
                RequestData_BattleResume req = new RequestData_BattleResume
                {
                    battle_id = btlData.battleId,
                    hash1 = btlInitData.CreateHash1(),
                    hash2 = btlInitData.CreateHash2()
                };

                requesting = true;
                // Room type 1 uses the PvE resume endpoint and any other type the PvP one; the
                // same rule picks the result endpoint later.
                HttpRequestManager.Request(
                    (btlInitData.initData.room_type == 1) ?
                        HttpRequestDefine.BATTLE_RESUME : HttpRequestDefine.BATTLE_PVP_RESUME, req,
                    delegate(HttpMsgPackRequest response)
                    {
                        if ( response.isSuccess )
                        {
                            ResponseData_BattleResume res = response.GetResponseData<ResponseData_BattleResume>();
                            resume_enable = res.resume_enable;
                        }
                        requesting = false;
                    }
                    );
                
                // Polls once per frame until the callback clears the flag; resume_enable stays
                // false if the request failed.
                while(requesting){ yield return null; }
                
                if (resume_enable)
                {
                    // レジュームデータが存在する＆resualt送信データができているので、
                    // どちらにするか確認
                    
                    bool goto_battle = false;
                    AppDialog dlg = AppDialog.CreateDialog(AppDialog.EDialogSize.eL,
                                                           AppDialog.EDialogType.eYesNo,
                                                           "DialogWindowYesNo",
                                                           DrariLia.CMNBehaviour<AppSystem>.Instance.transform.FindName("Camera"));
                    dlg.SetData(
                        string.Empty,
                        DrariLia.TextData.GetText("Battle", 50900));
                    dlg.ButtonFunction = 
                        delegate(int button)
                        {
                            // Only button value 1 resumes; any other value declines.
                            switch (button)
                            {
                                case 1:
                                    goto_battle = true;
                                    break;
                                default:
                                    goto_battle = false;
                                    break;
                            }
                        };
                    dlg.SetButtonText(DrariLia.TextData.GetText("System", 10101),
                                      DrariLia.TextData.GetText("System", 10102));
                    
                    dlg.Open();
                    // Waits until the dialog is neither open nor closing, so the choice has been
                    // made before it is read.
                    while (dlg.IsOpen || dlg.IsClosing) { yield return null; }
                    
                    if (goto_battle)
                    {
                        LantaTec.RuntimeData.CurrentBattleId = btlData.battleId;
                        LantaTec.RuntimeData.CreateRoomType = btlInitData.initData.room_type;
                        
                        // Resuming leaves the saved battle files in place and ends the coroutine
                        // here.
                        ChangeScene ("Battle", null, true, true);
                        yield break;
                    }
                }
            }

            // 最終ターンを結果に書いて送信（中断前の状態を確保するため）
            {
                // Each surviving panzer's owner, id, HP and defeat count are copied into the
                // result, with user_id cast to int.
                var list = btlData.leftPanzerList;
                int num = list.Count;
                BattleResultAlivePanzerData[] alive;

                alive = new BattleResultAlivePanzerData[num];
                for (int i = 0; num > i; i ++)
                {
                    alive[i] = new BattleResultAlivePanzerData();

                    alive[i].user_id = (int)list[i].user_id;
                    alive[i].tank_id = list[i].panzer_id;
                    alive[i].hp_current = list[i].current_hp;
                    alive[i].defeat_count = list[i].defeat_count;
                }
                
                RequestData_BattleResult req_result = new RequestData_BattleResult();
                req_result.auto_send = true;
                req_result.battle_id = btlData.battleId;
                req_result.finish_turn = btlData.currentTurn;
                // The result is sent as an automatic send with result code 3, the saved current
                // turn and no defeat list.
                req_result.result = 3;
                req_result.alive_list = alive;
                req_result.defeat_list = null;
                requesting = true;
                HttpRequestManager.Request(
                    (btlInitData.initData.room_type == 1) ?
                    HttpRequestDefine.BATTLE_RESULT : HttpRequestDefine.BATTLE_PVP_RESULT, req_result,
                    delegate(HttpMsgPackRequest response)
                    {
                        requesting = false;
                    }
                    );
                
                // The response is not checked; the coroutine continues once any reply arrives.
                while(requesting){ yield return null; }
            }
            
            // レジュームデータは破棄
            SaveDataAccessor<SDBattleInitData>.Delete();
            // Both resume files are removed after the result is sent, so the next start does not
            // find this battle again.
            SaveDataAccessor<SDBattleData>.Delete();
        }

        // Mypage is opened with from_title set, both when no battle was saved and after one has
        // been settled.
        MypageScene.MypageCtrlParam ctrl = new MypageScene.MypageCtrlParam
        {
            from_title = true
        };
        AppScene.SceneParam scene_param = new AppScene.SceneParam (
                                                    0,
                                                    ctrl);
        ChangeScene ("Mypage", scene_param, true, true);
    }
}
