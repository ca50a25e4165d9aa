// Stand-in for the in-app web view plug-in: keeps its URL and visibility and prints what it is asked to show or post.
using UnityEngine;

public class WebView : MonoBehaviour
{
	private string mUrl;

	public string Url
	{
		get { return mUrl; }
		set
		{
			mUrl = value;
			Debug.Log("WebView: load " + value);
		}
	}

	public bool Visible { get; set; }

	public void LoadPost(string url, string postData)
	{
		mUrl = url;
		Debug.Log("WebView: post to " + url + ": " + postData);
	}

	// Fits the view to the window; there is no view on screen here.
	public void Resize() { }
}
