namespace LantaTec
{
    /// <summary>
    /// 編成・素材選択の絞り込み種別
    /// </summary>
    /// <remarks>
    /// Stored as an int in RuntimeData, which starts at 0: eNone, no filter.
    /// </remarks>
    public enum ESortTypeRefine
    {
        eNone = 0,              // 制限なし
        eAllChara,              // 全キャラ
        eUnusedChara,           // 未使用キャラのみ
        eAffiliationPlatoon,    // 編成未所属のみ
        eOtherPlatoonChara,     // 他編成のキャラ以外
        eMaxHp,                 // HPに問題なし
        eDeckModel,             // デッキ未所属のみ
        eAffiliation,           // 他編成未所属のみ
        eFormationEtcLock,      // 保護キャラ・編成中キャラ以外
    }
}
