/*
 * A simple password dialog. SetData fills the title, message, button and placeholder texts and the
 * starting input, and stores a callback. OnClickOK hands the typed text to that callback and
 * closes unless the callback returns false.
 */
using System;
using UnityEngine;

using LantaTec;

public class PvpMenuPasswordController : AppWindowBase, IWindowController
{
	#region serialize
	[SerializeField, DisplayName("タイトルラベル")] UILabel m_uiTitle;
	[SerializeField, DisplayName("メッセージラベル")] UILabel m_uiMessage;
	[SerializeField, DisplayName("ボタンラベル")] UILabel m_uiButton;
	[SerializeField, DisplayName("入力制御")] UIInput m_uiInput;
	[SerializeField, DisplayName("入力ラベル")] UILabel m_uiInputLabel;
	#endregion

	#region memberValiable

	private Func<string, bool> m_ClickFunc = null;
	#endregion

	#region Window Operation
	public void Enable()
	{
		this.gameObject.SetActive(true);
	}


	public void Disable()
	{
		this.gameObject.SetActive(false);
	}


	/// <summary>
	/// Each call replaces the stored callback.
	/// </summary>
	public void SetData( string title, string mess, string buttonText, string nonText, string inputText, Func<string, bool> clickFunc )
	{
		m_uiTitle.SafeText( title );
		m_uiMessage.SafeText( mess );
		m_uiButton.SafeText( buttonText );
		m_uiInputLabel.SafeText( nonText );

		if( m_uiInput != null ) {
			m_uiInput.value = inputText;
		}

		m_ClickFunc = clickFunc;
	}

	/// <summary>
	/// With no callback the dialog closes right away; a false result keeps it open for another try.
	/// </summary>
	public void OnClickOK() {
		bool is_close = true;
		if( m_ClickFunc != null ) {
			is_close = m_ClickFunc(m_uiInput.value);
		}

		if( is_close ) {
			Close();
		}
	}

	public void OnClickClose() {
		Close();	
	}
	#endregion
}
