namespace LantaTec
{
    /// <summary>
    /// 搭乗席の種別
    /// </summary>
    /// <remarks>
    /// The server's seat position_no. 1 is the leader seat (TeamData.LeaderSkill), and the
    /// order follows the team skill voices 10330 to 10334.
    /// </remarks>
    public enum ESeatType
    {
        eNone = 0,      // 未搭乗
        eCaptain,       // 車長
        eOperator,      // 通信手
        eGunner,        // 砲手
        eCharger,       // 装填手
        eDriver,        // 操縦手
        eOther,         // その他
    }
}
