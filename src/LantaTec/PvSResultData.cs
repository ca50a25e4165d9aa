using System;

namespace LantaTec
{
	/**
	 * @class PvSResultData
	 * @brief 終了したPvSイベントの結果
	 * @note /api/mypage_api/init
	 */
	[Serializable]
	public class PvSResultData
	{
		public int			ranking_position;		// 順位.
		public int			position_border;		// 報酬対象の順位ボーダー.
		public string		rank_name;				// ランク名.
		public int			event_rank;				// ランク.
		public int			rank_border;			// 報酬対象のランクボーダー.
		public int			ranking_start;			// 報酬の順位帯(開始).
		public int			ranking_end;			// 報酬の順位帯(終了).
		public ItemData[]	reward_list;			// 順位報酬.
	}
}
