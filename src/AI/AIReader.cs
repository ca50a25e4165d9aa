/*
 * Decodes a UTF-8 JSON AI file into an AIInfo after stripping a leading byte-order mark. It
 * returns null when parsing throws or when any of the five top-level arrays is missing.
 */
using System.Text;
using LitJson;

namespace AI
{
	/// <summary>
	/// AIファイル(UTF-8 の JSON)を読む。AIInfo と同じ形:
	/// {"strategyInfos":[{"actIndex":,"actNum":}...(StrategyType の値の順)],
	///  "actInfos":[{"judgeIndex":,"jobIndex":}...],"judgeInfos":[{"condIndex":,"condNum":}...],
	///  "conds":[{"condNo":,"condParam1":...,"condParam4":}...],"jobs":[{"jobNo":,"jobParam1":...,"jobParam4":,"jobNext":}...]}
	/// </summary>
	public class AIReader
	{
		// AIファイルでなければ null
		public AIInfo ReadAI(byte[] bytes)
		{
			try
			{
				AIInfo info = JsonMapper.ToObject<AIInfo>(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
				// An array that is present but empty still passes this check.
				if (null == info || null == info.strategyInfos || null == info.actInfos || null == info.judgeInfos || null == info.conds || null == info.jobs)
				{
					return null;
				}
				return info;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
	}
}
