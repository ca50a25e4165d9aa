using UnityEngine;

namespace LantaTec.GachaMovie
{
	/// <summary>
	/// A drawn tank: picture, new mark, rank text and rarity popup.
	/// </summary>
	public class PanzerResultMovieData : GachaMovieData
	{
		public Texture mainTex;
		public bool isNew;
		public string rank;
		public bool enable_rarity_popup;
	}
}
