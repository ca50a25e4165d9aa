/*
 * Controller for the result window that shows and hides its own object and handles the confirm
 * button. When WindowBase holds a close function, the button closes the window. Otherwise it opens
 * an OK dialog, creating it on first use and reusing it on later clicks.
 */
using System;
using DrariLia;
using Battle;
using UnityEngine;

/// <summary>
/// リザルト画面のコントローラ
/// </summary>
public class ResultWindowController : WindowBase, IWindowController
{
    #region private
	/// <summary>
	/// Created on the first click that needs it and kept for reuse.
	/// </summary>
	private AppDialog m_Dialog = null;
	#endregion

    #region Unity methods
	
	public override void Awake()
	{
		base.Awake();
	}
	#endregion

	#region IWindowController implements

    /// <summary>
    /// 表示する
    /// 
    /// NOTE:
    ///     自身のオブジェクトのアクティブ状態を設定する。
    ///     親のオブジェクトがアクティブでない場合は見えない場合があることに注意。
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }

	/// <summary>
	/// 表示しない
	/// 
	/// NOTE:
	///     自身のオブジェクトの非アクティブ状態を設定します。
	///     親のオブジェクトがアクティブでない場合は見えない場合があることに注意。
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
	}
	#endregion

	#region onEvents

	/// <summary>
	/// 「確認する」ボタン押下時の挙動
	/// </summary>
	public void OnClickButtonComplete()
	{
		// m_CloseFunction comes from WindowBase; when it is set, Close handles leaving the result
		// screen.
		if (this.m_CloseFunction != null)
		{
			this.Close();
		}
		else
		{
			// オーバーレイ用の表示、Dialog処理に接続
			if (null == this.m_Dialog)
			{
				Camera camera = DrariLia.SceneBase.Instance.FrontCamera();
				// The dialog is parented under the front camera's "Panel" child, or gets a null
				// parent when there is no front camera.
				this.m_Dialog = AppDialog.CreateDialog (AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", camera != null ? camera.transform.Find ("Panel") : null);
				this.m_Dialog.SetData (String.Empty, DrariLia.TextData.GetText("Battle", 50100), null);
				this.m_Dialog.SetButtonText (DrariLia.TextData.GetText("System", 10100), null);
			}
			// Opens the dialog on every click, including the first one that created it.
			this.m_Dialog.Open ();
		}
	}
	#endregion

}
