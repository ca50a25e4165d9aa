/// <summary>
/// The project's grid widget: an NGUI UIGrid that can also be laid out again on request.
/// </summary>
public class CMNUIGrid : UIGrid
{
	/// <summary>Lays the children out again now, e.g. after some were shown or hidden.</summary>
	public void RefreshPosition()
	{
		Reposition();
	}
}
