/// <summary>
/// 戦車一覧の絞り込み種別
/// </summary>
/// <remarks>
/// The numbers are the ones PanzerCatalogController stores (0, 1, 2, 7, 8).
/// </remarks>
public enum ERefineTypeParam
{
    eNone = 0,                                  // なし(すべて)
    eOrganization = 1,                          // 編成中だけ
    eNotOrganization = 2,                       // 非編成中だけ
    eNotAffiliationPlatoon = 7,                 // 小隊所属していない
    eNotAffiliationPlatoonAndNotProtect = 8,    // お気に入り以外
}
