/*
 * Shows a web page in a dialog. SetData stores the URL and optional POST body and sets OnOpen as
 * the open callback and CheckVisible as the top-update hook. OnOpen resizes the view, loads the
 * page with GET or POST, and shows it. The native view is hidden whenever the dialog is not the
 * top popup or is closing. The ChangeScene and OpenURL handlers close the dialog before leaving
 * it.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// webviewダイアログ
/// </summary>

public class WebViewDialog : WindowBase
{
	[SerializeField, DisplayName("タイトル")]
	private UILabel m_TitleLabel = null;

	[SerializeField, DisplayName("タイトル影")]
	private UILabel m_TitleShadowLabel = null;

	[SerializeField]
	private WebView m_WebView = null;

	private string m_OpenURL = string.Empty;
	/// <summary>
	/// Null or empty means the page is loaded by URL alone; any other value is sent with LoadPost.
	/// </summary>
	private string m_PostData = null;

	/// <summary>
	/// データを設定
	/// </summary>
	public void SetData(string url, string title, string postData = null)
	{
		m_OpenURL = url;
		m_OpenFunction = OnOpen;
		m_PostData = postData;
		m_TitleLabel.SafeText(title);
		m_TitleShadowLabel.SafeText(title);
		m_TopUpdateFunction = CheckVisible;
	}

	/// <summary>
	/// Close
	/// </summary>
	public override void Close(bool deleteEnable = false)
	{
		if( m_WebView != null )
		{
			// The view is hidden before the base close runs.
			m_WebView.Visible = false;
		}
		base.Close(deleteEnable);
	}
	
	/// <summary>
	/// ✕ボタン
	/// </summary>
	public void OnClickButtonClose()
	{
		Close();
	}

	/// <summary>
	/// コールバックで使うための関数
	/// </summary>
	private void OnOpen()
	{
		if( m_WebView != null )
		{
			// The view is resized before the page is loaded.
			m_WebView.Resize();
			if (string.IsNullOrEmpty(m_PostData))
			{
				m_WebView.Url = m_OpenURL;
			}
			else
			{
				m_WebView.LoadPost(m_OpenURL, m_PostData);
			}
			m_WebView.Visible = true;
		}
	}

	/// <summary>
	/// シーンを切り替える
	/// </summary>
	public void ChangeScene(string argument)
	{
		Close();
		
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		AppScene.SceneParam param = new AppScene.SceneParam();
		
		// The argument is used as the scene name. Only "Quest_Limited" gets a quest parameter with
		// limited set to true; every other name gets a default SceneParam.
		if( argument == "Quest_Limited" )
		{
			QuestScene.QuestCtrlParam questCtrlParam = new QuestScene.QuestCtrlParam();
			questCtrlParam.limited = true;
			param = new AppScene.SceneParam(0,questCtrlParam);
		}

		scene.ChangeScene(argument, param);
	}

	public void OpenURL(string argument)
	{
		Close();
		
		UnityEngine.Application.OpenURL(argument);
	}

	private void CheckVisible()
	{
		// Visibility is left unchanged during the open and close animations. At other times the
		// view is shown only while this dialog is the top popup.
		if (m_Opening || IsClosing)
		{
			return;
		}
		if (m_WebView != null)
		{
			m_WebView.Visible = (topPopup == this);
		}
	}
}
