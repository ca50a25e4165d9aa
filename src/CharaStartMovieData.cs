using UnityEngine;

namespace LantaTec.GachaMovie
{
	/// <summary>
	/// The doors of the character gacha and, for a top rarity draw, the icon and voice of the
	/// speaking character.
	/// </summary>
	public class CharaStartMovieData : GachaMovieData
	{
		public Texture leftDoorFrontTex;
		public Texture leftDoorSideTex;
		public Texture rightDoorFrontTex;
		public Texture rightDoorSideTex;
		public bool enableIcon;
		public Texture charaIconTex;
		public VoiceDataGroup voiceGroup;
	}
}
