/*
 * Holds the settings for one API call: the action name, whether to show the connecting indicator,
 * whether retry is allowed, and which server index to use (default 0).
 */
using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// リクエスト設定
	/// </summary>
	public struct HttpRequest
	{
		public string action;
		public bool indicator;
		public bool retry;
		public int use_server_index;

		public HttpRequest(string _action, bool _indicator, bool _retry, int _use_server_index = 0)
		{
			action = _action;
			indicator = _indicator;
			retry = _retry;
			use_server_index = _use_server_index;
		}
	}
}
