// Stand-in for NGUI's UIGrid: Reposition orders the active children and places them in cells.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out the children on a grid: GetChildList takes the active children, or all of them when
/// hideInactive is off, and sorts them. Reposition then places each one in a cell of cellWidth by
/// cellHeight, starting a new line after maxPerLine cells, shifts the whole grid by its pivot and
/// calls onReposition.
/// </summary>
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	// The children in their grid order.
	private List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return (index < list.Count) ? list[index] : null;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int perLine = (maxPerLine > 0) ? maxPerLine : list.Count;
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			pos.x = x * cellWidth;
			pos.y = -y * cellHeight;
			t.localPosition = pos;
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (arrangement == Arrangement.Horizontal)
			{
				if (++x >= perLine) { x = 0; ++y; }
			}
			else if (++y >= perLine) { y = 0; ++x; }
		}
		// Moves the cells so the pivot point of the whole grid sits at the grid's position.
		if (pivot != UIWidget.Pivot.TopLeft && list.Count > 0)
		{
			int i = (int)pivot;
			float dx = Mathf.Lerp(0f, maxX * cellWidth, (i % 3) * 0.5f);
			float dy = Mathf.Lerp(-maxY * cellHeight, 0f, 1f - (i / 3) * 0.5f);
			foreach (Transform t in list)
			{
				Vector3 pos = t.localPosition;
				pos.x -= dx;
				pos.y -= dy;
				t.localPosition = pos;
			}
		}
		if (onReposition != null) onReposition();
	}
}
