/*
 * Runs the friend screens: Start fetches the friend summary from the server, loads and plays
 * background music, and only then opens the menu chosen by m_MenuId. OpenMenu maps each EMenu
 * value to a path that usually sends a request, yields RequestWait and then shows a window, most
 * of them one shared FriendListController in different display modes. Server replies are written
 * into m_ServerData, whose single m_FriendList holds friends, pending requests or a search hit
 * depending on the last reply. Each request increments m_requestCheck and its response callback
 * decrements it whether or not it succeeded.
 */
using DrariLia;
using System;
using System.Collections;
using UnityEngine;
using LantaTec;


public class FriendScene : AppScene
{
	/// <summary>
	/// メニュー
	/// </summary>
	public enum EMenu
	{
		/// <summary>
		/// Callers pass these as ints, e.g. (int)EMenu.eFriendSearchList is 4 and is cast back in
		/// OpenMenu's switch.
		/// </summary>
		eTop,
		eFriendList,
		eFriendSearch,
		eFriendOfferList,
		eFriendSearchList,
	}

	/// <summary>
	/// フレンド情報
	/// </summary>
	public class FriendServerData
	{
		public string		m_FriendCode;					//!< フレンドコード
		public int			m_FriendNum = 0;				//!< フレンド所持数
		public int			m_FriendMax = 0;				//!< フレンド上限

		/// <summary>
		/// Shared by every list mode: ResponseFriendList stores friends here,
		/// ResponseFriendGetRequest, accept and deny store pending requests, and a search stores a
		/// one-element array.
		/// </summary>
		public FriendProfileData[]		m_FriendList  = null;

		public bool			m_NewFriend;					//!< フレンドニュー		
		public bool			m_NewFriendReq;					//!< リクエストニュー
	}

	/// <summary>
	/// シーンパラメータ
	/// </summary>
	public class FriendCtrlParam : CtrlParam
	{
		/// <summary>
		/// Set by the search, send, accept, deny and remove callbacks so a coroutine can check
		/// isSuccess after RequestWait.
		/// </summary>
		public HttpMsgPackRequest	m_Response;					//!< リクエストレスポンス

	}

	[HideInInspector]
	public FriendCtrlParam m_SceneParam = new FriendCtrlParam();

	[HideInInspector]
	public FriendServerData	m_ServerData = new FriendServerData();

	/// <summary>
	/// These window references are created from prefabs on first use and then reused on every later
	/// open.
	/// </summary>
	FriendTopController		m_CtrlTop	 = null;
	FriendListController	m_CtrlList	 = null;
	FriendSearchDialog		m_DialogSearch;
	AppDialog				m_Dialog	 = null;


	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void	Start()
	{
		base.Start();

		CMNDebug.Log("Friend Start");
		// GetSceneParamBackEnable is negated, so history is recorded only when it returns false.
		StartCoroutine( Create( !GetSceneParamBackEnable() ) );
	}

	/// <summary>
	/// create
	/// </summary>
	/// <returns>The create.</returns>
	protected IEnumerator	Create( bool historyEnable = true )
	{
		// The init reply fills the friend code and NEW flags that OpenTop passes to the top
		// window, so it is awaited before any menu opens.
		RequestFriendInit();
		yield return StartCoroutine( RequestWait() );

		yield return StartCoroutine(SoundManager.yieldGetSoundData("everyday_theme", SoundType.BGM, FinishLoadBGM));

		OpenMenu(m_MenuId, m_SceneParam, historyEnable);

		StartCoroutine(AfterStart());
	}

	private void FinishLoadBGM(DrariLia.SoundData data)
	{
		DrariLia.BGMPlayer.Play(data, true);
	}

	/// <summary>
	/// 画面を開く
	/// </summary>
	/// <param name="menuId">Scene.</param>
	public override void		OpenMenu( int menuId, CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true )
	{
		base.OpenMenu( menuId, ctrlParam, historyEnable, closeEnable );

		// A menu id with no matching case opens nothing beyond what base.OpenMenu does.
		switch ( (EMenu)menuId ) {
		case EMenu.eTop:
			AddMenu( OpenTop() );
			break;

		case EMenu.eFriendList:
			StartCoroutine( yieldOpenList() );
			break;

		case EMenu.eFriendSearch:
			StartCoroutine( yieldOpenSearch() );
			break;

		case EMenu.eFriendSearchList:
			StartCoroutine( yieldOpenSearchList() );
			break;

		case EMenu.eFriendOfferList:
			StartCoroutine( yieldOpenOfferList() );
			break;
		}
	}

	/// <summary>
	/// Uses this scene's own m_SceneParam as the control parameter.
	/// </summary>
	public override void OpenMenu(int menuId, bool historyEnable = true, bool closeEnable = true)
	{
		OpenMenu(menuId, m_SceneParam, historyEnable, closeEnable);
	}

	/// <summary>
	/// 画面を閉じる
	/// </summary>
	/// <param name="prm">Scene parameter.</param>
	public override void		CloseMenu( SceneParam prm )
	{
		base.CloseMenu( prm );
	}

	#region window

	/// <summary>
	/// 開く
	/// </summary>
	WindowBase	OpenTop()
	{
		//	プレハブ生成
		if ( m_CtrlTop == null ) {
			// If the prefab lookup fails, m_CtrlTop stays null and OpenTop returns null.
			LinkPrefab	prefab = GetLinkPrefab( "FriendTop" );
			if ( prefab != null ) {
				m_CtrlTop	= prefab.Create().GetComponent<FriendTopController>();
			}
		}

		if ( m_CtrlTop != null ) {
			m_CtrlTop.Open();
			// Flags come from the last init or list reply, e.g. after ResponseFriendList
			// m_NewFriend is false.
			m_CtrlTop.SetData( m_ServerData.m_FriendCode, m_ServerData.m_NewFriend, m_ServerData.m_NewFriendReq );
		}

		return m_CtrlTop;
	}
	/// <summary>
	/// 開く
	/// </summary>
	IEnumerator	yieldOpenList()
	{
		// Fetches the friend list before the window is built, so SetData below receives the fresh
		// array and count.
		RequestFriendList();
		yield return StartCoroutine( RequestWait() );

		AddMenu( OpenList() );
	}

	/// <summary>
	/// 開く
	/// </summary>
	WindowBase	OpenList()
	{
		//	プレハブ生成
		if ( m_CtrlList == null ) {
			LinkPrefab	prefab = GetLinkPrefab( "FriendList" );
			if ( prefab != null ) {
				m_CtrlList	= prefab.Create().GetComponent<FriendListController>();
			}
		}

		if ( m_CtrlList != null ) {
			m_CtrlList.Open();
			m_CtrlList.SetData( FriendUserListItem.EDispMode.eFriend, m_ServerData.m_FriendList, m_ServerData.m_FriendNum, m_ServerData.m_FriendMax );
		}

		return m_CtrlList;
	}

	/// <summary>
	/// 開く
	/// </summary>
	IEnumerator	yieldOpenSearch()
	{
		// When the list is on screen, yields one frame at a time until CheckAnimation reports
		// false, and only then swaps content.
		if (m_CtrlList != null && m_CtrlList.gameObject.activeInHierarchy)
		{
			while (m_CtrlList.CheckAnimation())
			{
				yield return 1;
			}
		}

		// Sends no request of its own; only waits on RequestWait before opening the search.
		yield return StartCoroutine(RequestWait());

		AddMenu(OpenSearch());
	}

	/// <summary>
	/// 開く
	/// </summary>
	WindowBase	OpenSearch()
	{
		// Cleared so the list opens empty and yieldRequestFriendSearch can tell a hit apart by
		// m_FriendList becoming non-null.
		m_ServerData.m_FriendList = null;

		CreateSearchDialog();

		//	プレハブ生成
		if ( m_CtrlList == null ) {
			LinkPrefab	prefab = GetLinkPrefab( "FriendList" );
			if ( prefab != null ) {
				m_CtrlList	= prefab.Create().GetComponent<FriendListController>();
			}
		}

		if ( m_CtrlList != null ) {
			m_CtrlList.Open();
			// Counts are passed as 0 because no search result exists yet.
			m_CtrlList.SetData( FriendUserListItem.EDispMode.eFriendSearch, m_ServerData.m_FriendList, 0, 0 );
		}

		return m_CtrlList;
	}

	/// <summary>
	/// 開く
	/// </summary>
	IEnumerator	yieldOpenSearchList()
	{
		if (m_CtrlList != null && m_CtrlList.gameObject.activeInHierarchy)
		{
			while (m_CtrlList.CheckAnimation())
			{
				yield return 1;
			}
		}

		yield return StartCoroutine(RequestWait());

		AddMenu(OpenSearchList());
	}

	/// <summary>
	/// 開く
	/// </summary>
	WindowBase	OpenSearchList()
	{
		// Reuses the list controller created by OpenSearch; when none exists it returns null.
		if ( m_CtrlList != null ) {
			m_CtrlList.Open();
			m_CtrlList.SetData( FriendUserListItem.EDispMode.eFriendSearch, m_ServerData.m_FriendList, m_ServerData.m_FriendNum, m_ServerData.m_FriendMax );
		}

		return m_CtrlList;
	}

	/// <summary>
	/// 開く
	/// </summary>
	IEnumerator	yieldOpenOfferList()
	{
		RequestFriendGetRequest();
		yield return StartCoroutine( RequestWait() );

		AddMenu( OpenOfferList() );
	}

	/// <summary>
	/// 開く
	/// </summary>
	WindowBase	OpenOfferList()
	{
		//	プレハブ生成
		if ( m_CtrlList == null ) {
			LinkPrefab	prefab = GetLinkPrefab( "FriendList" );
			if ( prefab != null ) {
				m_CtrlList	= prefab.Create().GetComponent<FriendListController>();
			}
		}

		if ( m_CtrlList != null ) {
			m_CtrlList.Open();
			m_CtrlList.SetData( FriendUserListItem.EDispMode.eFriendOffer, m_ServerData.m_FriendList, m_ServerData.m_FriendNum, m_ServerData.m_FriendMax );
		}

		return m_CtrlList;
	}

	WindowBase	CreateSearchDialog()
	{
		//	プレハブ生成
		if (m_DialogSearch == null)
		{
			LinkPrefab prefab = GetLinkPrefab("FriendCodeSerch");
			if (prefab != null)
			{
				m_DialogSearch = prefab.Create().GetComponent<FriendSearchDialog>();
			}
		}

		if (m_DialogSearch != null)
		{
			// A background of half-transparent black (alpha 0.5) is created under the dialog's
			// parent each time the dialog opens.
			m_DialogSearch.BackGround	= AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), m_DialogSearch.transform.parent.gameObject);
			m_DialogSearch.Open();
			m_DialogSearch.SetData(DrariLia.TextData.GetText("Friend", 130600), DrariLia.TextData.GetText("Friend", 130610)
				, DrariLia.TextData.GetText("Friend", 130620), DrariLia.TextData.GetText("Friend", 130630), DrariLia.TextData.GetText("Friend", 130640), OnClickSearch);
		}

		return m_DialogSearch;
	}


	/// <summary>
	/// Returning false keeps FriendSearchDialog.OnClickOK from closing the dialog;
	/// yieldRequestFriendSearch closes it itself only on a hit.
	/// </summary>
	bool OnClickSearch(string strValue)
	{
		StartCoroutine(yieldRequestFriendSearch(strValue));
		return false;
	}

	IEnumerator yieldRequestFriendSearch(string strValue)
	{
		RequestFriendSearch(strValue);

		yield return StartCoroutine(RequestWait());

		// Both checks are needed: a successful reply whose friend_info is null leaves m_FriendList
		// null, and then the warning text is shown instead.
		if (m_SceneParam.m_Response.isSuccess && m_ServerData.m_FriendList != null)
		{
			OpenMenuAnimWait((int)EMenu.eFriendSearchList);
			m_DialogSearch.Close();
		} else
		{
			m_DialogSearch.SetDataWarning(DrariLia.TextData.GetText("Friend", 130650));
		}
	}

	private bool	SetFriendData( FriendProfileData friend )
	{
		// Matches by user_id and overwrites that entry; returns false when no entry matches, and
		// m_FriendList must be non-null because Array.FindIndex throws on a null array.
		int index = Array.FindIndex( m_ServerData.m_FriendList, item => item.user_id == friend.user_id );
		if ( index < 0 ) return false;

		m_ServerData.m_FriendList[index] = friend;

		return true;
	}

	public AppDialog	OpenDialog( string title, string mess, Action<int> func = null )
	{
		if ( m_Dialog == null ) {
			// Built once and reused; it is parented to the UI camera's "Panel" child, or to null
			// when there is no UI camera.
			m_Dialog	= AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogWindowYesNo", ( DrariLia.SceneBase.Instance.UICamera() != null ) ? DrariLia.SceneBase.Instance.UICamera().transform.Find("Panel") : null );
		}
		m_Dialog.SetData( title, mess );
		m_Dialog.ButtonFunction = func;
		m_Dialog.Open();
		return m_Dialog;
	}

	#endregion


	#region 通信

	private void	RequestFriendInit()
	{
		// The counter is raised before sending, and every response callback lowers it even on
		// failure, keeping it balanced.
		m_requestCheck++;

		HttpRequestManager.Request(
			HttpRequestDefine.FRIEND_INIT,
			null,
			ResponseFriendInit );
	}
	private void	ResponseFriendInit( HttpMsgPackRequest response )
	{
		if ( response.isSuccess ) {
			ResponseData_FriendInit			r = response.GetResponseData<ResponseData_FriendInit>();

			m_ServerData.m_FriendNum		= r.friend_num;
			m_ServerData.m_FriendMax		= r.friend_max;
			m_ServerData.m_NewFriend		= r.friend_new;
			m_ServerData.m_NewFriendReq		= r.friend_request_new;
			m_ServerData.m_FriendCode		= r.friend_code;

			FooterBadgeController	ctrlBadge		= FrontMenu.GetFooterBadgeController();
			// The footer badge shows when either flag is set, e.g. NewFriend false and
			// NewFriendReq true still lights it.
			ctrlBadge.SetMenuNew( m_ServerData.m_NewFriend || m_ServerData.m_NewFriendReq );
		}

		m_requestCheck--;
	}

	private void	RequestFriendList()
	{
		m_requestCheck++;

		HttpRequestManager.Request(
			HttpRequestDefine.FRIEND_LIST,
			null,
			ResponseFriendList );
	}
	private void	ResponseFriendList( HttpMsgPackRequest response )
	{
		if ( response.isSuccess ) {
			ResponseData_FriendList			r = response.GetResponseData<ResponseData_FriendList>();

			m_ServerData.m_FriendList		= r.friends;
			// The count is taken from the returned array, replacing the value from the init reply.
			m_ServerData.m_FriendNum		= r.friends.Length;
			m_ServerData.m_NewFriend		= false;

			FooterBadgeController	ctrlBadge		= FrontMenu.GetFooterBadgeController();
			ctrlBadge.SetMenuNew( m_ServerData.m_NewFriend || m_ServerData.m_NewFriendReq );
		}

		m_requestCheck--;
	}

	private void	RequestFriendGetRequest()
	{
		m_requestCheck++;

		HttpRequestManager.Request(
			HttpRequestDefine.FRIEND_GET_REQUEST,
			null,
			ResponseFriendGetRequest );
	}
	private void	ResponseFriendGetRequest( HttpMsgPackRequest response )
	{
		if ( response.isSuccess ) {
			ResponseData_FriendGetRequest		r = response.GetResponseData<ResponseData_FriendGetRequest>();

			m_ServerData.m_FriendList		= r.friend_requests;
			// Opening the request list clears the request flag, so the badge below stays on only
			// if m_NewFriend is still true.
			m_ServerData.m_NewFriendReq		= false;

			FooterBadgeController	ctrlBadge		= FrontMenu.GetFooterBadgeController();
			ctrlBadge.SetMenuNew( m_ServerData.m_NewFriend || m_ServerData.m_NewFriendReq );
		}

		m_requestCheck--;
	}

	private void	RequestFriendSearch( string friendCode )
	{
		m_requestCheck++;

		RequestData_FriendSearch	p = new RequestData_FriendSearch();

		p.code		= friendCode;

		HttpRequestManager.Request(
			HttpRequestDefine.FRIEND_SEARCH,
			p,
			ResponseFriendSearch );
	}
	private void	ResponseFriendSearch( HttpMsgPackRequest response )
	{
		if ( response.isSuccess ) {
			ResponseData_FriendSearch		r = response.GetResponseData<ResponseData_FriendSearch>();

			// When friend_info is null, m_FriendList keeps its previous value.
			if ( r.friend_info != null ) {
				m_ServerData.m_FriendList		= new FriendProfileData[1];
				m_ServerData.m_FriendList[0]	= r.friend_info;
			}
		}

		// Stored regardless of success so yieldRequestFriendSearch can read isSuccess.
		m_SceneParam.m_Response	= response;

		m_requestCheck--;
	}

	public void	RequestFriendSendRequest( int userId, string friendName )
	{
		m_requestCheck++;

		RequestData_FriendSendRequest	p = new RequestData_FriendSendRequest();

		p.target_user_id	= userId;

		var systemDialog = AppSystem.Instance.SystemDialog;
		if(systemDialog != null)
		{
			// The friend name is handed to the system dialog as a text argument before the request
			// is sent.
			systemDialog.SetTextArgs(new string [] { friendName });
		}

		HttpRequestManager.Request(
			HttpRequestDefine.FRIEND_SEND_REQUEST,
			p,
			ResponseFriendSendRequest );
	}
	private void	ResponseFriendSendRequest( HttpMsgPackRequest response )
	{
		// No data is stored here; callers read m_SceneParam.m_Response to see the outcome.
		m_SceneParam.m_Response	= response;

		m_requestCheck--;
	}

	public void	RequestFriendAcceptRequest( int userId )
	{
		m_requestCheck++;

		RequestData_FriendAcceptRequest		p = new RequestData_FriendAcceptRequest();

		p.request_user_id	= userId;

		HttpRequestManager.Request(
			HttpRequestDefine.FRIEND_ACCEPT_REQUEST,
			p,
			ResponseFriendAcceptRequest );
	}
	private void	ResponseFriendAcceptRequest( HttpMsgPackRequest response )
	{
		if ( response.isSuccess ) {
			ResponseData_FriendAcceptRequest		r = response.GetResponseData<ResponseData_FriendAcceptRequest>();

			m_ServerData.m_FriendList		= r.friend_requests;
			// Accepting marks new friends, so the footer badge below is turned on.
			m_ServerData.m_NewFriend		= true;

			FooterBadgeController	ctrlBadge		= FrontMenu.GetFooterBadgeController();
			ctrlBadge.SetMenuNew( m_ServerData.m_NewFriend || m_ServerData.m_NewFriendReq );
		}

		m_SceneParam.m_Response	= response;

		m_requestCheck--;
	}

	public void	RequestFriendDenyRequest( int userId )
	{
		m_requestCheck++;

		RequestData_FriendDenyRequest		p = new RequestData_FriendDenyRequest();

		p.request_user_id	= userId;

		HttpRequestManager.Request(
			HttpRequestDefine.FRIEND_DENY_REQUEST,
			p,
			ResponseFriendDenyRequest );
	}
	private void	ResponseFriendDenyRequest( HttpMsgPackRequest response )
	{
		if ( response.isSuccess ) {
			ResponseData_FriendDenyRequest		r = response.GetResponseData<ResponseData_FriendDenyRequest>();

			m_ServerData.m_FriendList		= r.friend_requests;
		}

		m_SceneParam.m_Response	= response;

		m_requestCheck--;
	}

	public void	RequestFriendRemove( int userId )
	{
		m_requestCheck++;

		RequestData_FriendRemove		p = new RequestData_FriendRemove();

		p.remove_user_id	= userId;

		HttpRequestManager.Request(
			HttpRequestDefine.FRIEND_REMOVE,
			p,
			ResponseFriendRemove );
	}
	private void	ResponseFriendRemove( HttpMsgPackRequest response )
	{
		if ( response.isSuccess ) {
			ResponseData_FriendRemove		r = response.GetResponseData<ResponseData_FriendRemove>();

			m_ServerData.m_FriendList		= r.friends;
			// After a removal both the list and the count are replaced from the reply.
			m_ServerData.m_FriendNum		= r.friends.Length;
		}

		m_SceneParam.m_Response	= response;

		m_requestCheck--;
	}

	#endregion
}
