namespace Battle
{
	/// <summary>
	/// ルームタイプ。サーバーの room_type (RuntimeData.CreateRoomType) と同じ値。
	/// </summary>
	public enum RoomType
	{
		Quest_Single = 1,	// クエスト
		PvP_Shadow = 2,		// PvS
		PvP_Rating = 3,		// 対人戦
		PvP_Dummy = 4,		// PvD (対CPU)
	}
}
