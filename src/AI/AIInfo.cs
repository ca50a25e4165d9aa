using UnityEngine;
using LantaTec;

namespace AI
{
	/// <summary>
	/// AIの条件情報
	/// </summary>
	public class AIConditionData
	{
		/// <summary>
		/// 条件番号
		/// </summary>
		public int condNo;

		/// <summary>
		/// 条件パラメータ1
		/// </summary>
		public int condParam1;

		/// <summary>
		/// 条件パラメータ2
		/// </summary>
		public int condParam2;

		/// <summary>
		/// 条件パラメータ3
		/// </summary>
		public int condParam3;

		/// <summary>
		/// 条件パラメータ4
		/// </summary>
		public int condParam4;
	}

	/// <summary>
	/// AIの判定情報
	/// </summary>
	public class AIJudgeInfo
	{
		/// <summary>
		/// 条件Index
		/// </summary>
		public int condIndex;

		/// <summary>
		/// 条件数
		/// </summary>
		public int condNum;
	}
	
	/// <summary>
	/// AIの仕事情報
	/// </summary>
	public class AIJobData
	{
		/// <summary>
		/// 仕事番号
		/// </summary>
		public int jobNo;

		/// <summary>
		/// 仕事パラーメータ1
		/// </summary>
		public int jobParam1;

		/// <summary>
		/// 仕事パラーメータ2
		/// </summary>
		public int jobParam2;

		/// <summary>
		/// 仕事パラーメータ3
		/// </summary>
		public int jobParam3;

		/// <summary>
		/// 仕事パラーメータ4
		/// </summary>
		public int jobParam4;
		/// <summary>
		/// 次の仕事
		/// </summary>
		public int jobNext;
	}
	
	/// <summary>
	/// AIの行動情報
	/// </summary>
	public class AIActInfo
	{
		/// <summary>
		/// 判定Index
		/// </summary>
		public int judgeIndex;

		/// <summary>
		/// 仕事Index
		/// </summary>
		public int jobIndex;
	}

	/// <summary>
	/// AIの戦略
	/// </summary>
	public class AIStrategyInfo
	{
		/// <summary>
		/// アクションIndex
		/// </summary>
		public int actIndex;

		/// <summary>
		/// アクション数
		/// </summary>
		public int actNum;
	}

	/// <summary>
	/// AIの戦略
	/// </summary>
	public class AIInfo
	{
		/// <summary>
		/// AIの戦略
		/// </summary>
		public AIStrategyInfo[] strategyInfos;

		/// <summary>
		/// AIの行動情報
		/// </summary>
		public AIActInfo[] actInfos;

		/// <summary>
		/// AIの判定情報
		/// </summary>
		public AIJudgeInfo[] judgeInfos;

		/// <summary>
		/// AIの条件情報
		/// </summary>
		public AIConditionData[] conds;

		/// <summary>
		/// AIの仕事情報
		/// </summary>
		public AIJobData[] jobs;
	}


}
