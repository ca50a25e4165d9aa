namespace Battle
{
	/// <summary>
	/// 陣営。サーバーの group_no (1:左軍, 2:右軍) と同じ値。Blue/Red は左/右の別名。
	/// </summary>
	public enum Group
	{
		Nothing = 0,
		Left = 1,
		Right = 2,
		Blue = Left,
		Red = Right,
	}
}
