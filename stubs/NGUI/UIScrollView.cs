// Stand-in for NGUI's UIScrollView: holds its movement and scroll-bar settings and the bounds of its content (nothing is dragged here).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;

	// Told when the player starts dragging the content.
	public OnDragNotification onDragStarted;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Bounds mBounds;

	void Awake()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
	}

	// The bounds of the widgets inside, in the scroll view's own space.
	public virtual Bounds bounds
	{
		get
		{
			mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
			return mBounds;
		}
	}

	// Nothing is drawn, so there are no scroll bars to move.
	public virtual void UpdateScrollbars(bool recalculateBounds) { }
}
