/*
 * Six hex directions, 60 degrees apart, counter-clockwise from right.
 */
namespace Battle
{
	/// <summary>
	/// HEXの6方向。値×60度が角度(右が0度、反時計回り)。
	/// </summary>
	public enum Direction
	{
		Right = 0,
		TopRight,
		TopLeft,
		Left,
		BottomLeft,
		BottomRight,
		Max,
	}
}
