namespace LantaTec
{
    /// <summary>
    /// ステージのルール
    /// </summary>
    public enum RuleType
    {
        /// <summary>
        /// 旗 - 旗ルール制
        /// </summary>
        eFlag = 1,

        /// <summary>
        /// 年 - 年代ルール制
        /// </summary>
        eAnni = 2,
    }
}
