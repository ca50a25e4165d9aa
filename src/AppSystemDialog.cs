/*
 * Shows a modal error dialog for a failed HTTP request and decides what its one or two buttons do.
 * SetData turns the response code into a message and a dialog type through GetDialogData. It also
 * stores the request's details and lays out the buttons for that type. The button handlers are
 * wired in Awake or supplied through ReceiveLinkPrefab. Once a click passes the open/closing
 * guard, the handler re-sends the stored request, runs the caller's callbacks, starts the logout
 * flow or returns to the title scene, and then releases the requester and closes the window.
 * SetTextArgs must be called before SetData when the message takes an argument.
 */
using UnityEngine;
using DrariLia;

public class AppSystemDialog : DrariLia.WindowBase 
{
	//-------------------------------------------
	// @brief Inspector参照ラベル群
	//-------------------------------------------
	[SerializeField, DisplayName("メッセージ")]
	UILabel m_MessageLabel;

	//-------------------------------------------
	// @brief ボタン群
	//-------------------------------------------
	GameObject m_LeftButton;	
	/// <summary>
	/// Both references are set by Awake or ReceiveLinkPrefab. SetData mostly null-checks them
	/// before showing, hiding or moving them.
	/// </summary>
	GameObject m_RightButton;

	//-------------------------------------------
	// @brief ボタンの位置 
	//-------------------------------------------
	Vector3 m_DefaultLeftButtonPosition = new Vector3(0, 0, 0);
	/// <summary>
	/// These positions are captured when the buttons are found. The single-button layouts move a
	/// button to x = 0, so the two-button layouts put these values back to undo that.
	/// </summary>
	Vector3 m_DefaultRightButtonPosition = new Vector3(0, 0, 0);

	//-------------------------------------------
	// @brief ラベル群
	//-------------------------------------------	
	UILabel m_LeftButtonLabel;
	/// <summary>
	/// m_RightButtonLabel is filled by both Awake and ReceiveLinkPrefab, while m_LeftButtonLabel is
	/// filled only by ReceiveLinkPrefab.
	/// </summary>
	UILabel m_RightButtonLabel;

	//-------------------------------------------
	// @brief ダイアログの種類
	//-------------------------------------------	
	ErrorDialogSetting.EDialogType m_DialogType;

	//-------------------------------------------
	// @brief リクエスト情報
	//-------------------------------------------	
	HttpMsgPackRequest m_Request;
	/// <summary>
	/// These are copies of the failed request's arguments. They let OnRightButton pass the same
	/// action name, parameters, connecting flag, retry flag and server index to
	/// HttpRequestManager.Request again.
	/// </summary>
	object m_RequestParams;
	/// <summary>
	/// This is the caller's callback. The close paths call it with the failed request, and the
	/// retry paths hand it on to the newly issued request.
	/// </summary>
	System.Action<HttpMsgPackRequest> m_RequestFunction;
	bool m_RequestShowConnecting;
	bool m_RequestRetry;
	int m_RequestServerIndex;	

	//-------------------------------------------
	// @brief アクション名
	//-------------------------------------------
	string m_ActionName = string.Empty;
	
	//-------------------------------------------
	// @brief テキスト引数
	//-------------------------------------------
	string[] m_TextArgs;

	//-------------------------------------------
	// @brief クローズボタン
	//-------------------------------------------
	System.Action m_ClickCloseButtonFunction;

	//-------------------------------------------
	// @brief  Awake
	// 		// イベント設定
	//-------------------------------------------
	public override void Awake()
	{
		// The base setup runs before the buttons are looked up and wired.
		base.Awake ();

		// イベント設定
		int i = 0;
		// Buttons are taken in the order GetComponentsInChildren returns them. The first is wired
		// to OnLeftButton and every later one to OnRightButton. With three buttons, index 0
		// becomes the left button, indices 1 and 2 both call OnRightButton, and the last one ends
		// up stored in m_RightButton.
		UIButton[] buttons = this.gameObject.GetComponentsInChildren<UIButton>();
		for(int j = 0; j < buttons.Length; j++)
		{
			var ut = buttons[j];
			var et = new EventDelegate();
			et.target = this;
			et.methodName = i == 0? "OnLeftButton" : "OnRightButton";

			if(et.methodName == "OnLeftButton")
			{
				m_LeftButton = ut.gameObject;
				m_DefaultLeftButtonPosition = ut.transform.localPosition;
			}
			if(et.methodName == "OnRightButton")
			{
				m_RightButton = ut.gameObject;
				m_RightButtonLabel = ut.gameObject.GetComponentInChildren<UILabel>();
				m_DefaultRightButtonPosition = ut.transform.localPosition;
			}

			++i;
			// Add appends to onClick rather than replacing it, so handlers already on the button
			// still run.
			EventDelegate.Add(ut.onClick, et);
		}		
	}

	//-------------------------------------------
	// @brief ボタン参照
	//-------------------------------------------
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// Number 0 is the left button and 1 the right; any other number is ignored. This
		// overwrites whatever Awake found and also captures the child label and the position that
		// later layouts restore.
		if(param.number == 0)
		{
			m_LeftButton = param.gmo;
			m_LeftButtonLabel = m_LeftButton.GetComponentInChildren<UILabel>();
			m_DefaultLeftButtonPosition = m_LeftButton.transform.localPosition;
		}
		else if(param.number == 1)
		{
			m_RightButton = param.gmo;
			m_RightButtonLabel = m_RightButton.GetComponentInChildren<UILabel>();
			m_DefaultRightButtonPosition = m_RightButton.transform.localPosition;
		}
	}

	//-------------------------------------------
	// @brief ウィンドウを開いてダイアログの種類とメッセージを設定する
	// @param response リクエストレスポンス情報
	// @param callback OKを押した時のコールバック
	// @param function ダイアログクローズ時に実行したいメソッド
	//-------------------------------------------	
	public void SetData(HttpMsgPackRequest response, System.Action<HttpMsgPackRequest> callback = null, System.Action function = null, System.Action clickclose = null)
	{
		// Both the message and the button layout come from the response-code table.
		var setting = GetDialogData(response.ResponseCode, response.RequestRetry);

		SetData( response, setting, callback, function, clickclose );
	}

	//-------------------------------------------
	// @brief ウィンドウを開いてダイアログの種類とメッセージを設定する
	// @param response リクエストレスポンス情報
	// @param text メッセージ
	// @param callback OKを押した時のコールバック
	//-------------------------------------------	
	public void SetData(HttpMsgPackRequest response, string text, System.Action<HttpMsgPackRequest> callback = null, System.Action function = null, System.Action clickclose = null)
	{
		// Only the message is replaced, and the layout still follows the response code. For
		// example, code 102001 with custom text shows that text with the eClose single-button
		// layout.
		var setting = GetDialogData(response.ResponseCode, response.RequestRetry);

		// メッセージを上書き
		setting.message = text;

		SetData( response, setting, callback, function, clickclose );
	}

	//-------------------------------------------
	// @brief ウィンドウを開いてダイアログの種類とメッセージを設定する
	// @param response リクエストレスポンス情報
	// @param setting ダイアログ情報
	// @param callback OKを押した時のコールバック
	//-------------------------------------------	
	void SetData(HttpMsgPackRequest response, ErrorDialogSetting.DialogData data, System.Action<HttpMsgPackRequest> callback = null, System.Action function = null, System.Action clickclose = null)
	{
		// Stored because the button handlers run later and need the same request to report it or
		// re-send it.
		m_ActionName = response.ActionName;
		m_Request = response;
		m_RequestParams = response.RequestParams;
		m_RequestFunction = callback;
		m_RequestShowConnecting = response.NowRequestShowConnecting;
		m_RequestRetry = response.RequestRetry;
		m_RequestServerIndex = response.NowRequestUseServerIndex;

		// 真ん中に設定		
		m_MessageLabel.SafeText( data.message );

		// Only the listed types touch the buttons. A type without a case leaves them as a previous
		// call set them.
		m_DialogType = data.type;
		switch( m_DialogType )
		{
		// クローズボタン
		case ErrorDialogSetting.EDialogType.eClose:
			// The single button is centered by moving it to x = 0. The two-button cases restore
			// the saved positions afterwards.
			m_RightButton.SafeActive(false);			
			if(m_LeftButton != null)
			{
				m_LeftButton.SetActive(true);
				m_LeftButton.transform.SetLocalPositionX(0);
				
				m_LeftButtonLabel.SafeText(TextData.GetText("System", 10105));
			}
			break;

		// リトライボタン
		case ErrorDialogSetting.EDialogType.eRetry:
			if(m_LeftButton != null)
			{
				m_LeftButton.SetActive(false);
			}
			if(m_RightButton != null)
			{
				m_RightButton.SetActive(true);
				// Only the right button is shown, so every click goes through OnRightButton's
				// retry path.
				m_RightButton.transform.SetLocalPositionX(0);

				m_RightButtonLabel.SafeText(TextData.GetText("System", 10106));
			}			
			break;

		// リトライボタン、クローズボタン
		case ErrorDialogSetting.EDialogType.eRetryClose:
			if(m_RightButton != null)
			{
				m_RightButton.SetActive(true);
				// Both buttons go back to the captured positions, which undoes any centering left
				// over from an earlier call.
				m_RightButton.transform.localPosition = m_DefaultRightButtonPosition;

				m_RightButtonLabel.SafeText(TextData.GetText("System", 10106));
			}
			if(m_LeftButton != null)
			{
				m_LeftButton.SetActive(true);
				m_LeftButton.transform.localPosition = m_DefaultLeftButtonPosition;
				
				m_LeftButtonLabel.SafeText(TextData.GetText("System", 10105));
			}		
			break;

		// リトライボタン、タイトルに戻るボタン
		case ErrorDialogSetting.EDialogType.eRetryTitle:
			if(m_RightButton != null)
			{
				m_RightButton.SetActive(true);
				m_RightButton.transform.localPosition = m_DefaultRightButtonPosition;

				m_RightButtonLabel.SafeText(TextData.GetText("System", 10106));
			}
			if(m_LeftButton != null)
			{
				m_LeftButton.SetActive(true);
				m_LeftButton.transform.localPosition = m_DefaultLeftButtonPosition;
				
				// This is the same layout as eRetryClose; only the left label differs (10107
				// instead of 10105). OnLeftButton treats this type as a return to the title scene.
				m_LeftButtonLabel.SafeText(TextData.GetText("System", 10107));
			}		
			break;

		// タイトルに戻るボタン
		case ErrorDialogSetting.EDialogType.eTitle:
			// eTitle and eLogout use eClose's centered single-button layout; only the label and
			// the click actions differ.
			m_RightButton.SafeActive(false);			
			if(m_LeftButton != null)
			{
				m_LeftButton.SetActive(true);
				m_LeftButton.transform.SetLocalPositionX(0);
				
				m_LeftButtonLabel.SafeText(TextData.GetText("System", 10107));
			}	
			break;
		case ErrorDialogSetting.EDialogType.eLogout:
			m_RightButton.SafeActive(false);			
			if(m_LeftButton != null)
			{
				m_LeftButton.SetActive(true);
				m_LeftButton.transform.SetLocalPositionX(0);
				
				m_LeftButtonLabel.SafeText(TextData.GetText("System", 10104));
			}	
			// The caller's close and click-close actions are discarded. The logout action is
			// installed in their place, so it runs when the left button reaches m_CloseFunction.
			clickclose = function = () => { ZalvanorFeatures.Instance.OpenZalvanorLogout(true); };
			break;
		}

		// 常設の一回呼び出しメソッド
		m_CloseFunction				= function;
		m_ClickCloseButtonFunction	= clickclose;
	}


	//-------------------------------------------
	// @brief テキスト置換用引数を渡す
	// @param args.
	//-------------------------------------------
	public void SetTextArgs(params string[] args)
	{
		// GetDialogData formats codes 114002, 114003, 114004 and 114006 with m_TextArgs[0], and
		// SetData resolves the message immediately. This call must therefore come before SetData
		// for those codes.
		m_TextArgs = args;
	}

	//-------------------------------------------
	// @brief 左ボタン押下コールバック
	//-------------------------------------------	
	public void OnLeftButton()
	{
		// Clicks are ignored while the window is not open or is already closing. This prevents a
		// double tap from running the callbacks or releasing the requester twice.
		if (IsOpen == false || IsClosing) {
			return;
		}

		CMNDebug.Log("OnLeftButton: " + m_DialogType);

		// eRetry and eLogout have no case here and go straight to the shared tail. That tail
		// releases the requester, runs m_CloseFunction (the logout action for eLogout) and closes
		// the window.
		switch(m_DialogType)
		{
		// トップへ戻る
		case ErrorDialogSetting.EDialogType.eRetryTitle:
		case ErrorDialogSetting.EDialogType.eTitle:
			// Returns before m_CloseFunction. The title path frees the requester, then clears the
			// pending requests through ResetRequest.
			HttpRequestManager.SetUnuseRequester(m_Request);
			Close();	
			AppSystem.Instance.ResetRequest();
			(DrariLia.SceneBase.Instance as AppScene).ChangeScene("Title", null, true, true);
			return; // ここで終了
		
		// リトライして閉じる、もしくは結果次第で閉じる
		case ErrorDialogSetting.EDialogType.eRetryClose:
		case ErrorDialogSetting.EDialogType.eClose:
			{
				// 一回だけ呼び出し
				if( m_ClickCloseButtonFunction != null )
				{
					// The order is the click-close action, then the caller's callback with the
					// failed request, then the shared release-and-close tail.
					m_ClickCloseButtonFunction();
				}
				
				// リクエスト実行
				if( m_RequestFunction != null )
				{
					m_RequestFunction(m_Request);
				}
			}
			break;
		}

		// The requester is released only after the callbacks have used m_Request.
		HttpRequestManager.SetUnuseRequester(m_Request);

		// 一回だけ呼び出し
		if( m_CloseFunction != null )
		{
			m_CloseFunction();
		}

		Close();	
	}

	//-------------------------------------------
	// @brief 右ボタン押下コールバック
	//-------------------------------------------	
	public void OnRightButton()
	{
		// This guard works the same way as in OnLeftButton and stops a repeated click from
		// re-sending the request.
		if (IsOpen == false || IsClosing) {
			return;
		}

		CMNDebug.Log("OnRightButton: " + m_DialogType);
		
		// The retry types re-issue the request, while eClose and eTitle run the callbacks as the
		// left button does. eLogout has no case, so it only reaches the release and close steps.
		switch(m_DialogType)
		{
		// 左ボタン押下で閉じる
		case ErrorDialogSetting.EDialogType.eClose:
			{
				// 一回だけ呼び出し
				if( m_ClickCloseButtonFunction != null )
				{
					m_ClickCloseButtonFunction();
				}

				// リクエスト実行
				if( m_RequestFunction != null )
				{
					m_RequestFunction(m_Request);
				}
			}
			break;
		
		// リトライ
		case ErrorDialogSetting.EDialogType.eRetry:
			// This sends a new request with the stored arguments and the same callback. The old
			// requester is released only afterwards, at the tail.
			HttpRequestManager.Request(m_ActionName, m_RequestParams, m_RequestFunction, m_RequestShowConnecting, m_RequestRetry, m_RequestServerIndex);
			break;

		// リトライして閉じる、もしくは結果次第で閉じる
		case ErrorDialogSetting.EDialogType.eRetryClose:
			HttpRequestManager.Request(m_ActionName, m_RequestParams, m_RequestFunction, m_RequestShowConnecting, m_RequestRetry, m_RequestServerIndex);
			break;
		
		// リトライしてトップへ戻る、もしくは結果次第でトップへ戻る
		case ErrorDialogSetting.EDialogType.eRetryTitle:
			HttpRequestManager.Request(m_ActionName, m_RequestParams, m_RequestFunction, m_RequestShowConnecting, m_RequestRetry, m_RequestServerIndex);
			break;
		
		// 右ボタン押下で閉じる
		case ErrorDialogSetting.EDialogType.eTitle:
			{
				// 一回だけ呼び出し
				if( m_ClickCloseButtonFunction != null )
				{
					m_ClickCloseButtonFunction();
				}
				
				// リクエスト実行
				if( m_RequestFunction != null )
				{
					m_RequestFunction(m_Request);
				}
			}
			break;
		}

		HttpRequestManager.SetUnuseRequester(m_Request);

		// 一回だけ呼び出し
		if( m_CloseFunction != null )
		{
			m_CloseFunction();
		}

		Close();
	}


	//-------------------------------------------
	// @brief レスポンスコードから対応する Message と DialogType を返す
	// @param response_code response_code
	// @param retry 再接続用
	// @details 一般的な処理なのでこのクラスの責務ではないが、別のクラスで定義するとネイティブエラー対策が必要になる。
	// @details 緻密ではないのでリトライで終わるようなものは固定で処理する。
	//-------------------------------------------
	ErrorDialogSetting.DialogData GetDialogData(int response_code, bool retry)
	{
		// デフォルト
		ErrorDialogSetting.DialogData data = new ErrorDialogSetting.DialogData(TextData.GetText("System", 10010)/*再試行*/, ErrorDialogSetting.EDialogType.eTitle);

		// タイトルに戻る処理結果の場合は再試行できるように変更
		if( retry )
		{
			// The retry flag survives only for code 100, the one case that sets neither field;
			// every other case, including default, assigns its own type. For example, code 100
			// with retry true gives message 10010 and eRetryTitle. An unlisted code with retry
			// true gives eTitle unless AppSystem allows error retry.
			data.type = ErrorDialogSetting.EDialogType.eRetryTitle;
		}

		// ResponseCode に応じたダイアログを上書きする
		switch( response_code )
		{
		
		// 0x0A => 0009 アクセスの集中（バックエンド混雑）
		case ( 10 ):
			data.message = TextData.GetText("System", 10011);
			// IsExist is checked first, so Instance is never touched when AppSystem is absent; in
			// that case the dialog is eTitle.
			if( AppSystem.IsExist && AppSystem.Instance.IsErrorRetry )
			{
				data.type = ErrorDialogSetting.EDialogType.eRetryTitle;
			}
			else
			{
				data.type = ErrorDialogSetting.EDialogType.eTitle;
			}
			break;

		// レスポンスキャンセル
		case ( 100 ):
			// A cancelled response keeps the default message and type.
			break;

		// ログイン失敗
		case ( 101001 ):
		case ( 401 ):
			data.message = TextData.GetText("System", 10012);
			// Both codes use the logout layout, whose left button starts the logout flow installed
			// in SetData.
			data.type = ErrorDialogSetting.EDialogType.eLogout;
			break;
		case ( 100001 ):
			data.message = TextData.GetText("System", 100001);
			data.type = ErrorDialogSetting.EDialogType.eTitle;
			break;
		case ( 100002 ):
			data.message = TextData.GetText("System", 100002);
			data.type = ErrorDialogSetting.EDialogType.eTitle;
			break;
		case ( 100003 ):
			data.message = TextData.GetText("System", 100003);
			data.type = ErrorDialogSetting.EDialogType.eTitle;
			break;
		case ( 100004 ):
			data.message = TextData.GetText("System", 100004);
			data.type = ErrorDialogSetting.EDialogType.eTitle;
			break;
		case ( 101003 ):
			data.message = TextData.GetText("System", 101003);
			data.type = ErrorDialogSetting.EDialogType.eRetryTitle;
			break;

		// 依頼受注
		case ( 102001 ):
			data.message = TextData.GetText("System", 102001);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 102002 ):
			data.message = TextData.GetText("System", 102002);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 102003 ):
			data.message = TextData.GetText("System", 102003);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 102008 ):
			data.message = TextData.GetText("System", 102008);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;

		// フィートリクエスト登録
		case ( 103003 ):
			data.message = TextData.GetText("System", 103003);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 103103 ):
			data.message = TextData.GetText("System", 103103);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 103104 ):
			data.message = TextData.GetText("System", 103104);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;

		// 加入・脱退申請
		case ( 104008 ):
			data.message = TextData.GetText("System", 104008);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 104009 ):
			data.message = TextData.GetText("System", 104009);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 104010 ):
			data.message = TextData.GetText("System", 104010);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 104011 ):
			data.message = TextData.GetText("System", 104011);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;

		// 名刺使用
		case ( 105001 ):
			data.message = TextData.GetText("System", 105001);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 105002 ):
			data.message = TextData.GetText("System", 105002);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 105007 ):
			data.message = TextData.GetText("System", 105007);
			data.type = ErrorDialogSetting.EDialogType.eRetry;
			break;

		// スキル取得
		case ( 107007 ):
			data.message = TextData.GetText("System", 107007);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 107105 ):
			// Code 107105 shows text entry 103103.
			data.message = TextData.GetText("System", 103103);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 107111 ):
			data.message = TextData.GetText("System", 107111);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;

		// 社長レベル
		case ( 108208 ):
			data.message = TextData.GetText("System", 108208);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 108308 ):
			data.message = TextData.GetText("System", 108308);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;

		case ( 110006 ):
			// The only code that takes its text from the "Zalvanor" table.
			data.message = TextData.GetText("Zalvanor", 900015);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 111003 ):
			data.message = TextData.GetText("System", 111003);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 112002 ):
			data.message = TextData.GetText("System", 112002);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 112003 ):
			data.message = TextData.GetText("System", 112003);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 113005 ):
			data.message = TextData.GetText("System", 113005);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 114002 ):
			// This requires m_TextArgs to have been set by SetTextArgs with at least one element;
			// otherwise the indexing throws.
			data.message = CMNUtil.StrFormat(TextData.GetText("System", 114002), m_TextArgs[0]);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 114003 ):
			data.message = CMNUtil.StrFormat(TextData.GetText("System", 114003), m_TextArgs[0]);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 114004 ):
			data.message = CMNUtil.StrFormat(TextData.GetText("System", 114004), m_TextArgs[0]);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 114006 ):
			data.message = CMNUtil.StrFormat(TextData.GetText("System", 114006), m_TextArgs[0]);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 114009 ):
			data.message = TextData.GetText("System", 114009);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 114010 ):
			data.message = TextData.GetText("System", 114010);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 119002 ):
			data.message = TextData.GetText("System", 119002);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 119003 ):
			data.message = TextData.GetText("System", 119003);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;

		// ルーレットボーナスオープン
		case ( 122101 ):
			data.message = TextData.GetText("System", 122101);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;

		// ビッグルーレットボーナスオープン
		case ( 123001 ):
			data.message = TextData.GetText("System", 123001);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 123002 ):
			data.message = TextData.GetText("System", 123002);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;
		case ( 123003 ):
			data.message = TextData.GetText("System", 123003);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;


		case ( 904001 ): // キャンペーン
			// The text is the same as the default case, but the layout is always a single close
			// button, whatever AppSystem's retry setting is.
			data.message = TextData.GetText("System", 11000);
			data.type = ErrorDialogSetting.EDialogType.eClose;
			break;


		// 設定していないレスポンスコードは下記のデータを表示する
		default:
			// For unlisted codes, AppSystem decides between retry and title as it does for code
			// 10, and the retry argument is ignored.
			data.message = TextData.GetText("System", 11000);
			if( AppSystem.IsExist && AppSystem.Instance.IsErrorRetry )
			{
				data.type = ErrorDialogSetting.EDialogType.eRetryTitle;
			}
			else
			{
				data.type = ErrorDialogSetting.EDialogType.eTitle;
			}
			break;
		}

		// Inspectorで事前に設定した Dialog 情報を取得するかどうか
		bool isInspectorSetting = false;
		// An ErrorDialogSetting entry for the code replaces the whole result, message and type,
		// including any retry choice made above.
		if( CMNScriptableObject<ErrorDialogSetting>.Instance != null && CMNScriptableObject<ErrorDialogSetting>.Instance.ContainsErrorCode( response_code ) )
		{
			data = CMNScriptableObject<ErrorDialogSetting>.Instance.GetDialogData( response_code );
			isInspectorSetting = true;
		}

		CMNDebug.Log("ResponseCode: " + response_code + " DialogType: " + data.type + (isInspectorSetting ? " (From ErrorDialogSetting)" : string.Empty));

		return data;
	}

};
