namespace LantaTec
{
    /// <summary>
    /// 対戦ルームの定義
    /// </summary>
    public class BattleDC
    {
        /// <summary>
        /// 勝利条件(rule_type)
        /// </summary>
        public enum RULE_TYPE
        {
            RULE_DEATH_MATCH = (int)RuleType.eAnni,     // 殲滅戦
        }

        /// <summary>
        /// 募集条件(recruit_type, 1から)
        /// </summary>
        public enum RECRUIT_TYPE
        {
            DIRECT = 1,     // 直接対戦
        }
    }
}
