namespace LantaTec
{
    /// <summary>
    /// 戦車ステータス
    /// </summary>
    public enum PanzerStatus
    {
        /// <summary>
        /// 通常
        /// </summary>
        eNormal = 0,

        /// <summary>
        /// 小損傷
        /// </summary>
        eSlight,

        /// <summary>
        /// 半損
        /// </summary>
        eHalf,

        /// <summary>
        /// 大損傷
        /// </summary>
        eSerious,

        /// <summary>
        /// 修理中
        /// </summary>
        eRepair,

        /// <summary>
        /// 修理完了
        /// </summary>
        eRepairComplete,

        /// <summary>
        /// 修理中(修理時間が残っている): eRepair と同じ値
        /// </summary>
        eUnderRepair = eRepair,

        /// <summary>
        /// 修理時間を過ぎたが受け取っていない: eRepairComplete と同じ値
        /// </summary>
        eIncomplete = eRepairComplete,

        /// <summary>
        /// 戦車ステータスの合計値
        /// </summary>
        NUM,
    }
}
