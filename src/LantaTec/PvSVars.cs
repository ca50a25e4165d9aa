namespace LantaTec
{
    /// <summary>
    /// PvSの定義
    /// </summary>
    public class PvSVars
    {
        /// <summary>
        /// 勝利条件(rule_type)
        /// </summary>
        public enum Eroletype
        {
            ROLETYPE_FLAG = (int)RuleType.eFlag,             // フラッグ戦
            ROLETYPE_EXTERMINATION = (int)RuleType.eAnni,    // 殲滅戦
        }
    }
}
