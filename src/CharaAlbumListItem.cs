/*
 * Each list cell of the character album shows a full character texture and forwards clicks to the
 * callback stored in its Data. A cell whose entry is not registered has a black-tinted image and a
 * disabled button. The texture path built in OnItemShow is built the same way in OnItemHide, so
 * each show is paired with a matching hide. Compare is a static ordering over Data values.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// 生徒アルバムリストアイテム
/// </summary>
public class CharaAlbumListItem : CmnUnloadListItem<CharaAlbumListItem.Data>
{
    /// <summary>
    /// One value per list row, set by the album controller. The adapter stores these structs and
    /// returns copies of them.
    /// </summary>
    public struct Data
    {
        public bool                   selected;
        public int                    selectNumber;
        public LantaTec.AlbumCharaData  data;
        public Action<AlbumCharaData> onClickFunction;
    }

    private int                     itemId;
    [SerializeField, DisplayName("生徒画像")]
    private UITexture               m_TexChara = null;
    [SerializeField, DisplayName("ボタン")]
    private UIButton                m_ButtonListItem = null;

	private LantaTec.AlbumCharaData  		m_AlbumData         = null;
	private Action<AlbumCharaData> 		m_ClickButtonFunction    = null;

	protected override void Awake()
	{
		// Assigned before base.Awake so the field is already set when the base class
		// initialization runs.
		m_MainTexture = m_TexChara;
		base.Awake();
	}

	protected override void OnItemShow(int index, Data item)
	{
		// The row index is kept so SelectedItem can tell which adapter entry belongs to this cell.
		itemId = index;
        m_AlbumData = item.data;
        m_ClickButtonFunction       = item.onClickFunction;

        string texturePath = AppUtil.GetPathCharaTexture(m_AlbumData.resource,ECharaTextureType.eFull,m_AlbumData.resource_type);
        OnItemShowFunc(texturePath);
        
        if( m_AlbumData != null  && m_TexChara != null && m_ButtonListItem != null)
        {
            // Registered entries show in normal colours and can be clicked. Unregistered ones are
            // tinted black and their button is disabled.
            if(m_AlbumData.registered)
            {
                m_ButtonListItem.enabled = true;
                m_TexChara.color = UnityEngine.Color.white;
            }
            else
            {
                m_ButtonListItem.enabled = false;
                m_TexChara.color = UnityEngine.Color.black;
            }
        }
	}

    protected override void OnItemHide(int index, Data item)
    {	
        string texturePath = AppUtil.GetPathCharaTexture(item.data.resource,ECharaTextureType.eFull,item.data.resource_type);
        OnItemHideFunc(texturePath);
    }

	protected override void OnItemRelease(int index, Data item)
	{
	}

    private void SelectedItem()
	{
		for (int i = 0, max = parentAdapter.ItemCount; i < max; i++)
		{
			// Data is a struct, so each entry is read, changed and written back to the adapter.
			// Changing the copy alone would leave the adapter unchanged.
			Data data = (Data)parentAdapter[i];
			data.selected = (i == itemId);
			parentAdapter[i] = data;
		}
	}
	/// <summary>
	/// ボタン押下
	/// </summary>
	public void OnClickButton()
	{
        if( m_ClickButtonFunction  != null)
        {
            m_ClickButtonFunction(m_AlbumData);
        }
	}
	/// <summary>
	/// 比較関数
	/// </summary>
	public static int Compare(Data x, Data y)
    {
        if( x.data == null || y.data == null )
        {
            return -1;
        }
        int xValue = 0;
        int yValue = 0;
        ESortTypeParam sortType = (ESortTypeParam)RuntimeData.PanzerCatalogSortTypeParam;
        bool typeFlag = true;
        switch(sortType)
        {
            // プラスはアイテムが新しい順
            case ESortTypeParam.eDateUp:
            case ESortTypeParam.eDateDown:
                xValue = x.data.character_id;
                yValue = y.data.character_id;
                typeFlag = sortType == ESortTypeParam.eDateUp;
                break;
        }
        // Tie-breaking: when the keys are equal, item_id is compared, and then character_id if
        // item_id is also equal. For example, under eDateDown, ids 5 and 9 give 1 here, so 9 is
        // placed first.
        if (xValue  ==  yValue)
        {
            xValue = x.data.item_id;
            yValue = y.data.item_id;

            //アイテムが同じ時は図鑑IDを比較
            if(xValue == yValue)
            {
                xValue = x.data.character_id;
                yValue = y.data.character_id;
            }
        }

        if(typeFlag)
        {
            if (xValue  <  yValue )
            {
                return -1;
            }
            else if (xValue  >  yValue )
            {
                return 1;
            }
        }
        else
        {
            if (xValue  <  yValue )
            {
                return 1;
            }
            else if (xValue  >  yValue )
            {
                return -1;
            }
        }
  		return 0;
	}
}
