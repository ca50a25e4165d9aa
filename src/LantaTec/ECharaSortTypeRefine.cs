namespace LantaTec
{
    /// <summary>
    /// キャラ一覧の絞り込み種別
    /// </summary>
    /// <remarks>
    /// Stored as an int in RuntimeData, which starts at 0: eAll.
    /// </remarks>
    public enum ECharaSortTypeRefine
    {
        eAll = 0,               // すべて
        eExceptAffiliation,     // 編成中以外
        eSkillUp,               // スキル強化可能
        eAwake,                 // 限界突破可能
    }
}
