/*
 * Schedules API calls over a fixed pool of HttpMsgPackRequest slots, sized from maxRequestNum in
 * Awake. The static Request starts RequestCore on a free slot, or adds the call to a FIFO queue
 * when every slot is busy or other calls are already waiting. RequestCore runs the HTTP coroutine
 * and passes the result to the installed ErrorResponse handler. Unless that handler reports an
 * error, it then calls the caller's callback and frees the slot. Each finished call also starts
 * the next queued one. All slots share SetHeaderCallback, and the connecting indicator is driven
 * through settable show and hide delegates.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DrariLia;

public class HttpRequestManager : CMNBehaviour<HttpRequestManager>
{
	//--------------------------------------------------------------------------
	// Consts:
	//--------------------------------------------------------------------------
	private const float DUMMY_REQUEST_WAIT_TIME = 0.3f;
		
	//--------------------------------------------------------------------------
	// MemberData:
	//--------------------------------------------------------------------------
	private Requester[] m_Requester;							//! Requestするリクエスター
	/// <summary>
	/// Created lazily by PushRequestQueue; null means nothing has been queued yet.
	/// </summary>
	private Queue<RequestParams> m_RequestQueue;				//! リクエスト予定キュー
	/// <summary>
	/// Combined with m_RequestIdSeq into the Request-Id header. The base is a new GUID each Awake,
	/// and the sequence starts at 1.
	/// </summary>
	private string m_RequestIdBase;								//! リクエストID(ベース)
	private int m_RequestIdSeq;									//! リクエストID(インクリメント用)
	/// <summary>
	/// Read once in Awake to size the slot array.
	/// </summary>
	public int maxRequestNum = 2;								//! リクエストの最大数
	private uint m_UserId;										//! ユーザID
	private string m_AuthToken = string.Empty;					//! 認証トークン
	private string m_DBVersion = string.Empty;					//! 通信に含むDBのカテゴリバージョン管理用
	/// <summary>
	/// Returns true when it treats the response as an error. The callback is then skipped, and the
	/// slot stays in use until SetUnuseRequester frees it.
	/// </summary>
	private static System.Func<HttpMsgPackRequest, System.Action<HttpMsgPackRequest>, bool> m_ErrorResponse = null;		//! エラーレスポンス(リクエスタ, 指定のコールバック)

	//----------------------------------------------------
	// ShowConnecting/HideConnectingを行う外部依存を切るため、
	// ダイアログ関連のSingletonへの依存を切る
	//----------------------------------------------------
	private static Action m_ShowConnectingFunc;					//! 関数: 通信インジケーター表示のコールバック
	private static Action m_HideConnectingFunc;					//! 関数: 通信インジケーター非表示のコールバック
		
	//--------------------------------------------------------------------------
	// Static MemberProperties:
	//--------------------------------------------------------------------------
	public static int RequestQueueCount{ get{ if(Instance.m_RequestQueue != null){ return Instance.m_RequestQueue.Count; } return 0; } }
	public static uint UserId{ get{ return (Instance != null)? Instance.m_UserId : 0; } set{ if(Instance != null){ Instance.m_UserId = value; } } }
	public static string AuthToken{ get{ return (Instance != null)? Instance.m_AuthToken : string.Empty; } set{ if(Instance != null){ Instance.m_AuthToken = value; } } }
	public static string DBVersion{ get{ return (Instance != null)? Instance.m_DBVersion : string.Empty; } set{ if(Instance != null){ Instance.m_DBVersion = value; } } }
	public static Func<HttpMsgPackRequest, System.Action<HttpMsgPackRequest>, bool> ErrorResponse{ set{ m_ErrorResponse = value; } }
	
	//--------------------------------------------------------------------------
	// Static Member Functions:
	//--------------------------------------------------------------------------
	/// <summary>
	/// HTTPリクエスト用関数 
	/// </summary>
	public static void Request(HttpRequest request, object param, System.Action<HttpMsgPackRequest> callback = null)
	{
		// Unpacks the HttpRequest fields into the full overload.
		Request(request.action, param, callback, request.indicator, request.retry, request.use_server_index);
	}
	public static void Request(string action, object param, System.Action<HttpMsgPackRequest> callback = null, bool showConnecting = true, bool retry = true, int use_server_index = 0)
	{
		// 通信Indicator表示
		if (showConnecting) {
			// The indicator is shown at call time even if the call ends up queued; RequestCore
			// decides when to hide it.
			ShowConnecting();
		}
		
		// リクエスト処理
		Requester req = Instance.GetEnableRequester();
		if (req != null) {
			req.showConnecting = showConnecting;
			req.retry = retry;						//必ずリトライする通信の場合、ここで渡す
			req.use_server_index = use_server_index;
			Instance.StartCoroutine(Instance.RequestCore(req, action, param, callback));
		}
		// キューに新しいリクエストを追加
		else {
			RequestParams newParam = new RequestParams();
			newParam.action = action;
			newParam.param = param;
			newParam.callback = callback;
			newParam.showConnecting = showConnecting;
			newParam.retry = retry;
			
			newParam.use_server_index = use_server_index;
			// The call's options are copied so it later runs with the same indicator, retry and
			// server settings.
			Instance.PushRequestQueue(newParam);
		}
	}
	
	/// <summary>
	/// リクエスト処理
	/// </summary>
	private IEnumerator RequestCore(Requester req, string action, object param, System.Action<HttpMsgPackRequest> callback)
	{
		// The slot is marked busy before the first yield, so Request calls made meanwhile skip it.
		req.used = true;

		// Waits for the whole HTTP exchange. Afterwards, codes and body are readable on
		// req.requester.
		yield return StartCoroutine(req.requester.Request(action, param, req.showConnecting, req.retry, req.use_server_index));
		
		// エラー時のレスポンスを処理
		bool isError = false;
		// Exceptions from the handler or callback are logged and swallowed, so the slot release
		// and queue draining below still run.
		try
		{
			if (m_ErrorResponse != null) {
				isError = m_ErrorResponse(req.requester, callback);
			}
			if(callback != null && !isError) {
				callback(req.requester);
			}
		}
		catch(Exception e)
		{
			CMNDebug.LogError(e.Message + "\n" + e.StackTrace);
		}
		
		// When the handler reports an error, the slot stays in use. Apart from this line, only
		// SetUnuseRequester sets used back to false.
		if (!isError) {
			req.used = false;
		}
			
		// 予約済みのリクエスト処理
		if(m_RequestQueue != null && 0 < m_RequestQueue.Count)
		{
			// Each finished call dequeues at most one waiting call.
			RequestParams tmp = m_RequestQueue.Dequeue();
			// Shows and hides are not counted. If the finished call showed the indicator and the
			// next one does not want it, it is hidden here.
			if (req.showConnecting && !tmp.showConnecting) {
				HideConnecting();
			}
			// The dequeued request takes a free slot directly if one exists; otherwise it goes
			// back through Request and is queued again.
			Requester next = GetFreeRequester();
			if (next != null) {
				if (tmp.showConnecting) {
					ShowConnecting();
				}
				next.showConnecting = tmp.showConnecting;
				next.retry = tmp.retry;
				next.use_server_index = tmp.use_server_index;
				StartCoroutine(RequestCore(next, tmp.action, tmp.param, tmp.callback));
			} else {
				// Request finds no slot and the queue is not empty, so the call goes back to the
				// tail behind any that are still waiting; Request also shows the indicator again
				// if asked.
				Request(tmp.action, tmp.param, tmp.callback, tmp.showConnecting, tmp.retry, tmp.use_server_index);
			}
		}
		// 終了処理
		else if (req.showConnecting) {
			HideConnecting();
		}
	}

	public static void PollingRequest(string action, float wait_time, Func<object> request_callback, System.Action<HttpMsgPackRequest> response_callback = null)
	{
		Instance.StartCoroutine(Instance.PollingCore(action, wait_time, request_callback, response_callback));
	}
	/// <summary>
	/// Loops until the request callback returns a PollingRequest with a null param. Each pass may
	/// send one request and then waits wait_time seconds.
	/// </summary>
	private IEnumerator PollingCore(string action, float wait_time, Func<object> request_callback, System.Action<HttpMsgPackRequest> response_callback = null)
	{
		for(;;)
		{
			// This default has a null param, so without a request_callback the loop ends on its
			// first pass.
			PollingRequest request = new PollingRequest(null, false) ;
			if(request_callback != null)
			{
				// The callback must return a boxed PollingRequest for this cast to succeed.
				request = (PollingRequest)request_callback();
			}
			
			// 送りたい値がnullの時は、終了
			if(request.param == null)
			{
				CMNDebug.Log("Cancel Polling");
				break;
			}
			
			// When isRequest is false, this tick sends nothing, but polling continues.
			if(request.isRequest)
			{
				// Polled calls never show the indicator and use retry true and server index 0.
				// They go through the same slots and queue as other calls.
				Request(action, request.param, response_callback, false);
			}
			// The wait starts once the call is issued, not when its response arrives, so a slow
			// reply can overlap the next poll. WaitForSeconds counts scaled game time.
			yield return new WaitForSeconds(wait_time);
		}
		yield return null;
	}	
	
	//--------------------------------------------------------------------------
	// Sets/Gets:
	//--------------------------------------------------------------------------
	/// <summary>
	/// 通信インジケーター表示のコールバックをセットする関数 
	/// </summary>
	public static System.Action ShowConnectingFunc
	{
		get{ return m_ShowConnectingFunc; }
		set{ m_ShowConnectingFunc = value; }
	}
	
	/// <summary>
	/// 通信インジケーター非表示のコールバックをセットする関数
	/// </summary>
	public static System.Action HideConnectingFunc
	{
		get{ return m_HideConnectingFunc; }
		set{ m_HideConnectingFunc = value; }
	}
	
	/// <summary>
	/// 通信インジケーター表示
	/// </summary>
	public static void ShowConnecting()
	{
		if(m_ShowConnectingFunc != null)
		{
			m_ShowConnectingFunc();
		}
	}
	
	/// <summary>
	/// 通信インジケーター非表示
	/// </summary>
	public static void HideConnecting()
	{
		if(m_HideConnectingFunc != null)
		{
			m_HideConnectingFunc();
		}
	}
	
	//--------------------------------------------------------------------------
	// MemberFunctions:
	//--------------------------------------------------------------------------
	/// <summary>
	/// 初期化処理 
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		// The slot array length is fixed here; slots are never added or removed afterwards.
		m_Requester = new Requester[this.maxRequestNum];
		m_RequestIdBase = System.Guid.NewGuid().ToString();
		m_RequestIdSeq = 1;
		for(int i = 0; i < maxRequestNum; ++i)
		{
			m_Requester[i] = new Requester();
			// Every slot's header event points at this manager, so all requests share one user id,
			// token and request-id sequence.
			m_Requester[i].requester.createHeaderEvent += this.SetHeaderCallback;
		}
	}	
	
	/// <summary>
	/// 空きのRequestが存在すれば取得
	/// </summary>
	private Requester GetEnableRequester()
	{
		// A non-empty queue forces new calls into the queue, keeping FIFO order.
		if (m_RequestQueue != null && 0 < m_RequestQueue.Count) {
			return null;
		}

		return GetFreeRequester();
	}

	/// <summary>
	/// Returns the first requester not in use, whether or not requests are queued.
	/// </summary>
	private Requester GetFreeRequester()
	{
		// Returns the first unused slot in array order, or null when all are in use.
		for (int i = 0; i < maxRequestNum; ++i) {
			if (!m_Requester [i].used) {
				return m_Requester [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Frees the slot whose requester is the same object, matched by reference; with no match
	/// nothing changes. It only clears the flag and starts no queued call.
	/// </summary>
	public static void SetUnuseRequester(HttpMsgPackRequest requester)
	{
		for (int i = 0; i < HttpRequestManager.instance.maxRequestNum; ++i) {
			if (HttpRequestManager.instance.m_Requester [i] != null 
				&& HttpRequestManager.instance.m_Requester [i].requester == requester) {
				HttpRequestManager.instance.m_Requester [i].used = false;
				break;
			}
		}
	}
	
	/// <summary>
	/// リクエスト待ちキューに追加
	/// </summary>
	private void PushRequestQueue(RequestParams param)
	{
		if(m_RequestQueue == null)
		{
			m_RequestQueue = new Queue<RequestParams>();
		}
		m_RequestQueue.Enqueue(param);
	}
	
	/// <summary>
	/// リクエストヘッダ設定
	/// </summary>
	private void SetHeaderCallback(Dictionary<string, string> headers)
	{
		// Runs for every request on any slot. m_RequestIdSeq increments on each call, giving ids
		// such as "<guid>-1", then "<guid>-2".
		headers["User-Id"] = m_UserId.ToString();
		headers["Auth-Token"] = m_AuthToken;
		headers["Request-Id"] = string.Format("{0}-{1}", m_RequestIdBase, m_RequestIdSeq++);
		headers["App-Version"] = global::ApplicationSetting.MasterVersion.ToString();
		headers["Version-Folder"] = CMNResources.GetVersionFolder();
	}
	
	//--------------------------------------------------------------------------
	// ReferenceTypes:
	//--------------------------------------------------------------------------
	private class Requester
	{
		public bool used;									//! 使われているか： 非同期のため、途中で他のuser要請が来ないようにする目的
		public HttpMsgPackRequest requester = new HttpMsgPackRequest();			//! Request実体
		public bool showConnecting;							//! インジケーター表示するか
		public Boolean retry;								//! AuthTokenの付け替えによる再送が許可されているか
		public int use_server_index;
	}
	
	/// <summary>
	/// A snapshot of a call waiting for a free slot.
	/// </summary>
	private class RequestParams
	{
		public string action;								//! リクエストアクション:
		public object param;								//! リクエストパラメタ
		public Action<HttpMsgPackRequest> callback;			//! コールバックデリゲート
		public bool showConnecting;							//! インジケーターを表示するかどうか
		public bool retry;
		public int use_server_index;
	}
}
