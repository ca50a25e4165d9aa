/*
 * Runs the title scene's start-up. It loads the user save data and starts the BGM, then the Create
 * coroutine does the rest in order. That order is the server list request (skipped after a logout
 * from the app menu), the maintenance check, a cached text bundle load, and waits for outstanding
 * requests. Only then does it open the top menu, or the maintenance menu if play is not enabled.
 * Every request raises m_requestCheck before sending and its response handler lowers it, including
 * on failure. Responses write into m_ServerData, which the maintenance window reads when it is
 * opened.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;


/// <summary>
/// タイトル画面
/// </summary>
public class TitleScene : AppScene
{
	#region メニュー定義
	/// <summary>
	/// メニュー定義
	/// </summary>
	public enum EMenu
	{
		eTop,
		eMaintenance,
	};
	#endregion

	#region パラメータ
	public class TitleCtrlParam : CtrlParam
	{
		public TitleTopController.EType m_TitleType;
	}
	/// <summary>
	/// Replaced in Start by the control parameter stored in the scene params; a new one is created
	/// and stored there when none exists.
	/// </summary>
	public TitleCtrlParam m_SceneParam = new TitleCtrlParam() ;


	/// <summary>
	/// TitleSceneで使用するサーバーデータ
	/// </summary>
	public class TitleSeverData
	{
		/// <summary>
		/// Set to true only by a successful transfer response.
		/// </summary>
		public bool m_transfer = false;
		/// <summary>
		/// Stays false until a successful maintenance response says otherwise, so a failed check
		/// leaves Create opening the maintenance menu.
		/// </summary>
		public bool play_enable = false;
		public string maintenance_message;
		public int maintenance_type;
		public string transfer_code = string.Empty;
	}
	public TitleSeverData m_ServerData = new TitleSeverData();
	
	private TitleTopController m_CtrlTop;
	private TitleMaintenanceController m_Maintenance;

	/// <summary>
	/// A new GUID is made for each transfer request; it is written to the save data only when that
	/// transfer succeeds.
	/// </summary>
	private string m_PassPhrase = string.Empty;

	private SDUserData				m_UserData;

	/// <summary>
	/// Holds the request user id while the server list request is sent with id 0; the response puts
	/// it back.
	/// </summary>
	private static uint UserId;
	#endregion

	#region ハンドル
	/// <summary>
	/// 起動
	/// </summary>
	protected override void Awake()
	{
		CMNResources.UnloadAll( false );

		FirstAwake();

		base.Awake();
	}
	#endregion

	#region 開始/終了
	/// <summary>
	/// 開始
	/// </summary>
	protected override void Start()
	{
		base.Start();

		// デバッグ出力
		CMNDebug.Log("Title Start");

		// Header&footer error fix
		if (FrontMenu.IsExist)
		{
			FrontMenu.SwitchDisplayHeader(false, false);
			FrontMenu.SwitchDisplayFooter(false, false);
		}

		//データロード
		if (m_UserData == null)
		{
			// Loaded only once; the request methods below repeat this guard because they can run
			// before Start.
			SaveDataAccessor<SDUserData>.Load();
			m_UserData			= SaveDataAccessor<SDUserData>.Data;
		}

		// メニューID取得
		m_MenuId	= this.GetSceneParamMenuId();

		// パラメータ取得
		m_SceneParam	= this.GetSceneParamCtrl() as TitleCtrlParam;
		// Without this the scene would have no control parameter, and OpenTop reads m_TitleType
		// from it.
		if( m_SceneParam == null )
		{
			m_SceneParam	= new TitleCtrlParam();
			this.SetSceneParamCtrl( m_SceneParam );
		}

		AppUtil.LoadVolume();
		var bgm = CMNResources.Load("Sounds/BGM/main_theme", typeof(AudioClip)) as AudioClip;
		BGMPlayer.Play(bgm, true , 0.5f, 1.0f);
		
		// Partytrack起動
		Partytrack.start( 0, "YOUR_PARTYTRACK_APP_KEY" );

		// History is recorded only when the scene params do not enable going back.
		StartCoroutine( Create( !GetSceneParamBackEnable() ) );
	}

	/// <summary>
	/// 直接遷移してきた時の処理
	/// </summary>
	protected override void OnDirectStart()
	{
	}

	/// <summary>
	/// 作成完了
	/// </summary>
	protected IEnumerator Create( bool historyEnable = true )
	{
		// Zalvanor
		if (TitleTopController.IsFromAppMenuLogout == false)
		{
			// Skipped after a logout from the app menu, so the server URLs are not refreshed on
			// that path.
			RequestZalvanorloginGetList();

			// RequestZalvanorloginGetListの完了を待つ
			yield return StartCoroutine(RequestWait());
		}

		// メンテナンスチェック(updateMonitorの中でloginScene(メンテナンスの場合はメンテ画面のまま)へシーン遷移してる)
		RequestCheckMaintenance();
		
		// resource.textのロード
		FILE_LIST fileData = m_UserData.textFileData;
		// The text bundle is added only when the save data names a text file and that exact
		// version is already cached; otherwise the text data is left as it is.
		if ( fileData != null
		     && !string.IsNullOrEmpty(fileData.name)
		     && CMNResources.IsVersionCached(fileData.name + ResourceUtil.FormatFileExtension(fileData.type), fileData.ver))
		{
			CMNResources.Add(fileData.name, fileData, CMNResources.ResourcesData.TYPE.ASSET_BINARY);
			yield return StartCoroutine( CMNResources.yieldAssetBundle(this, "Text") );
			yield return StartCoroutine( TextData.LoadTextFile() );// テキストデータを手動で読み込む
		}

		// This second wait also covers the maintenance check sent above, so play_enable is final
		// when tested below.
		yield return StartCoroutine(RequestWait());

		// Overrides whatever menu ID came from the scene params.
		if (!m_ServerData.play_enable)
		{
			m_MenuId = (int)EMenu.eMaintenance;
		}

		// メニューを開く
		OpenMenu(m_MenuId, m_SceneParam, historyEnable);

		StartCoroutine( AfterStart() );
	}

	/// <summary>
	/// メニューを開く
	/// </summary>
	public override void OpenMenu( int menuId, CtrlParam ctrlParam = null, bool historyEnable = true , bool closeEnable = true )
	{
		base.OpenMenu( menuId, ctrlParam, historyEnable, closeEnable );

		// メニュー初期化
		switch( (EMenu)menuId )
		{
		case EMenu.eTop:
			AddMenu( OpenTop() );
			break;
		case EMenu.eMaintenance:
			AddMenu( OpenMaintenance() );
			break;
		}
	}

	/// <summary>
	/// このシーンを閉じる
	/// </summary>
	public override void CloseMenu( SceneParam prm )
	{
		base.CloseMenu(prm);

		// Clears the header back-button callback so it no longer acts on this scene once it is
		// closed.
		if (FrontMenu.IsExist && FrontMenu.Instance.Header != null)FrontMenu.Instance.Header.ButtonBackFunction = null;
	}
	#endregion

	#region トップメニュー
	/// <summary>
	/// トップメニューを開く
	/// </summary>
	WindowBase OpenTop()
	{
		// The window is built from the prefab once and reused; if the prefab link is missing, null
		// is returned and nothing opens.
		if( m_CtrlTop == null )
		{
			var link = this.GetLinkPrefab( "TitleTop" );
			if( link != null )
			{
				var obj = link.Create();
				m_CtrlTop = obj.GetComponent<TitleTopController>();
			}
		}

		if( m_CtrlTop != null )
		{
			m_CtrlTop.Open();
			m_CtrlTop.SetData( m_SceneParam.m_TitleType );
		}

		return m_CtrlTop;
	}
	#endregion


	#region メンテナンス
	/// <summary>
	/// メンテナンスを開く
	/// </summary>
	WindowBase OpenMaintenance()
	{
		// Same create-once pattern as OpenTop; SetData runs on every open, so the window always
		// shows the latest m_ServerData.
		if (m_Maintenance == null)
		{
			var link = this.GetLinkPrefab("CmnTitleMaintenance");
			if (link != null)
			{
				var obj = link.Create();
				m_Maintenance = obj.GetComponent<TitleMaintenanceController>();
			}
		}

		if (m_Maintenance != null)
		{
			m_Maintenance.Open();
			m_Maintenance.SetData();
		}

		return m_Maintenance;
	}
	#endregion

	#region リクエスト
	/// <summary>
	/// 引き継ぎコード取得
	/// </summary>
	public void RequestGetTransferCode()
	{
		if (m_UserData == null)
		{
			SaveDataAccessor<SDUserData>.Load();
			m_UserData = SaveDataAccessor<SDUserData>.Data;
		}

		// An unregistered user gets no request, and the counter is not raised.
		if (string.IsNullOrEmpty(m_UserData.user.passPhrase))
		{
			// 未登録
			return;
		}

		m_requestCheck++;
		RuntimeData.UserId = m_UserData.user.userID;
		HttpRequestManager.UserId = RuntimeData.UserId;

		RequestData_TitleGetTransferCode reqParam = new RequestData_TitleGetTransferCode();
		reqParam.pass_phrase = m_UserData.user.passPhrase;
		HttpRequestManager.Request(HttpRequestDefine.TITLE_GET_TRANSFER, reqParam, ResponseGetTransferCode);
	}

	/// <summary>
	/// The counter is lowered even on failure; transfer_code then keeps its previous value.
	/// </summary>
	private void ResponseGetTransferCode(HttpMsgPackRequest response)
	{
		var data = response.GetResponseData<ResponseData_TitleGetTransferCode>();
		if (data.isSuccess)
		{
			m_ServerData.transfer_code = data.transfer_code;
		}
		m_requestCheck--;
	}

	/// <summary>
	/// Zalvanor用
	/// </summary>
	public void RequestZalvanorloginGetList()
	{
		m_requestCheck++;

		RequestData_ZalvanorloginGetList reqParam	= new RequestData_ZalvanorloginGetList();
		reqParam.version = CMNScriptableObject<ApplicationSetting>.Instance.loginServerVersion;
		reqParam.platform = AppUtil.GetPlatform();

		// ZalvanorloginGetListならUserIdを使用しない
		// ユーザーIDをバックアップしてクリア
		UserId = HttpRequestManager.UserId;
		// The server list is fetched without a user id, so the current one is saved in the static
		// field first.
		HttpRequestManager.UserId = 0;
		HttpRequestManager.Request( HttpRequestDefine.ZALVANORLOGIN_GETLIST, reqParam, ResponseZalvanorLogin );
	}
	/// <summary>
	/// The user id is restored before anything else. A re-request triggered below by a changed
	/// login URL then backs up the real id, not 0.
	/// </summary>
	void ResponseZalvanorLogin( HttpMsgPackRequest response )
	{
		// ユーザーIDを戻す
		HttpRequestManager.UserId = UserId;

		ResponseData_ZalvanorloginGetList responseData = response.GetResponseData<ResponseData_ZalvanorloginGetList>();
		if( responseData.isSuccess )
		{
			NetworkSetting.NetworkInfo info = CMNScriptableObject<NetworkSetting>.Instance.useNetworkInfo;
			
			// A changed login URL calls RequestZalvanorloginGetList again before the decrement at
			// the end of this method. The counter therefore never reaches zero between the two
			// requests.
			ReplaceServerUrlIfNecessary(info, HttpRequestDefine.EServerIndex.LOGIN, responseData.login);
			ReplaceServerUrlIfNecessary(info, HttpRequestDefine.EServerIndex.APP, responseData.app);
			ReplaceServerUrlIfNecessary(info, HttpRequestDefine.EServerIndex.PVP, responseData.pvp);

			// The resource URL is only replaced by a non-empty value that differs.
			if (string.IsNullOrEmpty(responseData.res) == false && responseData.res != info.resUrl)
			{
				info.resUrl = responseData.res;
			}
		}

		m_requestCheck--;
	}
	/// <summary>
	/// サーバーIPアドレス治療前提のデータ取得
	/// </summary>
	private void ReplaceServerUrlIfNecessary(NetworkSetting.NetworkInfo networkInfo, HttpRequestDefine.EServerIndex serverIndex, string newServerUrl)
	{
		// Empty or unchanged URLs are ignored. A new login URL is stored and the list is fetched
		// again from that server, and other indexes update appUrlList in place.
		if (string.IsNullOrEmpty(newServerUrl) == false && newServerUrl != networkInfo.GetAppUrl((int)serverIndex))
		{
			if (serverIndex == HttpRequestDefine.EServerIndex.LOGIN)
			{
				networkInfo.loginUrl = newServerUrl;
				// 更新
				RequestZalvanorloginGetList();
			}
			else
			{
				networkInfo.appUrlList[(int)serverIndex] = newServerUrl;
			}
		}
	}

	/// <summary>
	/// メンテナンス状態取得
	/// </summary>
	public void RequestCheckMaintenance()
	{
		// The counter is raised first, before the save data is loaded.
		m_requestCheck++;
		if (m_UserData == null)
		{
			SaveDataAccessor<SDUserData>.Load();
			m_UserData = SaveDataAccessor<SDUserData>.Data;
		}

		// An unregistered user is checked with user id 0 and an empty pass phrase.
		if (string.IsNullOrEmpty(m_UserData.user.passPhrase))
		{
			// 未登録
			RuntimeData.UserId = 0;
			HttpRequestManager.UserId = 0;
		}
		else 
		{
			RuntimeData.UserId = m_UserData.user.userID;
			HttpRequestManager.UserId = RuntimeData.UserId;
		}

		RequestData_TitleCheckMaintenance reqParam = new RequestData_TitleCheckMaintenance();
		reqParam.pass_phrase = m_UserData.user.passPhrase;
		HttpRequestManager.Request(HttpRequestDefine.TITLE_CHECK_MAINTENANCE, reqParam, ResponseCheckMaintenance);
	}
	private void ResponseCheckMaintenance(HttpMsgPackRequest response)
	{
		var data = response.GetResponseData<ResponseData_TitleCheckMaintenance>();
		if (data.isSuccess)
		{
			m_ServerData.play_enable = data.play_enable;
			m_ServerData.maintenance_message = data.message;
			m_ServerData.maintenance_type = data.type;

			// シーン再生
			if (MenuId == (int)EMenu.eMaintenance)
			{
				if (data.play_enable)
				{
					// 普通
					OpenMenu((int)EMenu.eTop, true, true);
				}
				else
				{
					//　再チェックしても変わらなかった
					OpenMenu((int)EMenu.eMaintenance, true, true);
				}
			}
		}

		m_requestCheck--;
	}

	/// <summary>
	/// 引き継ぎ
	/// </summary>
	public void RequestTransfer(string _transfer_code)
	{
		// Unlike the other requests, this one sends no user id of its own; the response sets it.
		m_requestCheck++;
		RequestData_TitleTransfer reqParam = new RequestData_TitleTransfer();
		reqParam.transfer_code = _transfer_code;

		// passPhraseの生成
		m_PassPhrase = System.Guid.NewGuid().ToString();
		reqParam.pass_phrase = m_PassPhrase;

		reqParam.device_id = UnityEngine.SystemInfo.deviceUniqueIdentifier;
		reqParam.platform = AppUtil.GetPlatform();

		HttpRequestManager.Request(HttpRequestDefine.TITLE_TRANSFER, reqParam, ResponseTransfer);
	}
	public void ResponseTransfer(HttpMsgPackRequest response)
	{
		// Both the transport result and the server's own success flag must be true before anything
		// is changed.
		if (response.isSuccess)
		{
			var data = response.GetResponseData<ResponseData_TitleTransfer>();
			if (data.isSuccess)
			{
				// The user ID is applied to the runtime data, the request manager and the save
				// data together, so later requests and the next launch use the same account.
				RuntimeData.UserId = (uint)data.user_id;
				HttpRequestManager.UserId = RuntimeData.UserId;
				RuntimeData.AuthToken = data.auth_token;
				m_UserData.user.userID = (uint)data.user_id;
				m_UserData.user.passPhrase = m_PassPhrase;

				//チュートリアルの既読情報
				if (data.tutorial_state != null && data.tutorial_state.Length > 0)
				{
					foreach (var readFlag in data.tutorial_state)
					{
						m_UserData.user.SetTutorialReadFlag(readFlag);
					}
				}

				// Only the SDUserData save is written; other save data is left untouched.
				SaveDataAccessor<SDUserData>.Data		= m_UserData;	// 対象のSDだけ
				SaveDataAccessor.Save(typeof(SDUserData));

				var scene = SceneBase.Instance as TitleScene;
				scene.m_ServerData.m_transfer = true;
			}
		}
		// Lowered on every path, so a failed transfer still releases the waiting code.
		m_requestCheck--;
	}
	#endregion

}
