using System;

namespace LantaTec
{
	/**
	 * @class LoginBonusData
	 * @brief ログインボーナス情報
	 */
	[Serializable]
	public class LoginBonusData
	{
		public int					login_stamp_num;		// 今回押したスタンプ番号(1から).
		public int					login_stamp_num_max;	// スタンプの数.
		public LoginStampData[]		login_stamp_list;		// スタンプごとの報酬.
		public SceneVoiceData		voice;					// ログイン時のキャラボイス.

		/**
		 * @class LoginStampData
		 * @brief スタンプの報酬
		 */
		[Serializable]
		public class LoginStampData
		{
			public ItemData[]	reward;		// 報酬.
		}
	}
}
