/*
 * Shows one entry of the repair tank list and tracks which entry is selected. OnItemShow caches
 * the row index, the tank and the click callback from the adapter's Data. A click rewrites every
 * Data in the adapter so that only this row is selected, then reports the tank id to the callback.
 * Compare orders the entries for the adapter.
 */
using UnityEngine;

public class PanzerRepairSelectPanzerListItem : ListItemGeneric<PanzerRepairSelectPanzerListItem.Data> {

	[SerializeField, DisplayName("PanzerIcon")]
	private PanzerIcon m_PanzerIcon;

	[SerializeField, DisplayName("選択カーソル")]
	private GameObject m_ObjSelect;

	private int itemId;

	private LantaTec.PanzerData m_PanzerData;

	private System.Action<int> m_ClickButtonFunction;

    protected override void OnItemShow(int index, Data item)
    {
		// The adapter index of this row; SelectedItem compares every index against it to decide
		// which row is selected.
		itemId = index;

		m_PanzerData = item.data;

		if (m_PanzerIcon != null) {
			m_PanzerIcon.SetData(m_PanzerData, LantaTec.EPanzerTextureType.eFullLD, false, 0f);
		}

		m_ObjSelect.SafeActive(item.selected);

		m_ClickButtonFunction = item.onClickFunction;
    }

    protected override void OnItemHide(int index, Data item)
    {
    }

    protected override void OnItemRelease(int index, Data item)
    {
    }

    /// <summary>
    /// A value type, so any change to one must be written back into the adapter to take effect.
    /// </summary>
    public struct Data {
		public bool selected;
		public int selectNumber;
		public LantaTec.PanzerData data;
		public System.Action<int> onClickFunction;
    }

	private void SelectedItem()
	{
        for (int i = 0, count = parentAdapter.ItemCount; i < count; ++i)
		{
			PanzerRepairSelectPanzerListItem.Data item = (PanzerRepairSelectPanzerListItem.Data)parentAdapter[i];

			item.selected = (i == itemId);

			
			// Needed because item is a copy of the stored struct; without this write-back the
			// selection would not change.
			parentAdapter[i] = item;
		}
	}

    public void OnClickButton()
    {
		SelectedItem();

		if (m_PanzerData != null && m_ClickButtonFunction != null) {
			m_ClickButtonFunction(m_PanzerData.tank_id);
		}
    }

	/// <summary>
	/// Items are ordered by remaining hp percentage, highest first, and ties are ordered by tank_id,
	/// smallest first. An item with null data returns -1.
	/// </summary>
	public static int Compare(PanzerRepairSelectPanzerListItem.Data x, PanzerRepairSelectPanzerListItem.Data y)
	{
		if (x.data == null || y.data == null) {
			return -1;
		}

		bool isIdCompare = false;

        // The hp percentage is floored to a whole number. For example, 45 of 60 gives 75, so it
        // sorts before a tank at 50; two tanks at 75 then order by tank_id, with 3 before 7.
        int x_val = Mathf.FloorToInt(((float)(x.data.hp_current) / (float)(x.data.MaxHp)) * 100);
        int y_val = Mathf.FloorToInt(((float)(y.data.hp_current) / (float)(y.data.MaxHp)) * 100);
		if (x_val == y_val) {
			x_val = x.data.tank_id;
			y_val = y.data.tank_id;
			isIdCompare = true;
		}

		if (isIdCompare) {
			if (x_val < y_val) {
				return -1;
			}
			else if (x_val > y_val) {
				return 1;
			}
		}
		else {
			if (x_val < y_val) {
				return 1;
			}
			else if (x_val > y_val) {
				return -1;
			}
		}

		return 0;
	}
}
