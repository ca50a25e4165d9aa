namespace LantaTec
{
    /// <summary>
    /// 一覧のソート種別(パラメータ)
    /// </summary>
    /// <remarks>
    /// Stored as an int in RuntimeData (start value 0 = eDateUp). PanzerCatalogController writes
    /// 0 to 3 directly for the date and rank entries, so those four keep these numbers.
    /// </remarks>
    public enum ESortTypeParam
    {
        eDateUp = 0,        // 入手順(古い順)
        eDateDown = 1,      // 入手順(新しい順)
        eRankUp = 2,        // レア度(低い順)
        eRankDown = 3,      // レア度(高い順)
        eLevelUp,
        eLevelDown,
        eAttackUp,
        eAttackDown,
        eDefenseUp,
        eDefenseDown,
        eHitUp,
        eHitDown,
        eEvadeUp,
        eEvadeDown,
        eLoadSpeedUp,
        eLoadSpeedDown,
        eHpUp,
        eHpDown,
        eMoveUp,
        eMoveDown,
        eAptitudeUp,
        eAptitudeDown,
        eUniqueIDUp,
        eUniqueIDDown,
        ePriceUp,
        ePriceDown,
        eSkillLvUp,
        eSkillLvDown,
        eAwakeLvUp,
        eAwakeLvDown,
        eSchoolUp,
        eSchoolDown,
        eCharaTypeDown,
    }
}
