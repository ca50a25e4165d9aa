/*
 * Plays its animation once at BattleData.animationSpeed, then reports the end through
 * animationFinishCallback and hides itself. It uses the same playing-flag scheme as the label
 * popup, so the callback also fires when the object starts inactive or is disabled while playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>
/// クリティカルポップアップ
/// </summary>
public class CriticalPopup : CMNBehaviour
{

	/// <summary>
	/// アニメーションインスタンス
	/// </summary>
	public Animation animation
	{
		get { return m_Animation; }
	}


	[DisplayName("アニメーションインスタンス")]
	[SerializeField]
	private Animation m_Animation;

	/// <summary>
	/// アニメーション終了時のコールバック処理
	/// </summary>
	[HideInInspector]
	public Action animationFinishCallback;

	/// <summary>
	/// True only while a play started by PopupStart is running, so OnDisable fires the callback
	/// only for an interrupted play.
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

	public void PopupStart()
	{
		m_isPlaying = true;

		gameObject.SetActive(true);
		animation.Play();
		animation[animation.clip.name].speed = BattleData.animationSpeed;
		// If a parent keeps the object inactive, no coroutine can run, so the popup stops and
		// reports at once.
		if (gameObject.activeInHierarchy && gameObject.activeSelf)
		{
			StartCoroutine(WaitAnimationEnd());
		}
		else
		{
			m_Animation.Stop();

			if (null != animationFinishCallback)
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

		// The flag is cleared before hiding so OnDisable returns early.
		m_isPlaying = false;
		gameObject.SetActive(false);
	}
}
