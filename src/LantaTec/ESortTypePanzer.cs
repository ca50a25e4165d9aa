namespace LantaTec
{
    /// <summary>
    /// 編成戦車のソート種別
    /// </summary>
    /// <remarks>
    /// In the order of the sort buttons. RuntimeData starts at 1 (eRank).
    /// </remarks>
    public enum ESortTypePanzer
    {
        eDate = 0,          // 所持時間順
        eRank,              // Lv順
        eCost,              // コスト順
        eHp,                // HP順
        eAttack,            // 火力順
        eDefense,           // 装甲順
        eLoadSpeed,         // 装填速度順
        eEvade,             // 回避順
        eMove,              // 移動力順
        eAptitude,          // 図鑑番号順
        eModelID,           // 車体IDでまとめる
    }
}
