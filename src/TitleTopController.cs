/*
 * Runs the title screen and the first-launch download flow. SetData locks input and runs
 * LoginAsync; on Android and iOS this signs in through Zalvanor, picks or rebuilds the matching
 * local save slot, and may restore the account through TransferUserAsync. SetDataCore then unlocks
 * input, shows the buttons and the version label. GameStart asks the server for the platform file
 * list, checks disk space, and hands the list to AssetBundleManager. Its progress, per-file,
 * finish and error callbacks drive the download UI, and LoadFirstAssetBundle then loads core
 * bundles and settings before switching to the "Startup" scene. m_UserData, m_DiskSize and
 * m_isPause are shared across these paths.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;
using LitJson;
using SelriTec;

/// <summary>
/// クラス：タイトル制御
/// </summary>
public class TitleTopController : AppWindowBase, IWindowController
{
    /// <summary>
    /// 列挙：画面タイプ
    /// </summary>
    public enum EType
    {
        eTitle,         //!< タイトル
        eGameStart,     //!< ゲーム開始
        eTutorial,
    }

    /// <summary>
    /// Result codes passed to the onDone callback of LoginAsync, and used directly by SetData when
    /// login is skipped.
    /// </summary>
    private const int LOGIN_SUCCESS = 0;
    private const int LOGIN_FAILURE = 1;
    /// <summary>
    /// 100 MiB (100 × 1024 × 1024 bytes). ResponseInit adds it to the required download size to set
    /// the cache limit.
    /// </summary>
    private const long BUFF_DISK_SPACE = 104857600;
    /// <summary>
    /// DownloadError compares AssetBundleManager's error count against this with a strict
    /// greater-than. With 16, the network error dialog first appears on the 17th error; before that
    /// the manager is told to retry.
    /// </summary>
    public static int ERROR_COUNT = 16;

    /// <summary>
    /// One-shot flag read by LoginAsync. When set, that login uses the anonymous account type
    /// instead of the default, and LoginAsync clears the flag immediately.
    /// </summary>
    public static bool IsFromAppMenuLogout = false;
    /// <summary>
    /// One-shot flag read by SetData. When set, the login coroutine is skipped, SetDataCore runs at
    /// once with LOGIN_SUCCESS, and the flag is cleared so the next SetData logs in normally.
    /// </summary>
    public static bool JustFinishedFirstTutorialBattle = false;

    /// <summary>
    /// バージョンラベル
    /// </summary>
    [SerializeField, BeginGroup("Title Properties"), DisplayName("アプリバージョン")]
    private UILabel m_LabelVersion = null;

    /// <summary>
    /// タイトルボタンオブジェクト
    /// </summary>
    [SerializeField, DisplayName("開始ボタン(GameObject)")]
    private GameObject m_ObjStart = null;

    /// <summary>
    /// タイトルボタンラベル
    /// </summary>
    private UILabel m_LabelStart = null;

    /// <summary>
    /// 引継ぎボタン
    /// </summary>
    [SerializeField, DisplayName("引継ぎボタン(GameObject)")]
    private GameObject m_ObjTransfer = null;

    /// <summary>
    /// Filled in Awake from the first UILabel under m_ObjTransfer.
    /// </summary>
    private UILabel m_LabelTransfer = null;

    /// <summary>
    /// 再DLボタン
    /// </summary>
    [SerializeField, DisplayName("再DLボタン(GameObject)")]
    private GameObject m_ObjReDownload = null;
    /// <summary>
    /// Filled in Awake from the first UILabel under m_ObjReDownload.
    /// </summary>
    private UILabel m_LabelReDownload = null;

    /// <summary>
    /// ダウンロードオブジェクト
    /// </summary>
    [SerializeField, DisplayName("DL(GameObject)")]
    private GameObject m_ObjDownLoad = null;

    /// <summary>
    /// ダウンロードラベル
    /// ※説明文
    /// </summary>
    [SerializeField, DisplayName("DL説明(UILabel)")]
    private UILabel m_LabelDLInfo = null;

    /// <summary>
    /// ダウンロードラベル
    /// ※数値
    /// </summary>
    [SerializeField, DisplayName("DL進捗(UILabel)")]
    private UILabel m_LabelDLProgress = null;

    /// <summary>
    /// ダウンロードスライダー
    /// </summary>
    [SerializeField, DisplayName("DLバー(UISlider)"), EndGroup]
    private UISlider m_SliderDLProgress = null;

    /// <summary>
    /// Parsed from the server's fileList JSON in ResponseInit. Its files array may be replaced by
    /// the tutorial subset from GetTutorialFile before it is handed to AssetBundleManager.
    /// </summary>
    private FILE_LIST_DATA m_ReadFileInfo = null;
    /// <summary>
    /// Required download size in bytes, parsed from the file list's diskSize. While it is 0 or
    /// below, CheckDiskSize always reports enough space. OpenDialogCapacityShortage shows it in
    /// MiB.
    /// </summary>
    private long m_DiskSize = 0L;
    /// <summary>
    /// The list received in DownloadFileList. A zero-length list skips the download UI and goes
    /// straight to DownloadFinish.
    /// </summary>
    private FILE_LIST[] m_ReadList = null;
    /// <summary>
    /// Set when the app resumes with too little disk space. While true, DownloadOne returns false
    /// to stop loading and DownloadFinish returns early. Nothing in this class sets it back to
    /// false.
    /// </summary>
    private bool m_isPause = false;

    /// <summary>
    /// Set by SetData and by the transfer-confirm "no" branch. eGameStart makes SetDataCore start
    /// the download at once. eTutorial forces the tutorial file subset in ResponseInit.
    /// </summary>
    private EType m_Type = EType.eTitle;

    /// <summary>
    /// Loaded lazily from SaveDataAccessor by whichever of CheckFirstStart, SetDataCore or
    /// LoginAsync runs first. DownloadOne reloads it from storage before saving the text file
    /// entry.
    /// </summary>
    private SDUserData m_UserData = null;
    /// <summary>
    /// Created on first use and reused. The re-download and transfer confirmations share this one
    /// dialog, so each reassigns ButtonFunction before opening it.
    /// </summary>
    private AppDialog m_DialogConfirm = null;
    /// <summary>
    /// Shared by the disk-shortage and network-error messages. Only OpenDialogNetworkError assigns
    /// ButtonFunction.
    /// </summary>
    private AppDialog m_DialogError = null;
    private AppDialog m_DialogTransferSuccess = null;
    /// <summary>
    /// Opened when the file list request fails with response code 100003. It stays open because
    /// AutoClose is turned off.
    /// </summary>
    private AppDialog m_DialogAppUpdate = null;
    /// <summary>
    /// 引継ぎコード関連
    /// </summary>
    private TransferCodeInputController m_CodeInputCtrl = null;
    /// <summary>
    /// Created from the "CmnTransferCodePublishWindow" prefab on first use. The input controller
    /// above comes from "CmnTransferCodeInputWindow" the same way.
    /// </summary>
    private TransferCodePublishController m_CodePublishCtrl = null;

    /** @var public override void Awake() */
    public override void Awake()
    {
        // 親クラス実行
        base.Awake();

        // 各ボタンのラベルを取得
        if (m_ObjStart != null)
        {
            // Uses the first UILabel found under the start button for the text with ID 200001 from
            // the "Title" table. The transfer and re-download buttons below follow the same
            // pattern.
            m_LabelStart = m_ObjStart.GetComponentInChildren<UILabel>();

            // ラベル設定
            m_LabelStart.SafeText(TextData.GetText("Title", 200001));
        }
        if (m_ObjTransfer != null)
        {
            m_LabelTransfer = m_ObjTransfer.GetComponentInChildren<UILabel>();

            // ラベル設定
            m_LabelTransfer.SafeText(TextData.GetText("Title", 200002));
        }
        if (m_ObjReDownload != null)
        {
            m_LabelReDownload = m_ObjReDownload.GetComponentInChildren<UILabel>();

            // ラベル設定
            m_LabelReDownload.SafeText(TextData.GetText("Title", 200003));
        }

        // ダウンロードラベル設定
        m_LabelDLInfo.SafeText(TextData.GetText("Title", 200005));
    }

    void OnApplicationQuit()
    {
        // The download phase sets the screen to never sleep, so quitting hands the timeout back to
        // the system setting.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Unity passes true when the app pauses and false when it resumes. On pause the system sleep
    /// timeout is restored. On resume the screen is kept awake and disk space is checked again. A
    /// shortfall sets m_isPause, which stops any running download, and shows the capacity dialog.
    /// When m_DiskSize is still 0 the check always passes.
    /// </summary>
    void OnApplicationPause(bool enable)
    {
        Screen.sleepTimeout = enable ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
        if (!enable)
        {
            if (!CheckDiskSize())
            {
                m_isPause = true;
                OpenDialogCapacityShortage();
            }
        }
    }

    /// <summary>
    /// 有効化
    /// </summary>
    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 無効化
    /// </summary>
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// データ設定
    /// </summary>
    /// <param name="type"></param>
    public void SetData(EType type = EType.eTitle)
    {
        // Read later by SetDataCore, which starts the game at once for eGameStart, and by
        // ResponseInit, which limits the download to tutorial files for eTutorial.
        m_Type = type;

        // ゲームスタートオブジェクト
        m_ObjStart.SafeActive(true);

        // ダウンロードオブジェクト
        m_ObjDownLoad.SafeActive(false);

        // 入力ロック
        var app = DrariLia.SceneBase.Instance as AppScene;
        // Input stays locked until SetDataCore runs. Each completion path of LoginAsync invokes
        // its callback, so the lock is released after login succeeds, fails, or is skipped.
        if (app != null)
        {
            app.LockInput();
        }

        // 初プレイ完了時は連続したくないのでログイン処理をスキップする
        if (JustFinishedFirstTutorialBattle)
        {
            // Clearing the flag after the call means only this one title visit skips login.
            SetDataCore(LOGIN_SUCCESS);
            JustFinishedFirstTutorialBattle = false;
        }
        // ログイン処理
        else
        {
            // SetDataCore is passed as the onDone callback and receives LOGIN_SUCCESS or
            // LOGIN_FAILURE.
            StartCoroutine(LoginAsync(SetDataCore));
        }
    }

    /// <summary>
    /// Runs once login finishes. Which buttons it shows depends on whether the saved passphrase is
    /// empty (CheckFirstStart), not on the value of loginResult. A restored account therefore gets
    /// the re-download button because TransferUserAsync has already stored a passphrase.
    /// </summary>
    private void SetDataCore(int loginResult)
    {
        // 入力ロック解除
        var app = DrariLia.SceneBase.Instance as AppScene;
        if (app != null)
        {
            app.UnLockInput();
        }

        // はじめから play
        if (CheckFirstStart())
        {
            // 引継ぎボタンオブジェクト
            m_ObjTransfer.SafeActive(false);

            // 再DLボタンオブジェクト
            m_ObjReDownload.SafeActive(false);
        }
        // 引継ぎ　play
        else
        {
            // 引継ぎボタンオブジェクト
            m_ObjTransfer.SafeActive(false);

            // 再DLボタンオブジェクト
            m_ObjReDownload.SafeActive(true);

            if (m_UserData == null)
            {
                SaveDataAccessor<SDUserData>.Load();
                m_UserData = SaveDataAccessor<SDUserData>.Data;
            }
        }

        // バージョン設定
        string version = ApplicationSetting.Version;
        // Builds "Version:GameVersionValue". Outside the "Product" network it also appends the
        // network name and user ID; for example "1.0.0", 3, "Dev" and user 42 give
        // "1.0.0:3:Dev:42". The result is substituted into text 200004.
        version += ":" + ApplicationSetting.GameVersionValue;

        // ゲームバージョンとドメインを表示
        if (NetworkSetting.Instance.useNetworkName != "Product")
        {
            version += ":" + NetworkSetting.Instance.useNetworkName;

            if (m_UserData != null)
            {
                version += ":" + m_UserData.user.userID;
            }
        }
        m_LabelVersion.SafeText(CMNUtil.StrFormat(TextData.GetText("Title", 200004), version));

        // ゲーム開始
        if (m_Type == EType.eGameStart)
        {
            // With eGameStart the download starts without a button press.
            GameStart();
        }
    }

    /// <summary>
    /// Sets the error-response-dialog flag and waits for pending scene requests. Off Android and
    /// iOS it reports success at once. On those platforms it waits for the Zalvanor plugin, opens
    /// its login view, then matches the Zalvanor user to a local save slot. If there is no match or
    /// the slot is incomplete, it adds a slot and restores the account through TransferUserAsync
    /// before calling onDone.
    /// </summary>
    IEnumerator LoginAsync(Action<int> onDone)
    {
        AppSystem.Instance.IsErrorResponseDialog = true;

        yield return StartCoroutine(SceneBase.Instance.RequestWait());

        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            CMNDebug.Log("Current platform is not Android and not iOS. Skip Zalvanor login.");
            SafeInvoke(onDone, LOGIN_SUCCESS);
            yield break;
        }

        CMNDebug.Log("Start LoginAsync");

        // One-element arrays let the response handler below set flags that the waiting loops in
        // this coroutine read.
        bool[] isZalvanorResponded = new bool[1];
        bool[] isZalvanorLoginSuccess = new bool[1];

        // The handler is assigned null first so that the lambda can refer to its own variable and
        // unsubscribe itself after the first response.
        Action<Zalvanor, ZalvanorResponseType> responseHandler = null;
        responseHandler = (zalvanor, responseType) =>
        {
            CMNDebug.Log("Login responded");

            Zalvanor.Instance.Responded -= responseHandler;
            
            // Response types other than the two login results still end the wait, but they leave
            // the success flag at its default false, so they count as a failed login.
            switch (responseType)
            {
                case ZalvanorResponseType.LoginSucceeded:
                    isZalvanorLoginSuccess[0] = true;
                    break;
                case ZalvanorResponseType.LoginFailed:
                    isZalvanorLoginSuccess[0] = false;
                    break;
                default:
                    break;
            }

            isZalvanorResponded[0] = true;
        };

        // The handler is subscribed before the plugin readiness wait and before the login view
        // opens, so an early response is not missed.
        Zalvanor.Instance.Responded += responseHandler;

        while (!Zalvanor.Instance.IsReady)
        {
            CMNDebug.Log("Preparing Zalvanor plugin");
            yield return null;
        }

        // The default is the GooglePlay type. After a logout from the app menu, this one login
        // uses AnonymousAccount instead.
        ZalvanorOemType oemType = ZalvanorOemType.GooglePlay;
        if (IsFromAppMenuLogout)
        {
            oemType = ZalvanorOemType.AnonymousAccount;
            IsFromAppMenuLogout = false;
        }

        // An exception while opening the view is logged and treated as a failed response, so the
        // wait loop below still ends.
        try
        {
            Zalvanor.Instance.OpenZalvanorLoginView(oemType);
        }
        catch (Exception e)
        {
            CMNDebug.LogError(e);

            isZalvanorResponded[0] = true;
            isZalvanorLoginSuccess[0] = false;
        }

        // Polls once per frame until the handler or the catch block marks a response.
        while (!isZalvanorResponded[0])
        {
            yield return null;
        }

        //ログインに失敗したら、continue できないように、はじめから再スタート
        if (!isZalvanorLoginSuccess[0])
        {
            // On failure no local save data is changed and onDone receives LOGIN_FAILURE.
            CMNDebug.Log("Login failed.");
            SafeInvoke(onDone, LOGIN_FAILURE);
            yield break;
        }

        // Zalvanor ユーザ情報との引継ぎ
        if (m_UserData == null)
        {
            SaveDataAccessor<SDUserData>.Load();
            m_UserData = SaveDataAccessor<SDUserData>.Data;
        }

        // Scans the current user list for a slot with the same Zalvanor user ID. Slots with no ID
        // are skipped. The first match becomes the selected slot and is saved right away.
        SDUserData.UserDataList userList = m_UserData.GetCurrentUserList();
        int userCount = userList.userList.Count;
        bool isZalvanorUserExistsInLocal = false;
        bool isUserDataMissing = false;

        for (int i = 0; i != userCount; i++)
        {
            SDUserData.UserData user = userList.userList[i];

            if (string.IsNullOrEmpty(user.zalvanorUserId))
            {
                continue;
            }
            else
            {
                if (user.zalvanorUserId == Zalvanor.Instance.ZalvanorUserId)
                {
                    userList.selectedIdx = i;
                    SaveDataAccessor<SDUserData>.Data = m_UserData;
                    SaveDataAccessor.Save(typeof(SDUserData));

                    isZalvanorUserExistsInLocal = true;
                    CMNDebug.Log(string.Format("Found user {0} in local storage.", Zalvanor.Instance.ZalvanorUserId));

                    // A matched slot with an empty passphrase or a userID of 0 still counts as
                    // found but is flagged as missing data, which triggers recovery below.
                    if (string.IsNullOrEmpty(user.passPhrase) || user.userID == 0)
                    {
                        isUserDataMissing = true;
                        CMNDebug.Log(string.Format("Zalvanor user {0} exists but data is missing!", Zalvanor.Instance.ZalvanorUserId));
                    }
                    break;
                }
            }
        }

        // リカバリ
        if (!isZalvanorUserExistsInLocal || isUserDataMissing)
        {
            CMNDebug.Log(string.Format("Zalvanor user {0} does not exist in local storage or data is missing.", Zalvanor.Instance.ZalvanorUserId));

            // Recovery adds a user slot, writes the Zalvanor ID into m_UserData.user with a null
            // passphrase, and saves it before asking the server. If the transfer fails, the slot
            // stays as a first-start slot tied to this Zalvanor ID.
            m_UserData.AddUserData();
            m_UserData.user.passPhrase = null;
            m_UserData.user.zalvanorUserId = Zalvanor.Instance.ZalvanorUserId;
            SaveDataAccessor<SDUserData>.Data = m_UserData;
            SaveDataAccessor.Save(typeof(SDUserData));

            yield return StartCoroutine(TransferUserAsync(m_UserData.user.zalvanorUserId));
        }

        // onDone runs only after any transfer has finished, so SetDataCore sees the restored
        // passphrase and user ID.
        SafeInvoke(onDone, LOGIN_SUCCESS);

        Zalvanor.Instance.RequestPermissions();

        CMNDebug.Log("End LoginAsync");
    }

    /// <summary>
    /// Asks the server to link the device to the Zalvanor account. A fresh GUID is sent as the new
    /// passphrase. On success the server's user ID, auth token, passphrase and tutorial progress
    /// are stored and saved, and the scene's transfer flag is set. On any failure only the Zalvanor
    /// ID is kept, which leaves the passphrase empty so CheckFirstStart treats the player as new.
    /// </summary>
    IEnumerator TransferUserAsync(string zalvanorUserId)
    {
        CMNDebug.Log("Start TransferUserAsync");

        bool[] isResponded = new bool[1];
        bool[] isTransferSucceed = new bool[1];
        // A new passphrase is generated for each attempt and written to save data only when the
        // server accepts it.
        string newPassPhrase = Guid.NewGuid().ToString();

        RequestData_ZalvanorTransfer req = new RequestData_ZalvanorTransfer();
        req.device_id = SystemInfo.deviceUniqueIdentifier;
        req.pass_phrase = newPassPhrase;
        req.platform = AppUtil.GetPlatform();
        req.zalvanorUserId = zalvanorUserId;
        req.zalvanorKey = Zalvanor.Instance.ZalvanorKey;
        req.oemType = "1";

        //レスポンスを受け取った時の関数
        Action<HttpMsgPackRequest> onResponse = (HttpMsgPackRequest response) =>
        {
            // A failed HTTP response and a response whose data reports failure are handled the
            // same way: the wait ends with isTransferSucceed false.
            if (!response.isSuccess)
            {
                isResponded[0] = true;
                isTransferSucceed[0] = false;
                return;
            }

            var data = response.GetResponseData<ResponseData_ZalvanorTransfer>();

            if (!data.isSuccess)
            {
                isResponded[0] = true;
                isTransferSucceed[0] = false;
                return;
            }

            // The server's user_id is cast to uint and copied into RuntimeData, HttpRequestManager
            // and the save slot, so later requests use the restored account.
            RuntimeData.UserId = (uint)data.user_id;
            HttpRequestManager.UserId = RuntimeData.UserId;
            RuntimeData.AuthToken = data.auth_token;
            m_UserData.user.userID = (uint)data.user_id;
            m_UserData.user.passPhrase = newPassPhrase;
            m_UserData.user.zalvanorUserId = zalvanorUserId;

            //引き継いだチュートリアル戦闘の情報を加工する。
            if (data.tutorial_state != null && data.tutorial_state.Length > 0)
            {
                //引き継いだ配列数が、ユーザが保持しているステップ数より長いことは想定しない。
                foreach (var step in data.tutorial_state)
                {
                    // Each step ID in tutorial_state is marked as read in the restored slot.
                    m_UserData.user.SetTutorialReadFlag(step);
                }
            }

            SaveDataAccessor<SDUserData>.Data = m_UserData;
            SaveDataAccessor.Save(typeof(SDUserData));

            TitleScene scene = DrariLia.SceneBase.Instance as TitleScene;
            // Marks the transfer in the scene's server data. yieldRequestTransfer checks this same
            // flag.
            scene.m_ServerData.m_transfer = true;

            isResponded[0] = true;
            isTransferSucceed[0] = true;
        };

        // Turned off before this request. This coroutine does not turn it back on; LoginAsync and
        // ResponseInit set it to true.
        AppSystem.Instance.IsErrorResponseDialog = false;
        HttpRequestManager.Request(HttpRequestDefine.ZALVANOR_TRANSFER, req, onResponse);

        // Polls once per frame until the response callback runs.
        while (!isResponded[0])
        {
            yield return null;
        }

        if (!isTransferSucceed[0])
        {
            CMNDebug.Log(string.Format("Zalvanor user {0} is a new player.", zalvanorUserId));

            m_UserData.user.zalvanorUserId = zalvanorUserId;
            SaveDataAccessor<SDUserData>.Data = m_UserData;
            SaveDataAccessor.Save(typeof(SDUserData));
        }

        CMNDebug.Log("End TransferUserAsync");
    }

    /// <summary>
    /// Invokes the callback only when it is not null.
    /// </summary>
    private static void SafeInvoke<T>(Action<T> action, T arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }

    /// <summary>
    /// 初回起動判定
    /// </summary>
    /// <returns>trueで初回起動</returns>
    bool CheckFirstStart()
    {
        // Loads the save data if no earlier step has. Returns true when the current user's
        // passphrase is null or empty, the state of a slot that has never completed registration
        // or transfer.
        if (m_UserData == null)
        {
            // セーブデータ読み込み
            SaveDataAccessor<SDUserData>.Load();
            m_UserData = SaveDataAccessor<SDUserData>.Data;
        }

        // 初回起動の場合
        if (string.IsNullOrEmpty(m_UserData.user.passPhrase))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ゲーム開始
    /// </summary>
    void GameStart()
    {
        // 事前課金を有効にする
        RuntimeData.PreEnable = true;

        // タイトルボタンオブジェクト
        m_ObjStart.SafeActive(false);

        // 引継ぎボタンオブジェクト
        m_ObjTransfer.SafeActive(false);

        // 再DLボタンオブジェクト
        m_ObjReDownload.SafeActive(false);

        // ダウンロードオブジェクト
        m_ObjDownLoad.SafeActive(false);

        // リクエスト実行
        RequestInit();
    }

    /// <summary>
    /// 再ダウンロード
    /// </summary>
    void ReDownLoad()
    {
        // Unloads loaded bundles before clearing Unity's cache, the cached files and the asset
        // bundle directory. GameStart then fetches the file list again, so every bundle is
        // downloaded again.
        CMNResources.UnloadAll(true);

        Caching.CleanCache();

        FileAccessor.DeleteCacheAll();

        string path = Constant.AssetBundlePath;
        CMNUtil.DeleteDirectory(path);

        GameStart();
    }

    /// <summary>
    /// DiskSizeチェック
    /// </summary>
    /// <returns>True=空き容量を満たしている</returns>
    bool CheckDiskSize()
    {
        // Treats the space already held by Unity's cache as usable, so free = internal free space
        // + Caching.spaceOccupied. For example, needing 500 MB with 300 MB free and 250 MB cached
        // gives 550 MB, which passes. On a shortfall the sleep timeout is handed back to the
        // system. If m_DiskSize is 0 or less, the check always passes.
        bool isEnough = true;
        if (m_DiskSize > 0)
        {
            long freeSize = NativeAccessor.GetInternalStorageFreeSize() + Caching.spaceOccupied;
            if (freeSize < m_DiskSize)
            {
                // ディスク容量不足のエラー
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                isEnough = false;
            }
        }

        return isEnough;
    }

    /// <summary>
    /// ファイルダウンロード開始
    /// </summary>
    /// <param name="read_list"></param>
    void DownloadFileList(FILE_LIST[] read_list)
    {
        // Called back by AssetBundleManager.IsLoaded from ResponseInit. The logged count is the
        // length of the list it receives.
        CMNDebug.Log("読み込む必要のあるファイル数 : " + read_list.Length.ToString());

        m_ReadList = read_list;

        if (m_ReadList.Length > 0)
        {
            m_ObjDownLoad.SafeActive(true);

            // AssetBundle取得
            AssetBundleManager.LoadAll(m_ReadList, DownloadUpdate, DownloadOne, DownloadFinish, DownloadError);
        }
        else
        {
            DownloadFinish();
        }
    }

    /// <summary>
    /// 1ファイルダウンロード
    /// </summary>
    /// <param name="fileData"></param>
    /// <returns></returns>
    bool DownloadOne(FILE_LIST fileData)
    {
        // 読み込みを終了するときはfalse
        if (m_isPause)
        {
            return false;
        }

        // The "Text" entry is recorded in the save data after reloading it from storage. Any other
        // entry has a bundle of the same name unloaded from CMNResources.
        if (fileData.name == "Text")
        {
            // セーブデータ読み込み
            SaveDataAccessor<SDUserData>.Load();
            m_UserData = SaveDataAccessor<SDUserData>.Data;
            m_UserData.textFileData = fileData;
            SaveDataAccessor.Save(typeof(SDUserData));
        }
        else
        {
            CMNResources.Unload(fileData.name);
        }

        return true;
    }

    /// <summary>
    /// ダウンロードでエラーが発生
    /// </summary>
    /// <returns>true=ループから抜ける false=再トライ</returns>
    bool DownloadError()
    {
        // Returns false to let the manager retry until its error count exceeds ERROR_COUNT. It
        // then shows the network error dialog and returns true to leave the loop. The dialog's
        // button reloads through OnNetworkErrorOK.
        if (AssetBundleManager.Instance.ErrorCount > TitleTopController.ERROR_COUNT)
        {
            OpenDialogNetworkError(OnNetworkErrorOK);
            return true;
        }

        return false;
    }
    private void OnNetworkErrorOK(int no)
    {
        // The button index is ignored. Closing the dialog and calling AssetBundleManager.ReLoad
        // restart loading.
        m_DialogError.Close();
        AssetBundleManager.ReLoad();
    }

    /// <summary>
    /// Skipped while paused for low disk space. Otherwise the counter is shown as complete (for 120
    /// files, "120/120"), the slider is set, and LoadFirstAssetBundle runs.
    /// </summary>
    void DownloadFinish()
    {
        // 読み込みを終了するときは何もしない
        if (m_isPause)
        {
            return;
        }

        CMNDebug.Log("Download Finish!");

        // 通信対応
        if (AssetBundleManager.Instance.m_ReadList != null)
        {
            m_LabelDLProgress.SafeText(string.Format("{0:D}/{1:D}", AssetBundleManager.Instance.m_ReadList.Length, AssetBundleManager.Instance.m_ReadList.Length));
        }
        // プログレス
        if (m_SliderDLProgress != null)
        {
            m_SliderDLProgress.value = 100.0f;
        }

        // ゲームスタート
        StartCoroutine(LoadFirstAssetBundle());
    }

    void DownloadUpdate(float progress)
    {
        // 通信対応
        if (AssetBundleManager.Instance.m_ReadList != null)
        {
            // Shows files read against the total, for example "37/120". The slider receives the
            // manager's progress value as is.
            m_LabelDLProgress.SafeText(string.Format("{0:D}/{1:D}", AssetBundleManager.Instance.ReadCount, AssetBundleManager.Instance.m_ReadList.Length));
        }

        if (m_SliderDLProgress != null)
        {
            m_SliderDLProgress.value = progress;
        }
    }

    /// <summary>
    /// Loads bundles in a fixed order: "Text", "Common", "tx_Common", "BGM". It then loads four
    /// settings assets, each replacing its singleton through ClearInstance then SetInstance. After
    /// that it marks the core bundles as not deletable, loads the manifest and text data, enables
    /// asset bundle use, creates the touch effect and switches to "Startup". Each step waits for
    /// the previous one to finish.
    /// </summary>
    IEnumerator LoadFirstAssetBundle()
    {
        yield return StartCoroutine(CMNResources.yieldAssetBundle(this, "Text"));
        yield return StartCoroutine(CMNResources.yieldAssetBundle(this, "Common"));
        yield return StartCoroutine(CMNResources.yieldAssetBundle(this, "tx_Common"));
        yield return StartCoroutine(CMNResources.yieldAssetBundle(this, "BGM"));

        ErrorDialogSetting error = null;
        yield return StartCoroutine(CMNResources.yieldLoad<ErrorDialogSetting>(
            this,
            "Settings/ErrorDialogSetting",
            _error => error = _error, false)
        );
        CMNScriptableObject<ErrorDialogSetting>.ClearInstance();
        CMNScriptableObject<ErrorDialogSetting>.SetInstance(error);

        AppValueSetting appValue = null;
        yield return StartCoroutine(CMNResources.yieldLoad<AppValueSetting>(
            this,
            "Settings/AppValueSetting",
            _appValue => appValue = _appValue, false)
        );
        CMNScriptableObject<AppValueSetting>.ClearInstance();
        CMNScriptableObject<AppValueSetting>.SetInstance(appValue);

        SoundSetting sound = null;
        yield return StartCoroutine(CMNResources.yieldLoad<SoundSetting>(
            this,
            "Settings/SoundSetting",
            _sound => sound = _sound, false)
        );
        CMNScriptableObject<SoundSetting>.ClearInstance();
        CMNScriptableObject<SoundSetting>.SetInstance(sound);

        TutorialSetting tutorial = null;
        yield return StartCoroutine(CMNResources.yieldLoad<TutorialSetting>(
            this,
            "Settings/TutorialSetting",
            _tutorial => tutorial = _tutorial, false)
        );
        CMNScriptableObject<TutorialSetting>.ClearInstance();
        CMNScriptableObject<TutorialSetting>.SetInstance(tutorial);

        //セッティングAssetBundleが消えるとアプリケーションが致命的な状態になるので消さないように保護
        CMNResources.SetDeleteEnable("common", false);
        CMNResources.SetDeleteEnable("tx_common", false);
        CMNResources.SetDeleteEnable("bgm", false);
        CMNResources.SetDeleteEnable("text", false);
        CMNResources.SetDeleteEnable("settings", false);

        //AssetBundleのファイルを読み込んだ後に、そのAssetBundleに含まれるファイルを取得するためにマニフェストを読み込む必要がある。
        yield return StartCoroutine(CMNResources.InitializeAssetBundleManifest(this));

        // 各種テキストデータ読み込み
        yield return StartCoroutine(TextData.LoadTextFile());

        // AssetBundleの利用が可能な状態にセット
        CMNScriptableObject.AssetBundleEnable = true;

        // タッチエフェクト生成
        AppSystem.Instance.CreateTouchEffect();

        // Assumes the current scene is a TitleScene. The last two arguments passed to ChangeScene
        // differ from the "Title" switch in ResponseInit.
        TitleScene m_TitleScene = DrariLia.SceneBase.Instance as TitleScene;
        m_TitleScene.ChangeScene("Startup", null, true, true);
    }

    /// <summary>
    /// ボタンが押された時のイベント
    /// </summary>
    public void OnClickButton()
    {
        // タイトルボタンオブジェクト
        m_ObjStart.SafeActive(false);

        // The result is discarded. The call only makes sure m_UserData is loaded before the
        // download starts.
        CheckFirstStart();
        // ゲーム開始
        GameStart();
    }

    /// <summary>
    /// 引き継ぎボタンが押された時のイベント
    /// </summary>
    public void OnClickButtonTransferCode()
    {
        // Fetches a transfer code from the server, then shows it in the publish window.
        StartCoroutine(yieldRequestGetTransferCode());
    }

    /// <summary>
    /// 再ダウンロードボタンが押された時のイベント
    /// </summary>
    public void OnClickButtonReDownLoad()
    {
        OpenDialogReDownLoadConfirm();
    }

    /// <summary>
    /// 再ダウンロード確認画面を開く
    /// </summary>
    void OpenDialogReDownLoadConfirm()
    {
        // Built once under the front camera's "Panel" child, or with no parent when there is no
        // front camera. Later calls only refill the text and callback.
        if (m_DialogConfirm == null)
        {
            Camera front = DrariLia.SceneBase.Instance.FrontCamera();
            m_DialogConfirm = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ConfirmDialog", (front != null) ? front.transform.Find("Panel") : null);
        }

        if(m_DialogConfirm != null)
        {
            string title = TextData.GetText("Title", 200010);
            string text = TextData.GetText("Title", 200011);
            m_DialogConfirm.SetData(title, text, null);
            // Reassigned on every open because the transfer confirmation uses the same dialog with
            // a different callback.
            m_DialogConfirm.ButtonFunction = OnDialogButtonEventReDonwLoadConfirm;

            // ボタンテキスト設定
            m_DialogConfirm.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));

            // Windowを開いて待機
            m_DialogConfirm.Open();
        }
    }

    void OnDialogButtonEventReDonwLoadConfirm(int result)
    {
        // A result of 1 starts the re-download. A result of 0 or any other value leaves everything
        // as it was.
        if (result == 1)
        {
            ReDownLoad();
        }
        else if (result == 0)
        {
        }
        else
        {
            // 何もしない
        }
    }

    void OpenDialogTransferCode()
    {
        // Returns without doing anything while m_Closing or m_Opening is set.
        if (m_Closing || m_Opening)
        {
            return;
        }

        TitleScene scene = DrariLia.SceneBase.Instance as TitleScene;
        if (m_CodePublishCtrl == null)
        {
            // If the prefab or its controller cannot be found, the method returns silently and the
            // next call tries again.
            GameObject go = scene.CreateLinkPrefab("CmnTransferCodePublishWindow");
            if (go == null)
            {
                return;
            }
            m_CodePublishCtrl = go.GetComponent<TransferCodePublishController>();
            if (m_CodePublishCtrl == null)
            {
                return;
            }
        }

        string title = TextData.GetText("Title", 200050);
        string text = TextData.GetText("Title", 200051);
        // The code comes from the scene's server data, which yieldRequestGetTransferCode filled
        // just before this call.
        string code = scene.m_ServerData.transfer_code;
        m_CodePublishCtrl.SetData(title, text, code);

        // A new half-transparent black background is created on each open.
        m_CodePublishCtrl.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));

        // モーダルウィンドウを開く
        m_CodePublishCtrl.Open();

    }

    void OpenDialogTransferConfirm()
    {
        if (m_DialogConfirm == null)
        {
            Camera front = DrariLia.SceneBase.Instance.FrontCamera();
            m_DialogConfirm = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ConfirmDialog", (front != null) ? front.transform.Find("Panel") : null);
        }

        if (m_DialogConfirm != null)
        {
            string title = TextData.GetText("Title", 200030);
            string text = TextData.GetText("Title", 200031);
            m_DialogConfirm.SetData(title, text, null);
            m_DialogConfirm.ButtonFunction = OnDialogButtonEventTransferConfirm;

            // Windowを開いて待機
            m_DialogConfirm.Open();
        }
    }

    /// <summary>
    /// 1 opens the code input window. 0 sets the type to eTutorial and starts the download, so only
    /// tutorial files are fetched. Other values do nothing.
    /// </summary>
    void OnDialogButtonEventTransferConfirm(int result)
    {
        /// yes
        if (result == 1)
        {
            OpenDialogInputTransferCode();
        }
        /// no
        else if (result == 0)
        {
            m_Type = EType.eTutorial;
            GameStart();
        }
    }

    void OpenDialogInputTransferCode()
    {
        if (m_Closing || m_Opening)
        {
            return;
        }

        if (m_CodeInputCtrl == null)
        {
            TitleScene scene = DrariLia.SceneBase.Instance as TitleScene;
            GameObject go = scene.CreateLinkPrefab("CmnTransferCodeInputWindow");
            if (go == null)
            {
                return;
            }
            m_CodeInputCtrl = go.GetComponent<TransferCodeInputController>();
            if(m_CodeInputCtrl == null)
            {
                return;
            }
        }

        string title = TextData.GetText("Title", 200040);
        string text = TextData.GetText("Title", 200041);
        string input = TextData.GetText("Title", 200042);
        string yes = TextData.GetText("Title", 200043);
        string no = TextData.GetText("Title", 200044);
        m_CodeInputCtrl.SetData(title, text, yes, no, input, TransferCodeInputYesFunc, TransferCodeInputNoFunc);

        m_CodeInputCtrl.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));

        // モーダルウィンドウを開く
        m_CodeInputCtrl.Open();

    }

    void TransferCodeInputYesFunc(string _code)
    {
        // The entered code is sent through yieldRequestTransfer.
        StartCoroutine(yieldRequestTransfer(_code));
    }

    void TransferCodeInputNoFunc()
    {
        // Cancelling the input returns to the transfer confirmation.
        OpenDialogTransferConfirm();
    }

    void OpenDialogCapacityShortage()
    {
        if (m_DialogError == null)
        {
            Camera front = DrariLia.SceneBase.Instance.FrontCamera();
            m_DialogError = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "ErrorDialog", (front != null) ? front.transform.Find("Panel") : null);
        }

        if(m_DialogError != null)
        {
            // freeSpace holds the required size m_DiskSize in MiB, with integer division
            // truncating. For example, 524288000 bytes gives 500, and 524288001 also gives 500.
            long freeSpace = m_DiskSize / (1024*1024);

            string title = TextData.GetText("Title", 200020);
            string text = CMNUtil.StrFormat(TextData.GetText("Title", 200021), freeSpace.ToString());
            m_DialogError.SetData(title, text, null);

            // ボタンテキスト設定
            m_DialogError.SetButtonText(TextData.GetText("System", 10100), null);

            // Windowを開いて待機
            m_DialogError.Open();
        }
    }

    void OpenDialogNetworkError(Action<int> func)
    {
        if (m_DialogError == null)
        {
            Camera front = DrariLia.SceneBase.Instance.FrontCamera();
            m_DialogError = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "ErrorDialog", (front != null) ? front.transform.Find("Panel") : null);
        }

        if (m_DialogError != null)
        {
            string text = TextData.GetText("System", 10011);
            m_DialogError.SetData(string.Empty, text, null);

            // ボタンテキスト設定
            m_DialogError.SetButtonText(TextData.GetText("System", 10106), null);
            // The callback is set every time. OpenDialogCapacityShortage shares this dialog but
            // never sets one.
            m_DialogError.ButtonFunction = func;

            // Windowを開いて待機
            m_DialogError.Open();
        }
    }

    /// <summary>
    /// 初期化リクエスト
    /// </summary>
    void RequestInit()
    {
        // Turned off for this request and set back to true at the start of ResponseInit.
        AppSystem.Instance.IsErrorResponseDialog = false;

        //ダウンロードするFileListを動的に取得する
        RequestData_TitleInit req = new RequestData_TitleInit();

        // Each platform requests its own file list endpoint. Platforms other than Android and
        // iPhone use the Android list.
        if (Application.platform == RuntimePlatform.Android)
        {
            HttpRequestManager.Request(HttpRequestDefine.FILELIST_ANDROID, req, ResponseInit);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            HttpRequestManager.Request(HttpRequestDefine.FILELIST_IPHONE, req, ResponseInit);
        }
        else
        {
            // 動作確認用で、動いているプラットフォームがAndroidとiPhone以外でも動くように。
            HttpRequestManager.Request(HttpRequestDefine.FILELIST_ANDROID, req, ResponseInit);
        }
    }

    /// <summary>
    /// 初期化リクエスト
    /// </summary>
    void ResponseInit(HttpMsgPackRequest response)
    {
        // Possible outcomes are as follows. With a successful response, a file list and enough
        // space, the download starts and the scene stays. With a successful response but failed
        // data, no file list, or too little space (after the capacity dialog opens), the "Title"
        // scene is loaded again. An HTTP failure shows the app update dialog for code 100003 and
        // otherwise a system dialog that receives ResponseInit as a callback, and the method then
        // returns without changing scene.
        AppSystem.Instance.IsErrorResponseDialog = true;

        bool goToNext = true;
        if (response.isSuccess)
        {
            ResponseData_TitleInit data = response.GetResponseData<ResponseData_TitleInit>();

            if (data != null && data.isSuccess)
            {
                if (!string.IsNullOrEmpty(data.res_url))
                {
                    // Each URL is replaced only when the server sends a non-empty value.
                    NetworkSetting.Instance.useNetworkInfo.resUrl = data.res_url;
                }
                if (!string.IsNullOrEmpty(data.app_pvp_url)
                    && NetworkSetting.Instance.useNetworkInfo.appUrlList != null && NetworkSetting.Instance.useNetworkInfo.appUrlList.Length > 1)
                {
                    // Slot 1 of appUrlList is overwritten only when the list has at least two
                    // entries.
                    NetworkSetting.Instance.useNetworkInfo.appUrlList[1] = data.app_pvp_url;
                }

                if (!string.IsNullOrEmpty(data.fileList))
                {
                    // The JSON is parsed with LitJson. CMNResources then gets the version folder
                    // and the full file list before any tutorial filtering.
                    m_ReadFileInfo = JsonMapper.ToObject<FILE_LIST_DATA>(data.fileList);

                    CMNResources.SetVersionFolder(m_ReadFileInfo.folder);

                    CMNResources.CheckUnUsedFile(m_ReadFileInfo.files);

                    // ディスク容量の設定
                    m_DiskSize = long.Parse(m_ReadFileInfo.diskSize);
                    if (m_DiskSize > 0)
                    {
                        // The cache limit is the required size plus BUFF_DISK_SPACE. For example,
                        // 500 MiB required gives a limit of 600 MiB.
                        Caching.maximumAvailableDiskSpace = m_DiskSize + BUFF_DISK_SPACE;
                    }


                    // DiskSizeチェック
                    if (CheckDiskSize())
                    {
                        // ここで、スリープ状態にしないようにする
                        Screen.sleepTimeout = SleepTimeout.NeverSleep;

                        // The list is reduced to tutorial files when the type is eTutorial or when
                        // AppUtil.IsNeedTutorial reports any of the IDs 1010, 1000 or 1020 as
                        // needed.
                        if (m_Type == EType.eTutorial || AppUtil.IsNeedTutorial(1010) || AppUtil.IsNeedTutorial(1000) || AppUtil.IsNeedTutorial(1020))
                        {
                            //fileListからチュートリアルで必要なファイルのみ抽出
                            m_ReadFileInfo.files = GetTutorialFile(m_ReadFileInfo.files);
                        }

                        //常に最新をDLしたいのでテキストだけDBにぶっこんだデータを破棄する
                        CMNResources.Delete("Text");

                        // IsLoaded receives the file info and calls DownloadFileList with the list
                        // to read.
                        AssetBundleManager.IsLoaded(m_ReadFileInfo, DownloadFileList);

                        // 事前課金（エミュレータで課金できるように）
                        RuntimeData.PreEnable = data.pre_enable;

                        goToNext = false;
                    }
                    else
                    {
                        // ディスク容量不足
                        OpenDialogCapacityShortage();
                    }
                }
                else
                {
                    CMNDebug.Log("None FileList");
                }
            }
            else
            {
                // エラー
            }
        }
        else
        {
            if (response.ResponseCode == 100003)
            {
                OpenDialogAppUpdate();
            }
            else
            {
                var cusmomDialog = AppSystem.Instance.OpenDialog();

                if (cusmomDialog != null)
                {
                    // ResponseInit is passed along with CloseErrorDialog and the empty close
                    // handler.
                    cusmomDialog.SetData(response, ResponseInit, CloseErrorDialog, OnCkickErrorDialogCloseButton);
                }
            }
            return;
        }

        if (goToNext)
        {
            // シーン切り替え
            TitleScene m_TitleScene = DrariLia.SceneBase.Instance as TitleScene;
            m_TitleScene.ChangeScene("Title", null, true, false);
        }
    }

    void OpenDialogAppUpdate()
    {
        if (m_DialogAppUpdate == null)
        {
            Camera front = DrariLia.SceneBase.Instance.FrontCamera();
            m_DialogAppUpdate = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "ConfirmDialog", (front != null) ? front.transform.Find("Panel") : null);
        }

        if (m_DialogAppUpdate != null)
        {
            string title = TextData.GetText("Title", 200060);
            string text = TextData.GetText("Title", 200061);
            m_DialogAppUpdate.SetData(title, text, null);
            m_DialogAppUpdate.SetButtonText(TextData.GetText("System", 10101), null);
            m_DialogAppUpdate.ButtonFunction = OpenStore;
            // With AutoClose off the dialog stays open after the button is pressed, so each press
            // opens the store again.
            m_DialogAppUpdate.AutoClose = false;

            // Windowを開いて待機
            m_DialogAppUpdate.Open();
        }
    }

    /// <summary>
    /// Opens the platform's store listing whatever button index is passed.
    /// </summary>
    protected void OpenStore(int _type)
    {
        // On iPhone this opens the iOS page URL constant; on every other platform it opens a store
        // URI.
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? Constant.IosPageUrl : "market://details?id=com.example.game");
    }

    protected void CloseErrorDialog()
    {
        // Hides only the system dialog's background object, and only when both the dialog and its
        // background exist.
        AppSystemDialog errorDialog = AppSystem.Instance.SystemDialog;

        if (errorDialog != null && errorDialog.BackGround != null)
        {
            errorDialog.BackGround.SetActive(false);
        }
    }

    protected void OnCkickErrorDialogCloseButton()
    {
    }

    /// <summary>
    /// Returns the files whose names exactly match a fixed set, keeping their order: the core
    /// bundles (common, tx_common, text, bgm, settings, battle, tutorial, startup, title) and a set
    /// of chr_, pnz_, btl_chr_, ai_, map and position bundles. Name matching is case-sensitive.
    /// Every other entry is dropped. An empty input gives an empty array.
    /// </summary>
    public FILE_LIST[] GetTutorialFile(FILE_LIST[] fileList)
    {
        List<FILE_LIST> newFileList = new List<FILE_LIST>();
        foreach (FILE_LIST file in fileList)
        {
            if (file.name == "common" || file.name == "tx_common" || file.name == "text" || file.name == "bgm" || file.name == "settings" || 
                file.name == "battle" || file.name == "tutorial" || file.name == "startup" || file.name == "title")
            {
                newFileList.Add(file);
            }

            else if (file.name == "chr_miho_1" || file.name == "chr_darjeeling_pnzjacket_1_1" ||
                     file.name == "chr_kei_pnzjacket_1_1" || file.name == "chr_katyusha_pnzjacket_1_1" ||
                     file.name == "chr_maho_pnzjacket_1_1" || file.name == "chr_noriko_1" ||
                     file.name == "chr_saemonza_1" || file.name == "chr_saori_1" || file.name == "chr_karina_1" ||
                     file.name == "chr_erwin_1" || file.name == "chr_momo_1" || file.name == "chr_mako_1" || file.name == "chr_azusa_1" ||
                     file.name == "chr_akebi_1" || file.name == "chr_yuzu_1" || file.name == "chr_anzu_1" || file.name == "chr_hana_1" ||
                     file.name == "chr_shinobu_1" || file.name == "chr_yukari_1" || file.name == "chr_orangepekoe_1" || file.name == "chr_arisa_1" ||
                     file.name == "chr_nonna_pnzjacket_1_1" || file.name == "chr_erika_pnzjacket_1_1" || file.name == "chr_miho_3" ||
                     file.name == "chr_miho_pnzjacket_1_1" || file.name == "chr_noriko_pnzjacket_1_1" || file.name == "chr_erwin_pnzjacket_1_1" ||
                     file.name == "chr_azusa_1" || file.name == "chr_anzu_pnzjacket_1_1" || file.name == "pnz_4d_f2emod" || file.name == "pnz_matilda" ||
                     file.name == "pnz_shermanm4" || file.name == "pnz_t34_76" || file.name == "pnz_3j" || file.name == "pnz_4d_hemod" ||
                     file.name == "pnz_churchill" || file.name == "pnz_shermanmfirefiy" || file.name == "pnz_is2_js2" || file.name == "pnz_tiger2" ||
                     file.name == "btl_chr_miho" || file.name == "btl_chr_darjeeling" || file.name == "btl_chr_kei" || file.name == "btl_chr_katyusha" ||
                     file.name == "btl_chr_maho" || file.name == "btl_chr_mako" || file.name == "btl_chr_hana" || file.name == "btl_chr_anzu" ||
                     file.name == "btl_chr_noriko" || file.name == "pnz_4d_tourna" || file.name == "pnz_38t_pract" || file.name == "pnz_89type_pract" ||
                     file.name == "ai_miho" || file.name == "ai_chara_attack_003" || file.name == "map040201" || file.name == "map010101" ||
                     file.name == "mapdata040201" || file.name == "mapdata010101" || file.name == "demopos" || file.name == "tutorialpos")
            {
                newFileList.Add(file);
            }
        }
        return newFileList.ToArray();
    }

    /// <summary>
    /// Locks input and sends the entered code through the scene. It waits for the request, then
    /// unlocks. Only when the scene's transfer flag is set does it close the input window and show
    /// the success dialog; otherwise the input window stays open for another try.
    /// </summary>
    public IEnumerator yieldRequestTransfer(string _transfer_code)
    {
        var m_TitleScene = DrariLia.SceneBase.Instance as TitleScene;

        m_TitleScene.LockInput();

        m_TitleScene.RequestTransfer(_transfer_code);
        yield return StartCoroutine(m_TitleScene.RequestWait());

        m_TitleScene.UnLockInput();

        if (m_TitleScene.m_ServerData.m_transfer)
        {
            m_CodeInputCtrl.Close();
            OpenDialogTransferSuccess();
        }
    }

    /// <summary>
    /// Created once and reused. Its button goes to TransferSuccessFunc, where a result of 1 starts
    /// the download through GameStart.
    /// </summary>
    void OpenDialogTransferSuccess()
    {
        if (m_DialogTransferSuccess == null)
        {
            Camera front = DrariLia.SceneBase.Instance.FrontCamera();
            m_DialogTransferSuccess = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "ConfirmDialog", (front != null) ? front.transform.Find("Panel") : null);
        }

        if (m_DialogTransferSuccess != null)
        {
            string title = TextData.GetText("Title", 200052);
            string text = TextData.GetText("Title", 200053);
            m_DialogTransferSuccess.SetData(title, text, null);
            m_DialogTransferSuccess.SetButtonText(TextData.GetText("System", 10101), null);
            m_DialogTransferSuccess.ButtonFunction = TransferSuccessFunc;

            // Windowを開いて待機
            m_DialogTransferSuccess.Open();
        }
    }

    void TransferSuccessFunc(int _res)
    {
        if (_res == 1)
        {
            GameStart();
        }
    }

    /// <summary>
    /// Uses the same lock, request, wait and unlock pattern as yieldRequestTransfer. The publish
    /// window opens whatever the request outcome, showing whatever code the scene holds.
    /// </summary>
    private IEnumerator yieldRequestGetTransferCode()
    {
        var m_TitleScene = DrariLia.SceneBase.Instance as TitleScene;

        m_TitleScene.LockInput();

        m_TitleScene.RequestGetTransferCode();
        yield return StartCoroutine(m_TitleScene.RequestWait());

        m_TitleScene.UnLockInput();

        OpenDialogTransferCode();

    }
}
