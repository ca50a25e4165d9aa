using UnityEngine;
using System;

/// <summary>
/// Relays animation events to callbacks the PvS screen sets; an unset callback makes the event do
/// nothing.
/// </summary>
public class ResultGradeReward : DrariLia.CMNBehaviour
{
	Action m_WaitFunc;
	Action m_EndFunc;
	
	/// <summary>
	/// 待機アニメイベント
	/// </summary>
	public Action WaitFunc
	{
		set
		{
			m_WaitFunc = value;
		}
	}
	
	/// <summary>
	/// 終了アニメイベント
	/// </summary>
	public Action EndFunc
	{
		set
		{
			m_EndFunc = value;
		}
	}
	/// <summary>
	/// 待機アニメイベント
	/// </summary>
	public void OnWaitAnim()
	{	
		if ( m_WaitFunc != null )
		{
			m_WaitFunc();
		}
	}
	
	/// <summary>
	/// 終了アニメイベント
	/// </summary>
	public void OnEndAnim()
	{	
		if ( m_EndFunc != null )
		{
			m_EndFunc();
		}
	}
}
