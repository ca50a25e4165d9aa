/// <summary>
/// Constants of the versus menus.
/// </summary>
public class EPVPConst
{
	/// <summary>Server room types (see Battle.RoomType).</summary>
	public enum RoomType
	{
		PVD = (int)Battle.RoomType.PvP_Dummy,
	}
}
