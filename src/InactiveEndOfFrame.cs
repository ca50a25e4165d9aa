/*
 * Deactivates a game object in the helper's LateUpdate, destroying the helper first; inactive or
 * null targets are ignored, and repeated Begin calls add one helper.
 */
using UnityEngine;

/// <summary>
/// フレームの最後（LateUpdate）でオブジェクトを非アクティブにする
/// </summary>
public class InactiveEndOfFrame : MonoBehaviour
{
	public static void Begin(GameObject target)
	{
		if (target == null || !target.activeSelf)
		{
			return;
		}
		if (target.GetComponent<InactiveEndOfFrame>() == null)
		{
			target.AddComponent<InactiveEndOfFrame>();
		}
	}

	void LateUpdate()
	{
		Destroy(this);
		gameObject.SetActive(false);
	}
}
