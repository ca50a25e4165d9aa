/*
 * Plays a one-shot popup. PopupStart writes the text to every label and plays the animation at
 * BattleData.animationSpeed. A coroutine then waits for the end, fires animationFinishCallback and
 * hides the object. If the object cannot run coroutines, or is disabled while playing, the
 * callback still fires and the object still hides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>
/// バフポップアップ
/// </summary>
public class BuffPopup : CMNBehaviour
{
	/// <summary>
	/// アニメーションインスタンス
	/// </summary>
	public Animation animation
	{
		get { return m_Animation; }
	}

	/// <summary>
	/// アニメーション終了時のコールバック処理
	/// </summary>
	[HideInInspector]
	public Action animationFinishCallback;

	[DisplayNameAttribute("アニメーションインスタンス")]
	[SerializeField]
	private Animation m_Animation;

	[DisplayName("ラベル")]
	[SerializeField]
	private UILabel[] m_Labels;

	/// <summary>
	/// Guards OnDisable so the hide after a normal finish does not fire the callback a second time.
	/// </summary>
	private bool m_isPlaying;

	private void OnDisable()
	{
		if (!m_isPlaying)
		{
			return;
		}

		StopAllCoroutines();
		
		if (null != animationFinishCallback)
		{
			animationFinishCallback();
		}

		gameObject.SetActive(false);
		m_isPlaying = false;
	}

	public void PopupStart(string text)
	{
		m_isPlaying = true;

		gameObject.SetActive(true);

		if (null != m_Labels)
		{
			foreach (UILabel label in m_Labels)
			{
				label.SafeText(text);
			}
		}

		animation.Play();
		// The speed is set on the default clip's state right after Play.
		animation[animation.clip.name].speed = BattleData.animationSpeed;
		// A parent can keep the object inactive even after SetActive(true), and coroutines cannot
		// start then. In that case the popup ends immediately instead.
		if (gameObject.activeInHierarchy && gameObject.activeSelf)
		{
			StartCoroutine(WaitAnimationEnd());
		}
		else
		{
			m_Animation.Stop();
			
			if(null != animationFinishCallback)
			{
				animationFinishCallback();
			}
			
			m_isPlaying = false;
			gameObject.SetActive(false);
		}
	}

	private IEnumerator WaitAnimationEnd()
	{
		while (animation.isPlaying)
		{
			yield return 0;
		}

		if (null != animationFinishCallback)
		{
			animationFinishCallback();
		}

		// The flag is cleared before hiding so the OnDisable that follows returns early.
		m_isPlaying = false;
		gameObject.SetActive(false);
	}
}
