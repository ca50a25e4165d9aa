/*
 * Sends one MessagePack-over-HTTP POST at a time through Unity's WWW and keeps the outcome for the
 * caller. Request first stores the call's settings in the m_Now fields so error handling can read
 * them and re-send. It then packs the parameters, lets the header event fill m_headers, and yields
 * until WWW finishes. Afterwards it takes m_responseCode and m_detailResponseCode from response
 * headers or from the error text, and keeps the body only when WWW reported no error.
 * ResponseCode, isSuccess and GetResponseData mean something only after the Request coroutine has
 * run to its end.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MsgPack;
using DrariLia;

/// <summary>
/// WWWをラップしてMsgPackによる送受信を行うクラス
/// WWWの使用について問題がある時も下記で使われている使い方を参考に、修正時は下記クラスの修正をしてください。
///  ex) DrariLia.User.Http.UserRequestManager
///  ex) DrariLia.Common.Http.ServerInitRequestManager
/// </summary>
public class HttpMsgPackRequest
{
	/// <summary>
	/// Stays null until a request finishes without a WWW error. Both isSuccess and GetResponseData
	/// check it.
	/// </summary>
	protected byte[] m_responseData;								//レスポンスデータ
	/// <summary>
	/// ObjectPacker handles typed objects and BoxingPacker handles Hashtables. SerializeData and
	/// GetResponseData choose between them the same way.
	/// </summary>
	protected ObjectPacker m_objectPacker = new ObjectPacker();
	protected BoxingPacker m_boxingPacker = new BoxingPacker();
	/// <summary>
	/// One dictionary is reused for every request on this instance. The header event overwrites its
	/// keys each time, and any key it does not set keeps its earlier value.
	/// </summary>
	protected Dictionary<string, string> m_headers = new Dictionary<string, string>();

	/// <summary>
	/// A value of -1 means no code was found. Both codes are overwritten at the end of every
	/// Request.
	/// </summary>
	protected int m_responseCode = -1;
	protected int m_detailResponseCode = -1;
	
	//-------------------------------------------------------------
	// HTTPに独自ヘッダをつけるためのEvent
	//-------------------------------------------------------------
	public delegate void CreateHeaderDelegate(Dictionary<string, string> headers);
	/// <summary>
	/// Invoked once per Request, just before the WWW is created.
	/// </summary>
	protected CreateHeaderDelegate m_CreateHeaderDelegate;

	//-------------------------------------------------------------
	// Request時に設定してたNowSettingData
	// 通信エラーなどでRequestを再送する時に、Errorハンドリングの
	// 中からも参照出来る用に記録しておく。
	//-------------------------------------------------------------
	protected string m_NowActionName = string.Empty;
	protected object m_NowRequestParams;
	protected bool m_NowRequestShowConnecting;
	protected bool m_NowRequestRetry;
	protected int m_NowRequestUseServerIndex;
	
	//--------------------------------------------------------------------------
	// MemberFunction
	//--------------------------------------------------------------------------
	/// <summary>
	/// HTTPにカスタムHeaderを付ける時に使用する
	/// </summary>
	public event CreateHeaderDelegate createHeaderEvent
	{
		add{ m_CreateHeaderDelegate += value; }
		remove{ m_CreateHeaderDelegate -= value; }
	}
	
	//--------------------------------------------------------------------------
	// MemberProperties:
	//--------------------------------------------------------------------------
	public string ActionName{ get{ return m_NowActionName; }}
	public object RequestParams{ get{ return m_NowRequestParams; }}
	public bool NowRequestShowConnecting{ get{ return m_NowRequestShowConnecting; }}
	public bool RequestRetry{ get{ return m_NowRequestRetry; }}
	public int NowRequestUseServerIndex{ get{ return m_NowRequestUseServerIndex; }}
	
	public int ResponseCode{ get{ return m_responseCode; }}
	public int DetailResponseCode{ get{ return m_detailResponseCode; }}
	
	/// <summary>
	/// 成功/失敗
	/// </summary>
	public virtual bool isSuccess
	{
		// Both conditions must hold. A reply without an error but missing its RESPONSE-CODE header
		// leaves the code at -1, so it is not a success.
		get{ return (m_responseData != null) && (HttpResponse.CODE_SUCCESS == m_responseCode); }
	}
	
	/// <summary>
	/// MsgPackを解析型を返す
	/// </summary>
	public virtual T GetResponseData<T>()
	{
		if(m_responseData == null)
		{
			// GetUninitializedObject builds T without running constructors or field initializers,
			// so every field is zero or null. For ResponseData_Base, response_code would read 0,
			// not -1.
			return((T)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(T)));
		}
		
		// The type must match exactly. A subclass of Hashtable still goes to ObjectPacker.
		if(typeof(T).Equals(typeof(System.Collections.Hashtable)))
		{
			object tmp = (object)m_boxingPacker.Unpack(m_responseData);
			return((T)tmp);
		}
		else
		{
			return(m_objectPacker.Unpack<T>(m_responseData));
		}				
	}

	/// <summary>
	/// API通信を要求する体が
	/// </summary>
	public IEnumerator Request(string actionName, object requestParams, bool show_connecting, bool retry, int use_server_index)
	{
		// These are stored before any work starts, so handlers can read ActionName, RequestParams
		// and the rest even when the call fails.
		m_NowActionName = actionName;
		m_NowRequestParams = requestParams;
		m_NowRequestShowConnecting = show_connecting;
		m_NowRequestRetry = retry;
		m_NowRequestUseServerIndex = use_server_index;
		byte[] postData = SerializeData(requestParams);
		string url = GetRequestUrl(actionName, use_server_index);
		
		// Fills m_headers for this call. HttpRequestManager uses this to add User-Id, Auth-Token,
		// Request-Id and version headers.
		m_CreateHeaderDelegate(m_headers);
		
		CMNDebug.Log("Requst: " + url);
		WWW www = new WWW(url, postData, m_headers);

		// Yielding a WWW resumes the coroutine once the transfer has finished or failed.
		yield return www;

		// Both codes stay -1 in every path below that finds no code.
		int response_code = -1;
		int detail_response_code = -1;
		
		// 通信errorチェック
		if(!string.IsNullOrEmpty(www.error))
		{
			CMNDebug.Log(url);
			
			// 媒体APIにのみ返ってくるレスポンスHeaderの中にある情報から401エラーをさがす
			if(www.responseHeaders.ContainsKey("STATUS"))
			{
				// IndexOf must return a value above zero, so "401" has to appear after the first
				// character, as in "HTTP/1.1 401 Unauthorized". Any other STATUS value only logs
				// the error and leaves both codes at -1.
				if(0 < www.responseHeaders["STATUS"].IndexOf("401"))
				{
					response_code = detail_response_code = 401;
				}
				else
				{
					CMNDebug.LogError(www.error);
				}					
			}
			else
			{
				// Only the first three characters are tested. An error like "Could not resolve
				// host" gives "Cou", fails to parse, and sets both codes to CODE_NETWORK_ERROR
				// (10). One like "500 Internal Server Error" parses, so both codes stay -1.
				string temp = www.error;
				
				// 頭の3桁の数字を解析する
				temp = temp.Substring(0, 3);
				int number = 0;
				
				// エラー文字列の頭の3桁が
				if(!int.TryParse(temp, out number))
				{
					response_code = detail_response_code =HttpResponse.CODE_NETWORK_ERROR;
				}
				CMNDebug.LogError(www.error);
			}
		}
		else
		{
			// サーバーからのステータスコードを取得する
			if(www.responseHeaders.ContainsKey("RESPONSE-CODE"))
			{
				// The header value must be a plain integer; int.Parse throws otherwise.
				response_code = int.Parse(www.responseHeaders["RESPONSE-CODE"]);
			}
			else 
			{
				CMNDebug.LogWarning("missing RESPONSE-CODE");
			}
			
			// サーバーからの詳細ステータスコードを取得する
			if(www.responseHeaders.ContainsKey("DETAIL-RESPONSE-CODE"))
			{
				detail_response_code = int.Parse(www.responseHeaders["DETAIL-RESPONSE-CODE"]);
			}
			else 
			{
				CMNDebug.LogWarning("missing DETAIL-RESPONSE-CODE");
			}
		}
		
		m_responseCode = response_code;
		m_detailResponseCode = detail_response_code;
		
		// unpack
		m_responseData = null;
		if(string.IsNullOrEmpty(www.error))
		{
			m_responseData = www.bytes;
		}
		
		// Releases the WWW once its headers and bytes have been read; m_responseData keeps the
		// array taken above.
		www.Dispose();
	}

	/// <summary>
	/// MessagePackへSerialize データの型によって違う方法で
	/// </summary>
	protected byte[] SerializeData(object data)
	{
		// Null data is not packed; a fixed one-byte body is sent instead.
		if(data == null)
		{
			byte[] empty_object = {0x01};
			return empty_object;
		}
		
		// Hashtables go through BoxingPacker, matching the read side in GetResponseData.
		if(data is Hashtable)
		{
			return m_boxingPacker.Pack(data);
		}	
		else
		{
			return m_objectPacker.Pack(data);
		}
	}

	/// <summary>
	/// HTTP Request先
	/// </summary>
	public static string GetRequestUrl(string i_action, int use_server_index = 0)
	{
		// The URL is the active network info's base URL for the server index, with the action name
		// appended unchanged and no separator added. Without network info the result is an empty
		// string.
		if(CMNScriptableObject<NetworkSetting>.Instance.useNetworkInfo != null)
		{
			return CMNScriptableObject<NetworkSetting>.Instance.useNetworkInfo.GetAppUrl(use_server_index) + i_action;
		}
		return string.Empty;
	}
	/// <summary>
	/// Works like GetRequestUrl, but uses resUrl and takes no server index.
	/// </summary>
	public static string GetResourceUrl(string i_action)
	{
		if(CMNScriptableObject<NetworkSetting>.Instance.useNetworkInfo != null)
		{
			return CMNScriptableObject<NetworkSetting>.Instance.useNetworkInfo.resUrl + i_action;
		}
		return string.Empty;
	}
}
