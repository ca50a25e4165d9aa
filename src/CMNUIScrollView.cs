/*
 * A customised NGUI scroll view whose content bounds can be set from code. Once SetBounds runs,
 * the bounds getter returns the stored value instead of the one the base class computes, and the
 * scrollbars are refreshed.
 */
using UnityEngine;

/// <summary>
/// コンテンツサイズを独自で指定出来るようにカスタムしたScrollView
/// </summary>
[AddComponentMenu("NGUI/Interaction/Scroll View (DWLibrary)")]
public class CMNUIScrollView : UIScrollView
{
	public bool isProgrammableBounds;   // Boundsをプログラムから更新するかどうか

	// コンテンツサイズを返す
	override public Bounds bounds
	{
		get
		{
			if(isProgrammableBounds)
			{
				return mBounds;
			}
			else
			{
				return base.bounds;
			}
		}
	}

	// コンテンツサイズを指定する
	public void SetBounds(Bounds bounds)
	{
		mTrans = transform;
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		mBounds = bounds;
		// Once this flag is set, the bounds getter keeps returning mBounds. Nothing in this class
		// clears it again.
		isProgrammableBounds = true;

		UpdateScrollbars(false);			
	}
}
