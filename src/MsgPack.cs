/*
 * Base types for request and response payloads, plus the value a polling callback returns to
 * control PollingCore.
 */
using UnityEngine;
using System;
using DrariLia;

[System.Serializable]
public class RequestData_Base
{
	public RequestData_Base(){}
}

[System.Serializable]
public class ResponseData_Base
{
	/// <summary>
	/// Order. レスポンスコード
	/// </summary>
	public int response_code = -1;

	public ResponseData_Base(){}

	//----------------------------------------------------------
	// Onject
	//----------------------------------------------------------
	public bool isSuccess
	{
		// Only a response_code equal to CODE_SUCCESS (1) counts as success; the default -1 does
		// not.
		get{ return (HttpResponse.CODE_SUCCESS == response_code); }
	}
}

/// <summary>
/// A null param stops polling; isRequest false skips sending for one tick.
/// </summary>
public struct PollingRequest
{
	public object param;
	public bool isRequest;
	
	public PollingRequest(object _param, bool _isRequest)
	{
		param = _param;
		isRequest = _isRequest;
	}
}
