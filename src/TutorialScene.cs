/*
 * Runs the tutorial scene as a chain of menus. The top menu plays the "startup1" tutorial sequence
 * and then opens the name-entry menu, whose window calls RequestStartup or RequestChangeUserName.
 * The explain menu plays "startup3", marks two tutorial ids finished and asks the server for a
 * tutorial battle room, switching to the Battle scene on success. Start opens the explain menu
 * directly when the saved user data already holds a pass phrase. Each request raises
 * m_requestCheck and its response handler lowers it; the startup and name-change handlers leave
 * their outcome in m_SceneParam for the name window to read after waiting.
 */
using System.Collections;
using DrariLia;
using SelriTec;
using UnityEngine;

/// <summary>
/// TutorialScene.cs
/// チュートリアルシーンの制御
/// 
/// </summary>
[ElementGuide("3002_Tutorial_シーン", "チュートリアル")]
public class TutorialScene : AppScene
{
    //================================//
    // inner class
    //================================//

    /// <summary>
    /// メニュー定義
    /// </summary>
    public enum EMenu
    {
        /// <summary>
        /// These int values are what m_MenuId and the OpenMenu overloads carry, and OpenMenu's
        /// switch casts them back.
        /// </summary>
        eTop = 0,       // トップページ
        eName = 1,      // 名前登録
        eExplain = 2,   // ランダム戦の説明
    }

    /// <summary>
    /// サーバーからのデータ
    /// </summary>
    public class TutorialServerData
    {
    }

    /// <summary>
    /// メニューの制御情報
    /// </summary>
    public class TutorialCtrlParam : CtrlParam
    {
        /// <summary>
        /// Set by ResponseStartup and ResponseChangeUserName on every outcome, so after a failed
        /// request TutorialTopController can read its ResponseCode.
        /// </summary>
        public HttpMsgPackRequest m_Response;   // サーバーからのデータ
        /// <summary>
        /// True only when the last startup or name-change response succeeded both as a transport
        /// and in its payload; each handler clears it first.
        /// </summary>
        public bool m_StartupEnable;
    }

    //================================//
    /// <summary>背景切り替え最上階層</summary>
    [DisplayName("切り替え背景")]
    [SerializeField]
    GameObject m_objBG = null;

    /// <summary>最初の上画面</summary>
    TutorialTopController m_CtrlTop = null;

    // 会員情報データ
    SDUserData m_UserData;

    //================================//
    // public data
    //================================//

    /// <summary>メニューの制御情報</summary>
    [HideInInspector]
    public TutorialCtrlParam m_SceneParam = new TutorialCtrlParam();

    /// <summary>サーバーからの返答</summary>
    [HideInInspector]
    public TutorialServerData m_ServerData = new TutorialServerData();

    //================================//
    // implement
    //================================//

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Start()
    {
        base.Start();
        CMNDebug.Log("Tutorial Start");

        // Loaded before the pass-phrase check; RequestStartup and SetUserData later work on this
        // same copy.
        m_UserData = SaveDataAccessor<SDUserData>.Data;

        // 認証データがある場合、説明画面から開始
        if ( string.IsNullOrEmpty(m_UserData.user.passPhrase) == false )
        {
            // A stored pass phrase means a user was already created, so name entry is skipped;
            // otherwise m_MenuId keeps the value it already had.
            m_MenuId = (int)EMenu.eExplain;
        }

        // History is recorded only when GetSceneParamBackEnable returns false.
        StartCoroutine(Create(!GetSceneParamBackEnable()));
    }

    /// <summary>
    /// 生成
    /// </summary>
    /// <returns></returns>
    protected IEnumerator Create(bool historyEnable = true)
    {
        EMenu eMenu = (EMenu)m_MenuId;

        // The menu opens only after RequestWait finishes, and AfterStart is started only after the
        // menu has been opened.
        yield return StartCoroutine(RequestWait());
        OpenMenu(m_MenuId, m_SceneParam, historyEnable);
        StartCoroutine(AfterStart());
    }

    /// <summary>
    /// メニュー開始
    /// </summary>
    public override void OpenMenu(int menuId, CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
    {
        // Base handling runs before the menu-specific opener. Only the name menu's window is
        // passed to AddMenu, and an id outside EMenu opens nothing here.
        base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);

        switch ((EMenu)menuId)
        {
            case EMenu.eTop:    OpenTop();              break;
            case EMenu.eName:   AddMenu(OpenName());    break;
            case EMenu.eExplain:OpenExplain();          break;
        }
    }

    public override void OpenMenu(int menuId, bool historyEnable = true, bool closeEnable = true)
    {
        // Calls without a parameter use the shared m_SceneParam, so both overloads open menus the
        // same way.
        OpenMenu(menuId, m_SceneParam, historyEnable, closeEnable);
    }

    /// <summary>
    /// メニュー終了
    /// </summary>
    public override void CloseMenu(SceneParam prm)
    {
        base.CloseMenu(prm);
    }

    /// <summary>
    /// 話しかけもダイアログをトップで開く
    /// </summary>
    public void OpenTop()
    {
        m_objBG.SetActive(false);
        StartCoroutine(RunTutorialStartup1());
    }

    public IEnumerator RunTutorialStartup1()
    {
        TutorialManager mng = TutorialManager.Load();
        // The whole "startup1" sequence finishes before name entry opens.
        yield return StartCoroutine(mng.Play("startup1"));

        OpenMenu((int)EMenu.eName,historyEnable:true, closeEnable:true);
    }

    private WindowBase OpenName()
    {
        m_objBG.SetActive(false);

        // The name window is built from the linked prefab once and reused on later openings; if
        // the prefab or its TutorialTopController is not found, null is returned.
        if (m_CtrlTop == null)
        {
            LinkPrefab NameLinkPrefab = GetLinkPrefab("TurorialRegister");

            if (NameLinkPrefab != null)
            {
                GameObject NameObj = NameLinkPrefab.Create();
                m_CtrlTop = NameObj.GetComponent<TutorialTopController>();
            }
        }

        if (m_CtrlTop != null)
        {
            m_CtrlTop.Open();
            // Every opening restarts the window at the input step.
            m_CtrlTop.SetData(TutorialTopController.ESeq.eInput);
        }

        return m_CtrlTop;
    }

    /// <summary>
    /// 説明画面を開く
    /// </summary>
    public void OpenExplain()
    {
        // The background is shown, and its Animation, if any, is played for the explanation.
        m_objBG.SetActive(true);

        var animation = m_objBG.GetComponent<Animation>();
        if (animation != null)
        {
            animation.Play();
        }

        StartCoroutine(RunTutorialStartup3());
    }

    public IEnumerator RunTutorialStartup3()
    { 
        TutorialManager mng = TutorialManager.Load();
        yield return StartCoroutine(mng.Play("startup3"));

        // Both ids are marked finished before the room request, so they are recorded whether or
        // not the request succeeds.
        AppUtil.TutorialFinish(1010, true);
        AppUtil.TutorialFinish(1000, true);

        RequestTutorialCreateRoom();
    }

    public void SetUserData(ResponseData_LoginStartup data)
    {
        // Runtime values are set first because the HttpRequestManager values below are read back
        // from them, so later requests carry the new id and token.
        LantaTec.RuntimeData.UserId = data.user_id;   // ゲーム内で使用する変数
        LantaTec.RuntimeData.UserName = data.user_name;
        LantaTec.RuntimeData.AuthToken = data.auth_token;

        //----------------------
        // 通信データへ反映
        HttpRequestManager.UserId = LantaTec.RuntimeData.UserId;
        HttpRequestManager.AuthToken = LantaTec.RuntimeData.AuthToken;

        //----------------------
        // ローカルに保持するデータへ反映
        m_UserData.user.userID = data.user_id;

        // 会員証データを保存
        SaveDataAccessor<SDUserData>.Data = m_UserData;
        // Only the user id is set here, but the whole m_UserData is stored, including the pass
        // phrase generated in RequestStartup.
        SaveDataAccessor.Save(typeof(SDUserData));
    }

    //--------------------------------
    // チュートリアル用対面戦通信
    // 相手は自動で作る関係なので部屋を作るだけ
    private void RequestTutorialCreateRoom()
    {
        // Raised here and lowered in ResponseTutorialCreateRoom on both outcomes.
        ++m_requestCheck;

        RequestData_TutorialCreateRoom requestData = new RequestData_TutorialCreateRoom();
        HttpRequestManager.Request(HttpRequestDefine.TUTORIAL_CREATE_ROOM, requestData, ResponseTutorialCreateRoom);
    }

    private void ResponseTutorialCreateRoom(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_TutorialCreateRoom data = response.GetResponseData<ResponseData_TutorialCreateRoom>();
            CMNDebug.Log("create room battle_id = " + data.battle_id);

            LantaTec.RuntimeData.CurrentBattleId = data.battle_id;
            LantaTec.RuntimeData.CreateRoomType = 1;

            // チュートリアルを進行させる
            {
                // The save data is re-read so the battle id is written onto the currently stored
                // copy before saving.
                m_UserData = SaveDataAccessor<SDUserData>.Data;
                m_UserData.user.tutorialBattleId = data.battle_id;
                SaveDataAccessor<SDUserData>.Data = m_UserData;
                SaveDataAccessor.Save(typeof(SDUserData));
            }

            ChangeScene("Battle", null, true, true);
        }
        else
        {
            // On failure the explain menu is reopened, which replays "startup3", marks the ids
            // again and sends a new room request.
            OpenMenu((int)EMenu.eExplain);
        }
        --m_requestCheck;
    }

    public void RequestStartup(string playerName)
    {
        ++m_requestCheck;

        // A new GUID pass phrase is made on every call; it is saved with the user id when
        // SetUserData runs after a successful response.
        m_UserData.user.passPhrase = System.Guid.NewGuid().ToString();

        // スタートアップで表示するエラー通知を無効にする
        // 通知ごとに再接続を行うため
        AppSystem.Instance.IsErrorResponseDialog = false;
        // Error dialogs and input stay off until ResponseStartup turns them back on.
        LockInput();

        RequestData_LoginStartup requestData = new RequestData_LoginStartup();
        requestData.device_id = SystemInfo.deviceUniqueIdentifier;
        requestData.pass_phrase = m_UserData.user.passPhrase;
        requestData.platform = AppUtil.GetPlatform();
        requestData.user_name = playerName;
        requestData.zalvanorKey = Zalvanor.Instance.ZalvanorKey;
        requestData.userId = m_UserData.user.zalvanorUserId;
        requestData.oemType = "1";
        HttpRequestManager.Request(HttpRequestDefine.LOGIN_STARTUP, requestData, ResponseStartup);
    }

    public void ResponseStartup(HttpMsgPackRequest response)
    {
        // Cleared first, so any path that misses the success branch leaves it false, e.g. a
        // transport failure, a null payload or a payload whose isSuccess is false.
        m_SceneParam.m_StartupEnable = false;

        AppSystem.Instance.IsErrorResponseDialog = true;
        UnLockInput();
        if (response.isSuccess)
        {
            ResponseData_LoginStartup data = response.GetResponseData<ResponseData_LoginStartup>();
            if (data != null)
            {
                if (data.isSuccess)
                {
                    SetUserData(data);
                    CMNDebug.Log("create user=" + data.user_id);

                    m_SceneParam.m_StartupEnable = true;
                }
                else 
                {
                    CMNDebug.Log("Error: " + data.response_code);
                }
            }
        }
        // Stored on every outcome so the name window can inspect it after RequestWait.
        m_SceneParam.m_Response = response;
        --m_requestCheck;
    }

    //--------------------------------
    // [通信] ユーザー名指定(表示される名前)
    public void RequestChangeUserName(string user_name)
    {
        // Same locking and dialog handling as RequestStartup, undone in ResponseChangeUserName.
        ++m_requestCheck;

        // スタートアップで表示するエラー通知を無効にする
        // 通知ごとに再接続を行うため
        AppSystem.Instance.IsErrorResponseDialog = false;
        LockInput();

        RequestData_AppMenuChangeUserName requestData = new RequestData_AppMenuChangeUserName();
        requestData.user_name = user_name;
        HttpRequestManager.Request(HttpRequestDefine.MENU_CHANGE_USER_NAME, requestData, ResponseChangeUserName);
    }

    public void ResponseChangeUserName(HttpMsgPackRequest response)
    {
        m_SceneParam.m_StartupEnable = false;

        AppSystem.Instance.IsErrorResponseDialog = true;
        UnLockInput();
        if (response.isSuccess)
        {
            ResponseData_AppMenuChangeUserName data = response.GetResponseData<ResponseData_AppMenuChangeUserName>();
            if (data != null)
            {
                if (data.isSuccess)
                {
                    // Only the runtime name changes; nothing is written to saved data here.
                    LantaTec.RuntimeData.UserName = data.user_name;

                    m_SceneParam.m_StartupEnable = true;
                }
            }
        }
        // As in ResponseStartup, m_StartupEnable is cleared first, so a failure leaves it false.
        m_SceneParam.m_Response = response;
        --m_requestCheck;
    }
}
