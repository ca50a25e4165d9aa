/*
 * Plays a "MISS!" popup animation at battle speed, then calls animationFinishCallback and
 * deactivates itself. The Animation comes from an inspector field rather than GetComponent. The
 * shared m_isPlaying flag lets OnDisable end an interrupted popup through the same callback.
 */
using DrariLia;
using System;
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// 「MISS!」のポップアップを管理するクラス.
/// </summary>
public class MissPopup : CMNBehaviour
{
	#region serialize
	[DisplayName("アニメーションインスタンス")]
	[SerializeField]
	private Animation m_Animation = null;
	#endregion

	#region UnitySerializeField
	[HideInInspector]
	public Action animationFinishCallback = null;
	#endregion

	#region private
	private bool m_isPlaying = false;
	#endregion

	#region property
	/// <summary>
	/// アニメーションインスタンス
	/// </summary>
	public Animation		animation				{ get { return m_Animation; } }
	#endregion

	#region Unity methods

	void OnDisable()
	{
		// The flag is false after a normal finish, so the deactivation at the end of
		// WaitAnimationEnd does not trigger the callback again.
		if (!m_isPlaying) return;

		StopAllCoroutines ();

		if (animationFinishCallback != null)
			animationFinishCallback ();

		this.gameObject.SetActive(false);
		m_isPlaying = false;
	}

	#endregion

	#region public methods

	/// <summary>
	/// ポップアップ演出開始
	/// </summary>
	public void PopupStart()
	{
		m_isPlaying = true;

		gameObject.SetActive (true);

		// アニメーション再生
		this.animation.Play();
		// Uses the clip's state to apply BattleData.animationSpeed after starting playback.
		animation [this.animation.clip.name].speed = BattleData.animationSpeed;

		// An inactive parent would block the coroutine, so the popup ends immediately instead.
		if (gameObject.activeInHierarchy && gameObject.activeSelf) {
			StartCoroutine (WaitAnimationEnd ());
		} else {
			m_Animation.Stop();
			if (animationFinishCallback != null)
				animationFinishCallback ();
			
			m_isPlaying = false;
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// アニメーションが終了するのを待つループ処理
	/// </summary>
	System.Collections.IEnumerator WaitAnimationEnd()
	{
		while (animation.isPlaying)
			yield return 0;

		if (animationFinishCallback != null)
			animationFinishCallback ();

		// Clears the flag before SetActive(false) so the OnDisable that follows returns early.
		m_isPlaying = false;
		this.gameObject.SetActive(false);
	}
	#endregion
}
