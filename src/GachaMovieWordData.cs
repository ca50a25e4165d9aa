namespace LantaTec.GachaMovie
{
	/// <summary>
	/// The character who speaks over a gacha show: her voice list (list_resource) and icon.
	/// </summary>
	[System.Serializable]
	public class GachaMovieWordData : SceneVoiceData
	{
		public string chara_resource;
		public string chara_resource_type;
	}
}
