// Stand-in for NGUI's UITable: Reposition lays the active children out in rows of `columns`, each cell as large as its widgets.
using UnityEngine;

public class UITable : UIWidgetContainer
{
	public int columns;
	public Vector2 padding = Vector2.zero;

	public void Reposition()
	{
		float x = 0f, y = 0f, rowHeight = 0f;
		int col = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t);
			Vector3 pos = t.localPosition;
			pos.x = x + padding.x - b.min.x;
			pos.y = y - padding.y - b.max.y;
			t.localPosition = pos;
			x += b.size.x + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, b.size.y + padding.y * 2f);
			if (columns > 0 && ++col >= columns)
			{
				col = 0;
				x = 0f;
				y -= rowHeight;
				rowHeight = 0f;
			}
		}
	}
}
