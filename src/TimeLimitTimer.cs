/*
 * Shows a countdown on a label. SetData stores a duration in seconds and the current Unix time.
 * Each Update recomputes the remaining seconds from the clock and rewrites the label until it
 * reaches zero. GetLimitText picks a day, hour, minute or second text by size, and Reset clears
 * all state; SetData calls it itself when a count was already set.
 */
using UnityEngine;
using DrariLia;

public class TimeLimitTimer : CMNBehaviour {

	//------------------------------.
	//	SerializeField.
	//------------------------------.
	[SerializeField, DisplayName("終了までの時間ラベル")]
	private CMNUILabel m_LimitLabel = null;

	//------------------------------.
	//	Field.
	//------------------------------.
	private int m_CountTime = 0;
	private int m_SetTime = 0;
	/// <summary>
	/// m_Active means the countdown is still running; m_Count means SetData has run since the last
	/// Reset.
	/// </summary>
	private bool m_Active = false;
	private bool m_Count = false;

	public bool IsActive { get { return m_Active; } }
	public bool IsCount { get { return m_Count; } }


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if( m_Active == false ) {
			return;
		}

		int nowTime = (int)CMNUtil.getNowUnixTime();
		// Remaining = duration minus elapsed. For example, 600 seconds set at time 1000, read at
		// 1130, gives 470 and the 7-minute text.
		int sa = m_CountTime - (nowTime - m_SetTime);
			
		m_LimitLabel.text = GetLimitText( sa );
		// At zero or below, the label gets the ready text once and Update stops rewriting it.
		m_Active = sa > 0;

	}

	/// <summary>
	/// 時間リセット.
	/// 1度も呼ばれていない時は初期値.
	/// </summary>
	public void Reset() {
		m_Count = false;
		m_Active = false;
		m_CountTime = 0;
		m_SetTime = 0;
	}

	/// <summary>
	/// データセット.
	/// 最初に呼ばれたデータを入れておく.
	/// </summary>
	public void SetData( int _second ) {

		//--------------------------------.
		//-	2度目以降はリセットしてからセット.
		//--------------------------------.
		if( m_Count ) {
			Reset();
		}

		m_Count = true;
		m_CountTime = _second;
		m_SetTime = (int)CMNUtil.getNowUnixTime();

		m_LimitLabel.text = GetLimitText( _second );
		// A zero or negative duration shows the ready text at once and never starts Update's
		// counting.
		m_Active = _second > 0;
	}

	// 時間の指定で文字が変る.
	// M-quest-050-03.
	// 1分未満.
	// 1分以上.
	// 1時間以上.
	// 1日以上.
	private string GetLimitText( int _second ){

		// Units are whole and truncated. For example, 90000 shows 1 day, 7199 shows 1 hour, and
		// 3599 shows 59 minutes.
		if( _second <= 0 ) {
			return TextData.GetText( "Quest", 40504 );		//受取可能です.
		} else if( _second >= 60 * 60 * 24 ) {
			//--------------------------------.
			//-	1日以上.
			//--------------------------------.
			return CMNUtil.StrFormat( TextData.GetText( "Quest", 40500 ), new[] { (_second / (60 * 60 * 24)).ToString() } );	//受取可能まであと%sです.
		} else if( _second >= 60 * 60 ) {
			//--------------------------------.
			//-	1時間以上.
			//--------------------------------.
			return CMNUtil.StrFormat( TextData.GetText( "Quest", 40501 ), new[] { (_second / 3600).ToString() } );	//受取可能まであと%sです.
		} else if( _second >= 60 ) {
			//--------------------------------.
			//-	1分以上.
			//--------------------------------.
			return CMNUtil.StrFormat( TextData.GetText( "Quest", 40502 ), new[] { (_second / 60).ToString() } );	//受取可能まであと%sです.
		} else {
			//--------------------------------.
			//-	1分未満.
			//--------------------------------.
			return CMNUtil.StrFormat( TextData.GetText( "Quest", 40503 ), new[] { _second.ToString() } );	//受取可能まであと%sです.
		}
	}
}
