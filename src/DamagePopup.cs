/*
 * Shows a number in the damage or recovery colour, plays its animation at battle speed, then calls
 * animationFinishCallback and deactivates itself. The flag m_isPlaying is shared by PopupStart,
 * the wait coroutine and OnDisable, so disabling the popup mid-animation still ends it through the
 * callback.
 */
using DrariLia;
using System;
using UnityEngine;

/// <summary>
/// 数値ポップアップの挙動を司るクラス
/// </summary>
[RequireComponent(typeof(Animation))]
public class DamagePopup : CMNBehaviour
{
	#region enum
	public enum PopupType
	{
		Damage,
		Recovery,
	}
	#endregion

	#region serialize
	[SerializeField, DisplayName("数値ラベル"), DisallowNullOrEmpty]
	UILabel m_UILabel;

	[SerializeField, DisplayName("ダメージ時の色")]
	private Color m_DamageColor = Color.white;

	[SerializeField, DisplayName("回復時の色")]
	private Color m_RecoverColor = Color.white;
	#endregion

	#region UnitySerializeField
	private Animation m_Animation = null;
	[HideInInspector]
	public Action animationFinishCallback = null;
	#endregion

	#region private
	/// <summary>
	/// True from PopupStart until the popup finishes or is disabled; OnDisable acts only while it
	/// is set.
	/// </summary>
	private bool m_isPlaying = false;
	#endregion

	#region Unity methods
	
	private void Awake()
	{
		m_Animation = GetComponent<Animation>();
	}

	void OnDisable()
	{
		// The coroutine clears the flag before deactivating, so that normal end returns here and
		// does not run the callback a second time.
		if (!m_isPlaying) return;

		StopAllCoroutines ();

		if (animationFinishCallback != null)
			animationFinishCallback();

		this.gameObject.SetActive(false);
		m_isPlaying = false;
	}
	#endregion

	#region public methods

	public void PopupStart(PopupType type, int value)
	{
		m_isPlaying = true;

		// Stays white for any type not handled by the switch.
		Color color = Color.white;
		switch (type) {
		case PopupType.Damage:
			color = m_DamageColor;
			break;
		case PopupType.Recovery:
			color = m_RecoverColor;
			break;
		}
		m_UILabel.color = color;
		m_UILabel.text  = value.ToString();

		gameObject.SetActive (true);

		// アニメーション再生
		this.m_Animation.Play();
		// Speed is set on the playing clip's state after Play, scaling playback by
		// BattleData.animationSpeed.
		m_Animation [this.m_Animation.clip.name].speed = BattleData.animationSpeed;
		// If a parent is inactive, a coroutine cannot start, so the popup stops and finishes at
		// once.
		if (gameObject.activeInHierarchy && gameObject.activeSelf) {
			StartCoroutine(WaitAnimationEnd());
		} else {
			m_Animation.Stop();
			if (animationFinishCallback != null)
				animationFinishCallback();

			m_isPlaying = false;
			this.gameObject.SetActive(false);
		}
		
	}

	/// <summary>
	/// アニメーションが終了するのを待つループ処理
	/// </summary>
	System.Collections.IEnumerator WaitAnimationEnd()
	{
		// yield return 0 waits one frame between checks.
		while (m_Animation.isPlaying)
			yield return 0;

		if (animationFinishCallback != null)
			animationFinishCallback();

		m_isPlaying = false;
		this.gameObject.SetActive(false);
	}
	#endregion
}
