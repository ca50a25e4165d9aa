namespace LantaTec
{
    /// <summary>
    /// 戦車画像の種別
    /// </summary>
    public enum EPanzerTextureType
    {
        eFullL,         // 全体(左向き)
        eFullLD,        // 全体(左下向き)
        eFullRD,        // 全体(右下向き)
        eBattle,        // バトル用
        LargeLeft,      // 戦闘カットイン(左側)
        LargeRight,     // 戦闘カットイン(右側)
    }
}
