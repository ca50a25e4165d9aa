/*
 * Runs one battle scene from start to result. Start loads saved battle init data or asks the
 * server for it, then InitializeBattle downloads the map and placement files, sets up the battle
 * globals and the BattleManager, and either resumes a saved battle or shows the start menu. In
 * multiplayer, a small phase machine advanced each frame by Update polls the server on a timer:
 * first until both sides are ready, then for the opponent's command, then until the turn is
 * finished. Response callbacks return the phase to NONE once the awaited data arrives, and
 * timeouts treat the opponent as having exited. Single-player skips the server for commands and
 * pairs the player's command with an AI command. At the end a result cutin plays, the result or a
 * continue is sent, and OnCloseResultWindow picks the next scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using MEMap;

/// <summary>
/// Scene controller for the battle. The battle state itself lives in the static BattleData,
/// BattleTime and BattleManager, and this class drives them through server requests and scene flow.
/// </summary>
public class BattleScene : AppScene
{
    /// <summary>
    /// Each member has an explicit integer value, so reordering the members does not change any
    /// number.
    /// </summary>
    public enum EMenu
    {
        dummy = 0,
        eCharaListLeft = 1,  // 一時的に味方のキャラデータ(アイコン)
        eCharaListRight = 2, // 一時的に敵のキャラデータ(アイコン)
        eCountDownTime = 3,
        eMinimap = 4,        // コンソール
        eHandlingMenu = 5,        // 一時的に操作メニュー
        eStartMissionInfo = 6,    // バトル情報表示
        eCourceArrow = 7,         // 戦車選択時にマップに経路を表示（仕様変更、現在表示していない）
        eHeaderMenu = 8,          // キャラデータ(HP,EN,地形情報)
        ePanzerDetail = 9,        // ステータス情報0
        eMapDetail = 10,          // ステータス情報1
        eContinue = 11,           // コンテニュー
        eContinueCancel = 12,     // リザルトへ
        eOptionMenu  = 13,        // オプション
    }

    /// <summary>
    /// States of the multiplayer request loop. READY, REQUEST_COMMAND and REQUEST_TURN_FINISH are
    /// held while a single request is in flight, and their handlers are empty. The WAIT_ phases
    /// poll on a timer. NONE and RESULT have no entry in m_PhaseFunc, so Update runs nothing while
    /// in them.
    /// </summary>
    private enum Phase
    {
        NONE = 0,
        READY,
        WAIT_READY,

        REQUEST_COMMAND,
        WAIT_COMMAND,

        REQUEST_TURN_FINISH,
        WAIT_TURN_FINISH,

        RESULT,
    }

    /// <summary>
    /// WaitResultCutin picks one of these three prefabs from the result. Retire has no prefab, so
    /// no cutin is shown for it.
    /// </summary>
    [DisplayName("勝利カットインプレハブ"), DisallowNullOrEmpty]
    public GameObject battleWinPrefab;
    [DisplayName("敗北カットインプレハブ"), DisallowNullOrEmpty]
    public GameObject battleLosePrefab;
    [DisplayName("引き分けカットインプレハブ"), DisallowNullOrEmpty]
    public GameObject battleDrawPrefab;

    /// <summary>
    /// Always written together with m_PhaseStartTime through ChangePhase. The phase timeouts are
    /// measured from that start time.
    /// </summary>
    private Phase m_CurrentPhase;
    /// <summary>
    /// Filled in Awake with one handler per polled phase. Update looks the current phase up here
    /// each frame.
    /// </summary>
    private Dictionary<Phase, Action> m_PhaseFunc;
    private float m_PhaseStartTime;

    // ポーリング処理
    private bool m_Requesting;
    /// <summary>
    /// Time of the last request sent. The WAIT_ handlers compare it with their polling interval
    /// constants to space out polls.
    /// </summary>
    private float m_LastRequestTime;

    // バトルコマンド送信用ワーク確保
    private BattleCommandData[] m_WorkCommandData = new BattleCommandData[2];

    /// <summary>
    /// The final outcome for this side. It is passed to the result request and read by
    /// OnCloseResultWindow, where Retire leads back to a menu instead of the Result scene.
    /// </summary>
    private Battle.ResultType m_BattleResult;

    // 開始メニュー
    private BattleStartMenuController m_StartMenu = null;
    /// <summary>
    /// The instantiated cutin of the result prefab, or null when no prefab matched. When it exists,
    /// leaving the scene waits for its closeFunction.
    /// </summary>
    private CutinBattleFinish m_ResultCutin = null;
    private BattleContinueDialogController m_ContinueDialog = null;
    /// <summary>
    /// Created only in multiplayer, in InitializeBattle. The ready, command and turn-finish
    /// responses open it, and the polling responses close it once their data arrives.
    /// </summary>
    private OperationWaitDialog m_WaitDialog = null;
    /// <summary>
    /// Created once in InitializeBattle. It shows the ready timeout and the opponent-exit messages.
    /// </summary>
    private AppDialog m_Dialog = null;

    /// <summary>
    /// Set when the start sound begins in OnCloseBattleStartMenu. WaitStartSE waits a fixed time if
    /// it is set, then clears it.
    /// </summary>
    private SoundObject m_StartSE = null;

    /// <summary>
    /// Records whether battle time was already stopped when the app was paused. Resuming the app
    /// then leaves that earlier stop in place and only undoes the pause this class made.
    /// </summary>
    private bool m_AlreadyPause;
    /// <summary>
    /// Real time at which a multiplayer app suspend began. It is compared on resume against the
    /// fatal suspend limit.
    /// </summary>
    private float m_SuspendStartTime;

    /// <summary>
    /// Becomes true once the result request is sent. After that, app pauses are ignored, and
    /// closing the error dialog during RESULT leaves the scene as Retire instead of resending.
    /// </summary>
    private bool m_RequestResult;

    //-------------------------------------------
    // 処理

    protected override void Awake()
    {
        // The base scene setup runs before the phase table is built.
        base.Awake();

        // NONE and RESULT are left out of the table on purpose, so Update idles in those phases.
        m_PhaseFunc = new Dictionary<Phase, Action>();
        m_PhaseFunc[Phase.READY] = Update_PhaseReady;
        m_PhaseFunc[Phase.WAIT_READY] = Update_PhaseWaitReady;
        m_PhaseFunc[Phase.REQUEST_COMMAND] = Update_PhaseRequestCommand;
        m_PhaseFunc[Phase.WAIT_COMMAND] = Update_PhaseWaitCommand;
        m_PhaseFunc[Phase.REQUEST_TURN_FINISH] = Update_PhaseRequestTurnFinish;
        m_PhaseFunc[Phase.WAIT_TURN_FINISH] = Update_PhaseWaitTurnFinish;

        // Starts idle. Polling only begins when a request callback moves the phase on.
        ChangePhase(Phase.NONE);
    }

    protected override void Start()
    {
        base.Start();

        // Logs the battle id read from the runtime data.
        CMNDebug.Log("Battle Start. battle_id=" + LantaTec.RuntimeData.CurrentBattleId);

        // Hides the shared header and footer for the whole battle.
        FrontMenu.SwitchDisplayHeader(false);
		FrontMenu.SwitchDisplayFooter(false);

        // Battle id, room type and dummy enemy id come from the runtime data set before this scene
        // loaded.
        StartCoroutine(RequestBattleInit(LantaTec.RuntimeData.CurrentBattleId, LantaTec.RuntimeData.CreateRoomType, LantaTec.RuntimeData.DummyEnemyId));
    }

    /// <summary>
    /// Called as link prefabs are created for the scene. InitializeBattle later calls
    /// m_StartMenu.SetData, so the start menu prefab (number 6) must be created before that point.
    /// </summary>
    public void NotifyCreateLinfPrefabForScene(LinkPrefab.SendParam param)
    {
        switch (param.number)
        {
        // The start menu is found among the children, given its close callback, and kept disabled
        // until WaitFadeIn enables it.
        case 6:  // バトル開始オブジェクト
            m_StartMenu = GetComponentInChildren<BattleStartMenuController>();
            m_StartMenu.CloseFunction = OnCloseBattleStartMenu;
            m_StartMenu.Disable();
            break;
        }
    }

    /// <summary>
    /// Unity callback for the app going to or returning from the background.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        // Turn 0 means the battle has not started, so there is no battle time to pause.
        if ( BattleData.currentTurn == 0)
        {
            return;
        }

        // Once the result has been sent, the battle clock and the suspend check are left alone.
        if ( m_RequestResult)
        {
            return;
        }

        if (pause)
        {
            // Only pauses battle time if it was not already stopped, so a stop made by the game
            // survives the app pause.
            m_AlreadyPause = BattleTime.isStop;
            if ( !m_AlreadyPause)
            {
                BattleTime.pause = true;
            }
        }
        else
        {
            // Unpauses only when this class did the pausing in the matching pause call.
            if ( !m_AlreadyPause)
            {
                BattleTime.pause = false;
            }
        }

        // Measures how long the app stayed in the background, only in multiplayer.
        if ( BattleData.multiPlay)
        {
            if (pause)
            {
                m_SuspendStartTime = Time.realtimeSinceStartup;
            }
            else
            {
                // A suspend longer than the fatal limit ends the battle. The opponent's result is
                // passed as Retire, which OpponentRetireProc maps to a win for this side.
                if (Time.realtimeSinceStartup-m_SuspendStartTime > BattleConst.FATAL_INTERVAL_APP_SUSPEND_SEC)
                {
                    NotifyOpponentExit((int)Battle.ResultType.Retire); // 対戦相手は棄権扱い
                }
            }
        }
    }

    /// <summary>
    /// Runs the handler of the current phase once per frame, if that phase has one.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (m_PhaseFunc.ContainsKey(m_CurrentPhase))
        {
            m_PhaseFunc[m_CurrentPhase]();
        }
    }

    //-------------------------------------------
    // プロセス

    // 状態：レディー
    private void Update_PhaseReady()
    {
    }

    // 状態：レディーポーリング中
    private void Update_PhaseWaitReady()
    {
        // Gives up once waiting for the opponent's ready takes longer than the fatal limit. The
        // dialog's close callback records Retire and leaves the scene, and switching to NONE stops
        // any further polling.
        if (Time.realtimeSinceStartup-m_PhaseStartTime > BattleConst.FATAL_WAIT_READY_INTERVAL_SEC)
        {
            // エラーとして取り扱う
            m_Dialog.CloseFunction = () =>
            {
                // Clears itself first so the dialog runs this exit only once.
                m_Dialog.CloseFunction = null;
                m_BattleResult = Battle.ResultType.Retire;
                OnCloseResultWindow();
            };

            m_Dialog.SetData(string.Empty, TextData.GetText("Battle", 50802));
            m_Dialog.Open();

            ChangePhase(Phase.NONE);
        }
        else if (Time.realtimeSinceStartup-m_LastRequestTime >= BattleConst.READY_POLLING_INTERVAL_SEC)
        {
            RequestBattleWaitReadyPolling();
        }
    }

    // 状態：コマンド要求
    private void Update_PhaseRequestCommand()
    {
    }

    // 状態：コマンド要求待ち
    private void Update_PhaseWaitCommand()
    {
        // A timeout while waiting for the opponent's command passes Lose as the opponent's result,
        // which OpponentRetireProc turns into a win for this side.
        if (Time.realtimeSinceStartup-m_PhaseStartTime > BattleConst.FATAL_WAIT_COMMAND_INTERVAL_SEC)
        {
            NotifyOpponentExit((int)Battle.ResultType.Lose); // 対戦相手は敗北扱い
            ChangePhase(Phase.NONE);
        }
        else if (Time.realtimeSinceStartup-m_LastRequestTime >= BattleConst.COMMAND_POLLING_INTERVAL_SEC)
        {
            RequestBattleCommandPolling();
        }
    }

    // 状態：ターン終了要求
    private void Update_PhaseRequestTurnFinish()
    {
    }

    // 状態：ターン終了要求待ち
    private void Update_PhaseWaitTurnFinish()
    {
        // Same timeout rule as the command wait, but with the turn-finish limit.
        if (Time.realtimeSinceStartup-m_PhaseStartTime > BattleConst.FATAL_WAIT_TURN_FINISH_INTERVAL_SEC)
        {
            NotifyOpponentExit((int)Battle.ResultType.Lose); // 対戦相手は敗北扱い
            ChangePhase(Phase.NONE);
        }
        else if (Time.realtimeSinceStartup-m_LastRequestTime >= BattleConst.TURN_FINISH_POLLING_INTERVAL_SEC)
        {
            RequestBattleWaitFinishTurnPolling();
        }
    }

    // バトル初期化情報送信
    private IEnumerator RequestBattleInit( int battleId, int roomType, int enemyId)
    {
        // Waits one frame before touching the save data.
        yield return 0;

        // Loads the stored init data lazily.
        if ( !SaveDataAccessor<SDBattleInitData>.IsLoaded)
        {
            SaveDataAccessor<SDBattleInitData>.Load();
        }

        var btlInitData = SaveDataAccessor<SDBattleInitData>.Data;
        // Reuses the stored init data only for the same nonzero battle id. Id 0 always goes to the
        // server, so demo battles are never reused.
        if ( btlInitData.initData != null && battleId == btlInitData.initData.battle_id && battleId != 0)
        {
            // 前と同じバトルなのでそのまま処理を継続する
            StartCoroutine(InitializeBattle(btlInitData.initData));
        }
        else
        {
            // Builds a fresh init request from the given battle and enemy ids.
            RequestData_BattleInit param = new RequestData_BattleInit();
            param.battle_id = battleId;
            param.enemy_id = enemyId;

            // While tutorial 1000 is still pending, the request is sent as a demo with battle id
            // 0, and the user id is forced to 1 both in the runtime data and in the HTTP manager.
            if (AppUtil.IsNeedTutorial(1000))
            {
                // チュートリアルフラグ送信
                param.is_demo = true;
                param.battle_id = 0;

                LantaTec.RuntimeData.UserId = 1;
                HttpRequestManager.UserId = LantaTec.RuntimeData.UserId;
            }

            // サーバに送信
            HttpRequestManager.Request(
                (roomType == (int)Battle.RoomType.Quest_Single ? HttpRequestDefine.BATTLE_INIT : HttpRequestDefine.BATTLE_PVP_INIT),
                param,
                ResponseBattleInit);
        }
    }

    // バトル初期化データ受け取り
    private void ResponseBattleInit(HttpMsgPackRequest response)
    {
        // On success the init data drives InitializeBattle. On failure only a warning is logged
        // and the scene goes no further.
        if (response.isSuccess)
        {
            ResponseData_BattleInit responseData = response.GetResponseData<ResponseData_BattleInit>();
            StartCoroutine(InitializeBattle(responseData));
        }
        else
        {
            CMNDebug.LogWarning("バトルの初期化に失敗しました。 battle_id=" + BattleData.battleID);
        }
    }

    // バトル初期化
    private IEnumerator InitializeBattle(ResponseData_BattleInit data)
    {
        // The loading screen covers the map setup and is hidden again before the battle data is
        // initialized.
        AppSystem.Instance.ShowLoading();


        // マップのスクロールとピンチを無効にする
        BattleManager.mapControl.SetScrollEnable(false);
        BattleManager.mapControl.SetPinchEnable(false);

        // バトル復帰可能ならば、ローカルにデータを保存する
        if (BattleData.isReturnable)
        {
            // Init data is saved for a later resume unless the same battle id is already stored or
            // the id is 0. For example, a stored id of 5 and an incoming id of 5 skip the save.
            bool needSave = true;
            SDBattleInitData btlInitData = null;

            if ( SaveDataAccessor<SDBattleInitData>.IsLoaded)
            {
                btlInitData = SaveDataAccessor<SDBattleInitData>.Data;
                if (btlInitData.initData != null && data.battle_id == btlInitData.initData.battle_id)
                {
                    needSave = false;
                }
            }

            if (data.battle_id == 0)
            {
                needSave = false;
            }

            if (needSave)
            {
                if (btlInitData == null)
                {
                    btlInitData = new SDBattleInitData();
                }

                // The application version is stored alongside the init data before the save is
                // written.
                btlInitData.appVersion = ApplicationSetting.Version;
                btlInitData.initData = data;
                SaveDataAccessor<SDBattleInitData>.Data = btlInitData;
                SaveDataAccessor.Save(typeof(SDBattleInitData));
            }
        }

        // マップデータ取得
        MEMapReader reader = new MEMapReader();
        MEMapData md = null;

        byte[] map_bytes = null;
        // Downloads the map file. If the callback leaves the bytes null, or they do not parse, the
        // failure is logged and setup goes on with a null map.
        yield return StartCoroutine(FileAccessor.DownloadFile(this,
            "MapData/" + data.resource_map,
            "bytes",
            (_bytes) =>
            {
                map_bytes = _bytes;
            }
           ));
        if (map_bytes != null)
        {
            md = reader.ReadMap(map_bytes);

            if (md == null)
            {
                CMNDebug.Log("マップファイルではありません");
            }
        }
        else
        {
            CMNDebug.Log("マップファイルがありません");
        }

        // 初期配置データ取得
        MEMapFirstPositionData posData = null;

        byte[] pos_bytes = null;
        // The initial placement file is downloaded and parsed the same way and is null on failure.
        yield return StartCoroutine(FileAccessor.DownloadFile(this, "MapData/" + data.resource_place, "bytes", (_bytes) =>
        {
            pos_bytes = _bytes;
        }));
        if (pos_bytes != null)
        {
            posData = reader.ReadFirstPosition(pos_bytes);

            if (posData == null)
            {
                CMNDebug.Log("初期配置ファイルではありません");
            }
        }
        else
        {
            CMNDebug.Log("初期配置ファイルがありません");
        }

        // The map control receives the data even when either part is null.
        MEMapControl mapCtrl = GetComponentInChildren<MEMapControl>();
        if ( mapCtrl != null)
        {
            mapCtrl.SetData(md, posData);
        }

        // マップ背景
        Texture2D tex = null;
        // The background is only loaded when both the map data and the map control exist; a
        // missing or invalid map file was already logged above.
        if (md != null && mapCtrl != null)
        {
            // The texture folder and file share the map's texture name, so a name of forest loads
            // Textures/Map/forest/forest. ChangeBG then gets it together with the map size.
            yield return StartCoroutine( CMNResources.yieldLoad<Texture2D>(this, "Textures/Map/" + md.textureName + "/" + md.textureName, (_tex) => { tex = _tex; }, false ));
            mapCtrl.ChangeBG( tex, md.size );
        }

        // 乱数設定
        mt19937.sgenrand(data.random_seed);

        // ロード画面折りたたみ
        AppSystem.Instance.HideLoading();

        // バトル用データ設定
        BattleConst.Initialize(data.const_values);
        // Global battle state is set from the init response. Later checks such as isReturnable,
        // multiPlay and battleID read from it.
        BattleData.Initialize(data);

        // バトルマネージャーを初期化
        yield return StartCoroutine(BattleManager.Instance.Initialize(data));

        // スタートメニューの初期化
        m_StartMenu.SetData(data);

        // バトル開始メニューのアニメーションを見るために処理を呼ぶ
        AppSystem.Instance.ShowLoading();

        // A resume needs the loaded SDBattleData to match the current nonzero battle id.
        // BattleResume then restores the previous state before the fade-in.
        if (BattleData.isReturnable)
        {
            // データをロードしておく
            if (!SaveDataAccessor<SDBattleData>.IsLoaded)
            {
                SaveDataAccessor<SDBattleData>.Load();
            }
            SDBattleData btlData = SaveDataAccessor<SDBattleData>.Data;

            if (BattleData.battleID == btlData.battleId && BattleData.battleID != 0)
            {
                // 前回のバトルの復帰を行う
                yield return StartCoroutine(BattleManager.Instance.BattleResume());
            }
        }

        // 多人数バトルの場合、バトル結果集計ダイアログを生成しておく。
        if (m_WaitDialog == null && BattleData.multiPlay)
        {
            // The wait dialog is made once, hidden together with its background, and opened later
            // by the multiplayer request responses.
            GameObject go = CreateLinkPrefab("CmnOperationWait");
            m_WaitDialog = go.GetComponent<OperationWaitDialog>();
            m_WaitDialog.gameObject.SetActive(false);

            if (m_WaitDialog.BackGround != null)
            {
                m_WaitDialog.BackGround.SetActive(false);
            }
        }

        // control
        if (m_Dialog == null)
        {
            // The dialog is parented to the Panel child of the front camera when there is a
            // camera, and to no parent otherwise.
            Camera c = SceneBase.Instance.FrontCamera();
            m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", (c != null) ? c.transform.Find("Panel") : null);
            m_Dialog.SetButtonText(TextData.GetText("System", 10100));
            m_Dialog.gameObject.SetActive(false);

            if (m_Dialog.BackGround != null)
            {
                m_Dialog.BackGround.SetActive(false);
            }
        }

        // ロード画面を出す処理が入っているので、そのためにこの処理を実装する
        AppSystem.Instance.HideLoading();

        // バトル初期画面へのフェードインを待つ
        StartCoroutine(WaitFadeIn());
    }

    // バトル開始準備情報送信
    private void RequestBattleReady()
    {
        // Stamps the send time and holds READY, whose handler is empty, until the response decides
        // the next step.
        m_LastRequestTime = Time.realtimeSinceStartup;

        ChangePhase(Phase.READY);

        RequestData_BattleReady param = new RequestData_BattleReady();
        param.battle_id = BattleData.battleID;

        // Demo tutorial battles send the demo flag with battle id 0, the same rule as the init
        // request.
        if (BattleData.IsDemoTutorial)
        {
            // チュートリアルでデモ戦用のフラグを送信
            param.is_demo = true;
            param.battle_id = 0;
        }

        if (BattleData.isReturnable)
        {
            // 失敗したらバトルごと中断する
            HttpRequestManager.ErrorResponse = BattleErrorResponse;

            // バトルの不具合考察用にレスポンスがなくてもとりあえず保存しておく
            BattleManager.Instance.SaveBattleData();
        }
        
        // Endpoint choice follows the room type: quest or PvP.
        HttpRequestManager.Request(
            (BattleData.currentRoom == Battle.RoomType.Quest_Single ? HttpRequestDefine.BATTLE_READY : HttpRequestDefine.BATTLE_PVP_READY),
            param,
            ResponseBattleReady);
    }

    // バトル開始準備結果
    private void ResponseBattleReady(HttpMsgPackRequest response)
    {
        // Multiplayer opens the wait dialog and polls until the opponent is also ready.
        // Single-player starts right after the start sound delay.
        if (response.isSuccess)
        {
            if (BattleData.multiPlay)
            {
                m_WaitDialog.Open();

                ChangePhase(Phase.WAIT_READY);
            }
            else
            {
                 StartCoroutine(WaitStartSE());
            }
        }
        else
        {
            // On failure the default error handler is put back and the saved battle is deleted.
            // The phase stays READY.
            if (BattleData.isReturnable)
            {
                // バトル失敗通知を終わらせたので、サーバーからのエラーは通常の処理に戻す
                HttpRequestManager.ErrorResponse = DefaultErrorResponse;

                SaveDataAccessor<SDBattleData>.Delete();
            }
        }
    }

    // エラー時の処理
    private bool BattleErrorResponse(HttpMsgPackRequest response, Action<HttpMsgPackRequest> callback)
    {
        // Returning false on success hands the response back for normal handling.
        if (response.isSuccess)
        {
            return false;
        }

        // Only a failing BATTLE_READY action restores the default handler and deletes the saved
        // battle. Every failure is then passed on to the default handling.
        if (response.ActionName == HttpRequestDefine.BATTLE_READY.action && BattleData.isReturnable)
        {
            // バトル失敗通知を終わらせたので、サーバーからのエラーは通常の処理に戻す
            HttpRequestManager.ErrorResponse = DefaultErrorResponse;
            SaveDataAccessor<SDBattleData>.Delete();
        }

        return DefaultErrorResponse(response, callback);
    }

    // バトル開始待ちポーリング情報送信
    private void RequestBattleWaitReadyPolling()
    {
        // Skips the poll while an earlier one is still unanswered. The same flag is shared by all
        // three polls.
        if (m_Requesting)
        {
            return;
        }

        m_Requesting = true;
        m_LastRequestTime = Time.realtimeSinceStartup;

        RequestData_BattleWaitReadyPolling param = new RequestData_BattleWaitReadyPolling();
        param.battle_id = BattleData.battleID;

        HttpRequestManager.Request(
            HttpRequestDefine.BATTLE_PVP_WAIT_READY_POLLING,
            param,
            ResponseBattleWaitReadyPolling);
    }

    // バトル開始待ちポーリング結果
    private void ResponseBattleWaitReadyPolling(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_BattleWaitReadyPolling responseData = response.GetResponseData<ResponseData_BattleWaitReadyPolling>();
            // Once the server reports the start, the dialog is closed, polling stops and the
            // battle begins after the start sound delay.
            if (responseData.is_start)
            {
                m_WaitDialog.Close();

                ChangePhase(Phase.NONE);
                StartCoroutine(WaitStartSE());
            }
            else
            {
                // 続ける
            }
        }
        else
        {
            // エラー：ログ出力済み
        }

        // Cleared whatever the outcome, so the next interval can send another poll.
        m_Requesting = false;
    }

    // バトルコマンド要求情報送信
    private void RequestBattleRequestCommand(int turn, BattleCommandData data)
    {
        // Commands are only accepted while no phase is active. Otherwise the command is logged and
        // dropped.
        if ( m_CurrentPhase != Phase.NONE)
        {
            // poringの更新でフェーズ中断されませんよね
            CMNDebug.Log("any battle phase is proced.");
            return;
        }

        m_LastRequestTime = Time.realtimeSinceStartup;

        // REQUEST_COMMAND has an empty handler, so nothing polls until the send succeeds.
        ChangePhase(Phase.REQUEST_COMMAND);

        RequestData_BattleSendCommand param = new RequestData_BattleSendCommand();
        param.battle_id = BattleData.battleID;
        param.current_turn = BattleData.currentTurn;
        param.command = data;

        HttpRequestManager.Request(
            HttpRequestDefine.BATTLE_PVP_SEND_COMMAND,
            param,
            ResponseBattleRequestCommand);
    }

    // バトルコマンド要求結果
    private void ResponseBattleRequestCommand(HttpMsgPackRequest response)
    {
        // On failure the phase stays REQUEST_COMMAND, so no polling starts.
        if (response.isSuccess)
        {
            m_WaitDialog.Open();

            ChangePhase(Phase.WAIT_COMMAND);
        }
    }

    // コマンドポーリング情報送信
    private void RequestBattleCommandPolling()
    {
        if (m_Requesting)
        {
            return;
        }

        m_Requesting = true;
        m_LastRequestTime = Time.realtimeSinceStartup;

        RequestData_BattleCommandPolling param = new RequestData_BattleCommandPolling();
        param.battle_id = BattleData.battleID;

        HttpRequestManager.Request(
            HttpRequestDefine.BATTLE_PVP_COMMAND_POLLING,
            param,
            ResponseBattleCommandPolling);
    }

    // コマンドポーリング結果
    private void ResponseBattleCommandPolling(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_BattleCommandPolling responseData = response.GetResponseData<ResponseData_BattleCommandPolling>();
            // An opponent exit is handled before any command data.
            if (responseData.op_exited)
            {
                NotifyOpponentExit(responseData.op_result);
            }
            else if (responseData.get_data)
            {
                // Data for a different turn is ignored. The phase stays WAIT_COMMAND, so polling
                // goes on at the next interval.
                if (BattleData.currentTurn != responseData.turn)
                {
                    CMNDebug.LogWarning("failed get command. data_turn=" + responseData.turn + ", cur_turn=" + BattleData.currentTurn);
                }
                else
                {
                    m_WaitDialog.Close();

                    // Both sides' commands from the server are applied, and the phase returns to
                    // NONE so the next command can be sent.
                    BattleManager.Instance.ApplyBattleCommand(responseData.commands);

                    ChangePhase(Phase.NONE);
                }
            }
            else
            {
                // 続ける
            }
        }
        else
        {
            // エラー：ログ出力済み
        }

        m_Requesting = false;
    }

    // バトルターン終了情報送信
    private void RequestBattleCompleteTurn()
    {
        // Works like the command send: REQUEST_TURN_FINISH holds until the response moves the
        // phase to WAIT_TURN_FINISH.
        m_LastRequestTime = Time.realtimeSinceStartup;

        ChangePhase(Phase.REQUEST_TURN_FINISH);

        RequestData_BattleCompleteTurn param = new RequestData_BattleCompleteTurn();
        param.battle_id = BattleData.battleID;
        param.current_turn = BattleData.currentTurn;

        HttpRequestManager.Request(
            HttpRequestDefine.BATTLE_PVP_COMPLETE_TURN,
            param,
            ResponseBattleCompleteTurn);
    }

    // バトルターン終了結果
    private void ResponseBattleCompleteTurn(HttpMsgPackRequest response)
    {
        // Only a successful send opens the wait dialog and starts the turn-finish polling.
        if (response.isSuccess)
        {
            m_WaitDialog.Open();

            ChangePhase(Phase.WAIT_TURN_FINISH);
        }
    }

    // バトルターン終了要求ポーリング情報送信
    private void RequestBattleWaitFinishTurnPolling()
    {
        if (m_Requesting)
        {
            return;
        }

        m_Requesting = true;
        m_LastRequestTime = Time.realtimeSinceStartup;

        RequestData_BattleWaitFinishTurnPolling param = new RequestData_BattleWaitFinishTurnPolling();
        param.battle_id = BattleData.battleID;
        // The current turn is sent with each poll.
        param.current_turn = BattleData.currentTurn;

        HttpRequestManager.Request(
            HttpRequestDefine.BATTLE_PVP_WAIT_FINISH_TURN_POLLING,
            param,
            ResponseBattleWaitFinishTurnPolling);
    }

    // バトルターン終了要求ポーリング結果
    private void ResponseBattleWaitFinishTurnPolling(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_BattleWaitFinishTurnPolling responseData = response.GetResponseData<ResponseData_BattleWaitFinishTurnPolling>();
            // An opponent exit takes priority over the turn-finished flag.
            if (responseData.op_exited)
            {
                NotifyOpponentExit(responseData.op_result);
            }
            else if (responseData.turn_finished)
            {
                m_WaitDialog.Close();

                // Once both sides have finished the turn, the action phase ends and the phase
                // returns to NONE.
                BattleManager.Instance.FinishActionPhase();

                ChangePhase(Phase.NONE);
            }
            else
            {
                // 続ける
            }
        }
        else
        {
            // エラー：ログ出力済み
        }

        m_Requesting = false;
    }

    // バトル結果送信
    private void RequestBattleResult( Battle.ResultType result)
    {
        m_LastRequestTime = Time.realtimeSinceStartup;

        // The enemy group is the other of Red and Blue. Red gives Blue, and any other group gives
        // Red.
        Battle.Group mygroup = BattleData.GetGroup(LantaTec.RuntimeData.UserId);
        Battle.Group enegroup = (mygroup == Battle.Group.Red ? Battle.Group.Blue : Battle.Group.Red);

        RequestData_BattleResult param = new RequestData_BattleResult();
        param.auto_send = false;
        param.battle_id = BattleData.battleID;
        // Sends the dummy enemy id from the runtime data.
        param.enemy_id = LantaTec.RuntimeData.DummyEnemyId;
        param.finish_turn = BattleData.currentTurn;
        param.result = (int)result;
        // Lists this side's surviving panzers and the enemy's defeated panzers.
        param.alive_list = BattleManager.Instance.CreateAlivePanzerData(mygroup);
        param.defeat_list = BattleData.GetDefeatPanzerData(enegroup).ToArray();

        // The generic error popup is suppressed for this request and turned back on as soon as the
        // response arrives.
        AppSystem.Instance.IsErrorResponseDialog = false; // エラーポップアップ出さない

        // Marks the result as sent, so app pauses and the error dialog close handle it differently
        // from now on.
        m_RequestResult = true;
        HttpRequestManager.Request(
            (BattleData.currentRoom == Battle.RoomType.Quest_Single ? HttpRequestDefine.BATTLE_RESULT : HttpRequestDefine.BATTLE_PVP_RESULT),
            param,
            ResponseBattleResult);
    }

    // バトル結果結果
    private void ResponseBattleResult(HttpMsgPackRequest response)
    {
        AppSystem.Instance.IsErrorResponseDialog = true; // エラーポップアップ戻す

        // Response code 105006 is accepted the same as success.
        if (response.isSuccess || response.ResponseCode == 105006)   // バトル中止でもリザルトまで行けるぜ
        {
            // Tutorial battles mark their tutorial steps as finished when the result is accepted.
            if (BattleData.IsFirstTutorial)
            {
                AppUtil.TutorialFinish(1020, true);
                TitleTopController.JustFinishedFirstTutorialBattle = true;
            }
            else if (BattleData.IsSecondTutorial)
            {
                AppUtil.TutorialFinish(1070, true);
                AppUtil.TutorialFinish(1080, true);
            }

            // When a cutin is shown, leaving the scene waits for it to close. Otherwise the scene
            // changes at once.
            if (m_ResultCutin != null)
            {
                m_ResultCutin.closeFunction = OnCloseResultWindow;
            }
            else
            {
                OnCloseResultWindow();
            }
        }
        else
        {
            // On failure, a system dialog receives the response together with this handler and the
            // close callbacks.
            AppSystemDialog resDialog = AppSystem.Instance.OpenDialog();
            if (resDialog != null)
            {
                resDialog.SetData(response, ResponseBattleResult, CloseErrorDialog, OnCkickErrorDialogCloseButton);
            }
        }
    }

    // バトルコンティニュー情報送信
    private void RequestBattleContinue()
    {
        // The continue request only carries the battle id.
        m_LastRequestTime = Time.realtimeSinceStartup;

        RequestData_BattleContinue param = new RequestData_BattleContinue();
        param.battle_id = BattleData.battleID;

        HttpRequestManager.Request(
            (BattleData.currentRoom == Battle.RoomType.Quest_Single ? HttpRequestDefine.BATTLE_CONTINUE : HttpRequestDefine.BATTLE_PVP_CONTINUE),
            param,
            ResponseBattleContinue);
    }

    // バトルコンティニュー結果
    private void ResponseBattleContinue(HttpMsgPackRequest response)
    {
        // The new virtual money is stored in BattleData and shown in the user panel when one
        // exists.
        if (response.isSuccess)
        {
            ResponseData_BattleContinue responseData = response.GetResponseData<ResponseData_BattleContinue>();

            BattleData.virtualMoney = responseData.virtual_money;

            if (FrontMenu.GetUserParamController() != null)
            {
                UserInfoController userParamController = FrontMenu.GetUserParamController();

                userParamController.SetPanzerSoul(responseData.virtual_money, "");
            }
            // If BattleContinue reports false, the scene moves on as after a result.
            StartCoroutine(BattleManager.Instance.BattleContinue(delegate(bool result)
                {
                    if ( !result)
                    {
                        OnCloseResultWindow();
                    }
                }));
        }
    }

    // フェードインを終了する処理
    private IEnumerator WaitFadeIn()
    {
        // ここでフェードイン
        yield return StartCoroutine(AfterStart());

        // A resumed battle matches the current nonzero battle id against the saved data, the same
        // test InitializeBattle used before resuming.
        SDBattleData btlData = SaveDataAccessor<SDBattleData>.Data;
        if (BattleData.isReturnable && BattleData.battleID == btlData.battleId && BattleData.battleID != 0)
        {
            // 前回のバトルの倍制を行った
            BattleManager.mapControl.SetScrollEnable(true);
            BattleManager.mapControl.SetPinchEnable(true);

            // Waits one frame after re-enabling map input before moving the battle on.
            yield return null;

            // A battle interrupted outside a continue picks up with the next turn. One interrupted
            // during a continue is always finished as a loss.
            if (!btlData.isContinue)
            {
                // 続きなら内部的にターン終了にする
                BattleManager.Instance.NextTurn();
            }
            else
            {
                // コンテニューから落ちていたら負け固定
                BattleManager.Instance.ChangePhaseResult(Battle.ResultType.Lose, true);
            }
        }
        else
        {
            // Demo battles skip the start menu and send ready right away.
            if (BattleData.IsDemoTutorial)
            {
                // デモ戦ならスタートもヘッターもいらない
                RequestBattleReady();

                BattleData.NextTutorialStep(); // 次の属性へ
            }
            else
            {
                // Normal battles play the ready BGM and show the start menu, whose close starts
                // the ready request.
                BGMPlayer.Play("battle_ready", true, 1f, 1f);
                m_StartMenu.Enable();
            }

            if (BattleData.IsFirstTutorial || BattleData.IsSecondTutorial || BattleData.IsEvent)
            {
                // For tutorial steps 2000 and 3000 and for events, the menu close callback is
                // removed so closing cannot start the battle while the script runs. Input is
                // locked until the menu animation ends.
                if (BattleData.IsTutorial(2000) || BattleData.IsTutorial(3000) || BattleData.IsEvent)
                {
                    m_StartMenu.CloseFunction = null;

                    LockInput();

                    while (m_StartMenu.Animation.isPlaying)
                    {
                        yield return null;
                    }

                    UnLockInput();

                    // The script name comes from the tutorial or event type, with the first
                    // tutorial checked first.
                    string tutorial_name = string.Empty;
                    if (BattleData.IsFirstTutorial)
                    {
                        tutorial_name = "battle_first_start";
                    }
                    else if (BattleData.IsSecondTutorial)
                    {
                        tutorial_name = "battle_second_start";
                    }
                    else if (BattleData.IsEvent)
                    {
                        tutorial_name = BattleData.EventName;
                    }

                    TutorialManager mng = TutorialManager.Load();
                    yield return StartCoroutine(mng.Play(tutorial_name));

                    // After the script, an arrow points at the start button and the close callback
                    // is restored.
                    mng.DisplayClickArrow(m_StartMenu.startButton, TutorialTapArrow.EType.eLeft);
                    // Events do not advance the tutorial step.
                    if ( !BattleData.IsEvent)
                    {
                        BattleData.NextTutorialStep(); // 次の属性へ
                    }
                    m_StartMenu.CloseFunction = OnCloseBattleStartMenu;
                }
            }

            // Outside tutorials, the map becomes scrollable and pinchable once the start menu is
            // shown.
            if ( !BattleData.isTutorial)
            {
                // チュートリアルでない場合はマップのスクロールとピンチを有効にする
                BattleManager.mapControl.SetScrollEnable(true);
                BattleManager.mapControl.SetPinchEnable(true);
            }
        }
    }

    /// <summary>
    /// If the start sound was played, waits a fixed 0.85 seconds, not the clip length, before
    /// starting the battle.
    /// </summary>
    private IEnumerator WaitStartSE()
    {
        if (m_StartSE != null)
        {
            yield return new WaitForSeconds(0.85f);
            m_StartSE = null;
        }

        // バトルスタート
        BattleManager.Instance.BattleStart(true);
    }

    //-------------------------------------------
    // 通知


    // バトルコマンド要求通知
    public void NotifyRequestBattleCommand(int turn, BattleCommandData data)
    {
        // Multiplayer sends the command to the server. Single-player applies it at once together
        // with an AI command.
        if (BattleData.multiPlay)
        {
            RequestBattleRequestCommand(turn, data);
        }
        else
        {
            // 自分以外何もしない
            Battle.Group opGroup = (BattleData.GetGroup(LantaTec.RuntimeData.UserId) == Battle.Group.Red ? Battle.Group.Blue : Battle.Group.Red);
            // The reused two-slot array always holds the player's command first and the AI's
            // command second.
            m_WorkCommandData[0] = data;
            m_WorkCommandData[1] = BattleManager.Instance.CreateAIBattleCommand(opGroup, data);

            BattleManager.Instance.ApplyBattleCommand(m_WorkCommandData);
        }
    }

    // ターン終了通知
    public void NotifyRequestTurnFinish()
    {
        // Single-player ends the action phase directly. Multiplayer waits for the server.
        if (BattleData.multiPlay)
        {
            RequestBattleCompleteTurn();
        }
        else
        {
            BattleManager.Instance.FinishActionPhase();
        }
    }

    // バトル終了通知
    public void NotifyBattleFinish(Battle.ResultType result)
    {
        // RESULT has no handler, so any polling stops, and battle time is paused.
        m_BattleResult = result;
        ChangePhase(Phase.RESULT);

        BattleTime.pause = true;

        // The demo tutorial marks step 1000 done and returns to Startup without any result cutin
        // or result request.
        if (BattleData.IsDemoTutorial)
        {
            // 初回チュートリアル終了
            AppUtil.TutorialFinish(1000, false);

            // スタートに戻る
            ChangeScene("Startup", null, true, true);
        }
        else
        {
            StartCoroutine(WaitResultCutin(result));
        }
    }

    // バトル終了通知：敵がリタイア
    public void NotifyOpponentExit(int opponentResult)
    {
        // Stops polling and pauses time before the exit message is shown.
        ChangePhase(Phase.NONE);

        BattleTime.pause = true;

        StartCoroutine(OpponentRetireProc(opponentResult));
    }

    // 相手リタイアプロセス
    private IEnumerator OpponentRetireProc(int opponentResult)
    {
        // Any integer outside the enum counts as Lose. For example, an undefined value shows
        // message 50801 and gives this side a win.
        Battle.ResultType opResult = Battle.ResultType.Lose;
        if (Enum.IsDefined(typeof(Battle.ResultType), opponentResult))
        {
            opResult = (Battle.ResultType)opponentResult;
        }

        string msg = string.Empty;
        switch (opResult)
        {
        // Win, Retire and Lose each have their own message, and any other value uses the Lose
        // text.
        case Battle.ResultType.Win:  msg = TextData.GetText("Battle", 50803); break;
        case Battle.ResultType.Retire: msg = TextData.GetText("Battle", 50800); break;
        case Battle.ResultType.Lose:   msg = TextData.GetText("Battle", 50801); break;
        default:            msg = TextData.GetText("Battle", 50801); break;
        }

        m_Dialog.CloseFunction = null;
        m_Dialog.SetData(string.Empty, msg);
        m_Dialog.Open();

        // Waits until the dialog is fully closed, including its closing animation.
        while (m_Dialog.IsOpen || m_Dialog.IsClosing)
        {
            yield return null;
        }

        // An opponent Lose or Retire becomes a win, a Draw stays a Draw, and an opponent Win or
        // any other value becomes a loss.
        Battle.ResultType myResult = Battle.ResultType.Lose;
        switch (opResult)
        {
        case Battle.ResultType.Lose: myResult = Battle.ResultType.Win; break;
        case Battle.ResultType.Retire: myResult = Battle.ResultType.Win; break;
        case Battle.ResultType.Draw: myResult = Battle.ResultType.Draw; break;
        }
        m_BattleResult = myResult;
        ChangePhase(Phase.RESULT);
        StartCoroutine(WaitResultCutin(m_BattleResult));
    }

    // コンテニューの通知
    public void NotifyContinue()
    {
        // The cutin is destroyed before continuing, so it cannot trigger a scene change later.
        if (m_ResultCutin != null)
        {
            GameObject.Destroy(m_ResultCutin.gameObject);
            m_ResultCutin = null;
        }

        RequestBattleContinue();
    }

    // コンテニューの通知
    public void NotifyContinueCancel()
    {
        // Drops the cutin reference without destroying it, so the result response changes the
        // scene at once.
        m_ResultCutin = null;
        RequestBattleResult(m_BattleResult);
    }

    // リザルトカットインを待つ
    private IEnumerator WaitResultCutin(Battle.ResultType result)
    {
        // Input stays locked from here until the cutin animation ends.
        LockInput();

        // 残りターン数を超えていればタイムアップ演出
        if ( 0 < BattleData.limitTurn && BattleData.limitTurn <= BattleData.currentTurn && BattleTime.currentBattleFrame >= BattleManager.actionPhaseEndFrame)
        {
            // SEを再生
            SoundData soundData = SoundManager.GetSoundData("time_up", SoundType.SE);
            // The time-up sound plays only when a turn limit is set, it has been reached, and the
            // action phase has ended. The method then waits for the clip plus one second.
            if (soundData != null)
            {
                // SEを鳴らす
                SoundObject soundObj = SoundPlayer.PlaySe(soundData.clip, soundData.volume, false);

                while (soundObj.IsPlaying)
                {
                    yield return null;
                }

                yield return new WaitForSeconds(1.0f);
            }
        }

        // リザルトのカットインを出す
        GameObject usePrefab = null;
        // Retire, or any result without a prefab, leaves m_ResultCutin null.
        switch (result)
        {
        case Battle.ResultType.Win: usePrefab = battleWinPrefab; break;
        case Battle.ResultType.Draw: usePrefab = battleDrawPrefab; break;
        case Battle.ResultType.Lose: usePrefab = battleLosePrefab; break;
        }

        GameObject go = null;
        if (usePrefab != null)
        {
            // リザルト演出の生成
            go = CMNUtil.InstantiatePrefub(usePrefab, usePrefab.name);
            // Parented under the UI panel, and the prefab's local scale and position are copied
            // because the parent change can alter them.
            go.transform.parent = UIPanel().transform;
            go.transform.localScale = usePrefab.transform.localScale;
            go.transform.localPosition = usePrefab.transform.localPosition;

            m_ResultCutin = go.GetComponent<CutinBattleFinish>();
        }
        else
        {
            m_ResultCutin = null;
        }

        // 有効なターンが超えたかどうかで判断
        bool continueEnable = result == Battle.ResultType.Lose && BattleData.enableContinue;
        // A loss can only be continued if continues are allowed and the turn limit has not been
        // reached. With limitTurn 10 and currentTurn 10 no continue is offered, and limitTurn 0
        // means no limit.
        if (0 < BattleData.limitTurn && BattleData.limitTurn <= BattleData.currentTurn)
        {
            continueEnable = false;
        }

        // Without a continue, the result is sent now, in parallel with the cutin animation.
        if (!continueEnable)
        {
            RequestBattleResult(result);
        }

        // BGM fades out over 1.5 seconds. A win plays the win sound and voice, and any other
        // result plays the lose ones.
        if (go != null)
        {
            // BGM,SEを停止
            SoundPlayer.StopBgm(1.5f);

            // 声や音を鳴らす
            if (result == Battle.ResultType.Win)
            {
                SEPlayer.PlayOneShot("win");
                BattleManager.Instance.PlayVoice((int)BattleCharaVoiceList.EVoiceType.PVP_RESULT_WIN, BattleCharaVoiceList.EVoicePriority.ePhase);
            }
            else
            {
                SEPlayer.PlayOneShot("lose");
                BattleManager.Instance.PlayVoice((int)BattleCharaVoiceList.EVoiceType.PVP_RESULT_LOSE, BattleCharaVoiceList.EVoicePriority.ePhase);
            }

            // The collider is disabled while the animation plays and re-enabled afterwards.
            BoxCollider col = go.GetComponent<BoxCollider>();
            if (col != null)
            {
                col.enabled = false;
            }

            Animation anim = go.GetComponent<Animation>();
            if (anim != null)
            {
                // Blends in every clip that is not already playing, then waits for the default
                // clip to finish.
                foreach (AnimationState state in anim)
                {
                    if (!anim.IsPlaying(state.name))
                    {
                        anim.Blend(state.name);
                    }
                }

                while (anim.IsPlaying(anim.clip.name))
                {
                    yield return 0;
                }
            }

            if (col != null)
            {
                col.enabled = true;
            }
        }

        UnLockInput();

        // The continue dialog is created once, but it gets a new 70% black background each time it
        // opens.
        if (continueEnable)
        {
            if (m_ContinueDialog == null)
            {
                GameObject go2 = CreateLinkPrefab("BattleContinue");
                m_ContinueDialog = go2.GetComponent<BattleContinueDialogController>();
            }

            m_ContinueDialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.7f));

            m_ContinueDialog.Open();
        }
    }

    // バトルメニューを閉じたときの処理
    private void OnCloseBattleStartMenu()
    {
        // バトル準備通知へ移行
        RequestBattleReady();
        // The callback is removed so a second close cannot send ready again.
        m_StartMenu.CloseFunction = null;

        // The start sound is kept in m_StartSE, which makes WaitStartSE wait before starting.
        SoundData data = SoundManager.GetSoundData("pve_start", SoundType.SE);
        if (data != null)
        {
            m_StartSE = SoundPlayer.PlaySe(data.clip, data.volume, false);
        }
    }

    // Close Result Window
    private void OnCloseResultWindow()
    {
        // Single-player clears both resume saves. Multiplayer keeps them.
        if (!BattleData.multiPlay)
        {
            // ローカルに保存したバトル復帰を掃除しておく
            SaveDataAccessor<SDBattleInitData>.Delete();
            SaveDataAccessor<SDBattleData>.Delete();
        }

        // リザルトはスタックバグが起きるので、この処理を通らなければならない
        string sceneName = "Result";
        AppScene.SceneParam param = new AppScene.SceneParam();
        bool clearHistory = false;

        // Retire returns to PvpMenu in shadow PvP, with history cleared, and to Mypage otherwise.
        // The first tutorial always goes to Title. Every other case goes to Result.
        if (m_BattleResult == Battle.ResultType.Retire)
        {
            // リタイアで前の画面に戻る
            if (BattleData.currentRoom == Battle.RoomType.PvP_Shadow)
            {
                sceneName = "PvpMenu";
                param = new AppScene.SceneParam((int)PvpMenuScene.EParam.eBattleResult, null);

                // PvpMenuに戻るとき、ヒストリーをクリアする
                clearHistory = true;
            }
            else
            {
                // マイページに戻る
                sceneName = "Mypage";
            }
        }
        else if (BattleData.IsFirstTutorial)
        {
            // 初回チュートリアルが終わったら成功失敗に関わらずスタートに飛ばす
            sceneName = "Title";
            param.param = new TitleScene.TitleCtrlParam { m_TitleType = TitleTopController.EType.eGameStart, };

            // タイトルに戻るとき、ヒストリーをクリアする
            clearHistory = true;
        }

        // ヒストリクリア
        ClearHistory();

        // ユーザーパラメータがLEVELじゃなくISPに戻ってしまうので設定し直す
        UserInfoController userParamController = FrontMenu.GetUserParamController();
        // Resets the user panel, which would otherwise show ISP instead of the level.
        userParamController.SetData(null);

        // 戦車目的音を停止しておく
        BattleManager.Instance.StopAllPanzerDriveSE();

        // The scene parameter is passed only when history is cleared. Result and Mypage get null.
        ChangeScene(sceneName, clearHistory ? param : null, true, false);
    }

    /// <summary>
    /// Only acts in the RESULT phase. If the result was already sent, the battle is treated as a
    /// retire and the scene is left. Otherwise the result request is sent again.
    /// </summary>
    protected override void OnCkickErrorDialogCloseButton()
    {
        base.OnCkickErrorDialogCloseButton();

        if (m_CurrentPhase == Phase.RESULT)
        {
            if ( m_RequestResult)
            {
                m_BattleResult = Battle.ResultType.Retire;

                if (m_ResultCutin != null)
                {
                    m_ResultCutin.closeFunction = OnCloseResultWindow;
                }
                else
                {
                    OnCloseResultWindow();
                }
            }
            else
            {
                RequestBattleResult(m_BattleResult);
            }
        }
    }

    //-------------------------------------------
    // 汎用

    private void ChangePhase(Phase phase)
    {
        // Every phase change restarts the timeout clock used by the WAIT_ handlers.
        m_CurrentPhase = phase;
        m_PhaseStartTime = Time.realtimeSinceStartup;
    }

    public override void DrawSceneDebugMenu()
    {
    }

}
