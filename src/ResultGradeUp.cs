/*
 * Passes the end event of a grade-up animation on to the callback last set through EndFunc, and
 * does nothing when none is set.
 */
using UnityEngine;
using System;

public class ResultGradeUp : DrariLia.CMNBehaviour
{
	Action m_EndFunc;
	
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
