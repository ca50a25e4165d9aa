namespace LantaTec
{
    /// <summary>
    /// 失敗条件
    /// </summary>
    public enum LoseCondition
    {
        /// <summary>
        /// 失敗条件 - 無し
        /// </summary>
        eNothing = 0,

        /// <summary>
        /// 失敗条件 - 指定ターンまで失敗できない
        /// </summary>
        eTurn = 1 << 0,
    }
}
