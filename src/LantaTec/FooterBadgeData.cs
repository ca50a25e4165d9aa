namespace LantaTec
{
	/**
	 * @class FooterBadgeData
	 * @brief フッターメニューのバッジ表示情報
	 */
	public class FooterBadgeData
	{
		public bool						quest_new;			// クエストの新着.
		public bool						menu_new;			// メニューの新着.
		public FooterGachaBadgeData		gacha_data;			// ガチャのバッジ(無い時はnull).
		public FooterFormationBadgeData	formation_data;		// 編成のバッジ.
	}
}
