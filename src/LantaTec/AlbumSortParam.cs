using System;

namespace LantaTec
{
	/**
	 * @class AlbumSortParam
	 * @brief 図鑑の絞り込み(学校)
	 */
	[Serializable]
	public class AlbumSortParam
	{
		public int school_id;	// 学校ID.
	}
}
