using UnityEngine;
using System;

/// <summary>
/// Counts whole seconds down on Time.time: m_CountEvent on each second that passes, m_EndEvent
/// once when zero is reached. Reset stops the count at zero without events.
/// </summary>
public class CountDownTimer : MonoBehaviour
{
	public Action m_CountEvent;
	public Action m_EndEvent;

	private float m_EndTime = 0f;
	private int m_Count = 0;
	private bool m_Counting = false;
	private string m_Format = string.Empty;

	/// <summary>Starts counting down from count seconds; format is GetCountString's default.</summary>
	public void SetCount(int count, string format = "")
	{
		m_EndTime = Time.time + count;
		m_Count = Math.Max(0, count);
		m_Format = format;
		m_Counting = true;
	}

	public void Reset()
	{
		m_Counting = false;
		m_Count = 0;
	}

	/// <summary>Seconds left.</summary>
	public int GetCount()
	{
		return m_Count;
	}

	/// <summary>Time left as "HH:mm:ss" (hours not wrapped), or in the given DateTime format such as "mm:ss".</summary>
	public string GetCountString(string format = "")
	{
		if (string.IsNullOrEmpty(format))
		{
			format = m_Format;
		}
		if (string.IsNullOrEmpty(format))
		{
			return CMNUtil.StrTimeCountHMS(m_Count);
		}
		return new DateTime(0).AddSeconds(m_Count).ToString(format);
	}

	void Update()
	{
		if (!m_Counting)
		{
			return;
		}
		int count = Math.Max(0, Mathf.CeilToInt(m_EndTime - Time.time));
		if (count == m_Count && count > 0)
		{
			return;
		}
		m_Count = count;
		if (m_CountEvent != null) m_CountEvent();
		if (m_Count <= 0)
		{
			m_Counting = false;
			if (m_EndEvent != null) m_EndEvent();
		}
	}
}
