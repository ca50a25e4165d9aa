/*
 * A window button shows a text label and, when clicked, passes back the id given in SetData. It
 * plays the inherited animation each time it is enabled. It also keeps a toggle and a recruit type
 * that other code can read or replace through its properties.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
public class PvpMenuConditionButtonController : WindowBase
{
	[SerializeField, DisplayName("ボタンラベル")]
	private UILabel				m_uiButton;
	[SerializeField, DisplayName("トグル")]
	private UIToggle			m_uiToggle;

	private int					m_Id;
	private System.Action<int>	m_ClickFunc;
	private int					m_RecruitType;

	// ----------------------------------------------------
	public UIToggle Toggle
	{
		set
		{
			m_uiToggle = value;
		}
		get
		{
			return m_uiToggle;
		}
	}

	// ----------------------------------------------------
	public int RecruitType
	{
		set
		{
			m_RecruitType = value;
		}
		get
		{
			return m_RecruitType;
		}
	}

	// ----------------------------------------------------
	public void OnEnable()
	{
		// The animation runs only when the inherited Animation reference is set.
		if(Animation)	Animation.Play();
	}
	public void OnDisable(){}

	// ----------------------------------------------------
	public void SetData(int no, string text, System.Action<int> clickFunc)
	{
		m_Id = no;
		m_ClickFunc = clickFunc;

		m_uiButton.SafeText(text);
	}

	// ----------------------------------------------------
	public void OnClickButton()
	{
		if(m_ClickFunc != null)
		{
			// The id from SetData is passed back, so one callback can serve several buttons.
			m_ClickFunc(m_Id);
		}
	}
};
