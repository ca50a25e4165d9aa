namespace LantaTec
{
    /// <summary>
    /// ステージステータス
    /// </summary>
    public enum StageStatus
    {

        /// <summary>
        /// 新規
        /// </summary>
        eNew,

        /// <summary>
        /// 開けたけどクリアしていない
        /// </summary>
        eOther,

        /// <summary>
        /// クリア
        /// </summary>
        eClear,

        /// <summary>
        /// コンプリート
        /// </summary>
        eComplete,

        /// <summary>
        /// ステージステータスの合計値
        /// </summary>
        NUM,

    }
}
