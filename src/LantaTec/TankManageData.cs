using System;

namespace LantaTec
{
	/**
	 * @class TankManageData
	 * @brief 戦車・パーツの所持数管理
	 */
	[Serializable]
	public class TankManageData
	{
		public int tank_num;			// 戦車所持数.
		public int tank_num_max;		// 戦車所持上限.
		public int parts_num;			// パーツ所持数.
		public int parts_num_max;		// パーツ所持上限.

		public bool IsFullFrame
		{
			// Like CardManageData.IsFull, an over-full count still reads as full.
			get {return (tank_num >= tank_num_max);}
		}

		public bool IsFullParts
		{
			get {return (parts_num >= parts_num_max);}
		}
	}
}
