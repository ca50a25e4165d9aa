/*
 * Shifts all direct children so that their combined widget bounds sit at the chosen pivot relative
 * to this transform's origin. Reposition runs every frame, in edit mode too, but moves the
 * children only on the first call or when the bounds size or pivot has changed since the last
 * move.
 */
using UnityEngine;
using DrariLia;



[ExecuteInEditMode]
public class UIPivot : CMNBehaviour
{

	// VALIABLE ==================================================

	[DisplayName("ピボット位置"), SerializeField]
	Pivot pivot = Pivot.Center;

	// MEMBER ==================================================

	Transform myTransform;

	bool isInitialized = false;
	Pivot currentPivot = Pivot.Center;
	Vector3 currentSize = Vector3.zero;

	// METHOD ==================================================
	void Awake()
	{
		this.myTransform = this.transform;
	}
	void Update()
	{
		this.Reposition();
	}

	public void Reposition()
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(this.myTransform, this.myTransform);

		// Moving the children changes the bounds' center but not its size, so each change is
		// applied once instead of piling up every frame.
		if (!isInitialized || currentSize != b.size || currentPivot != pivot)
		{
			Vector3 pos = Vector3.zero;
			pos.x = b.size.x * 0.5f;
			pos.y = b.size.y * 0.5f;

			Vector3 cPos = Vector3.zero;
			// The offset first centers the bounds, then moves half the size toward the pivot's
			// edges. For bounds centered at (10,0) with size (100,50) and pivot TopLeft, cPos is
			// (40,-25), which puts the left edge at x 0 and the top edge at y 0.
			cPos -= b.center;
			if (pivot == Pivot.Left || pivot == Pivot.TopLeft || pivot == Pivot.BottomLeft)
			{
				cPos.x += pos.x;
			}
			else if (pivot == Pivot.Right || pivot == Pivot.TopRight || pivot == Pivot.BottomRight)
			{
				cPos.x -= pos.x;
			}
			if (pivot == Pivot.Top || pivot == Pivot.TopLeft || pivot == Pivot.TopRight)
			{
				cPos.y -= pos.y;
			}
			else if (pivot == Pivot.Bottom || pivot == Pivot.BottomLeft || pivot == Pivot.BottomRight)
			{
				cPos.y += pos.y;
			}



			for (int i = 0, imax = myTransform.childCount; i < imax; ++i)
			{
				Transform t = myTransform.GetChild(i);
				t.localPosition += cPos;
			}

			currentPivot = this.pivot;
			currentSize = b.size;
			isInitialized = true;
		}

	}



	// FUNCTION ==================================================
	public enum Pivot
	{
		[DisplayName("左上")]	TopLeft = 0,
		[DisplayName("上")]		Top,
		[DisplayName("右上")]	TopRight,
		[DisplayName("左")]		Left,
		[DisplayName("中央")]	Center,
		[DisplayName("右")]		Right,
		[DisplayName("左下")]	BottomLeft,
		[DisplayName("下")]		Bottom,
		[DisplayName("右下")]	BottomRight,
	}
}
