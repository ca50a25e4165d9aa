namespace Battle
{
	/// <summary>
	/// バトルのルール。サーバーの rule_type と同じ値 (LantaTec.RuleType と同じ)。
	/// </summary>
	public enum BattleRule
	{
		Flag = 1,	// 旗ルール
	}
}
