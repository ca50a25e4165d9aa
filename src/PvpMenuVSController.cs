/*
 * Drives the pre-battle versus screen for player-versus-player rooms: SetData fills both player
 * panels and switches buttons, timer and wait dialog by display mode, and every expiry of the
 * shared countdown timer lands in CountEnd, which moves the screen to its next mode or scene. A
 * normal room runs rival wait, then battle start, then battle wait, then the final wait count, and
 * ends in a time-out dialog when no step completes. A PvD host without a password instead rebuilds
 * a room against an entry user through yieldPvdCreateRoom and goes to the PvD scene. m_TimeOutMode
 * gates the buttons and the rival-wait expiry, and ReceiveLinkPrefab must supply the wait dialog
 * before SetData runs.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

public class PvpMenuVSController : AppWindowBase, IWindowController
{
    public enum EDispMode
    {
        eRivalWait = 0,       // 相手待ち
        eBattleStart,            // 開戦開始
        eBattleWait,            // 接続待機中
        eBattleWaitCountEnd, // 残り時間処理
        ePVDCountEnd,           // PvDの終了処理
        eBattlePVS,            // PVS戦
        eBattlePVD,            // PvD戦
    }

    [DisplayName("開始ボタン")]
    [SerializeField]
    private UIButton m_uiButtonOK = null;
    [DisplayName("中断ボタン")]
    [SerializeField]
    private UIButton m_uiButtonStop = null;

    [BeginGroup("プレイヤー側")]
    [SerializeField]
    [DisplayName("プレイヤー側親オブジェクト")]
    private GameObject m_objPlayer = null;
    [SerializeField]
    [DisplayName("プレイヤー名")]
    private UILabel m_uiPlayerName = null;
    [DisplayName("プレイヤーレベルラベル")]
    [SerializeField]
    private UILabel m_uiPlayerLevel = null;
    [SerializeField]
    [DisplayName("プレイヤー総合ランク")]
    private UILabel m_uiPlayerRank = null;
    [SerializeField]
    [DisplayName("プレイヤーキャラテクスチャ")]
    private UITexture m_uiPlayerCharaTexture = null;
    [DisplayName("プレイヤー戦車テクスチャ")]
    [SerializeField]
    [EndGroup]
    private UITexture m_uiPlayerPanzerTexture = null;

    [BeginGroup("ライバル側")]
    [SerializeField]
    [DisplayName("ライバル側親オブジェクト")]
    private GameObject m_objRival = null;
    [SerializeField]
    [DisplayName("ライバル名")]
    private UILabel m_uiRivalName = null;
    [SerializeField]
    [DisplayName("ライバルレベルラベル")]
    private UILabel m_uiRivalLevel = null;
    [SerializeField]
    [DisplayName("ライバル総合ランク")]
    private UILabel m_uiRivalRank = null;
    [SerializeField]
    [DisplayName("ライバルキャラテクスチャ")]
    private UITexture m_uiRivalCharaTexture = null;
    [DisplayName("ライバル戦車テクスチャ")]
    [SerializeField]
    [EndGroup]
    private UITexture m_uiRivalPanzerTexture = null;
    
    [BeginGroup("設定情報")]
    [SerializeField]
    [DisplayName("パスワード親オブジェクト")]
    private GameObject m_objPassward = null;
    [SerializeField]
    [DisplayName("パスワード")]
    private UILabel m_uiPassward = null;
    [SerializeField]
    [DisplayName("試合ルール")]
    private UILabel m_uiRole = null;
    [SerializeField]
    [DisplayName("ステージ情報スプライト")]
    private UISprite m_uiStage = null;
    [DisplayName("時間親")]
    [SerializeField]
    private GameObject m_objParentRemainTime = null;
    [SerializeField]
    [DisplayName("時間テキスト")]
    private UILabel m_uiRemainTimeLabel = null;
    [SerializeField]
    [DisplayName("残り時間")]
    [EndGroup]
    private UILabel m_uiRemainTime = null;
    [SerializeField]
    [DisplayName("対戦相手待ちオブジェクト")]
    private GameObject m_objRivalWait = null;
    [BeginGroup("PVS用")]
    [SerializeField]
    [DisplayName("プレイヤー側PVS情報親")]
    private GameObject m_objPlayerPVS = null;

    [SerializeField]
    [DisplayName("現在の段位テキスト")]
    private UILabel m_uiPlayerPVSRankText = null;

    [SerializeField]
    [DisplayName("プレイヤー段位情報")]
    private UILabel m_uiPlayerPVSRank = null;

    [SerializeField]
    [DisplayName("プレイヤー戦績テキスト")]
    private UILabel m_uiPlayerPVSWarRecordText = null;

    [SerializeField]
    [DisplayName("プレイヤー戦績情報")]
    private UILabel m_uiPlayerPVSWarRecord = null;

    [SerializeField]
    [DisplayName("ライバル側PVS情報親")]
    private GameObject m_objRivalPVS = null;

    [SerializeField]
    [DisplayName("ライバル現在の段位テキスト")]
    private UILabel m_uiRivalPVSRankText = null;

    [DisplayName("ライバル段位情報")]
    [SerializeField]
    private UILabel m_uiRivalPVSRank = null;

    [DisplayName("ライバル戦績テキスト")]
    [SerializeField]
    private UILabel m_uiRivalPVSWarRecordText = null;

    [SerializeField]
    [DisplayName("ライバル戦績情報")]
    [EndGroup]
    private UILabel m_uiRivalPVSWarRecord = null;

    private BattleRoomData m_RoomData = null;
    private UserProfileData m_GuestUserData = null;
    private string m_Password = null;
    private EDispMode m_Mode = EDispMode.eRivalWait;
    /// <summary>
    /// Seconds given for the battle-start and battle-wait countdowns; the server value is used only
    /// when server data exists and the value is above zero, so a missing value or a value of 0
    /// gives 60.
    /// </summary>
    private int VS_CONTROL_TIMER
    {
        get
        {
            PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
            if (scene.m_ServerData == null || scene.m_ServerData.vs_control_timer <= 0)
            {
                return 60;
            }
            return scene.m_ServerData.vs_control_timer;
        }
    }
    /// <summary>
    /// Unix time recorded by Disable and read by Enable; -1 means no hide is pending.
    /// </summary>
    private int m_DesableTime = -1;
    /// <summary>
    /// Countdown for the final wait after battle wait expires; falls back to 10 when server data is
    /// missing or the value is zero or negative.
    /// </summary>
    private int VS_CONTROL_END_TIMER
    {
        get
        {
            PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
            if (scene.m_ServerData == null || scene.m_ServerData.vs_control_end_timer <= 0)
            {
                return 10;
            }
            return scene.m_ServerData.vs_control_end_timer;
        }
    }
    /// <summary>
    /// Countdown shown before a PvS battle starts; falls back to 5 on the same conditions as the
    /// other timers.
    /// </summary>
    private int VS_CONTROL_PVS_TIMER
    {
        get
        {
            PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
            if (scene.m_ServerData == null || scene.m_ServerData.vs_control_pvs_timer <= 0)
            {
                return 5;
            }
            return scene.m_ServerData.vs_control_pvs_timer;
        }
    }

    /// <summary>
    /// Wait dialog shown while the other side is preparing; it stays null until ReceiveLinkPrefab
    /// runs.
    /// </summary>
    private OperationWaitDialog m_dlgRaivalOperation = null;
    /// <summary>
    /// True for a PvD room against a dummy rival; it makes OK go straight to the PvD scene and
    /// makes Stop skip the room-entry cancel request. Only the rival-wait and PvD modes set it, so
    /// other modes keep the earlier value.
    /// </summary>
    private bool m_IsDummyUser = false;
    private CountDownTimer m_Timer = null;
    /// <summary>
    /// Count the timer was last started with; Enable restarts from the count left at Disable, not
    /// from this value.
    /// </summary>
    private int m_LeftTime;
    /// <summary>
    /// Count left on the timer when the window was hidden; Enable restarts from it and then clears
    /// it to 0.
    /// </summary>
    private int m_DesableCount = 0;
    /// <summary>
    /// eCheck lets a rival-wait expiry act once; eTimeOut makes both buttons ignore clicks until
    /// the next SetData.
    /// </summary>
    private ETimeOutMode m_TimeOutMode = ETimeOutMode.eNon;

    [DisplayName("Labels")]
    [SerializeField]
    private LabelData m_Labels = new LabelData();


    /// <summary>
    /// ローカライズ処理
    /// </summary>
    private void InitLabel()
    {
        // Both side panels share the same level caption text.
        m_Labels.Left.LevelTitle.text = TextData.GetText("Zalvanor", 900092);
        m_Labels.Right.LevelTitle.text = TextData.GetText("Zalvanor", 900092);
        m_Labels.BattleTypeTitle.text = TextData.GetText("Zalvanor", 900093);
        m_Labels.BattleInfo.text = TextData.GetText("Zalvanor", 900094);
        m_Labels.Password.text = TextData.GetText("Zalvanor", 900095);
        m_Labels.Remian.text = TextData.GetText("Zalvanor", 900057);
        m_Labels.ButtonStart.text = TextData.GetText("Zalvanor", 900096);
        m_Labels.ButtonStop.text = TextData.GetText("Zalvanor", 900097);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // The timer is added here, so every later timer call assumes Awake has run; its tick and
        // end events drive CountUpdate and CountEnd.
        m_Timer = gameObject.AddComponent<CountDownTimer>();
        m_Timer.m_CountEvent += CountUpdate;
        m_Timer.m_EndEvent += CountEnd;
        InitLabel();
    }

    /// <summary>
    /// Unsubscribes the handlers that Awake attached to the timer.
    /// </summary>
    public void OnDestroy()
    {
        m_Timer.m_CountEvent -= CountUpdate;
        m_Timer.m_EndEvent -= CountEnd;
    }

    public void Enable()
    {
        gameObject.SetActive(true);
        // Catches up on time that passed while the window was hidden. Example: 20 left on the
        // timer when hidden, hidden for 15 seconds: the timer restarts at 5.
        int nowCount = (int)CMNUtil.getNowUnixTime() - m_DesableTime;
        m_Timer.Reset();
        m_Timer.SetCount(m_DesableCount - nowCount, string.Empty);
        m_DesableTime = -1;
        m_DesableCount = 0;
    }

    /// <summary>
    /// Records the hide time and the remaining count so that Enable can resume with the time spent
    /// hidden taken off.
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
        m_DesableTime = (int)CMNUtil.getNowUnixTime();
        if (m_Timer != null)
        {
            m_DesableCount = m_Timer.GetCount();
        }
    }

    /// <summary>
    /// Reset stops the countdown without firing CountEnd, so no further mode change follows from
    /// this timer.
    /// </summary>
    public void StopTimer()
    {
        if (m_Timer != null)
        {
            m_Timer.Reset();
        }
    }

    /// <summary>
    /// Rebuilds the whole screen for one mode and restarts the timer that mode uses, so every mode
    /// change goes through here and resets m_TimeOutMode to eCheck at the end. Buttons, timer and
    /// the rival panel are set per mode first; the name, level, rank and texture panels, the
    /// password, the rule and the stage icon are filled afterwards for every mode.
    /// </summary>
    public void SetData(EDispMode mode, BattleRoomData roomData, UserProfileData guestUserData, string password)
    {
        // Applies the shared menu setup before any field of this screen is changed.
        SettingMenu();

        m_Mode = mode;
        m_RoomData = roomData;
        m_GuestUserData = guestUserData;
        m_Password = password;
        // Only the Stop button shows while waiting for a rival, and the countdown starts from the
        // room's left_time.
        if (mode == EDispMode.eRivalWait)
        {
            m_IsDummyUser = false;
            m_uiButtonOK.gameObject.SetActive(false);
            m_uiButtonStop.gameObject.SetActive(true);
            m_objRivalWait.SetActive(true);
            m_objPlayer.SetActive(true);
            m_objRival.SetActive(false);
            m_objParentRemainTime.SetActive(true);
            m_uiRemainTimeLabel.SafeText(TextData.GetText("PvpMenu", 180620));
            m_LeftTime = roomData.left_time;
            m_Timer.Reset();
            m_Timer.SetCount(m_LeftTime, string.Empty);
            m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(roomData.left_time));
            m_uiRemainTime.gameObject.SetActive(true);

            // The PvS rank and record panels show only in PvS mode; every other branch hides them.
            m_objPlayerPVS.SetActive(false);
            m_objRivalPVS.SetActive(false);
        }
        else if ( mode == EDispMode.eBattlePVS )
        {
            m_uiButtonOK.gameObject.SetActive(false);
            m_uiButtonStop.gameObject.SetActive(false);
            m_objRivalWait.SetActive(false);
            m_objPlayer.SetActive(true);
            m_objRival.SetActive(true);
            m_objParentRemainTime.SetActive(false);
            m_LeftTime = VS_CONTROL_PVS_TIMER; //pvs
            m_Timer.Reset();
            m_Timer.SetCount(VS_CONTROL_PVS_TIMER, string.Empty);
            m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(VS_CONTROL_TIMER));
            m_uiRemainTime.gameObject.SetActive(false);

            m_objPlayerPVS.SetActive(true);
            m_objRivalPVS.SetActive(true);

            // The owner and guest profiles are cast to PvSUserData, so this branch needs both to
            // carry PvS rank and record data.
            PvSUserData pvsOwnerData = roomData.owner_profile as PvSUserData;

            m_uiPlayerPVSRankText.SafeText(TextData.GetText("PvpMenu", 181540));
            m_uiPlayerPVSRank.SafeText(pvsOwnerData.rank_name);
            m_uiPlayerPVSWarRecordText.SafeText(TextData.GetText("PvpMenu", 181550));
            // Fills the record format with the battle count first and the win count second.
            m_uiPlayerPVSWarRecord.SafeText(CMNUtil.StrFormat(TextData.GetText("PvpMenu", 181560), pvsOwnerData.battle_count.ToString(), pvsOwnerData.battle_count_win.ToString()));

            PvSUserData pvsGuestData = guestUserData as PvSUserData;

            m_uiRivalPVSRankText.SafeText(TextData.GetText("PvpMenu", 181540));
            m_uiRivalPVSRank.SafeText(pvsGuestData.rank_name);
            m_uiRivalPVSWarRecordText.SafeText(TextData.GetText("PvpMenu", 181550));
            m_uiRivalPVSWarRecord.SafeText(CMNUtil.StrFormat(TextData.GetText("PvpMenu", 181560), pvsGuestData.battle_count.ToString(), pvsGuestData.battle_count_win.ToString()));
        }
        //PvDの時は中で処理する為中で処理に切り替える。
        else if(mode == EDispMode.eBattlePVD)
        {
            // Resets the timer without starting it and calls CountEnd at once, which switches this
            // screen to eBattleStart while m_IsDummyUser stays true, so OK then leads to the PvD
            // scene.
            m_IsDummyUser = true;
            m_uiButtonOK.gameObject.SetActive(false);
            m_uiButtonStop.gameObject.SetActive(false);
            m_objRivalWait.SetActive(false);
            m_objPlayer.SetActive(true);
            m_objRival.SetActive(true);
            m_objParentRemainTime.SetActive(false);
            m_Timer.Reset();
            m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(VS_CONTROL_TIMER));
            m_uiRemainTime.gameObject.SetActive(false);

            m_objPlayerPVS.SetActive(false);
            m_objRivalPVS.SetActive(false);

            CountEnd();
        }
        else
        {
            // Battle start, battle wait, final wait and PvD count end share this branch; only
            // battle start shows OK.
            if (mode == EDispMode.eBattleStart)
            {
                m_uiButtonOK.gameObject.SetActive(true);
            }
            else
            {
                m_uiButtonOK.gameObject.SetActive(false);
            }
            // Only the room owner sees Stop in these modes.
            m_uiButtonStop.gameObject.SetActive(roomData.owner_user_id == (int)RuntimeData.UserId);
            m_objRivalWait.SetActive(false);
            m_objPlayer.SetActive(true);
            m_objRival.SetActive(true);
            m_objParentRemainTime.SetActive(true);
            m_uiRemainTimeLabel.SafeText(TextData.GetText("PvpMenu", 180630));
            // The final wait runs on the shorter end timer and shows 0, because CountUpdate does
            // not refresh the label in this mode.
            if (mode == EDispMode.eBattleWaitCountEnd)
            {
                m_LeftTime = VS_CONTROL_END_TIMER;
                m_Timer.Reset();
                m_Timer.SetCount(VS_CONTROL_END_TIMER, string.Empty);
                m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(0));
            }
            else
            {
                m_LeftTime = VS_CONTROL_TIMER;
                m_Timer.Reset();
                m_Timer.SetCount(VS_CONTROL_TIMER, string.Empty);
                m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(VS_CONTROL_TIMER));
            }
            m_uiRemainTime.gameObject.SetActive(true);

            m_objPlayerPVS.SetActive(false);
            m_objRivalPVS.SetActive(false);
        }

        // 自分以外の通信中ダイアログ
        m_dlgRaivalOperation.SetData(TextData.GetText("PvpMenu", 180570));
        // EDispMode.eRivalWait： 対戦相手待ち

        // EDispMode.eBattleStart： 開戦開始
        // EDispMode.eBattleWait：接続待機開始
        // EDispMode.ePVDCountEnd：PvDカウントダウン終了
        // EDispMode.eBattlePVS：PvS開戦
        // EDispMode.eBattlePVD：PvDカウントダウン開始
        if (mode == EDispMode.eBattleWait || mode == EDispMode.eBattleWaitCountEnd)
        {
            m_dlgRaivalOperation.gameObject.SetActive(true);
            m_dlgRaivalOperation.Open();
        }
        else
        {
            m_dlgRaivalOperation.gameObject.SetActive(false);
        }

        if (roomData != null && roomData.owner_profile != null)
        {
            UserProfileData ownerData = roomData.owner_profile;
            m_uiPlayerName.SafeText(ownerData.name);
            m_uiPlayerLevel.SafeText(CMNUtil.StrFormat(TextData.GetText("PvpMenu", 180640), ownerData.level.ToString()));
            m_uiPlayerRank.SafeText(ownerData.TeamRank);
            AppUtil.ChangeCharaTexture(m_uiPlayerCharaTexture, ownerData.leader_resource, LantaTec.ECharaTextureType.eFull, ownerData.leader_resource_type);
            AppUtil.ChangePanzerTexture(m_uiPlayerPanzerTexture, ownerData.model_resource, EPanzerTextureType.eFullRD);
        }

        // Without a rival profile the rival texts are cleared while the textures keep whatever
        // they showed before.
        if (guestUserData != null)
        {
            m_uiRivalName.SafeText(guestUserData.name);
            m_uiRivalLevel.SafeText(CMNUtil.StrFormat(TextData.GetText("PvpMenu", 180640), guestUserData.level.ToString()));
            m_uiRivalRank.SafeText(guestUserData.TeamRank);
            AppUtil.ChangeCharaTexture(m_uiRivalCharaTexture, guestUserData.leader_resource, LantaTec.ECharaTextureType.eFull, guestUserData.leader_resource_type);
            AppUtil.ChangePanzerTexture(m_uiRivalPanzerTexture, guestUserData.model_resource, EPanzerTextureType.eFullLD);
        }
        else
        {
            m_uiRivalName.SafeText(string.Empty);
            m_uiRivalLevel.SafeText(string.Empty);
            m_uiRivalRank.SafeText(string.Empty);
        }
        // The password panel shows only for a non-empty password.
        if (string.IsNullOrEmpty(password))
        {
            m_objPassward.gameObject.SetActive(false);
        }
        else
        {
            m_uiPassward.SafeText(password);
            m_objPassward.gameObject.SetActive(true);
        }
        if (roomData != null)
        {
            m_uiRole.SafeText(AppUtil.GetGameTypeName(roomData.rule_type));
        }
        PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
        // A PvS battle with event data uses the event's terrain icon; every other case uses the
        // stage icon from server data.
        if (mode == EDispMode.eBattlePVS && scene.m_ServerData.m_PvSEventData != null)
        {
            m_uiStage.spriteName = scene.m_ServerData.m_PvSEventData.topographical_icon;
        }
        else
        {
            m_uiStage.spriteName = scene.m_ServerData.m_StageIcon;
        }
        // Arms the time-out check for the countdown that this call started.
        m_TimeOutMode = ETimeOutMode.eCheck;
    }

    /// <summary>
    /// Shows the live remaining count on each tick, except in the final wait mode, where the label
    /// stays at 0.
    /// </summary>
    private void CountUpdate()
    {
        if (m_Mode != EDispMode.eBattleWaitCountEnd)
        {
            m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(m_Timer.GetCount()));
        }
    }
    /// <summary>
    /// Runs when the countdown expires, and is also called directly when PvD mode is set up, and
    /// picks the next step from the current mode. PvS goes to its scene, PvD becomes battle start,
    /// rival wait and the final wait end in either a PvD room rebuild or the time-out dialog,
    /// battle wait moves to the final wait, and the remaining modes either open the PvD scene or
    /// start battle wait and send the ready request.
    /// </summary>
    private void CountEnd()
    {
        PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
        if (m_Mode == EDispMode.eBattlePVS)
        {
            scene.ChangeScenePVS();
        }
        else if(m_Mode == EDispMode.eBattlePVD)
        {
            SetData(EDispMode.eBattleStart, m_RoomData, m_GuestUserData, m_Password);
        }
        else if (m_Mode == EDispMode.eRivalWait)
        {
            // Acts only once per SetData: it sets eTimeOut, so a later expiry in the same mode
            // does nothing.
            if (m_TimeOutMode == ETimeOutMode.eCheck)
            {
                // A PvD host without a password is not timed out; a room against another entry
                // user is built instead.
                if (scene.m_SceneParam.m_Mode == PvpMenuScene.EMode.ePvd_Host && string.IsNullOrEmpty(m_Password))
                {
                    StartCoroutine(yieldPvdCreateRoom());
                }
                else
                {
                    scene.OpenTimeOutDialog();
                    StopTimer();
                    
                }
                m_TimeOutMode = ETimeOutMode.eTimeOut;
            }
        }
        else if (m_Mode == EDispMode.eBattleWait)//お相手さん入っては来たけど準備状況が悪い
        {
            // The rival joined but is not ready, so a shorter final countdown starts.
            SetData(EDispMode.eBattleWaitCountEnd, m_RoomData, m_GuestUserData, m_Password);
        }
        else if (m_Mode == EDispMode.eBattleWaitCountEnd)//お相手さん待ちカウント終了
        {
            if (scene.m_SceneParam.m_Mode == PvpMenuScene.EMode.ePvd_Host && string.IsNullOrEmpty(m_Password))
            {
                StartCoroutine(yieldPvdCreateRoom());
            }
            else
            {
                scene.OpenTimeOutDialog();
                StopTimer();
                m_TimeOutMode = ETimeOutMode.eTimeOut;
            }
        }
        else
        {
            // Reached for battle start and PvD count end; a PvD-type room goes straight to its
            // scene.
            if (m_RoomData.room_type == (int)EPVPConst.RoomType.PVD)
            {
                scene.ChangeScenePVD();
            }
            else
            {
                // SetData sets eCheck first, and the line after the ready request sets it back to
                // eNon, so this order leaves the mode at eNon.
                SetData(EDispMode.eBattleWait, m_RoomData, m_GuestUserData, m_Password);

                scene = SceneBase.Instance as PvpMenuScene;
                scene.RequestPvpReadyRoom();
                m_TimeOutMode = ETimeOutMode.eNon;
            }
        }
    }
    /// <summary>
    /// OK押下イベント
    /// </summary>
    public void OnClickButton_OK()
    {
        // Clicks are ignored after a time-out. Otherwise a real rival leads to battle wait and the
        // ready request, and a dummy rival leads to the PvD scene.
        if (m_TimeOutMode == ETimeOutMode.eTimeOut)
        {
            return;
        }
        PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
        if (!m_IsDummyUser)
        {
            SetData(EDispMode.eBattleWait, m_RoomData, m_GuestUserData, m_Password);

            scene.RequestPvpReadyRoom();
        }
        else
        {
            scene.ChangeScenePVD();
        }
        m_TimeOutMode = ETimeOutMode.eNon;
    }

    /// <summary>
    /// 中断押下イベント
    /// </summary>
    public void OnClickButton_Stop()
    {
        // Ignored after a time-out; cancels the room entry only for a real rival, then returns a
        // guest and the room owner to different menus.
        if (m_TimeOutMode == ETimeOutMode.eTimeOut)
        {
            return;
        }
        PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
        if (!m_IsDummyUser)
        {
            scene.RequestPvpCancelRoomEntry();
        }
        if (m_RoomData.owner_profile.user_id != RuntimeData.UserId)
        {
            scene.Back2Menu();
        }
        else
        {
            scene.BackMenu(true);
        }

        m_TimeOutMode = ETimeOutMode.eNon;
    }
    /// <summary>
    /// Stores the wait dialog from the linked prefab, and SetData calls it on every run, so this
    /// must come first.
    /// </summary>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        m_dlgRaivalOperation = param.gmo.GetComponent<OperationWaitDialog>();
    }

    /// <summary>
    /// Leaves the current entry, clears the dummy enemy id, asks for a PvD room and waits for the
    /// request to finish before setting host mode. It then shows PvD mode with a room built for the
    /// local user and the first entry user whose id differs from the local user; Array.Find gives
    /// null when none matches, and the rival texts are then cleared.
    /// </summary>
    private System.Collections.IEnumerator yieldPvdCreateRoom()
    {
        PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;

        scene.RequestPvpCancelRoomEntry();

        scene.m_SceneParam.m_DummyEnemyId = 0;
        scene.RequestPvdCreateRoom();
        yield return (StartCoroutine(scene.RequestWait()));
        scene.m_SceneParam.m_Mode = PvpMenuScene.EMode.ePvd_Host;
        SetData(EDispMode.eBattlePVD, scene.CreatePvDRoomData((int)RuntimeData.UserId), Array.Find<UserProfileData>(scene.m_ServerData.m_EntryUserList, x => x.user_id != RuntimeData.UserId), string.Empty);
    }

    /// <summary>
    /// Time-out state used by CountEnd and both button handlers.
    /// </summary>
    public enum ETimeOutMode
    {
        eNon = 0,
        eCheck,
        eTimeOut,
    }

    /// <summary>
    /// Serialized label references that InitLabel fills with localized text.
    /// </summary>
    [Serializable]
    public struct LabelData
    {
        [SerializeField]
        [DisplayName("Left")]
        public LabelDataSide Left;
        [SerializeField]
        [DisplayName("Right")]
        public LabelDataSide Right;

        [SerializeField]
        [DisplayName("BattleTypeTitle")]
        public UILabel BattleTypeTitle;
        [SerializeField]
        [DisplayName("BattleInfo")]
        public UILabel BattleInfo;
        [SerializeField]
        [DisplayName("Password")]
        public UILabel Password;
        [SerializeField]
        [DisplayName("Remian")]
        public UILabel Remian;
        [SerializeField]
        [DisplayName("ButtonStart")]
        public UILabel ButtonStart;
        [SerializeField]
        [DisplayName("ButtonStop")]
        public UILabel ButtonStop;
    }
    /// <summary>
    /// Labels that repeat on the left and right panels.
    /// </summary>
    [Serializable]
    public struct LabelDataSide
    {
        [DisplayName("LevelTitle")]
        public UILabel LevelTitle;
    }
}
