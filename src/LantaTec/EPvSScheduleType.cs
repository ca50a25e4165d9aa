namespace LantaTec
{
    /// <summary>
    /// PvSイベントの開催状態
    /// </summary>
    /// <remarks>
    /// The server's schedule_type / current_schedule_type (0 = no schedule).
    /// </remarks>
    public enum EPvSScheduleType
    {
        eOpen = 1,      // 開催中
        eResult = 2,    // 結果発表
    }
}
