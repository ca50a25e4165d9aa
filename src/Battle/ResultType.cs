namespace Battle
{
	/// <summary>
	/// バトル結果。サーバーの result と同じ値 (1:勝利 2:引き分け 3:敗北 4:強制終了)。
	/// </summary>
	public enum ResultType
	{
		Win = 1,
		Draw = 2,
		Lose = 3,
		Retire = 4,
	}
}
