/*
 * Shows the friend-code search popup: SetData fills the labels and input, stores the click
 * callback and hides the error label. OnClickOK rejects empty input with a warning, otherwise
 * hands the text to the callback and closes only when it returns true or no callback is set.
 * OnClickClose closes the popup and steps the current scene back one menu.
 */
using System;
using UnityEngine;

/// <summary> フレンド検索ダイアログ </summary>
public class FriendSearchDialog : WindowBase
{
	#region Menber

	[DisplayName("タイトルラベル")]
	[SerializeField] private UILabel m_uiTitle;

	[SerializeField]
	[DisplayName("メッセージラベル")]
	private UILabel m_uiMessage;

	[SerializeField]
	[DisplayName("ボタンラベル")]
	private UILabel m_uiButton;

	[DisplayName("入力制御")]
	[SerializeField] private UIInput m_uiInput;

	[SerializeField]
	[DisplayName("入力ラベル")]
	private UILabel m_uiInputLabel;

	[SerializeField]
	[DisplayName("エラーラベル")]
	private UILabel m_uiErrorLabel;


	/// <summary>
	/// Receives the entered code; its return value decides whether OnClickOK closes the dialog.
	/// </summary>
	private System.Func<string,bool>	m_ClickFunc;

	#endregion Menber

	#region Function

	public void	SetData( string title, string mess, string buttonText, string nonText, string inputText, System.Func<string, bool> clickFunc )
	{
		UILabelExtension.SafeText(m_uiTitle, title);
		UILabelExtension.SafeText(m_uiMessage, mess);
		UILabelExtension.SafeText(m_uiButton, buttonText);
		UILabelExtension.SafeText(m_uiInputLabel, nonText);
		if ( m_uiInput != null ) {
			m_uiInput.value	= inputText;
		}

		m_ClickFunc		= clickFunc;

		// Unlike the other labels, m_uiErrorLabel is used directly and must be assigned.
		m_uiErrorLabel.gameObject.SetActive( false );
	}

	public void SetDataWarning(string warningText)
	{
		UILabelExtension.SafeText(m_uiErrorLabel, warningText);

		m_uiErrorLabel.gameObject.SetActive(true);
	}

	/// <summary>
	/// ボタン押下
	/// </summary>
	public void OnClickOK()
	{
		if (string.IsNullOrEmpty(m_uiInput.value))
		{
			SetDataWarning(DrariLia.TextData.GetText("Friend", 130660));
			return;
		}

		bool isClose	= true;

		CMNDebug.Log( m_uiInput.value );
		if ( m_ClickFunc != null ) {
			// With no callback, isClose stays true and the dialog closes.
			isClose		= m_ClickFunc( m_uiInput.value );
		}

		if ( isClose ) {
			Close();
		}
	}

	public void OnClickClose()
	{
		Close();
		AppScene scene	= DrariLia.SceneBase.Instance as AppScene;
		// The cast assumes the current scene derives from AppScene; otherwise scene is null.
		scene.BackMenu(true);
	}

	#endregion Function
}
