using UnityEngine;

namespace LantaTec.GachaMovie
{
	/// <summary>
	/// A drawn character: picture, new mark, rarity, rarity popup, and her voice list.
	/// </summary>
	public class CharaResultMovieData : GachaMovieData
	{
		public Texture mainTex;
		public bool isNew;
		public int rarity;
		public bool enable_rarity_popup;
		public CommonCharaVoiceList voice;
	}
}
