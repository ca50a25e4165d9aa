using System;

namespace LantaTec
{
	/**
	 * @class ExpTableData
	 * @brief レベル経験値テーブル
	 */
	[Serializable]
	public class ExpTableData
	{
		public int level;		// レベル.
		public int exp_from;	// レベルの開始経験値.
		public int exp_to;		// レベルの終了経験値(最大レベルは0).
	}
}
