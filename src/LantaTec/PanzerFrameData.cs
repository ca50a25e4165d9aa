using System;

namespace LantaTec
{
	/**
	 * @class PanzerFrameData
	 * @brief パンツァーフレーム(車体)データ
	 */
	[Serializable]
	public class PanzerFrameData : ItemData
	{
		/** @defgroup PanzerFrameData
		 */

		/** @{ */
		public int			model_id;			// モデルID.
		public string		name_model;			// モデルの名前.
		public string		short_name_model;	// モデルの略称.
		public string		made_in;			// 産地.
		public int			cost;				// 発進コスト.
		public int			hp;					// HP.
		public int			sell_price;			// 売値.
		public string		model_resource;		// モデルのリソース名.
		public SeatData[]	crew;				// 搭乗席.
		/** @} */

		public string ModelResource {
			get{ return this.model_resource; }
		}
	}
}
