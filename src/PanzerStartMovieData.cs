using UnityEngine;

namespace LantaTec.GachaMovie
{
	/// <summary>
	/// The background of the tank gacha and, for a top rarity draw, the icon and voice of the
	/// speaking character.
	/// </summary>
	public class PanzerStartMovieData : GachaMovieData
	{
		public Texture centerBGTex;
		public bool enableIcon;
		public Texture charaIconTex;
		public VoiceDataGroup voiceGroup;
	}
}
