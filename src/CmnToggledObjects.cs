/*
 * Mirrors a UIToggle onto lists of GameObjects: on change, objects in activate take the toggle's
 * state and objects in deactivate take the opposite. While this object is active, each change
 * waits until its Animation stops playing, and a newer change cancels pending ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トグル切り替え時のアクティブ非アクティブ
/// </summary>
public class CmnToggledObjects : DrariLia.CMNBehaviour
{
	public List<GameObject> activate;
	public List<GameObject> deactivate;

	[SerializeField, HideInInspector]
	GameObject target;
	[SerializeField, HideInInspector]
	bool inverse = false;

	Animation anim;

	void Awake ()
	{
		if (target != null)
		{
			// The hidden single target is moved into a list only when both lists are empty;
			// otherwise it is dropped.
			if (activate.Count == 0 && deactivate.Count == 0)
			{
				if (inverse) deactivate.Add(target);
				else activate.Add(target);
			}
			else target = null;
		}

		UIToggle tog = GetComponent<UIToggle>();
		// Needs a UIToggle on the same GameObject.
		EventDelegate.Add(tog.onChange, Toggle);
	    anim = GetComponent<Animation>();
	}
	
	public void Toggle ()
	{
		// UIToggle.current is the toggle raising onChange, so Toggle is meant to be called from
		// that callback.
		bool state = UIToggle.current.value;

		if (enabled)
		{
			// Cancels changes still waiting from an earlier toggle, so a fast second toggle is not
			// overwritten by the first.
			StopAllCoroutines();

			for (int i = 0; i < activate.Count; ++i) Set(activate[i], state);
			for (int i = 0; i < deactivate.Count; ++i) Set(deactivate[i], !state);
		}
	}

	void Set (GameObject go, bool state)
	{
		// An inactive object cannot run coroutines, so in that case the change is applied at once.
		if (gameObject.activeInHierarchy)
		{
			// Delay the action
			StartCoroutine(yieldSet(go, state));
		}
		else NGUITools.SetActive(go, state);
	}

	IEnumerator yieldSet (GameObject go, bool state)
	{
		if (go != null)
		{
			// Polls once per frame until the Animation on this object stops, then applies the
			// state.
			while (anim.isPlaying)
				yield return null;
            NGUITools.SetActive(go, state);
        }
	}
}
