/*
 * Shows the time left in a battle phase as seconds and hundredths, and calls
 * countDownFinishCallback when it reaches zero. ResetCountDown restarts BattleTime, sets the limit
 * and reapplies the speed-dependent time scale. Update then reads BattleTime each frame until the
 * last reading reaches the limit.
 */
using System;
using UnityEngine;
using DrariLia;

/// <summary>
/// 戦闘時間カウントダウン
/// </summary>
public class CountDownBattleTimeController : WindowBase, IWindowController
{

	/// <summary>
	/// カウントダウンが終わったときのコールバック
	/// </summary>
	[HideInInspector]
	public System.Action countDownFinishCallback;

	/// <summary>
	/// カウントダウン用UILabel
	/// </summary>
	[DisplayName("カウントダウンラベル")]
	[SerializeField]
	private UILabel m_UILabel;

	/// <summary>
	/// 操作終了時の残り時間
	/// </summary>
	[DisplayName("操作フェーズの制限時間(秒)")]
	public int operationPhaseSec = 20;

	/// <summary>
	/// アクション終了時の残り時間
	/// </summary>
	[DisplayName("アクションフェーズの制限時間(秒)")]
	public int actionPhaseSec = 10;

	/// <summary>
	/// 制限時間
	/// </summary>
	private int m_CurrentLimitSec = 0;

	/// <summary>
	/// 前回計測時間(MSec)
	/// </summary>
	private int m_LastBattleTimeMSec = 0;

	public void Enable()
	{
		this.gameObject.SetActive(true);
	}

	public void Disable()
	{
		this.gameObject.SetActive(false);
	}

	private void Update()
	{
		// Updates stop once the last reading reaches limit × 1000 ms. The callback fires in that
		// same frame, so it runs at most once per reset, and a limit of 0 never updates the label.
		if ((null != m_UILabel) && (m_LastBattleTimeMSec < m_CurrentLimitSec * 1000))
		{
			int battleTimeMSec = (int)BattleTime.currentBattleTimeMSec;
			int remainTime = (m_CurrentLimitSec * 1000) - battleTimeMSec;
			if (remainTime <= 0)
			{
				// 0秒以下にならない
				remainTime = 0;
			}
			int remainSec = remainTime / 1000;
			int remainMSec = remainTime % 1000;

			string remainMSecString = string.Format("{0:D3}", remainMSec);
			// With 12345 ms left this gives 12 s and "345", shown as "12:34".
			m_UILabel.text = string.Format("{0:D2}:{1}", remainSec, remainMSecString.Substring(0, 2));
			m_LastBattleTimeMSec = battleTimeMSec;

			if ((0 == remainTime) && (null != countDownFinishCallback))
			{
				countDownFinishCallback();
			}
		}
	}

	/// <summary>
	/// 操作フェーズがリセットされるときに呼ばれる
	/// スキップやフェーズを抜けてカウントダウンをスキップする時に呼ぶ
	/// </summary>
	/// <param name="countDownSec">新しいカウントダウン時間</param>
	public void ResetCountDown(int countDownSec)
	{
		// BattleTime restarts from now, so currentBattleTimeMSec counts from this reset.
		CMNBehaviour<BattleTime>.Instance.ResetTime(Time.realtimeSinceStartup);

		m_CurrentLimitSec = countDownSec;
		m_LastBattleTimeMSec = 0;

		// Uses the same rates the pause menu's speed button sets: 3.0 fast, 0.5 slow, 1 otherwise.
		if (BattleData.doubleSpeed)
		{
			BattleTime.timeScale = 3.0f;
		}
		else if (BattleData.slowSpeed)
		{
			BattleTime.timeScale = 0.5f;
		}
		else
		{
			BattleTime.timeScale = 1;
		}
	}
}
