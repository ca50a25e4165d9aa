/*
 * Popup where the player types a code. SetData fills the labels, stores the yes and no callbacks,
 * collects the yes button's UIButton components once, and hooks CheckInput to the input's change
 * event. CheckInput enables those buttons only while the input is non-empty and hides the error
 * text on each change, and SetError lets the caller show it again. OK passes the input text to the
 * yes callback without closing; Close runs the no callback and then closes.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// コード入力ウィンドウコントローラー.
/// </summary>
public class TransferCodeInputController : WindowBase , IWindowController{

	//--------------------------------.
	//-	SerializeField.
	//--------------------------------.
	[SerializeField, DisplayName( "タイトルラベル" )]
	private UILabel m_TitleLabel = null;	//タイトル

	[SerializeField, DisplayName( "メッセージラベル" )]
	private UILabel m_MessageLabel = null;	//メッセージ

	[SerializeField, DisplayName( "ボタンラベル(はい)" )]
	private UILabel m_YesButtonLabel = null;	//ボタンテキスト1
	[SerializeField, DisplayName( "ボタンラベル(いいえ)" )]
	private UILabel m_NoButtonLabel = null;	//ボタンテキスト2

	[SerializeField, DisplayName( "エラーテキスト" )]
	private UILabel m_ErrorTextLabel = null;	//エラーテキスト

	[SerializeField, DisplayName( "入力" )]
	private UIInput m_Input = null;	//入力

	[SerializeField, DisplayName( "ボタン(はい)" )]
	private GameObject m_YesButtonObj = null;

	//--------------------------------.
	//-	Field.
	//--------------------------------.
	private UIButton[] m_YesButtonArray = null;

	//--------------------------------.
	//-	終了時実行.
	//--------------------------------.
	private System.Action<string> m_YesFunc;
	private System.Action m_NoFunc;

	//--------------------------------.
	//	Public.
	//--------------------------------.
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

	/// <summary>
	/// ポップアップウィンドウデータセット.
	/// </summary>
	/// <param name="_title">タイトル</param>
	/// <param name="_mess">メッセージ</param>
	/// <param name="_yesButtonText">はいボタンのテキスト</param>
	/// <param name="_noButtonText">いいえボタンのテキスト</param>
	/// <param name="_yesFunc">はいボタンの処理</param>
	/// <param name="_noFunc">いいえボタンの処理</param>
	public void SetData( string _title, string _mess, string _yesButtonText, string _noButtonText, string _errorText, System.Action<string> _yesFunc, System.Action _noFunc ) {

		//--------------------------------.
		//-	テキスト登録.
		//--------------------------------.
		m_TitleLabel.SafeText( _title );
		m_MessageLabel.SafeText( _mess );
		m_YesButtonLabel.SafeText( _yesButtonText );
		m_NoButtonLabel.SafeText( _noButtonText );
		m_ErrorTextLabel.SafeText( _errorText );

		//--------------------------------.
		//-	ボタンの処理登録.
		//--------------------------------.
		m_YesFunc = _yesFunc;
		m_NoFunc = _noFunc;

		// The UIButton components are gathered on the first SetData only; later calls reuse the
		// array.
		if( m_YesButtonObj != null && m_YesButtonArray == null ) {
			m_YesButtonArray = m_YesButtonObj.GetComponents<UIButton>();
		}

		// The delegate finds its target by method name, so renaming CheckInput would stop the hook
		// from firing without a compile error.
		var ed = new EventDelegate();
		ed.target = this;
		ed.methodName = "CheckInput";
		m_Input.onChange.Add( ed );
		m_Input.keyboardType = UIInput.KeyboardType.NamePhonePad;

		// Called once directly so the buttons match the current text; an empty field leaves yes
		// disabled.
		CheckInput();
	}

	/// <summary>
	/// 入力欄に値変更が起こった場合に実行される.
	/// </summary>
	public void CheckInput() {
		if( m_YesButtonArray != null ) {
			// Any non-empty text enables the buttons; the format is not checked here.
			var value = m_Input.value.Length > 0;
			foreach( var button in m_YesButtonArray ) {
				button.isEnabled = value;
			}
		}
		// The error text is hidden on every edit, so an old error disappears as soon as the player
		// types.
		m_ErrorTextLabel.gameObject.SetActive( false );
	}

	/// <summary>
	/// コード誤り.
	/// </summary>
	public void SetError( bool _flg ) {
		m_ErrorTextLabel.gameObject.SetActive( _flg );
	}


//--------------------------------.
//	Button(Function).
//--------------------------------.
	//--------------------------------.
	//-	はいボタン.
	//--------------------------------.
	public void OnClickOK() {

		//--------------------------------.
		//-	終了時実行関数判定 =>実行.
		//--------------------------------.
		if( m_YesFunc != null ) {
			// The window stays open, so the callback decides whether to close it or to call
			// SetError(true).
			m_YesFunc( m_Input.value );
		}
	}

	//--------------------------------.
	//-	いいえボタン.
	//--------------------------------.
	public void OnClickClose(){
		//--------------------------------.
		//-	終了時実行関数判定 =>実行.
		//--------------------------------.
		if( m_NoFunc != null ) {
			// The no callback runs before Close.
			m_NoFunc();
		}
		//--------------------------------.
		//-	画面を閉じる.
		//--------------------------------.
		Close();
	}

}
