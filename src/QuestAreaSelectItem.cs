/*
 * Shows one quest area in the area list: its name, campaign text, an end-time timer for limited
 * areas and a NEW, CLEAR or COMPLETE flag. It keeps the area and click callback from its item data
 * so that a button press can report that area back to the list's owner.
 */
using System;
using UnityEngine;
using LantaTec;

public class QuestAreaSelectItem : ListItemGeneric<QuestAreaSelectItem.Data>
{
    /// <summary>
    /// Item data built by the area list, with one entry per area.
    /// </summary>
    public struct Data
    {
        public AreaData area;
        public Action<AreaData> clickFunc;
        public bool limited;
        public bool selected;
    }

    [SerializeField]
    [DisplayName("エリア名表示用ラベル")]
    private CMNUILabel m_AreaNameLabel;
    [SerializeField]
    [DisplayName("キャンペーン表示用ラベル")]
    private CMNUILabel m_CampaignLabel;
    [BeginGroup("制御")]
    [SerializeField]
    [DisplayName("終了期限の制御")]
    [EndGroup]
	public TimeLimitTimer m_LimitTimer;
    [SerializeField]
    [BeginGroup("ステータス")]
    [DisplayName("NEW")]
    private GameObject m_NewObj;
    [SerializeField]
    [DisplayName("CLEAR")]
    private GameObject m_ClearObj;
    [SerializeField]
    [DisplayName("COMPLETE")]
    [EndGroup]
    private GameObject m_CompleteObj;

    private Action<AreaData> m_ClickButtonFunction;
    private AreaData m_Data;
    /// <summary>
    /// Status from StageSelectUtil; eOther shows none of the three flags.
    /// </summary>
    private AreaStatus m_Status = AreaStatus.eOther;

	// Init this item with item data.
	protected override void OnItemShow(int _depth, Data _itemData)
	{
		// Keeps the area and callback for OnClickButton; the timer gets data only for limited
		// items and is hidden for the rest.
		m_Data = _itemData.area;
        m_ClickButtonFunction = _itemData.clickFunc;

        m_AreaNameLabel.text = _itemData.area.area_name;
        m_CampaignLabel.text = _itemData.area.campaign_text;

        if (_itemData.limited)
        {
            m_LimitTimer.SetData(_itemData.area.TimeLimit);
        }
        m_LimitTimer.gameObject.SafeActive(_itemData.limited);

        m_Status = StageSelectUtil.GetAreaStatus(_itemData.area);
        // At most one of the three flags shows, matching the status.
        m_NewObj.SetActive(m_Status == AreaStatus.eNew);
        m_ClearObj.SetActive(m_Status == AreaStatus.eClear);
        m_CompleteObj.SetActive(m_Status == AreaStatus.eComplete);
	}


    protected override void OnItemHide(int _depth, Data _itemData)
    {
    }


    protected override void OnItemRelease(int _depth, Data _itemData)
    {
    }

    /// <summary>
    /// Reports the stored area to the callback; nothing happens when no callback was given.
    /// </summary>
    public void OnClickButton()
    {
        if (m_ClickButtonFunction != null)
        {
            m_ClickButtonFunction(m_Data);
        }
    }
}
