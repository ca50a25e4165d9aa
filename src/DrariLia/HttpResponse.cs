using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// フレームワーク用のレスポンス変数クラス
	/// </summary>
	public class HttpResponse
	{
		/// <summary>
		/// リクエスト結果/成功
		/// </summary>
		public const int CODE_SUCCESS = 1;
		/// <summary>
		/// リクエスト結果/ネットワークエラー
		/// </summary>
		public const int CODE_NETWORK_ERROR = 10;
		/// <summary>
		/// リクエスト結果/不明なエラー
		/// </summary>
		public const int CODE_UNKNOWN_ERROR = 100;
		/// <summary>
		/// リクエスト結果/401エラー
		/// </summary>
		public const int CODE_401 = 401;
	}
}
