using System;

namespace LantaTec
{
	/**
	 * @class CharaData_Mypage
	 * @brief マイページ表示キャラ情報
	 */
	[Serializable]
	public class CharaData_Mypage
	{
		public int		position_no;		// 席順.
		public string	resource;			// リソース名.
		public string	resource_type;		// リソース種別.
		public string	voice_resource;		// ボイスリストのリソース名.
	}
}
