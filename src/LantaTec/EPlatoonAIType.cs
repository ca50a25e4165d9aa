namespace LantaTec
{
    /// <summary>
    /// 対人戦の編成AIタイプ(pvp_ai_type)
    /// </summary>
    /// <remarks>
    /// The platoon screen cycles through the values 0 to 4. The battle takes a tank's ai_type as a
    /// Battle.StrategyType, so these follow the strategies a player can give.
    /// </remarks>
    public enum EPlatoonAIType
    {
        eAttack = 0,        // 攻撃
        eDefense,           // 防御
        eEverything,        // いっせいにおまかせ
        eLockOn,            // 狙い撃ち
        eNothing,           // 指示なし
    }
}
