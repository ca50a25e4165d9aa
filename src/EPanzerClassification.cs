/// <summary>
/// 車種区分。BattlePanzerData.classification の文字列と同じ名前。
/// </summary>
public enum EPanzerClassification
{
	light,		// 軽量級
	medium,		// 中量級
	heavy,		// 重量級
}
