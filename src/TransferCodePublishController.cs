/*
 * Popup that shows an issued code with a title and message. The copy button puts the code label's
 * text on the clipboard through NativeAccessor, and the close button closes the window. Each
 * frame, Update hides the message label while the base class's opening or closing flag is set.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// コード発行ウィンドウコントローラー.
/// </summary>
public class TransferCodePublishController : WindowBase , IWindowController{

	//--------------------------------.
	//-	SerializeField.
	//--------------------------------.
	[SerializeField, DisplayName( "タイトルラベル" )]
	private UILabel m_TitleLabel = null;	//タイトル

	[SerializeField, DisplayName( "メッセージラベル" )]
	private UILabel m_MessageLabel = null;	//メッセージ

	[SerializeField, DisplayName( "コード表示ラベル" )]
	private UILabel m_CodeLavel = null;	//コード

	//--------------------------------	
	//	Public.
	//--------------------------------	
	//--------------------------------.
	//-	開く.
	//--------------------------------.
	public void Enable() {
		gameObject.SetActive( true );	
	}

	//--------------------------------.
	//-	閉じる.
	//--------------------------------.
	public void Disable() {
		gameObject.SetActive( false );	
	}

	public void Update(){
		// Checked every frame, so the message reappears as soon as neither flag is set.
		bool open_close = (m_Opening || m_Closing);
		m_MessageLabel.gameObject.SafeActive( !open_close );
	}
	/// <summary>
	/// ポップアップウィンドウデータセット.
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="mess">メッセージ</param>
	/// <param name="code">コードテキスト</param>
	public void SetData( string title, string mess, string code ) {

		//--------------------------------.
		//-	テキスト登録.
		//--------------------------------.
		m_TitleLabel.SafeText( title );
		m_MessageLabel.SafeText( mess );
		m_CodeLavel.SafeText( code );
		
	}

	//--------------------------------	
	//	Button(Function).
	//--------------------------------	
	//--------------------------------.
	//-	閉じるボタン.
	//--------------------------------.
	public void OnClickClose(){
		//--------------------------------.
		//-	画面を閉じる.
		//--------------------------------.
		Close();
	}

	//--------------------------------.
	//-	コピーボタン.
	//--------------------------------.
	public void OnClickCopy(){
		// Copies the displayed label text, so what is copied is exactly what SetData put there.
		NativeAccessor.Clipboard = m_CodeLavel.text;
	}
}
