using System;

namespace LantaTec
{
	/**
	 * @class FooterGachaBadgeData
	 * @brief フッターのガチャバッジ情報(ある時だけ送られる)
	 */
	[Serializable]
	public class FooterGachaBadgeData
	{
	}
}
