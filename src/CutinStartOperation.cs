/*
 * Shows the turn-limit display when an operation starts. Start shows or hides the turn object
 * once, based on whether a limit is set. OnEnable rewrites the remaining-turn count each time the
 * object is enabled.
 */
using DrariLia;
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// 作戦開始時のカットイン画面演出についてのクラス.
/// </summary>
public class CutinStartOperation : CMNBehaviour
{
	#region enum
	#endregion

	#region public static
	#endregion

	#region property
	#endregion

	#region serialize
	[SerializeField, DisplayName("制限ターン表示切替オブジェクト")]
	private GameObject m_TurnObj;

	[SerializeField, DisplayName("ターン数表示ラベル")]
	private UILabel m_TurnLabel;
	#endregion

	#region private
	#endregion

	#region public
	#endregion

	#region Unity methods

	void Start()
	{
		// A limit of 0 hides the turn display.
		if (BattleData.limitTurn == 0)
		{
			if (null != m_TurnObj)
			{
				m_TurnObj.SetActive(false);
			}
		}
		else
		{
			if (null != m_TurnObj)
			{
				m_TurnObj.SetActive(true);
			}
		}
	}

	void OnEnable()
	{
		if(0 < BattleData.limitTurn)
		{
			if (null != m_TurnLabel)
			{
				// Counts the current turn as remaining; for example, a limit of 10 gives 10 on
				// turn 1 and 1 on turn 10.
				int count = BattleData.limitTurn - BattleData.currentTurn + 1;
				m_TurnLabel.text = count.ToString();
			}
		}
	}

	#endregion

	#region delegate
	#endregion

	#region public static methods
	#endregion

	#region public methods
	#endregion

	#region private methods
	#endregion
}
