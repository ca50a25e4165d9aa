/*
 * A row of the gacha page list, driven by a ListItemGeneric adapter of Data entries. GachaContent
 * components from linked prefabs are collected through ReceiveLinkPrefab, and OnItemShow records
 * the row index and passes data1 and the click callback to the first collected content.
 */
using UnityEngine;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

public class GachaPageListItem : ListItemGeneric<GachaPageListItem.Data>
{
    public struct Data
    {
        public int id;
        public bool selected;
        public GachaData data1;
        public GachaData data2;
        public System.Action<int, GachaData.Gacha, EGachaCategory> onClickButton;
    }

    private int itemId;
    private List<GachaContent> m_ListContent = new List<GachaContent>();

    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        m_ListContent.Add(param.gmo.GetComponent<GachaContent>());
    }

    protected override void OnItemShow(int index, Data item)
    {
        // アイテム表示
        itemId = index;
        // Only the first linked content and data1 are used, so at least one ReceiveLinkPrefab call
        // must come before the row is shown.
        m_ListContent[0].SetData(item.data1, 0, item.onClickButton);
    }

    protected override void OnItemHide(int index, Data item)
    {
        // アイテム非表示
    }

    protected override void OnItemRelease(int index, Data item)
    {
        // アイテム破棄
    }

    private void SelectedItem()
    {
        // adapterから持ってくる
        for (int i = 0, max = parentAdapter.ItemCount; i < max; i++)
        {
            Data d = (Data)(GachaPageListItem.Data)parentAdapter[i];
            // Marks only the row last shown by this item as selected; Data is a struct, so each
            // changed copy must be written back into the adapter.
            d.selected = (i == itemId);
            parentAdapter[i] = d;
        }
    }

    public void OnClickButton()
    {
    }
}
