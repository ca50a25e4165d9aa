/*
 * Holds app settings in a CMNScriptableObject asset. Static getters expose the version fields and
 * fall back to empty or 0 when no instance exists. Setup applies the never-sleep flag to the
 * screen timeout at start-up.
 */
using UnityEngine;

/// <summary>
/// アプリケーションの設定（バージョン等）
/// </summary>
public class ApplicationSetting : CMNScriptableObject<ApplicationSetting>
{
	/// <summary>パッケージ名</summary>
	public string packageName = string.Empty;
	/// <summary>アプリのバージョン</summary>
	public string version = string.Empty;
	/// <summary>ゲームバージョン（ビルド番号）</summary>
	public int gameVersion = 0;
	/// <summary>マスターデータのバージョン</summary>
	public int masterVersion = 0;
	/// <summary>ログインサーバのバージョン</summary>
	public string loginServerVersion = string.Empty;
	/// <summary>画面をスリープさせない</summary>
	public bool neverSleep = true;

	public static string Version
	{
		get { return Instance != null ? Instance.version : string.Empty; }
	}

	public static int GameVersionValue
	{
		get { return Instance != null ? Instance.gameVersion : 0; }
	}

	public static int MasterVersion
	{
		get { return Instance != null ? Instance.masterVersion : 0; }
	}

	/// <summary>
	/// 起動時の設定を反映する
	/// </summary>
	public static void Setup()
	{
		ApplicationSetting setting = Instance;
		if (setting == null)
		{
			return;
		}
		// When neverSleep is false, the timeout is handed back to the system setting.
		Screen.sleepTimeout = setting.neverSleep ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
	}
}
