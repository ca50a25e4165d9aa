// Stand-in for the install-tracking SDK: nothing is tracked, the start is only logged.
using UnityEngine;

public static class Partytrack
{
	public static void start(int appId, string appKey)
	{
		Debug.Log("Partytrack: start (app " + appId + "): nothing is tracked here");
	}
}
