// Stand-in for NGUI's NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
	// The volume of NGUI's own interface sounds.
	public static float soundVolume = 1f;

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	// The component on go or on the nearest parent that has one.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
