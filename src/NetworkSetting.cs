using System;

/// <summary>
/// 接続先の設定
/// </summary>
public class NetworkSetting : CMNScriptableObject<NetworkSetting>
{
	/// <summary>
	/// 接続先ひとつ分のURL
	/// </summary>
	[Serializable]
	public class NetworkInfo
	{
		/// <summary>認証サーバ (HttpRequestDefine.EServerIndex.LOGIN)</summary>
		public string loginUrl = string.Empty;
		/// <summary>アプリサーバ。添字が HttpRequestDefine.EServerIndex (APP=0, PVP=1)</summary>
		public string[] appUrlList = new string[0];
		/// <summary>リソース（アセットバンドル等）の取得先</summary>
		public string resUrl = string.Empty;

		/// <summary>
		/// サーバ番号のURL。LOGIN は loginUrl、範囲外の番号はアプリサーバ(0)。
		/// </summary>
		public string GetAppUrl(int index)
		{
			if (index == (int)HttpRequestDefine.EServerIndex.LOGIN)
			{
				return loginUrl;
			}
			if (appUrlList == null || appUrlList.Length == 0)
			{
				return string.Empty;
			}
			if (index < 0 || index >= appUrlList.Length)
			{
				index = 0;
			}
			return appUrlList[index];
		}
	}

	/// <summary>使用している接続先の名前（"Product" 以外はタイトルに表示）</summary>
	public string useNetworkName = string.Empty;

	/// <summary>使用している接続先</summary>
	public NetworkInfo useNetworkInfo = null;
}
