namespace DrariLia
{
	/// <summary>
	/// サウンドの種類
	/// </summary>
	public enum SoundType
	{
		Unknown,
		BGM,
		SE,
		VOICE,
		OneShot,
	}
}
