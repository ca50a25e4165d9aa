/*
 * Draws one page of the team list with its platoon name, status, panzer, seat icons and leader
 * skill, and forwards taps to the callbacks the controller put in Data. OnItemShow redraws
 * everything from the Data it receives and caches the callbacks, team and panzer for the button
 * handlers. Character icons arrive through ReceiveLinkPrefab and are matched to seats by their
 * index in that list. Lock toggles write directly into the team's character data, which is the
 * object held in the controller's working copy.
 */
using System.Collections.Generic;
using System;
using DrariLia;
using UnityEngine;
using LantaTec;

/// <summary>
/// 部隊編成画面のリストアイテム.
/// </summary>
public class FormationTeamCustomListItem : ListItemGeneric<FormationTeamCustomListItem.Data>
{
    /// <summary>
    /// Values for one page; the controller fills no, data and the callbacks.
    /// </summary>
    public struct Data
    {
        public string text;
        public bool selected;
        public int no;
        public TeamData data;
        public Action onClickButtonPanzer;
        public Action<SeatData, CharaData> onClickButtonChara;
        public Action onClickButtonAttackRange;
        public Action onToggleChangeLock;
        public Action<PanzerData> onLongPressPanzer;
        public Action<CharaData> onLongPressChara;
    }

    /// <summary>ウィジェットレイアウト.</summary>
    [Serializable]
    public struct LabelData
    {
        [DisplayName("FormationLabel")]
        public UILabel Formation;
        [DisplayName("AttackRangeLabel")]
        public UILabel AttackRange;
    }

    [DisplayName("部隊名")]
    [SerializeField]
    private UILabel m_LabelPlatoonName;

    /// <summary>チーム情報.</summary>
    [SerializeField]
    [DisplayName("チーム情報")]
    private DisplayTeamStatus m_TeamStatus;

    [DisplayName("PanzerIcon")]
    [SerializeField]
    private PanzerIcon m_PanzerIcon;

    [SerializeField]
    [DisplayName("戦車(設定なし)")]
    private GameObject m_ObjEmptyPanzer;

    [DisplayName("戦車(設定あり)")]
    [SerializeField]
    private GameObject m_ObjPanzer;

    [SerializeField]
    [DisplayName("攻撃範囲ボタン")]
    private UIButton m_ButtonAttackRange;

    [SerializeField]
    [DisplayName("スキルステータス")]
    private DisplaySkillStatus m_SkillStatus;

    [SerializeField]
    [DisplayName("必須表示")]
    private GameObject m_ObjIndispensable;
    /// <summary>
    /// Repositioned after seat icons are enabled or disabled.
    /// </summary>
    public UIGrid m_Grid;
    Action m_ClickButtonPanzer;
    Action m_ClickButtonAttackRangeFunction;
    Action m_ToggleChangeLock;
    Action<PanzerData> m_LongPressPanzerFunction;
    Action<CharaData> m_LongPressCharaFunction;

    /// <summary>
    /// Filled in arrival order by ReceiveLinkPrefab; the icon's index decides which seat it shows.
    /// </summary>
    List<CharaIcon> m_ListCharaIcon = new List<CharaIcon>();
    int m_TeamNo;
    TeamData m_TeamData;
    PanzerData m_PanzerData;
    /// <summary>ウィジェットレイアウト.</summary>
    [SerializeField]
    [DisplayName("Labels")]
    private LabelData m_Labels;

    //! ラベルデータ初期化
    private void InitLabel()
    {
        m_Labels.Formation.text = TextData.GetText("Formation", 60014);
        m_Labels.AttackRange.text = TextData.GetText("Common", 21119);
    }

    // コンテンツ側から貼り付けているPrefabに受け渡し.
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        m_ListCharaIcon.Add(param.gmo.GetComponent<CharaIcon>());
    }

    // 初期設定.
    protected override void OnItemShow(int index, Data item)
    {
        //! ラベルデータ初期化
        InitLabel();

        // The team number is kept even without team data, so the status display can show a page
        // for an empty team.
        m_TeamNo = item.no;
        m_TeamData = item.data;

        m_ClickButtonPanzer = item.onClickButtonPanzer;
        m_ClickButtonAttackRangeFunction = item.onClickButtonAttackRange;
        m_ToggleChangeLock = item.onToggleChangeLock;
        m_LongPressPanzerFunction = item.onLongPressPanzer;
        m_LongPressCharaFunction = item.onLongPressChara;

        if (m_TeamData != null)
        {
            m_LabelPlatoonName.SafeText(CMNUtil.StrFormat(TextData.GetText("Formation", 60100), m_TeamData.PlatoonNo.ToString()));
        }
        if (m_TeamStatus != null)
        {
            m_TeamStatus.SetData(m_TeamNo, m_TeamData, false);
        }

        m_PanzerData = null;
        if (m_TeamData != null && m_TeamData.panzer != null)
        {
            m_PanzerData = m_TeamData.panzer.data;
        }

        // Exactly one of the empty and filled panzer objects is active.
        if (m_PanzerData == null)
        {
            m_ObjEmptyPanzer.SafeActive(true);
            m_ObjPanzer.SafeActive(false);
        }
        else
        {
            m_ObjEmptyPanzer.SafeActive(false);
            m_ObjPanzer.SafeActive(true);
        }

        if (m_PanzerIcon != null)
        {
            m_PanzerIcon.SetData(m_PanzerData, EPanzerTextureType.eFullLD, false);
        }

        SeatData[] seatArray = null;

        // Without a panzer the required-mark is shown, the attack-range button is disabled and
        // seatArray stays null.
        if (m_PanzerData == null)
        {
            m_ObjIndispensable.SafeActive(true);
            if (m_ButtonAttackRange != null)
            {
                m_ButtonAttackRange.SetEnableAll(false);
            }
        }
        else
        {
            m_ObjIndispensable.SafeActive(false);
            if (m_ButtonAttackRange != null)
            {
                m_ButtonAttackRange.SetEnableAll(true);
            }
            seatArray = m_PanzerData.SeatArray;
        }

        ESeatType seatType;
        // Without seats, icon i is given seat type i + 1; captain, gunner and driver icons show
        // empty seats and the rest are disabled.
        if (seatArray == null)
        {
            for (int i = 0; i < m_ListCharaIcon.Count;++i )
            {
                var charaIcon = m_ListCharaIcon[i];
                if (charaIcon != null)
                {
                    seatType = (ESeatType)(i + 1);
                    switch (seatType)
                    {
                        case ESeatType.eCaptain:
                        case ESeatType.eGunner:
                        case ESeatType.eDriver:
                            if (charaIcon != null)
                            {
                                charaIcon.SetData(seatType, null, null, null, null);
                            }
                            break;
                        default:
                            if (charaIcon != null)
                            {
                                charaIcon.Disable();
                            }
                            break;
                    }
                }
            }
        }
        else
        {
            // Icon k shows the k-th seat of the panzer with the team character found for that seat
            // type, and icons past the last seat are disabled; five icons and four seats leave
            // icon 4 disabled. The code expects no more seats than collected icons.
            int charaIndex = 0;
            foreach (var seatData in seatArray)
            {
                seatType = (ESeatType)seatData.position_no;

                CharaIcon chara = m_ListCharaIcon[charaIndex];
                if (chara != null)
                {
                    TeamCharaData data = AppUtil.SearchTeamChara(m_TeamData.charaArray, seatType);
                    chara.SetData(seatData, data, item.onClickButtonChara, OnToggleChangeValueChara, m_LongPressCharaFunction);
                }
                ++charaIndex;
            }

            for (int i = charaIndex, imax = m_ListCharaIcon.Count; i < imax; ++i)
            {
                m_ListCharaIcon[i].Disable();
            }
        }

        if (m_Grid != null)
        {
            m_Grid.Reposition();
        }

        // The leader skill is shown only when the page has a team.
        if(m_TeamData != null && m_SkillStatus != null)
            m_SkillStatus.SetData(m_TeamData.LeaderSkill, m_TeamData.IsLeader);
    }

    // Item非表示時の処理.
    protected override void OnItemHide(int index, Data item)
    {
    }

    // 選択解除の処理.
    protected override void OnItemRelease(int index, Data item)
    {
    }

    /// <summary>
    /// The tap handlers forward to the controller and ignore a missing callback.
    /// </summary>
    public void OnClickButtonPanzer()
    {
        if (m_ClickButtonPanzer != null)
        {
            m_ClickButtonPanzer();
        }
    }

    public void OnClickButtonAttackRange()
    {
        if (m_ClickButtonAttackRangeFunction != null)
        {
            m_ClickButtonAttackRangeFunction();
        }
    }

    public void OnLongPressPanzer()
    {
        if (m_LongPressPanzerFunction != null)
        {
            // Passes the panzer cached at the last OnItemShow.
            m_LongPressPanzerFunction(m_PanzerData);
        }
    }

    public void OnLongPressChara(CharaData data)
    {
        if (m_LongPressCharaFunction != null)
        {
            m_LongPressCharaFunction(data);
        }
    }

    public void OnToggleChangeValuePanzer()
    {
    }

    /// <summary>
    /// Only a seat that holds a character and whose lock value actually changes is updated, and the
    /// controller is notified afterwards.
    /// </summary>
    public void OnToggleChangeValueChara(ESeatType pos, bool value)
    {
        TeamCharaData data = AppUtil.SearchTeamChara(m_TeamData.charaArray, pos);
        if (data != null && data.data != null && data.lock_recommend != value)
        {
            data.lock_recommend = value;
            if (m_ToggleChangeLock != null)
            {
                m_ToggleChangeLock();
            }
        }
    }
}
