/// <summary>
/// ガチャ種別(gacha_type)
/// </summary>
/// <remarks>
/// The server's gacha_type numbers.
/// </remarks>
public enum EGachaType
{
    eChara = 1,     // キャラガチャ
    ePanzer = 2,    // 戦車ガチャ
}
