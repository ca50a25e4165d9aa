/*
 * Each level writes to Unity's Debug at the matching severity and also adds the text to
 * CMNDebugDisp's capped console log. A null message is logged there as "Null".
 */
using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// デバッグ出力（UnityEngine.Debug へ渡し、デバッグ表示のコンソールログにも残す）
	/// </summary>
	public static class CMNDebug
	{
		public static void Log(object message)
		{
			Debug.Log(message);
			CMNDebugDisp.AddConsoleLog(message != null ? message.ToString() : "Null");
		}

		public static void LogWarning(object message)
		{
			Debug.LogWarning(message);
			CMNDebugDisp.AddConsoleLog(message != null ? message.ToString() : "Null");
		}

		public static void LogError(object message)
		{
			Debug.LogError(message);
			CMNDebugDisp.AddConsoleLog(message != null ? message.ToString() : "Null");
		}
	}
}
