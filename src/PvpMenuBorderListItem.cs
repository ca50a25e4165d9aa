/*
 * Shows one PvP border value as a selectable list row. OnItemShow keeps a copy of the adapter's
 * entry, writes the value into a formatted label and switches between the selected and unselected
 * visuals. A click passes that stored value to the callback from the entry. The callback decides
 * what gets selected.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
public class PvpMenuBorderListItem : ListItemGeneric<PvpMenuBorderListItem.Data>
{
	public struct Data
	{
		public int				border;
		public bool				selected;

		public System.Action<int>	clickFunc;
	};

	// ----------------------------------------------------

	private Data				m_Data;

	[SerializeField, DisplayName("ラベル")]
	private UILabel				m_Label = null;
	[SerializeField, DisplayName("選択時")]
	private GameObject			m_ActiveObj = null;
	[SerializeField, DisplayName("非選択時")]
	private GameObject			m_DisableObj = null;

	// ----------------------------------------------------
	protected override void OnItemShow(int index, PvpMenuBorderListItem.Data item)
	{
		// A copy is kept so that OnClickButton can use the value and callback of the entry shown
		// last.
		m_Data = item;

		if (m_Label != null)
		{
			m_Label.SafeText(CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181343), m_Data.border.ToString()));
		}

		if (m_ActiveObj != null)
		{
			m_ActiveObj.SafeActive(m_Data.selected);
		}

		if (m_DisableObj != null)
		{
			m_DisableObj.SafeActive(!m_Data.selected);
		}
	}

	// ----------------------------------------------------
	protected override void OnItemHide(int index, PvpMenuBorderListItem.Data item)
	{
	}

	// ----------------------------------------------------
	protected override void OnItemRelease(int index, PvpMenuBorderListItem.Data item)
	{
	}

	// ----------------------------------------------------
	public void OnClickButton()
	{
		if (m_Data.clickFunc != null)
		{
			// Only the border value is passed on; the selected state is not changed here.
			m_Data.clickFunc(m_Data.border);
		}
	}
};
