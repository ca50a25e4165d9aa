namespace LantaTec
{
    /// <summary>
    /// パーツの種別
    /// </summary>
    /// <remarks>
    /// Compared with PanzerPartsData.PartsType, which is the item category.
    /// </remarks>
    public enum PartsType
    {
        A_UNED = (int)ItemCategory.ePartsWeapon,     // 武装
        A_ARMOR = (int)ItemCategory.ePartsArmor,     // 装甲
        A_STEP = (int)ItemCategory.ePartsDrive,      // 足回り
    }
}
