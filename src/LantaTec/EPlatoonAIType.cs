namespace LantaTec
{
    /// <summary>
    /// 対人戦の編成AIタイプ(pvp_ai_type)
    /// </summary>
    /// <remarks>
    /// The platoon screen cycles through the values 0 to 4. The battle reads a tank's ai_type as a
    /// Battle.StrategyType, so these are the same numbers: every strategy but LockOn, which needs
    /// a target.
    /// </remarks>
    public enum EPlatoonAIType
    {
        eNon = 0,           // 行動なし
        eNothing,           // おまかせ無し(初期の作戦のまま)
        eAttack,            // 攻撃
        eDefense,           // 防御
        eEverything,        // いっせいにおまかせ
    }
}
