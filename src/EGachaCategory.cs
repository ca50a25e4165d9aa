/// <summary>
/// ガチャのタブ
/// </summary>
/// <remarks>
/// Set by the client on GachaData.category; eNone (0) is the value before it is decided.
/// </remarks>
public enum EGachaCategory
{
    eNone = 0,      // 未設定
    eChara,         // キャラ
    ePanzer,        // 戦車
    eFriend,        // フレンド
}
