/*
 * Raises a long-press event when a press is held past a time threshold without dragging. OnPress
 * records the start time, Update checks the elapsed real time each frame, and OnDrag or OnDisable
 * cancel the hold.
 */
using UnityEngine;
using System.Collections.Generic;
using DrariLia;

[AddComponentMenu("VelveRix/NGUI/Long Press Event Trigger")]
public class UILongPressEventTrigger : CMNBehaviour
{

	// VALIABLE ==================================================

	[DisplayName("長押しと判定する時間(秒)")]
	public float longPressThreshold = 1;

	[Tooltip("指定されたGameObjectが持つOnLongPress()が呼ばれます\nOnLongPress以外の関数を呼び出したい場合は、NotifyにGameObjectを設定してください。")]
	[DisplayName("OnLongPressを呼び出す")]
	public bool callOnLongPress = true;
	[ShowIfProperty("callOnLongPress" , true ), DisplayName("└対象GameObject")]
	public GameObject callOnLongPressTarget;


	[HideProperty]
	public List<EventDelegate> onLongPress = new List<EventDelegate>();

	// MEMBER ==================================================


	bool m_IsHold = false;
	float m_HoldStartTime = 0;

	// METHOD ==================================================

	void Update()
	{
		if (m_IsHold)
		{
			// Uses real time, so time scale has no effect. With a 1-second threshold and a press
			// at 10.0, it fires on the first frame after 11.0.
			if (Time.realtimeSinceStartup - m_HoldStartTime > longPressThreshold)
			{
				// Firing waits while a UIEventTrigger event is being dispatched.
				if (UIEventTrigger.current == null)
				{
					if (this.callOnLongPress && this.callOnLongPressTarget != null)
					{
						this.callOnLongPressTarget.SendMessage( "OnLongPress" , SendMessageOptions.DontRequireReceiver);
					}
					EventDelegate.Execute(onLongPress);
					// Clearing the hold makes the event fire at most once per press.
					m_IsHold = false;
				}
			}
		}
	}

	void OnDisable()
	{
		m_IsHold = false;
		m_HoldStartTime = 0;
	}

	void OnPress( bool press )
	{
		// Presses on a disabled component are ignored. A release clears the hold.
		if (enabled)
		{
			m_IsHold = press;
			if (m_IsHold)
			{
				m_HoldStartTime = Time.realtimeSinceStartup;
			}
		}
	}

	void OnDrag( Vector2 delta )
	{
		m_IsHold = false;
	}



}
