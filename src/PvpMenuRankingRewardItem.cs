/*
 * Builds one row of a ranking reward list: a rank range and up to three reward items. OnItemShow
 * picks one of two parallel widget groups, normal or "now", according to Data.nowEnable. It shows
 * only that group, fills its rank label and reward slots, and passes the first reward to that
 * group's icon. The icons are not serialized; they arrive at runtime through CreateActiveItemIcon
 * and CreateNonActiveItemIcon. OnItemShow also stores the row's Data, which OnClickButton later
 * hands to the row's callback.
 */
using System;
using UnityEngine;

public class PvpMenuRankingRewardItem : ListItemGeneric<PvpMenuRankingRewardItem.Data>
{
    /// <summary>
    /// Per-row payload: data holds the rank range and rewards, nowEnable selects the "now" widget
    /// group, and clickFunc receives data when the row is clicked.
    /// </summary>
    public struct Data
    {
        public LantaTec.PvSRewardData data;
        public bool nowEnable;
        public System.Action<LantaTec.PvSRewardData> clickFunc;
    }

    [SerializeField, DisplayName("通常親")
        , BeginGroup("通常")]
    private GameObject m_objNormal;
    [SerializeField, DisplayName("順位テキスト")]
    private UILabel m_uiRankingNumLabel;

    [SerializeField, DisplayName("報酬アイテム親１")]
    private GameObject m_objItem1Parent;
    [SerializeField, DisplayName("報酬アイテム名１")]
    private UILabel m_uiItem1Name;
    [SerializeField, DisplayName("報酬アイテム個数１")]
    private UILabel m_uiItem1Num;

    [SerializeField, DisplayName("報酬アイテム親２")]
    private GameObject m_objItem2Parent;
    [SerializeField, DisplayName("報酬アイテム名２")]
    private UILabel m_uiItem2Name;
    [SerializeField, DisplayName("報酬アイテム個数２")]
    private UILabel m_uiItem2Num;

    [SerializeField, DisplayName("報酬アイテム親３")]
    private GameObject m_objItem3Parent;
    [SerializeField, DisplayName("報酬アイテム名３")]
    private UILabel m_uiItem3Name;
    [SerializeField, DisplayName("報酬アイテム個数３")]
    private UILabel m_uiItem3Num;

    [SerializeField, DisplayName("グリッド"), EndGroup]
    private CMNUIGrid m_GridNormal;

    [SerializeField, DisplayName("現在親")
        , BeginGroup("現在")]
    private GameObject m_objNow;
    [SerializeField, DisplayName("順位テキスト")]
    private UILabel m_uiNowRankingNumLabel;

    [SerializeField, DisplayName("報酬アイテム親１")]
    private GameObject m_objNowItem1Parent;
    [SerializeField, DisplayName("報酬アイテム名１")]
    private UILabel m_uiNowItem1Name;
    [SerializeField, DisplayName("報酬アイテム個数１")]
    private UILabel m_uiNowItem1Num;

    [SerializeField, DisplayName("報酬アイテム親２")]
    private GameObject m_objNowItem2Parent;
    [SerializeField, DisplayName("報酬アイテム名２")]
    private UILabel m_uiNowItem2Name;
    [SerializeField, DisplayName("報酬アイテム個数２")]
    private UILabel m_uiNowItem2Num;

    [SerializeField, DisplayName("報酬アイテム親３")]
    private GameObject m_objNowItem3Parent;
    [SerializeField, DisplayName("報酬アイテム名３")]
    private UILabel m_uiNowItem3Name;
    [SerializeField, DisplayName("報酬アイテム個数３")]
    private UILabel m_uiNowItem3Num;

    [SerializeField, DisplayName("グリッド"), EndGroup]
    private CMNUIGrid m_GridNow;

    /// <summary>
    /// Filled only by the Create*ItemIcon callbacks and null until then; OnItemShow skips setting
    /// the icon while the chosen one is null.
    /// </summary>
    private RewardIcon m_RewardIconNonActive;
    private RewardIcon m_RewardIconActive;

    /// <summary>
    /// Keeps the last shown Data so OnClickButton can pass it to clickFunc.
    /// </summary>
    private Data m_Data;

    protected override void OnItemShow(int index, Data item)
    {
        m_Data = item;

        UILabel rankLabel;
        GameObject itemParent1;
        UILabel itemName1;
        UILabel itemNum1;
        GameObject itemParent2;
        UILabel itemName2;
        UILabel itemNum2;
        GameObject itemParent3;
        UILabel itemName3;
        UILabel itemNum3;
        RewardIcon itemIcon;
        CMNUIGrid nowGrid;
        // Maps every local to one widget group, so the rest of the method fills either group with
        // the same code.
        if (!item.nowEnable)
        {
            rankLabel = m_uiRankingNumLabel;
            itemParent1 = m_objItem1Parent;
            itemName1 = m_uiItem1Name;
            itemNum1 = m_uiItem1Num;
            itemParent2 = m_objItem2Parent;
            itemName2 = m_uiItem2Name;
            itemNum2 = m_uiItem2Num;
            itemParent3 = m_objItem3Parent;
            itemName3 = m_uiItem3Name;
            itemNum3 = m_uiItem3Num;
            itemIcon = m_RewardIconNonActive;
            nowGrid = m_GridNormal;
            m_objNormal.SafeActive(true);
            m_objNow.SafeActive(false);
        }
        else
        {
            rankLabel = m_uiNowRankingNumLabel;
            itemParent1 = m_objNowItem1Parent;
            itemName1 = m_uiNowItem1Name;
            itemNum1 = m_uiNowItem1Num;
            itemParent2 = m_objNowItem2Parent;
            itemName2 = m_uiNowItem2Name;
            itemNum2 = m_uiNowItem2Num;
            itemParent3 = m_objNowItem3Parent;
            itemName3 = m_uiNowItem3Name;
            itemNum3 = m_uiNowItem3Num;
            itemIcon = m_RewardIconActive;
            nowGrid = m_GridNow;
            m_objNormal.SafeActive(false);
            m_objNow.SafeActive(true);
        }

        // All three slots are hidden first, and only the slots that have data are turned back on.
        // A reused row that showed three rewards but now gets one therefore hides slots two and
        // three.
        itemParent1.SafeActive(false);
        itemParent2.SafeActive(false);
        itemParent3.SafeActive(false);
        var strRank = "";
        // Example: rank_from 3 and rank_to 3 use the one-argument format with "3". A range of 4 to
        // 10 uses the two-argument format with "4" and "10".
        if (item.data.rank_from == item.data.rank_to)
        {
            strRank = DrariLia.TextData.GetText("PvpMenu", 181310).StrFormat(item.data.rank_from.ToString());
        }
        else
        {
            strRank = DrariLia.TextData.GetText("PvpMenu", 181500).StrFormat(item.data.rank_from.ToString(), item.data.rank_to.ToString());
        }

        rankLabel.SafeText(strRank);
        // When itemDatas is null, every slot stays hidden and the grid is not repositioned.
        // Entries past the third are never shown.
        if (item.data.itemDatas != null)
        {
            if (item.data.itemDatas.Length >= 1)
            {
                var tmpItem = item.data.itemDatas[0];
                itemName1.SafeText(GetName(tmpItem));
                itemNum1.SafeText(DrariLia.TextData.GetText("PvpMenu", 181530).StrFormat(tmpItem.num.ToString()));
                itemParent1.SafeActive(true);
            }
            if (item.data.itemDatas.Length >= 2)
            {
                var tmpItem = item.data.itemDatas[1];
                itemName2.SafeText(GetName(tmpItem));
                itemNum2.SafeText(DrariLia.TextData.GetText("PvpMenu", 181530).StrFormat(tmpItem.num.ToString()));
                itemParent2.SafeActive(true);
            }
            if (item.data.itemDatas.Length >= 3)
            {
                var tmpItem = item.data.itemDatas[2];
                itemName3.SafeText(GetName(tmpItem));
                itemNum3.SafeText(DrariLia.TextData.GetText("PvpMenu", 181530).StrFormat(tmpItem.num.ToString()));
                itemParent3.SafeActive(true);
            }
            // Runs after the slots are toggled, so the grid lays out the final set of active
            // slots.
            nowGrid.Reposition();
        }
        // The icon shows only the first reward, even when two or three are listed.
        if (itemIcon != null && item.data.itemDatas != null && item.data.itemDatas.Length > 0)
        {
            itemIcon.SetData(item.data.itemDatas[0]);
        }
    }

    protected override void OnItemHide(int index, Data item)
    {

    }

    protected override void OnItemRelease(int index, Data item)
    {

    }

    /// <summary>
    /// GetComponent returns null if the linked object has no RewardIcon, and the icon step in
    /// OnItemShow is then skipped.
    /// </summary>
    public void CreateActiveItemIcon(LinkPrefab.SendParam param)
    {
        var icon = param.gmo.GetComponent<RewardIcon>();
        m_RewardIconActive = icon;
    }
    public void CreateNonActiveItemIcon(LinkPrefab.SendParam param)
    {
        var icon = param.gmo.GetComponent<RewardIcon>();
        m_RewardIconNonActive = icon;
    }

    /// <summary>
    /// The four equipment categories below show short_name; every other category shows name.
    /// </summary>
    private string GetName(LantaTec.ItemData _item)
    {
        LantaTec.ItemCategory category = (LantaTec.ItemCategory)_item.category;
        switch (category)
        {
            case LantaTec.ItemCategory.ePanzerBody:
            case LantaTec.ItemCategory.ePartsWeapon:
            case LantaTec.ItemCategory.ePartsArmor:
            case LantaTec.ItemCategory.ePartsDrive:
                return _item.short_name;
        }

        return _item.name;
    }

    /// <summary>
    /// Before any OnItemShow, m_Data is the default struct with a null clickFunc, so a click does
    /// nothing.
    /// </summary>
    public void OnClickButton()
    {
        if (m_Data.clickFunc != null)
        {
            m_Data.clickFunc(m_Data.data);
        }
    }
}
