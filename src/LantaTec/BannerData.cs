using System;

namespace LantaTec
{
	/**
	 * @class BannerData
	 * @brief マイページのバナー
	 */
	[Serializable]
	public class BannerData
	{
		public string	resource;		// バナー画像のリソース名.
		public string	scene_name;		// タップで移動するシーン名.
	}
}
