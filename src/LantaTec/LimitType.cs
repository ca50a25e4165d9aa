/*
 * String constants naming a limit kind: none, per day, or overall total.
 */
using UnityEngine;

namespace LantaTec
{
	public class LimitType
	{
		public const string NONE = "none";
		public const string DAILY = "daily";
		public const string TOTAL = "total";
	}
}
