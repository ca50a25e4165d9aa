/// <summary>
/// 戦車ステータス表示用
/// </summary>

using UnityEngine;
using DrariLia;

/// <summary>
/// Fills a tank status panel from one tank data set, or from two to show a change, and takes up and
/// down indicator objects from LinkPrefab for six of the stat rows.
/// </summary>
public class DisplayPanzerStatus : CMNBehaviour
{
    [DisplayName("PanzerIcon")]
    public PanzerIcon m_PanzerIcon;
    [DisplayName("ランク")]
    public LantaTec.DisplayObjectChange m_ChangeRank;
    /// <summary>
    /// Endurance has two alternative displays: SetData uses m_GroupEndurance when its m_ObjTitle is
    /// set and falls back to m_ChangeEndurance otherwise. SetData reads m_GroupEndurance.m_ObjTitle
    /// without a null check, so m_GroupEndurance must be assigned even when only m_ChangeEndurance
    /// is used.
    /// </summary>
    [DisplayName("耐久力")]
    public LantaTec.DisplayObjectGroup m_GroupEndurance;
    [DisplayName("耐久力")]
    public LantaTec.DisplayObjectChange m_ChangeEndurance;
    [DisplayName("コスト")]
    public LantaTec.DisplayObjectChange m_ChangeCost;
    [DisplayName("攻撃")]
    public LantaTec.DisplayObjectChange m_ChangeAttack;
    [DisplayName("装甲")]
    public LantaTec.DisplayObjectChange m_ChangeArmor;
    [DisplayName("装填速度")]
    public LantaTec.DisplayObjectChange m_ChangeCharge;
    [DisplayName("照準")]
    public LantaTec.DisplayObjectChange m_ChangeSight;
    [DisplayName("機動")]
    public LantaTec.DisplayObjectChange m_ChangeMobile;
    [DisplayName("移動")]
    public LantaTec.DisplayObjectChange m_ChangeMove;
    [DisplayName("地形適正(タイトル)")]
    public UILabel m_LabelTitleAptitude;
    /// <summary>
    /// The two aptitude displays are optional because SetData null-checks them, while
    /// m_LabelTitleAptitude and m_LabelArrowAptitude are used without checks and must be assigned.
    /// </summary>
    [DisplayName("地形適正(前)")]
    public DisplayAptitude m_BeforeAptitude;
    [DisplayName("地形適正(後)")]
    public DisplayAptitude m_AfterAptitude;
    [DisplayName("地形適正(矢印)")]
    public UILabel m_LabelArrowAptitude;

    /// <summary>値をセットする。</summary>
    public void SetData(LantaTec.PanzerData before, LantaTec.PanzerData after = null)
    {
        // The icon always reflects before, even when after is given, and receives before as is
        // when it is null.
        if (m_PanzerIcon != null) m_PanzerIcon.SetData(before, LantaTec.EPanzerTextureType.eFullLD, false);

        // 型を指定して変数取得
        string strType = DrariLia.TextData.GetText("Common", 20002);
        string rank = DrariLia.TextData.GetText("Common", 21110);
        string cost = DrariLia.TextData.GetText("Common", 21111);
        string endurance = DrariLia.TextData.GetText("Common", 21106);
        string attack = DrariLia.TextData.GetText("Common", 21100);
        string armor = DrariLia.TextData.GetText("Common", 21101);
        string mobile = DrariLia.TextData.GetText("Common", 21102);
        string sight = DrariLia.TextData.GetText("Common", 21103);
        string move = DrariLia.TextData.GetText("Common", 21104);
        string charge = DrariLia.TextData.GetText("Common", 21105);
        string aptitude = DrariLia.TextData.GetText("Common", 21107);

        //ラベル内容
        m_LabelTitleAptitude.SafeText(aptitude);

        if (before == null)
        {
            if (after == null)
            {
                m_ChangeRank.SetTitleValue(rank, strType);
                m_ChangeCost.SetTitleValue(cost, strType);
                if (m_GroupEndurance.m_ObjTitle != null)
                {
                    m_GroupEndurance.SetTitleValue(endurance, strType);
                }
                else if (m_ChangeEndurance.m_ObjTitle != null)
                {
                    m_ChangeEndurance.SetTitleValue(endurance, strType);
                }
                m_ChangeAttack.SetTitleValue(attack, strType);
                m_ChangeArmor.SetTitleValue(armor, strType);
                m_ChangeMobile.SetTitleValue(mobile, strType);
                m_ChangeSight.SetTitleValue(sight, strType);
                m_ChangeMove.SetTitleValue(move, strType);
                m_ChangeCharge.SetTitleValue(charge, strType);
                // With no after data, the after aptitude is hidden through SetData(0, false) and
                // the arrow label is cleared, so only the before side shows.
                if (m_AfterAptitude != null) m_AfterAptitude.SetData(0, false);
                m_LabelArrowAptitude.SafeText(string.Empty);
            }
            else
            {
                // Rank goes through AppUtil.ConvertRankPanzer before display, while every other
                // stat passes its raw value.
                m_ChangeRank.SetTitleChangeValue(rank, strType, AppUtil.ConvertRankPanzer(after.Rank));
                m_ChangeCost.SetTitleChangeValue(cost, strType, after.Cost);
                if (m_GroupEndurance.m_ObjTitle != null)
                {
                    // The group receives both MaxHp and Hp, whereas m_ChangeEndurance receives
                    // only MaxHp.
                    m_GroupEndurance.SetTitleMaxValue(endurance, after.MaxHp, after.Hp);
                }
                else if (m_ChangeEndurance.m_ObjTitle != null)
                {
                    m_ChangeEndurance.SetTitleChangeValue(endurance, strType, after.MaxHp);
                }
                m_ChangeAttack.SetTitleChangeValue(attack, strType, after.Attack);
                m_ChangeArmor.SetTitleChangeValue(armor, strType, after.Defense);
                m_ChangeMobile.SetTitleChangeValue(mobile, strType, after.Evade);
                m_ChangeSight.SetTitleChangeValue(sight, strType, after.Hit);
                m_ChangeMove.SetTitleChangeValue(move, strType, after.Move);
                m_ChangeCharge.SetTitleChangeValue(charge, strType, after.LoadSpeed);
                if (m_AfterAptitude != null) m_AfterAptitude.SetData(after.Aptitude, true);
                m_LabelArrowAptitude.SafeText("→");
            }
            // Without before data the before aptitude is still shown, with 0 as its value.
            if (m_BeforeAptitude != null) m_BeforeAptitude.SetData(0, true);
        }
        else
        {
            if (after == null)
            {
                m_ChangeRank.SetTitleValue(rank, AppUtil.ConvertRankPanzer(before.Rank));
                m_ChangeCost.SetTitleValue(cost, before.Cost);
                if (m_GroupEndurance.m_ObjTitle != null)
                {
                    m_GroupEndurance.SetTitleMaxValue(endurance, before.MaxHp, before.Hp);
                }
                else if (m_ChangeEndurance.m_ObjTitle != null)
                {
                    m_ChangeEndurance.SetTitleValue(endurance, before.MaxHp);
                }
                m_ChangeAttack.SetTitleValue(attack, before.Attack);
                m_ChangeArmor.SetTitleValue(armor, before.Defense);
                m_ChangeMobile.SetTitleValue(mobile, before.Evade);
                m_ChangeSight.SetTitleValue(sight, before.Hit);
                m_ChangeMove.SetTitleValue(move, before.Move);
                m_ChangeCharge.SetTitleValue(charge, before.LoadSpeed);
                if (m_AfterAptitude != null) m_AfterAptitude.SetData(0, false);
                m_LabelArrowAptitude.SafeText(string.Empty);
            }
            else
            {
                m_ChangeRank.SetTitleChangeValue(rank, AppUtil.ConvertRankPanzer(before.Rank), AppUtil.ConvertRankPanzer(after.Rank));
                m_ChangeCost.SetTitleChangeValue(cost, before.Cost, after.Cost);
                // When both data sets are given, the endurance group shows before's MaxHp and Hp
                // and ignores after; only m_ChangeEndurance shows a change for endurance.
                if (m_GroupEndurance.m_ObjTitle != null)
                {
                    m_GroupEndurance.SetTitleMaxValue(endurance, before.MaxHp, before.Hp);
                }
                else if (m_ChangeEndurance.m_ObjTitle != null)
                {
                    m_ChangeEndurance.SetTitleChangeValue(endurance, before.MaxHp, after.MaxHp);
                }
                m_ChangeAttack.SetTitleChangeValue(attack, before.Attack, after.Attack);
                m_ChangeArmor.SetTitleChangeValue(armor, before.Defense, after.Defense);
                m_ChangeMobile.SetTitleChangeValue(mobile, before.Evade, after.Evade);
                m_ChangeSight.SetTitleChangeValue(sight, before.Hit, after.Hit);
                m_ChangeMove.SetTitleChangeValue(move, before.Move, after.Move);
                m_ChangeCharge.SetTitleChangeValue(charge, before.LoadSpeed, after.LoadSpeed);
                if (m_AfterAptitude != null) m_AfterAptitude.SetData(after.Aptitude, true);
                m_LabelArrowAptitude.SafeText("→");
            }
            if (m_BeforeAptitude != null) m_BeforeAptitude.SetData(before.Aptitude, true);
        }
    }

    /// <summary>
    /// Hides the handed object, then stores it as the up indicator of the row chosen by
    /// _prm.number. For a number that GetObjGroup does not map, the object stays hidden and is
    /// attached to no row.
    /// </summary>
    public void CreateUpObj(LinkPrefab.SendParam _prm)
    {
        _prm.gmo.SetActive(false);
        LantaTec.DisplayObjectChange l_obj = GetObjGroup(_prm.number);
        if (l_obj != null) l_obj.m_ObjUp = _prm.gmo;
    }
    /// <summary>
    /// Works like CreateUpObj but stores the object as the down indicator.
    /// </summary>
    public void CreateDownObj(LinkPrefab.SendParam _prm)
    {
        _prm.gmo.SetActive(false);
        LantaTec.DisplayObjectChange l_obj = GetObjGroup(_prm.number);
        if (l_obj != null) l_obj.m_ObjDown = _prm.gmo;
    }

    /// <summary>
    /// Maps 1 to attack, 2 to charge, 3 to sight, 4 to mobile, 5 to armor and 6 to move. Rank, cost
    /// and endurance have no number, so any other value, such as 0 or 7, returns null.
    /// </summary>
    LantaTec.DisplayObjectChange GetObjGroup(int _num)
    {
        switch (_num)
        {
            case 1: return m_ChangeAttack;
            case 2: return m_ChangeCharge;
            case 3: return m_ChangeSight;
            case 4: return m_ChangeMobile;
            case 5: return m_ChangeArmor;
            case 6: return m_ChangeMove;
        }
        return null;
    }

}
