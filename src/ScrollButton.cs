/*
 * Shows or hides left and right arrow buttons for a paged ListItemAdapter and scrolls it one page
 * per click. The adapter's created, page-changed and limit events keep the arrows in step with
 * scrolling done by dragging. EType sets the direction: eButton moves to the previous page on
 * left, and eTouch reverses both buttons so left moves to the next page.
 */
using UnityEngine;
using DrariLia;

public class ScrollButton : CMNBehaviour
{
	public enum EType
	{
		[DisplayName("左ボタンで左スクロール")]
		eTouch,
		[DisplayName("左ボタンで右スクロール")]
		eButton,
	}

	[DisplayName("スクロールタイプ")]
	public EType m_Type						= EType.eButton;
	public ListItemAdapter m_Adapter;
	public GameObject m_ObjButtonLeft;
	public GameObject m_ObjButtonRight;

	/// <summary>
	/// The page the arrows were last set for; when it differs from the adapter's page, a click
	/// scrolls to the adapter's current page instead of stepping.
	/// </summary>
	int m_LocalPageIndex					= 0;
	/// <summary>
	/// Set by a click so that the next limit event is ignored; a page change clears it.
	/// </summary>
	bool m_ClickButton						= false;

	// Use this for initialization
	void Awake ()
	{
		if( m_Adapter != null )
		{
			m_Adapter.OnCreated				+= OnCreated;
			m_Adapter.OnPageChanged			+= OnPageChanged;	
			m_Adapter.OnLimitScrolling		+= OnPageLimit;	
		}
		m_ObjButtonLeft.SafeActive( false );
		m_ObjButtonRight.SafeActive( false );
	}
	/// <summary>
	/// Hides the arrow that would point past an end: with eButton and 3 pages, page 0 shows only
	/// right and page 2 shows only left. eTouch swaps them, and 0 or 1 page hides both.
	/// </summary>
	void ChangeButton( int index, int count )
	{
		m_LocalPageIndex					= index;
		if( count <= 1 )
		{
			m_ObjButtonLeft.SafeActive(false);
			m_ObjButtonRight.SafeActive(false);
		}
		else if( m_Type == EType.eTouch )
		{
			if( index <= 0 )
			{
				m_ObjButtonLeft.SafeActive(true);
				m_ObjButtonRight.SafeActive(false);
			}
			else if( index >= count - 1 )
			{
				m_ObjButtonLeft.SafeActive(false);
				m_ObjButtonRight.SafeActive(true);
			}
			else
			{
				m_ObjButtonLeft.SafeActive(true);
				m_ObjButtonRight.SafeActive(true);
			}
		}
		else
		{
			if( index <= 0 )
			{
				m_ObjButtonLeft.SafeActive(false);
				m_ObjButtonRight.SafeActive(true);
			}
			else if( index >= count - 1 )
			{
				m_ObjButtonLeft.SafeActive(true);
				m_ObjButtonRight.SafeActive(false);
			}
			else
			{
				m_ObjButtonLeft.SafeActive(true);
				m_ObjButtonRight.SafeActive(true);
			}
		}
	}
	public void OnClickButtonArrowLeft()
	{
		if( m_Adapter != null )
		{
			int pageIndex					= 0;
			if( m_Type == EType.eTouch )
			{
				pageIndex = m_Adapter.PageIndex + 1;
				if( pageIndex >= m_Adapter.PageCount )
				{
					pageIndex = m_Adapter.PageCount - 1;
				}
			}
			else
			{
				pageIndex = m_Adapter.PageIndex - 1;
				if( pageIndex < 0 )
				{
					pageIndex = 0;
				}
			}
			if( m_LocalPageIndex != m_Adapter.PageIndex )
			{
				pageIndex = m_Adapter.PageIndex;
			}
			m_Adapter.SmoothScrollByPage( pageIndex );
			ChangeButton( pageIndex, m_Adapter.PageCount );
			m_ClickButton					= true;
		}
	}
	public void OnClickButtonArrowRight()
	{
		if( m_Adapter != null )
		{
			int pageIndex					= 0;
			if( m_Type == EType.eTouch )
			{
				pageIndex = m_Adapter.PageIndex - 1;
				if( pageIndex < 0 )
				{
					pageIndex = 0;
				}
			}
			else
			{
				pageIndex = m_Adapter.PageIndex + 1;
				if( pageIndex >= m_Adapter.PageCount )
				{
					pageIndex = m_Adapter.PageCount - 1;
				}
			}
			if( m_LocalPageIndex != m_Adapter.PageIndex )
			{
				pageIndex = m_Adapter.PageIndex;
			}
			m_Adapter.SmoothScrollByPage( pageIndex );
			ChangeButton( pageIndex, m_Adapter.PageCount );
			m_ClickButton					= true;
		}
	}
	void OnCreated()
	{
		ChangeButton( m_Adapter.PageIndex, m_Adapter.PageCount );
	}
	void OnPageChanged()
	{
		m_ClickButton						= false;
	}
	void OnPageLimit( bool min, bool outOfRange )
	{
		if( m_ClickButton )
		{
			m_ClickButton = false;
			return;
		}
		// When every item fits on one page the arrows are left as they are.
		if( m_Adapter.ItemCount <= m_Adapter.ItemPerPage )
		{
			return;
		}
		m_LocalPageIndex					= m_Adapter.PageIndex;
		// Past a limit only the arrow leading back is shown; at a first or last page limit without
		// passing it both show; otherwise the normal page rule applies.
		if( min && outOfRange )
		{
			m_ObjButtonLeft.SafeActive(false);
			m_ObjButtonRight.SafeActive(true);
		}
		else if( !min && outOfRange )
		{
			m_ObjButtonLeft.SafeActive(true);
			m_ObjButtonRight.SafeActive(false);
		}
		else if( m_Adapter.PageIndex <= 0 && min && !outOfRange )
		{
			m_ObjButtonLeft.SafeActive(true);
			m_ObjButtonRight.SafeActive(true);
		}
		else if( m_Adapter.PageIndex >= m_Adapter.PageCount - 1 && !min && !outOfRange )
		{
			m_ObjButtonLeft.SafeActive(true);
			m_ObjButtonRight.SafeActive(true);
		}
		else
		{
			ChangeButton( m_Adapter.PageIndex, m_Adapter.PageCount );
		}
	}
}
