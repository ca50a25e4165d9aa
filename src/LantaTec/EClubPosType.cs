namespace LantaTec
{
    /// <summary>
    /// 部隊内の担当(seat_type)
    /// </summary>
    public enum EClubPosType
    {
        ePYV = (int)ESeatType.eCaptain,     // ボーカル担当(隊長席)
    }
}
