/// <summary>
/// フレンド申請一覧のソート種別
/// </summary>
/// <remarks>
/// Stored as an int in RuntimeData, which starts at 0: eEntry.
/// </remarks>
public enum ESortTypeFriendRequest
{
    eEntry = 0,     // 申請順
    eLimit,         // 期限順
    eLogin,         // ログイン順
    eLevel,         // レベル順
    eRank,          // ランク順
}
