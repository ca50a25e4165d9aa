namespace LantaTec
{
    /// <summary>
    /// キャラボイスリストの種別
    /// </summary>
    public enum ECharaVoiceType
    {
        eCommon,        // 共通
        eFormation,     // 編成
        eBattle,        // バトル
    }
}
