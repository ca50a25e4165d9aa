/*
 * Writes battle progress to the Unity log, each line starting with "[Battle]": the start of a
 * battle with both entry users, each turn start, and each attack hit or miss tagged with the
 * current battle frame from BattleTime.
 */
using UnityEngine;

/// <summary>
/// バトルの経過をログに出す。
/// </summary>
public static class BattleLogger
{
	public static void Begin(int battle_id, BattleEntryUserData left, BattleEntryUserData right)
	{
		Debug.Log("[Battle] begin battle_id=" + battle_id + " left=" + UserText(left) + " right=" + UserText(right));
	}

	public static void PutTurnStartLog(int turn)
	{
		Debug.Log("[Battle] turn " + turn + " start");
	}

	public static void PutAttackDamageLog(Battle.BattlePanzer attacker, Battle.BattlePanzer target, int damage, bool critical)
	{
		// The life shown is the target's currentLife at the moment of the call, next to its
		// maxLife.
		Debug.Log("[Battle] frame=" + BattleTime.currentBattleFrame + " " + attacker + " -> " + target + " damage=" + damage
			+ (critical ? " critical" : "") + " life=" + target.parameter.currentLife + "/" + target.parameter.maxLife);
	}

	public static void PutAttackMissLog(Battle.BattlePanzer attacker, Battle.BattlePanzer target)
	{
		Debug.Log("[Battle] frame=" + BattleTime.currentBattleFrame + " " + attacker + " -> " + target + " miss");
	}

	private static string UserText(BattleEntryUserData user)
	{
		// A null user prints as "none". The tank count is the length of platoon_data, or 0 when
		// that is null.
		if (null == user) return "none";
		int num = (null != user.platoon_data) ? user.platoon_data.Length : 0;
		return user.user_name + "(uid=" + user.user_id + ", panzer=" + num + ")";
	}
}
