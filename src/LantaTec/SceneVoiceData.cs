using System;

namespace LantaTec
{
	/**
	 * @class SceneVoiceData
	 * @brief シーンで再生するキャラボイス
	 */
	[Serializable]
	public class SceneVoiceData
	{
		public string	list_resource;			// ボイスリストのリソース名.
		public string	voice_resource;			// 再生するボイス名.
		public string	chara_resource;			// キャラ画像のリソース名.
		public string	chara_resource_type;	// キャラ画像のリソース種別.
	}
}
