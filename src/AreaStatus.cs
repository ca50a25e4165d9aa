/// <summary>
/// エリアステータス
/// </summary>
/// <remarks>
/// In the order of LantaTec.StageStatus.
/// </remarks>
public enum AreaStatus
{
    eNew,           // 新規
    eOther,         // 開けたけどクリアしていない
    eClear,         // クリア
    eComplete,      // コンプリート
}
