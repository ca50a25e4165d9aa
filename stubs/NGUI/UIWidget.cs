// Stand-in for NGUI's UIWidget: holds a widget's colour, size, depth and pivot (no drawing).
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;
	public int depth;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	// Nothing is drawn, so a widget never belongs to a draw call.
	public UIDrawCall drawCall { get { return null; } }

	// The pivot as a fraction of the size from the bottom-left corner.
	public Vector2 pivotOffset
	{
		get
		{
			int i = (int)pivot;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	public virtual void MarkAsChanged() { }

	public virtual void MakePixelPerfect() { }
}
