using System;

namespace LantaTec
{
	/**
	 * @class FooterFormationBadgeData
	 * @brief フッターの編成バッジ情報
	 */
	[Serializable]
	public class FooterFormationBadgeData
	{
		public int		get_time;		// 取得時間.

		/**
		 * 受信時の初期化.
		 */
		public void Init()
		{
			this.get_time = (int)CMNUtil.getNowUnixTime();
		}
	}
}
