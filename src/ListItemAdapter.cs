using UnityEngine;
using System;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// Paged list. Keeps the items' data and shows one page of it on rows made from a prefab; a row is
/// reused for another index as the list scrolls (OnItemShow for the index it takes, OnItemHide for
/// the one it leaves, OnItemRelease when the list is cleared).
/// Lines run down the view (m_Vertical) or across it; a line holds m_ItemPerLine items and a page
/// m_LinePerPage lines. The scroll position is the first line shown.
/// </summary>
public class ListItemAdapter : CMNBehaviour
{
	[SerializeField] private GameObject m_ItemPrefab = null;
	[SerializeField] private bool m_Vertical = true;
	[SerializeField] private int m_ItemPerLine = 1;
	[SerializeField] private int m_LinePerPage = 1;
	[SerializeField] private Vector2 m_ItemSize = new Vector2(100f, 100f);

	public event Action OnCreated;
	public event Action OnIndexChanged;
	public event Action OnLineChanged;
	public event Action OnPageChanged;
	public event Action OnStoppedScrolling;
	/// <summary>(min, outOfRange): the top (min) or bottom limit was reached (true) or left (false).</summary>
	public event Action<bool, bool> OnLimitScrolling;

	private List<object> m_Items = new List<object>();
	private List<GameObject> m_Rows = new List<GameObject>();
	private List<IListItem> m_RowItems = new List<IListItem>();
	private List<int> m_RowIndex = new List<int>();
	private int m_LineIndex = 0;
	private int m_TargetLine = -1;

	public object this[int index]
	{
		get { return m_Items[index]; }
		// Callers change an item's data through here (selection, display info, mode) and expect the row showing it to follow.
		set
		{
			m_Items[index] = value;
			int row = m_RowIndex.IndexOf(index);
			if (row >= 0 && m_RowItems[row] != null) m_RowItems[row].OnItemShow(index, value, this);
		}
	}

	public int ItemCount { get { return m_Items.Count; } }
	public int ItemPerPage { get { return ItemPerLine * LinePerPage; } }
	public int LinePerPage { get { return Math.Max(1, m_LinePerPage); } }
	public int LineCount { get { return (ItemCount + ItemPerLine - 1) / ItemPerLine; } }
	public int PageCount { get { return (LineCount + LinePerPage - 1) / LinePerPage; } }
	public int LineIndex { get { return m_LineIndex; } }
	public int Index { get { return m_LineIndex * ItemPerLine; } }
	/// <summary>The last page counts as shown once the bottom is reached, even when it is not full.</summary>
	public int PageIndex { get { return (IsScrollMaxLimid && PageCount > 0) ? PageCount - 1 : m_LineIndex / LinePerPage; } }
	public bool IsScrollMinLimid { get { return m_LineIndex <= 0; } }
	public bool IsScrollMaxLimid { get { return m_LineIndex >= MaxLine; } }
	/// <summary>True when the lines run vertically and there are more of them than fit on a page.</summary>
	public bool IsShouldMoveVertically { get { return m_Vertical && LineCount > LinePerPage; } }

	/// <summary>The list items of the rows shown (typed by the caller's use).</summary>
	public IEnumerable<dynamic> Behaviours
	{
		get
		{
			for (int i = 0; i < m_Rows.Count; ++i)
			{
				if (m_RowIndex[i] >= 0 && m_RowItems[i] != null)
				{
					yield return m_RowItems[i];
				}
			}
		}
	}

	private int ItemPerLine { get { return Math.Max(1, m_ItemPerLine); } }
	private int MaxLine { get { return Math.Max(0, LineCount - LinePerPage); } }

	public void Create<T>(T[] items, Comparison<T> compare = null)
	{
		Clear();
		foreach (var item in items)
		{
			m_Items.Add(item);
		}
		if (compare != null)
		{
			m_Items.Sort((a, b) => compare((T)a, (T)b));
		}
		Show();
		if (OnCreated != null) OnCreated();
		if (OnPageChanged != null) OnPageChanged();
	}

	public void Sort<T>(Comparison<T> compare)
	{
		m_Items.Sort((a, b) => compare((T)a, (T)b));
		Refresh();
	}

	/// <summary>Sort by a comparison given as a method group of the item's own type.</summary>
	public void Sort(Delegate compare)
	{
		m_Items.Sort((a, b) => (int)compare.DynamicInvoke(a, b));
		Refresh();
	}

	/// <summary>Hides and releases every row and forgets the items.</summary>
	public void Clear()
	{
		for (int i = 0; i < m_Rows.Count; ++i)
		{
			int index = m_RowIndex[i];
			if (index >= 0 && m_RowItems[i] != null)
			{
				m_RowItems[i].OnItemHide(index, m_Items[index], this);
				m_RowItems[i].OnItemRelease(index, m_Items[index], this);
			}
			ObjectManager.Destroy(m_Rows[i]);
		}
		m_Rows.Clear();
		m_RowItems.Clear();
		m_RowIndex.Clear();
		m_Items.Clear();
		m_LineIndex = 0;
		m_TargetLine = -1;
	}

	/// <summary>Shows the rows again with their current data.</summary>
	public void Refresh()
	{
		for (int i = 0; i < m_Rows.Count; ++i)
		{
			m_RowIndex[i] = -1;
		}
		Show();
	}

	/// <summary>Brings the scroll position back within the items after their number changed.</summary>
	public void ReCalcScrollLimit()
	{
		SetLine(m_LineIndex);
		Show();
		if (OnLimitScrolling != null)
		{
			OnLimitScrolling(true, IsScrollMinLimid);
			OnLimitScrolling(false, IsScrollMaxLimid);
		}
	}

	/// <summary>Transform of the row showing the item, or null while it is not shown.</summary>
	public Transform GetObject(int index)
	{
		int row = m_RowIndex.IndexOf(index);
		return row >= 0 ? m_Rows[row].transform : null;
	}

	public void ScrollByPage(int page)
	{
		m_TargetLine = -1;
		SetLine(page * LinePerPage);
		if (OnStoppedScrolling != null) OnStoppedScrolling();
	}

	/// <summary>Scrolls a line a frame until the line is the first one shown.</summary>
	public void SmoothScroll(int line)
	{
		m_TargetLine = Mathf.Clamp(line, 0, MaxLine);
	}

	public void SmoothScrollByPage(int page)
	{
		SmoothScroll(page * LinePerPage);
	}

	private void Update()
	{
		if (m_TargetLine < 0)
		{
			return;
		}
		SetLine(m_LineIndex + Math.Sign(m_TargetLine - m_LineIndex));
		if (m_LineIndex == m_TargetLine)
		{
			m_TargetLine = -1;
			if (OnStoppedScrolling != null) OnStoppedScrolling();
		}
	}

	private void SetLine(int line)
	{
		line = Mathf.Clamp(line, 0, MaxLine);
		if (line == m_LineIndex)
		{
			return;
		}
		int page = PageIndex;
		bool min = IsScrollMinLimid;
		bool max = IsScrollMaxLimid;
		m_LineIndex = line;
		Show();

		if (OnLineChanged != null) OnLineChanged();
		if (OnIndexChanged != null) OnIndexChanged();
		if (page != PageIndex && OnPageChanged != null) OnPageChanged();
		if (OnLimitScrolling != null)
		{
			if (min != IsScrollMinLimid) OnLimitScrolling(true, IsScrollMinLimid);
			if (max != IsScrollMaxLimid) OnLimitScrolling(false, IsScrollMaxLimid);
		}
	}

	/// <summary>Puts the items of the page from the scroll position on the rows, making rows as needed.</summary>
	private void Show()
	{
		for (int r = 0; r < ItemPerPage; ++r)
		{
			int index = Index + r;
			if (r >= m_Rows.Count)
			{
				if (index >= ItemCount || m_ItemPrefab == null)
				{
					break;
				}
				AddRow(r);
			}

			int old = m_RowIndex[r];
			if (old == index && index < ItemCount)
			{
				continue;
			}
			if (old >= 0 && old < ItemCount && m_RowItems[r] != null)
			{
				m_RowItems[r].OnItemHide(old, m_Items[old], this);
			}
			m_RowIndex[r] = -1;
			if (index < ItemCount)
			{
				m_Rows[r].SetActive(true);
				m_RowIndex[r] = index;
				if (m_RowItems[r] != null)
				{
					m_RowItems[r].OnItemShow(index, m_Items[index], this);
				}
			}
			else
			{
				m_Rows[r].SetActive(false);
			}
		}
	}

	private void AddRow(int slot)
	{
		GameObject row = ObjectManager.Instantiate(m_ItemPrefab, transform);
		row.name = m_ItemPrefab.name + slot;
		int line = slot / ItemPerLine;
		int column = slot % ItemPerLine;
		row.transform.localPosition = m_Vertical
			? new Vector3(column * m_ItemSize.x, -line * m_ItemSize.y, 0f)
			: new Vector3(line * m_ItemSize.x, -column * m_ItemSize.y, 0f);

		IListItem item = null;
		foreach (var behaviour in row.GetComponents<MonoBehaviour>())
		{
			if (behaviour is IListItem listItem)
			{
				item = listItem;
				break;
			}
		}
		m_Rows.Add(row);
		m_RowItems.Add(item);
		m_RowIndex.Add(-1);
	}
}
