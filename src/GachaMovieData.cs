namespace LantaTec.GachaMovie
{
	/// <summary>
	/// Data of one gacha movie part; each movie takes its own kind.
	/// </summary>
	public abstract class GachaMovieData
	{
	}
}
