using UnityEngine;

namespace LantaTec
{
	/// <summary>
	/// Event ids sent as numbers; changing a value changes which event is reported.
	/// </summary>
	public class ZalvanorEventDefine
	{
		/// <summary>
		/// イベントID定義
		/// </summary>
		public const int EVENT_ID_FACEBOOK		= 1;	// フェイスブック
		public const int EVENT_ID_APPSTORE		= 2;	// アップストア
	}
}
