/// <summary>
/// バトル拡張の定義。
/// </summary>
public class BattleExtBase
{
	/// <summary>
	/// チュートリアルの進行を確かめるタイミング(チュートリアルのステップ番号)
	/// </summary>
	public static class EKeyTiming
	{
		/// <summary>
		/// Each timing is a named alias of a Battle.TutorialStep value, so it can be compared
		/// directly with the current tutorial step number.
		/// </summary>
		public const int Battle_first_operatable = Battle.TutorialStep.FIRST_OPERATION1_2;
		public const int Battle_first_operation_start2 = Battle.TutorialStep.FIRST_OPERATION1_3;
		public const int Battle_second_operatable = Battle.TutorialStep.SECOND_OPERATION1_2;
		public const int Battle_second_operation_start2 = Battle.TutorialStep.SECOND_OPERATION1_3;
	}
}
