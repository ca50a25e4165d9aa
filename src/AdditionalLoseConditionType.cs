/// <summary>
/// 追加の敗北条件の種類(LantaTec.LoseCondition と同じ値)。
/// </summary>
public enum AdditionalLoseConditionType
{
	TURN = (int)LantaTec.LoseCondition.eTurn,	// 指定ターン経過
}
