/*
 * Drives one native Android web view from a GameObject. Init must run first: until then, every
 * other method returns early, or returns false. Messages from page script reach CallFromJS and are
 * forwarded to the callback given to Init, and OnDestroy destroys the native view.
 */
using System;
using UnityEngine;
using DrariLia;

/// <summary>
/// WebViewObject
/// </summary>
public class WebViewObject : MonoBehaviour
{
	//-------------------------------------------------
	// ReferenceData
	//-------------------------------------------------
	private Action<string> callback;
	private AndroidJavaObject webView;
	
	//-------------------------------------------------
	// MemberFunction
	//-------------------------------------------------
	public void Init(Action<string> cb = null)
	{
		callback = cb;
		webView = new AndroidJavaObject("dw.android.plugin.WebViewPlugin");
		// The native view receives this GameObject's name.
		webView.Call("Init", name);
	}
	
	void OnDestroy()
	{
		if(webView == null) return;
		webView.Call("Destroy");
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		if(webView == null) return;
		webView.Call("SetMargins", left, top, right, bottom);
	}

	public void SetVisibility(bool v)
	{
		if(webView == null) return;
		webView.Call("SetVisibility", v);
	}

	public void LoadURL(string url)
	{
		if(webView == null) return;
		webView.Call("LoadURL", url);
	}
	
	public void PostURL(string url, string data)
	{
		if(webView == null) return;
		webView.Call("PostURL", url, data);
	}
	
	public void LoadHtml(string url, string html)
	{
		if(webView == null) return;
		webView.Call("LoadHtml", url, html);
	}

	public void GoBack()
	{
		if(webView == null) return;
		webView.Call("GoBack");
	}
	
	public bool CanGoBack()
	{
		if(webView == null) return false;
		return webView.Call<bool>("CanGoBack");
	}
	
	public void GoForward()
	{
		if(webView == null) return;
		webView.Call("GoForward");
	}
	
	public bool CanGoForward()
	{
		if(webView == null) return false;
		return webView.Call<bool>("CanGoForward");
	}
	
	public void Reload()
	{
		if(webView == null) return;
		webView.Call("Reload");
	}

	public void EvaluateJS(string js)
	{
		if(webView == null) return;
		// Script is run by loading a "javascript:" URL; for example, "alert(1)" becomes
		// "javascript:alert(1)".
		webView.Call("LoadURL", "javascript:" + js);
	}
	
	public void CallFromJS(string message)
	{
		// If Init was given no callback, incoming messages are dropped.
		if(callback != null) callback(message);
	}
}
