namespace Battle
{
	/// <summary>
	/// 戦略(作戦)タイプ。値は AI ファイルの strategyInfos の添字と作戦ラベル(50200+値)を兼ねる。
	/// </summary>
	public enum StrategyType
	{
		NON = 0,		// 行動なし
		Nothing,		// 手動(おまかせ無し)
		Attack,			// 攻撃
		Defense,		// 防御
		Everything,		// いっせいにおまかせ
		LockOn,			// 目標指定
	}
}
