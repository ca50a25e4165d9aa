/*
 * Shows a status message by writing the same text to a label and its outline label; Awake loads
 * the default message.
 */
using UnityEngine;
using DrariLia;


public class OperationWaitDialog : WindowBase
{
	[SerializeField]
	[DisplayName("操作状況テキスト")]
	private UILabel		m_uiText;
	
	[DisplayName("操作状況テキストアウトライン")]
	[SerializeField]
	private UILabel		m_uiTextOutline;
	
	// Use this for initialization
	void Awake()
	{
		SetData( TextData.GetText("PvpMenu", 180570) );
	}
	public void SetData( string mess )
	{
		m_uiText.SafeText( mess );
		m_uiTextOutline.SafeText( mess );
	}
}
