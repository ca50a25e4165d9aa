/*
 * Draws a growing arrow from an acting tank to its target. SetTargeting picks the sprite by the
 * actor's group, resets width and alpha, and stores a callback. LateUpdate then places and rotates
 * the arrow each frame and grows its width and alpha toward their limits. Clear runs the stored
 * callback once and hides the object. This happens when the time limit passes, when the arrow
 * reaches the target, or when a new targeting starts.
 */
using System;
using UnityEngine;
using DrariLia;

/// <summary>
/// ターゲット選択矢印
/// </summary>
public class BattleTargetingArrow : CMNBehaviour
{

	[DisplayName("ターゲットリングオブジェクト")]
	[DisallowNullOrEmpty]
	[SerializeField]
	private GameObject m_TargetRing;

	[DisplayName("左軍用")]
	[BeginGroup("矢印")]
	[SerializeField]
	private UISprite m_LeftArrowSprite;

	[DisplayName("右軍用")]
	[SerializeField]
	[EndGroup]
	private UISprite m_RightArrowSprite;

	/// <summary>
	/// LateUpdate does nothing unless both panzers are set; Clear nulls them.
	/// </summary>
	private Battle.BattlePanzer m_ActorPanzer;

	private Battle.BattlePanzer m_TargetPanzer;

	private UISprite m_CurrentArrow;

	private float m_StartTime;

	private Action m_FinishCallback;


	/// <summary>
	/// 矢印が伸びるスケールスピード
	/// </summary>
	[SerializeField]
	[FloatClamp(0.0f, 1.0f, false)]
	[DisplayName("矢印が伸びるスケールスピード")]
	private float m_ScaleSpeed = 0.4f;

	/// <summary>
	/// 矢印のアルファ最大値
	/// </summary>
	[DisplayName("矢印のアルファ最大値")]
	[SerializeField]
	[FloatClamp(0.01f, 1.0f, false)]
	private float m_ArrowAlphaMax = 0.75f;

	/// <summary>
	/// 矢印の表示時間（秒）
	/// </summary>
	[SerializeField]
	[DisplayName("矢印が表示されてる最大時間(秒)")]
	[FloatClamp(0.01f)]
	private float m_ArrowDisplayInterval = 1.0f;

	private void Awake()
	{
	}

	public void SetTargeting(Battle.BattlePanzer actor, Battle.BattlePanzer target, Action callback)
	{
		// Clearing first finishes any targeting still in progress, so its callback runs before the
		// new one is stored.
		Clear();

		gameObject.SetActive(true);

		m_ActorPanzer = actor;
		m_TargetPanzer = target;

		// 矢印は行動側に依存
		switch (m_ActorPanzer.group)
		{
			case Battle.Group.Left:
				m_LeftArrowSprite.gameObject.SetActive(true);
				m_RightArrowSprite.gameObject.SetActive(false);
				m_CurrentArrow = m_LeftArrowSprite;
				break;

			case Battle.Group.Right:
				m_LeftArrowSprite.gameObject.SetActive(false);
				m_RightArrowSprite.gameObject.SetActive(true);
				m_CurrentArrow = m_RightArrowSprite;
				break;
		}
		// Width starts at 1, so the first frame grows from a point.
		m_CurrentArrow.width = 1;
		m_CurrentArrow.alpha = 0.001f; // 小数扱いしないとアルファ指定が反映されないみたい
		m_TargetRing.SetActive(false);

		// Real time is used, so the display limit is not scaled by BattleTime. The speed flags
		// adjust the interval in LateUpdate instead.
		m_StartTime = Time.realtimeSinceStartup;
		m_FinishCallback = callback;
	}

	public void Clear()
	{
		// The callback runs before the fields are reset. Nulling it afterwards makes each callback
		// fire at most once.
		if (null != m_FinishCallback)
		{
			m_FinishCallback();
		}

		m_ActorPanzer = null;
		m_TargetPanzer = null;
		m_CurrentArrow = null;

		m_FinishCallback = null;

		gameObject.SetActive(false);
	}

	private void LateUpdate()
	{
		if ((null != m_TargetPanzer) && (null != m_ActorPanzer))
		{
			// With the defaults of 1.0 s and 0.4, fast speed gives 0.5 s and 0.8, and slow speed
			// gives 2.0 s and 0.2.
			float arrowDisplayInterval = (BattleData.doubleSpeed) ? (m_ArrowDisplayInterval / 2) : ((BattleData.slowSpeed) ? (m_ArrowDisplayInterval * 2) : m_ArrowDisplayInterval);
			float scaleSpeed = (BattleData.doubleSpeed) ? (m_ScaleSpeed * 2) : ((BattleData.slowSpeed) ? (m_ScaleSpeed / 2) : m_ScaleSpeed);
			if (Time.realtimeSinceStartup - m_StartTime > arrowDisplayInterval)
			{
				Clear();
				return;
			}

			if (null != m_CurrentArrow)
			{
				// 位置、回転は戦車に依存
				m_CurrentArrow.transform.position = m_ActorPanzer.transform.position;

				Vector3 distance = m_TargetPanzer.transform.localPosition - m_ActorPanzer.transform.localPosition;

				// Vector3.Angle is unsigned (0 to 180), so the sign of the cross product's z picks
				// the rotation direction.
				float angle = Vector3.Angle(Vector3.right, distance);
				if (0 > Vector3.Cross(Vector3.right, distance).z)
				{
					angle = -angle;
				}
				m_CurrentArrow.transform.localRotation = Quaternion.Euler(0, 0, angle);

				// 矢印伸ばし
				int distanceMagnitude = (int)distance.magnitude;
				// Once the width reaches the distance, the arrow is complete and targeting ends
				// before the time limit.
				if (distanceMagnitude <= m_CurrentArrow.width)
				{
					Clear();
					return;
				}

				// Width closes a fraction of the remaining gap each frame, rounded up, so any
				// positive speed gains at least 1. With distance 200, width 1 and speed 0.4: 199 ×
				// 0.4 = 79.6, rounded to 80, giving width 81.
				int current = distanceMagnitude - m_CurrentArrow.width;
				m_CurrentArrow.width += Mathf.CeilToInt(current * scaleSpeed);

				// Alpha eases toward m_ArrowAlphaMax the same way. From 0.001 with max 0.75 and
				// speed 0.4 it reaches about 0.30 after one frame.
				float currentAlpha = m_ArrowAlphaMax - m_CurrentArrow.alpha;
				m_CurrentArrow.alpha += currentAlpha * scaleSpeed;
			}
		}
	}
}
