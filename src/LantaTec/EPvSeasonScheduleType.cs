namespace LantaTec
{
    /// <summary>
    /// PvSシーズンの開催状態
    /// </summary>
    /// <remarks>
    /// Compared with the same current_schedule_type as EPvSScheduleType: the season has ended
    /// when the event shows its results.
    /// </remarks>
    public enum EPvSeasonScheduleType
    {
        END = (int)EPvSScheduleType.eResult,     // 終了(報酬期間)
    }
}
