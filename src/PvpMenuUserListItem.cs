/*
 * A row in a PvP user list that shows a battle room owner's profile, then either recruitment
 * details with a live remaining-time countdown or a past-battle log entry. OnItemShow fills the
 * row from a Data item whose mode picks the layout. It also restarts the timer from the room's
 * left_time and stores the click callback that OnClickButton later calls with the row index. The
 * timer is created in Awake, refreshes the time label through CountUpdate on each tick, and is
 * unhooked in OnDestroy. Disable and Enable save and restore the remaining count around the time
 * the row is hidden.
 */
using DrariLia;
using System;
using UnityEngine;
using LantaTec;

public class PvpMenuUserListItem : ListItemGeneric<PvpMenuUserListItem.Data>
{
    /// <summary>
    /// eRival and eRivalCondition share the recruitment layout, and only eRivalCondition adds the
    /// recruit condition label; eLog uses the battle-history layout.
    /// </summary>
    public enum EDispMode
    {
        eRival,
        eRivalCondition,
        eLog
    }

    public struct Data
    {
        public EDispMode mode;
        public BattleRoomData roomData;
        public Action<int> onClickFunction;
    }

    [Serializable]
    public struct LabelData
    {
        [DisplayName("RemainTime")]
        public UILabel RemainTime;
    }

    /// <summary>
    /// Index from the last OnItemShow, passed to the stored callback by OnClickButton.
    /// </summary>
    int itemId;
    CountDownTimer m_Timer;
    /// <summary>
    /// Whole real-time seconds at the last Disable, or -1 once Enable has used it.
    /// </summary>
    int m_DesableTime = -1;
    /// <summary>
    /// Countdown value saved at Disable and cleared again by Enable.
    /// </summary>
    int m_DesableCount;

    [DisplayName("ユーザーテクスチャ")]
    [SerializeField]
    private UITexture m_uiUserTexture;

    [DisplayName("ユーザー名")]
    [SerializeField]
    private UILabel m_uiUserName;

    [DisplayName("ユーザーレベル")]
    [SerializeField]
    private UILabel m_uiUserLevel;

    [DisplayName("ユーザーランク")]
    [SerializeField]
    private UILabel m_uiUserRank;

    [DisplayName("ライバル選択親オブジェクト")]
    [SerializeField, BeginGroup("ライバル選択")]
    private GameObject m_objBattle;

    [DisplayName("募集状態")]
    [SerializeField]
    private UILabel m_uiBattleCondition;

    [DisplayName("バトルタイプ")]
    [SerializeField]
    private UILabel m_uiBattleType;

    [DisplayName("残り時間")]
    [SerializeField, EndGroup]
    private UILabel m_uiBattleTime;

    [DisplayName("フレンドオブジェクト")]
    [SerializeField, BeginGroup("対戦履歴")]
    private GameObject m_objFriend;

    [DisplayName("対戦履歴親オブジェクト")]
    [SerializeField]
    private GameObject m_objLog;

    [DisplayName("バトル時間")]
    [SerializeField]
    private UILabel m_uiLogBattleTime;

    [DisplayName("勝敗スプライト")]
    [SerializeField, EndGroup]
    private UISprite m_uiLogResult;

    System.Action<int> m_ClickButtonFunction;

    [DisplayName("Labels")]
    [SerializeField]
    private LabelData m_Labels;

    private void InitLabel()
    {
        // Runs once from Awake, so this label keeps the same text for every item the row shows.
        m_Labels.RemainTime.text = DrariLia.TextData.GetText("Zalvanor", 900057);
    }

    public void Awake()
    {
        // Each row owns its own timer component, created here before any OnItemShow call needs it.
        m_Timer = gameObject.AddComponent<CountDownTimer>();
        m_Timer.m_CountEvent += CountUpdate;
        m_Timer.m_EndEvent += CountEnd;

        InitLabel();
    }

    public void OnDestroy()
    {
        // Both handlers are removed so the timer does not call back into this row after it is
        // destroyed.
        m_Timer.m_CountEvent -= CountUpdate;
        m_Timer.m_EndEvent -= CountEnd;
    }

    #region IWindowController
    public void Enable()
    {
        gameObject.SetActive(true);

        // Rebuilds the countdown after the row was hidden. The time spent hidden is subtracted
        // from the count saved at Disable using real time. Enable assumes Disable was called first,
        // because with m_DesableTime at -1 the elapsed time is wrong.
        int play_time = (int)Time.realtimeSinceStartup - m_DesableTime;
        m_Timer.Reset();
        // Example: a row hidden at 100.8 s with 60 left and shown again at 130.2 s gives 130 − 100
        // = 30 elapsed, so the count restarts at 30. A result below zero is shown as zero by
        // CountUpdate.
        m_Timer.SetCount(m_DesableCount - play_time);

        m_DesableTime = -1;
        m_DesableCount = 0;
    }

    public void Disable()
    {
        gameObject.SetActive(false);

        // Time is cut to whole seconds to match the integer count the timer returns.
        m_DesableTime = (int)Time.realtimeSinceStartup;
        if( m_Timer != null )
        {
            m_DesableCount = m_Timer.GetCount();
        }
    }
    #endregion

    protected override void OnItemShow(int index, Data item)
    {
        itemId = index;

        AppUtil.ChangeCharaTexture(m_uiUserTexture, item.roomData.owner_profile.leader_resource, ECharaTextureType.eFIconL, item.roomData.owner_profile.leader_resource_type);
        m_uiUserName.SafeText(item.roomData.owner_profile.name);
        m_uiUserLevel.SafeText(item.roomData.owner_profile.level.ToString());
        m_uiUserRank.SafeText(item.roomData.owner_profile.TeamRank);

        // The timer is reset for every mode, so a log row does not carry on a countdown from a
        // rival item shown earlier.
        m_Timer.Reset();
        switch( item.mode )
        {
            case EDispMode.eRival:
            case EDispMode.eRivalCondition:
                m_objBattle.SetActive(true);
                m_objLog.SetActive(false);
                // A rule_type of 1 selects one battle-type text, and any other value selects the
                // other.
                m_uiBattleType.SafeText(DrariLia.TextData.GetText("PvpMenu", item.roomData.rule_type == 1 ? 180310 : 180300));
                if( item.mode == EDispMode.eRivalCondition )
                {
                    // The condition text ID is a base plus recruit_type − 1, so recruit_type 1
                    // gives 180400 and 3 gives 180402.
                    m_uiBattleCondition.SafeText(DrariLia.TextData.GetText("PvpMenu", 180400 + (item.roomData.recruit_type - 1)));
                    m_uiBattleCondition.gameObject.SetActive(true);
                }
                else
                {
                    m_uiBattleCondition.gameObject.SetActive(false);
                }
                m_Timer.SetCount(item.roomData.left_time);
                // A left_time of zero or less is shown as 0 instead of a negative time.
                m_uiBattleTime.SafeText(CMNUtil.StrDateTimeMS(item.roomData.left_time > 0 ? item.roomData.left_time : 0));
                break;
            case EDispMode.eLog:
                m_objBattle.SetActive(false);
                m_objLog.SetActive(true);
                if( item.roomData.register )
                {
                    m_objFriend.SetActive(true);
                }
                else
                {
                    m_objFriend.SetActive(false);
                }
                // The play date and time go on two lines, both converted to local time from
                // play_date_timestamp.
                m_uiLogBattleTime.SafeText(CMNUtil.StrDateYMD_Local(item.roomData.play_date_timestamp) + "\n" + CMNUtil.StrDateTimeHM_Local(item.roomData.play_date_timestamp));
                // Results 0 and 3 both show the lose icon; a value outside 0–3 leaves the sprite
                // from the previous item in place.
                switch( item.roomData.result )
                {
                    case 1:
                        // 勝利
                        m_uiLogResult.spriteName = "mrk_icon_win";
                        break;
                    case 0:
                    case 3:
                        // 敗北
                        m_uiLogResult.spriteName = "mrk_icon_lose";
                        break;
                    case 2:
                        // 引き分け
                        m_uiLogResult.spriteName = "mrk_icon_draw";
                        break;
                }
                break;
        }
        m_ClickButtonFunction = item.onClickFunction;
    }

    private void CountUpdate()
    {
        // Negative counts are clamped so the label never shows a time below zero.
        int count = m_Timer.GetCount();
        if( count < 0 )
        {
            count = 0;
        }
        m_uiBattleTime.SafeText(CMNUtil.StrDateTimeMS(count));
    }

    private void CountEnd()
    {
    }

    protected override void OnItemHide(int index, Data item)
    {
    }

    protected override void OnItemRelease(int index, Data item)
    {
    }

    public void OnClickButton()
    {
        // Nothing happens if the last item had no callback; otherwise the callback gets this row's
        // index.
        if( m_ClickButtonFunction != null )
        {
            m_ClickButtonFunction(itemId);
        }
    }
}
