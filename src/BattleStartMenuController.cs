/*
 * Runs the battle start window. Awake finds the child countdown and writes the headings once.
 * SetData fills the win condition, the optional mission and turn limit, and hides the countdown.
 * In multiplayer, Enable waits for the window animation and then starts that countdown; when it
 * finishes it closes the window just as the start button does. SetData and the coroutine rely on
 * Awake having found the countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>
/// バトルスタートメニュー
/// </summary>
public class BattleStartMenuController : WindowBase, IWindowController
{
	[Serializable]
	public struct LabelData
	{
		/// <summary>
		/// These labels are written directly in InitLable without null checks.
		/// </summary>
		[DisallowNullOrEmpty][DisplayName("ConditionTitle")] public UILabel ConditionTitle;
		[DisallowNullOrEmpty][DisplayName("ConditionTitleSpecial")] public UILabel ConditionTitleSpecial;
		[DisallowNullOrEmpty][DisplayName("StartInfo")] public UILabel StartInfo;
		[DisallowNullOrEmpty][DisplayName("BattleStartButton")] public UILabel BattleStartButton;
	}

	/// <summary>
	/// 特殊条件表示オブジェクト
	/// </summary>
	[TooltipAttribute("特殊条件がない時にここで指定されたオブジェクトの表示を消します")]
	[SerializeField]
	[DisplayNameAttribute("特殊条件表示オブジェクト")]
	private GameObject[] m_MissionObj = new GameObject[0];

	/// <summary>
	/// 制限ターン表示オブジェクト
	/// </summary>
	[TooltipAttribute("制限ターンがない時にここで指定されたオブジェクトの表示を消します")]
	[SerializeField]
	[DisplayNameAttribute("制限ターン表示オブジェクト")]
	private GameObject[] m_LimitTurnObj = new GameObject[0];

	[SerializeField]
	[DisplayName("勝利条件ラベル")]
	[DisallowNullOrEmpty]
	private UILabel m_LabelRule;

	[SerializeField]
	[DisallowNullOrEmpty]
	[DisplayName("特殊条件ラベル")]
	private UILabel m_LabelMission;

	[SerializeField]
	[DisplayName("制限ターンラベル")]
	[DisallowNullOrEmpty]
	private UILabel m_LabelLimitTurn;

	[DisplayName("開戦ボタンオブジェクト")]
	public GameObject startButton;

	[SerializeField]
	[DisplayName("Labels")]
	private LabelData m_Labels;

	private CountDownBattleTimeController m_CountDown;

	/// <summary>
	/// 特殊条件表示切り替え用
	/// </summary>
	public bool visibleMission
	{
		// Setter only. Every listed object is toggled, and an empty array does nothing.
		set
		{
			foreach (GameObject mission in m_MissionObj)
			{
				mission.SetActive(value);
			}
		}
	}

	/// <summary>
	/// 制限ターン表示切り替え用
	/// </summary>
	public bool visibleLimitTurn
	{
		set
		{
			foreach (GameObject limit in m_LimitTurnObj)
			{
				limit.SetActive(value);
			}
		}
	}

	public override void Awake()
	{
		base.Awake();

		// Looked up once here. SetData and WaitAnimation use it without null checks.
		m_CountDown = GetComponentInChildren<CountDownBattleTimeController>();

		this.InitLable();
	}

	private void InitLable()
	{
		m_Labels.StartInfo.text = TextData.GetText("Zalvanor", 900055); // 戦車準備完了。草原を駆け抜けろ！
		m_Labels.ConditionTitle.text = TextData.GetText("Zalvanor", 900042); // ウィンドウ中段 [勝利条件]
		m_Labels.ConditionTitleSpecial.text = TextData.GetText("Zalvanor", 900045); // ゲームスタートボタン右側 [特殊条件]
		m_Labels.BattleStartButton.text = TextData.GetText("Zalvanor", 900060); // ゲームスタートボタン
	}

	public void Enable()
	{
		this.gameObject.SetActive(true);

		// Only multiplayer starts the timed countdown; single play waits for the start button.
		if (BattleData.multiPlay)
		{
			StartCoroutine(WaitAnimation());
		}
	}

	public void Disable()
	{
		this.gameObject.SetActive(false);
	}

	public void SetData(ResponseData_BattleInit data)
	{
		m_LabelRule.SafeText(AppUtil.GetWinRequirement((int)BattleData.currentRule));
		if (null != data.mission_data)
		{
			visibleMission = true;
			m_LabelMission.text = data.mission_data.condition_text;
		}
		else
		{
			visibleMission = false;
		}
		// The label text is set even for a zero limit, but the objects holding it stay hidden
		// unless limitTurn is positive.
		m_LabelLimitTurn.text = BattleData.limitTurn.ToString();
		visibleLimitTurn = (0 < BattleData.limitTurn);

		// Hidden here and shown again only by WaitAnimation.
		m_CountDown.Disable();
	}

	private IEnumerator WaitAnimation()
	{
		// Polls once per frame so the countdown does not start while the window animation is still
		// playing.
		while (Animation.isPlaying)
		{
			yield return 0;
		}

		m_CountDown.Enable();
		// Resets battle time to the operation phase limit. When the countdown finishes it calls
		// OnClickButtonStart.
		m_CountDown.ResetCountDown(m_CountDown.operationPhaseSec);
		m_CountDown.countDownFinishCallback = OnClickButtonStart;
	}

	/// <summary>
	/// [戦車出撃ボタン]を押したときの処理
	/// </summary>
	public void OnClickButtonStart()
	{
		this.Close();
		// Clearing the callback stops a countdown that keeps running after close from calling it
		// again.
		m_CountDown.countDownFinishCallback = null;
	}
}
