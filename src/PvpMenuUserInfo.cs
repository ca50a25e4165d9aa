/*
 * Shows the player's tournament standing, or a not-held message when there is no event or results
 * are being calculated. The standing covers grade, grade points, points to the next grade,
 * ranking, battle record and a progress slider. SetData picks one of the two panels from the
 * scene's event data, starts a countdown to the current schedule's Limit, and fills the labels
 * from the PvSUserData it is given. When that countdown ends, CountEnd switches to the not-held
 * panel without touching the labels. A player with no battles yet sees "--" in place of each
 * figure.
 */
using DrariLia;
using UnityEngine;
using LantaTec;

public class PvpMenuUserInfo : CMNBehaviour
{
    // 開催時調整部分
    [DisplayName("開催時オブジェ")]
    [SerializeField, BeginGroup("開催時")]          GameObject m_enableObj;

    [DisplayName("段位：テキストラベル")]
    [SerializeField]                                UILabel m_gradeTextLabel;
    [DisplayName("段位:値ラベル")]
    [SerializeField]                                UILabel m_gradeValueLabel;

    [DisplayName("段位ポイント:テキストラベル")]
    [SerializeField]                                UILabel m_gradePointTextLabel;
    [DisplayName("段位ポイント：値ラベル")]
    [SerializeField]                                UILabel m_gradePointValueLabel;
    [DisplayName("次の段位：テキストラベル")]
    [SerializeField]                                UILabel m_gradeNextTextLabel;
    [DisplayName("次の段位：値ラベル")]
    [SerializeField]                                UILabel m_gradeNextValueLabel;

    [DisplayName("順位：テキストラベル")]
    [SerializeField]                                UILabel m_RankTextLabel;
    [DisplayName("順位：値ラベル")]
    [SerializeField]                                UILabel m_RankValueLabel;

    [DisplayName("戦績ラベル")]
    [SerializeField]                                UILabel m_BattleCountLabel;

    [DisplayName("スライダー")]
    [SerializeField]                                UISlider m_gradePointSlider;
    [DisplayName("スライダー(変動部分)")]
    [SerializeField]    [EndGroup]                  GameObject m_gradePointObj;

    // 非開催時調整部分
    [DisplayName("開催時オブジェ")]
    [SerializeField, BeginGroup("非開催時")]        GameObject m_desableObj;
    [DisplayName("文言(大)")]
    [SerializeField]    [EndGroup]                  UILabel m_desableTextLabel;

    /// <summary>
    /// Created by the first SetData call that finds the event running, then reused and reset on
    /// later calls.
    /// </summary>
    private CountDownTimer m_Timer;

    private void LabelInit()
    {
        m_desableTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", 181220));
    }

    private void Awake()
    {
        // The not-held text is set once here and again whenever SetData takes the not-held path.
        LabelInit();
    }

    public void SetData(PvSUserData user)
    {
        var scene = PvpMenuScene.Instance as PvpMenuScene;
        // isEvent below is false both with no event data and while under_calculation is set.
        // isGrade separately needs IsEventOpen, so the event panel can be shown with its
        // grade-only parts hidden.
        PvSEventData eventData = scene.m_ServerData.m_PvSEventData;

        // 精算中かどうか
        bool isEvent = (eventData != null && !eventData.under_calculation);
        // 段位を表示する対象の期間かどうか
        bool isGrade = eventData != null && eventData.IsEventOpen;

        // 非開催部品のセット
        if( m_enableObj != null )
        {
            m_enableObj.SafeActive(isEvent);
        }
        if( m_desableObj != null )
        {
            m_desableObj.SafeActive(!isEvent);
        }

        if( isEvent )
        {
            if( m_Timer == null )
            {
                // countdownTimer
                m_Timer = gameObject.AddComponent<CountDownTimer>();
                m_Timer.m_CountEvent += CountUpdate;
                m_Timer.m_EndEvent += CountEnd;
            }
            // Resetting before SetCount makes a repeated SetData restart the countdown from the
            // current schedule's Limit instead of carrying on the old one.
            m_Timer.Reset();
            m_Timer.SetCount(scene.m_ServerData.m_PvSEventData.CurrentSchedule.Limit);

            if( user == null )
            {
                // With no user data the event panel stays shown, but its labels keep whatever they
                // showed before.
                return;
            }

            // A battle count of zero or less counts as not yet entered, and each figure below then
            // shows "--".
            bool isEntry = (user.battle_count <= 0);

            // 段位：テキスト
            if( m_gradeTextLabel != null )
            {
                // isGrade chooses between two header texts; the ranking header further down uses
                // the same switch.
                m_gradeTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", isGrade ? 181120 : 181230));
            }
            // 段位：値
            if( m_gradeValueLabel != null )
            {
                m_gradeValueLabel.SafeText(isEntry ? "--" : user.rank_name);
            }
            // 段位ポイント：テキスト
            if( m_gradePointTextLabel != null )
            {
                m_gradePointTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", 181121));
            }
            // 段位ポイント：値
            string gradePoint = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181122), user.point.ToString());
            if( isEntry )
            {
                gradePoint = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181122), "--");
            }
            if( m_gradePointValueLabel != null )
            {
                m_gradePointValueLabel.SafeText(gradePoint);
            }
            // 次の段位まで：テキスト
            if( m_gradeNextTextLabel != null )
            {
                m_gradeNextTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", 181123));
            }
            // 次の段位まで：値
            string gradeNextPoint = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181124), (user.point_next - user.point).ToString());
            // The next-grade figure is point_next minus point, so 1200 and 950 give 250. A
            // point_next of 0 or less, or a player with no battles, shows "--" instead.
            if( user.point_next <= 0 || isEntry )
            {
                gradeNextPoint = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181124), "--");
            }
            if( m_gradeNextValueLabel != null )
            {
                m_gradeNextValueLabel.SafeText(gradeNextPoint);
            }
            // 次の段位まで：テキスト：表示物
            if( m_gradeNextTextLabel != null )
            {
                // The next-grade text and value are hidden outside the grade period even though
                // their text was filled above.
                m_gradeNextTextLabel.gameObject.SafeActive(isGrade);
            }
            // 次の段位まで：値：表示物
            if( m_gradeNextValueLabel != null )
            {
                m_gradeNextValueLabel.gameObject.SafeActive(isGrade);
            }
            // 順位：テキスト
            if( m_RankTextLabel != null )
            {
                m_RankTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", isGrade ? 181125 : 181231));
            }
            // 順位：値
            string rankingPosition = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181126), user.ranking_position.ToString());
            // Players with no battles get "--" in the ranking format, while entered players with a
            // ranking_position of 0 or less get a separate text instead of a number.
            if( isEntry )
            {
                rankingPosition = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181126), "--");
            }
            else if( user.ranking_position <= 0 )
            {
                rankingPosition = DrariLia.TextData.GetText("PvpMenu", 181232);
            }
            if( m_RankValueLabel != null )
            {
                m_RankValueLabel.SafeText(rankingPosition);
            }
            // 戦績：テキスト
            string battleCount = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181127), user.battle_count.ToString(), user.battle_count_win.ToString());
            // The record format takes the total battle count first and the win count second.
            if( isEntry )
            {
                battleCount = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181127), "--", "--");
            }
            if( m_BattleCountLabel != null )
            {
                m_BattleCountLabel.SafeText(battleCount);
            }

            // スライダー(※パラメータは等分けされて移動する)
            if( user.point_next <= 0 )
            {
                // With no next grade the slider is drawn full, and m_gradePointObj keeps whatever
                // active state it had before.
                m_gradePointSlider.value = 1;
            }
            else
            {
                // Progress is measured inside the current grade band: point_start 800, point 950
                // and point_next 1200 give 150 / 400 = 0.375. The moving part is hidden unless the
                // ratio is above zero.
                float per = (float)(user.point - user.point_start) / (float)(user.point_next - user.point_start);
                m_gradePointSlider.value = per;

                m_gradePointObj.SafeActive(per > 0f);
            }
            // The whole slider shows only during the grade period, even though its value is always
            // set above.
            m_gradePointSlider.gameObject.SafeActive(isGrade);
        }
        else
        {
            // 非開催文言
            if( m_desableTextLabel != null )
            {
                m_desableTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", 181220));
            }
        }
    }

    /// <summary>
    /// Registered as the timer's per-tick handler, but it does nothing, so this panel shows no
    /// running countdown.
    /// </summary>
    public void CountUpdate()
    {
    }

    /// <summary>
    /// Hides the event panel once the schedule limit runs out; the labels are left as they were,
    /// and a later SetData can switch back.
    /// </summary>
    public void CountEnd()
    {
        // 非開催表示に切り替える
        if( m_enableObj != null )
        {
            m_enableObj.SafeActive(false);
        }
        if( m_desableObj != null )
        {
            m_desableObj.SafeActive(true);
        }
    }
}
