/// <summary>
/// プレイヤープリファレンスのキー一覧
/// </summary>
public class PlayerPrefsKey
{
	/// <summary>
	/// アプリのバージョン
	/// </summary>
	public const string APP_VERSION = "ApplicationVersion";

	/// <summary>
	/// SE の音量
	/// </summary>
	public const string SE_VOLUME = "SEVolume";

	/// <summary>
	/// BGM の音量
	/// </summary>
	public const string BGM_VOLUME = "BGMVolume";

	/// <summary>
	/// アプリ購入 トランザクションID
	/// </summary>
	public const string PURCHASE_TRANSACTION = "PurchaseTransaction";

	/// <summary>
	/// Facebook 登録
	/// </summary>
	public const string FACEBOOK_REGISTERED = "FacebookRegistered";

	/// <summary>
	/// Twitter 登録
	/// </summary>
	public const string TWITTER_REGISTERED = "TwitterRegistered";

	/// <summary>
	/// 達成メーターの値
	/// </summary>
	public const string ACHIEVEMENT_STACK = "AchievementStack";

	/// <summary>
	/// バイブのON・OFF設定
	/// </summary>
	public const string VIBRATE_ACTIVE = "VibrateActive";

    /// <summary>
    /// APNSのデバイストークンのID
    /// </summary>
    public const string NOTICE_REGISTER_ID = "NoticeRegisterId";
}
