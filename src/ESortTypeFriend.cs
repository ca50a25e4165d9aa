/// <summary>
/// フレンド一覧のソート種別
/// </summary>
/// <remarks>
/// Stored as an int in RuntimeData, which starts at 0: eLogin.
/// </remarks>
public enum ESortTypeFriend
{
    eLogin = 0,     // ログイン順
    eEntry,         // 登録順
    eLevel,         // レベル順
    eRank,          // ランク順
}
