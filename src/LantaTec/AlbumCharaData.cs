using System;

namespace LantaTec
{
	/**
	 * @class AlbumCharaData
	 * @brief 図鑑のキャラデータ
	 */
	[Serializable]
	public class AlbumCharaData : ItemData
	{
		public int		character_id;		// キャラID.
		public int		school_id;			// 学校ID.
		public string	school_name;		// 学校名.
		public int		height;				// 身長.
		public string	blood_type;			// 血液型.
		public string	home_city;			// 出身地.
		public string	favorite_tank;		// 好きな戦車.
		public bool		registered;			// 登録済み.
		public int		expert_level;		// 錬度.
		public int		expert_level_max;	// 錬度の上限.
		public int		expert_point;		// 錬度ポイント.
		public int		expert_point_max;	// 錬度上限までのポイント.

		public bool IsRegistration {
			get{ return this.registered; }
		}

		// 錬度が上限に達しているか.
		public bool IsReachingMaxLevel {
			get{ return (this.expert_level_max > 0 && this.expert_level >= this.expert_level_max); }
		}

		// 錬度上限までの残りポイント.
		public int RestExpertPoint {
			get{ return Math.Max(0, this.expert_point_max - this.expert_point); }
		}
	}
}
