// Stand-in for NGUI's NGUIMath: the bounds of the widgets under a transform.
using UnityEngine;

public static class NGUIMath
{
	// The rectangles of the active widgets under content, in relativeTo's local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(false))
		{
			if (!w.enabled) continue;
			Vector2 po = w.pivotOffset;
			float x0 = -po.x * w.width;
			float y0 = -po.y * w.height;
			Vector3[] corners = { new Vector3(x0, y0, 0f), new Vector3(x0 + w.width, y0 + w.height, 0f) };
			foreach (Vector3 c in corners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(c));
				if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}
}
