namespace LantaTec
{
    /// <summary>
    /// 編成キャラのソート種別
    /// </summary>
    /// <remarks>
    /// In the order of the sort buttons. RuntimeData starts at 1 (eLevel).
    /// </remarks>
    public enum ESortTypeChara
    {
        eDate = 0,          // 取得日
        eLevel,             // レベル
        eCost,              // コスト
        eLeaderSkill,       // リーダースキル
        eTeamSkill,         // 中隊スキル
        eAttack,            // 攻撃力
        eEvade,             // 回避力
        eHit,               // 命中力
        eDefense,           // 装甲力
        eLoadSpeed,         // 装填速度
        eUniqueIDUp,
        eRankDown,
    }
}
