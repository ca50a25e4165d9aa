/*
 * Drives the battle pause menu. Opening the window pauses battle time in single play and resumes
 * it once the window finishes closing. Enable sets which buttons work from BattleData.isTutorial
 * and BattleData.multiPlay. Speed changes write the BattleData speed flags and
 * BattleTime.timeScale, which other battle code reads, such as the arrow timing and the countdown
 * reset.
 */
using UnityEngine;

/// <summary>
/// バトルポーズメニューのコントローラ
/// </summary>
public class BattlePauseMenuController : WindowBase, IWindowController
{
	[DisplayName("開かれるウィンドウ")]
	[SerializeField]
	private WindowBase m_Window;

	[DisplayName("メニューボタン")]
	[SerializeField]
	private UIButton m_MenuButton;

	[DisplayName("スキップボタン")]
	[SerializeField]
	private UIButton m_SkilButton;

	[DisplayName("倍速ボタン")]
	[SerializeField]
	private UIButton m_FastButton;

	/// <summary>
	/// Records whether this controller started the current pause. Closing then resumes only a pause
	/// it started and leaves an existing stop alone.
	/// </summary>
	private bool m_BattleTimePaused;

	/// <summary>
	/// Fetched only in Enable's non-tutorial, non-multiplayer branch. Until then isSkip reads false
	/// and writes to it are dropped.
	/// </summary>
	private UIToggle m_SkipButtonToggle;

	/// <summary>
	/// スキップするかどうか
	/// </summary>
	public bool isSkip
	{
		get
		{
			// In multiplayer, skip always reads false and writes are ignored.
			if (BattleData.multiPlay)
			{
				return false;
			}

			return (null != m_SkipButtonToggle) ? m_SkipButtonToggle.value : false;
		}

		set
		{
			if (BattleData.multiPlay)
			{
				return;
			}

			if (null != m_SkipButtonToggle)
			{
				m_SkipButtonToggle.value = value;
			}
		}
	}

	/// <summary>
	/// メニューボタンを押すことができるかどうか
	/// </summary>
	public bool menuButtonEnabled
	{
		get { return (null != m_MenuButton) ? m_MenuButton.isEnabled : false; }

		set
		{
			if (null != m_MenuButton)
			{
				m_MenuButton.isEnabled = value;
			}
		}
	}

	/// <summary>
	/// ウィンドウが開いてるかどうか
	/// </summary>
	public bool isWindowOpen
	{
		get
		{
			// Unlike the other members there is no null check, so m_Window must be assigned before
			// this is read.
			return m_Window.IsOpen;
		}
	}

	public override void Awake()
	{
		base.Awake();
	}

	public void Enable()
	{
		gameObject.SetActive(true);

		// Tutorial disables all three buttons. Multiplayer keeps the menu button but disables skip
		// and speed.
		if (BattleData.isTutorial)
		{
			m_MenuButton.isEnabled = false;
			m_SkilButton.isEnabled = false;
			m_FastButton.isEnabled = false;
		}
		else if (BattleData.multiPlay)
		{
			m_SkilButton.isEnabled = false;
			m_FastButton.isEnabled = false;
		}
		else
		{
			m_SkipButtonToggle = m_SkilButton.GetComponent<UIToggle>();
		}
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void SetData(ResponseData_BattleInit data)
	{
		if (null != m_Window)
		{
			BattlePauseMenuWindow pauseWindow = m_Window as BattlePauseMenuWindow;
			if (null != pauseWindow)
			{
				pauseWindow.SetData(data);
			}
		}
	}

	public void OnOpenWindow()
	{
		if (null != m_Window)
		{
			// Multiplayer never pauses, and an already stopped BattleTime is not paused again. In
			// both cases m_BattleTimePaused stays false, so closing leaves time as it is.
			if (!BattleData.multiPlay && !BattleTime.isStop)
			{
				m_BattleTimePaused = true;
				BattleTime.pause = true;
			}

			m_Window.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f));
			m_Window.Open();
		}
	}

	public void OnCloseWindow()
	{
		if (null != m_Window)
		{
			if (m_BattleTimePaused)
			{
				m_BattleTimePaused = false;
				// ウィンドウが閉じたタイミングでバトルを再開
				m_Window.CloseFunction = () => {
					BattleTime.pause = false;
					m_Window.CloseFunction = null;
				};
			}
			m_Window.Close();
		}
	}

	/// <summary>
	/// スキップボタンを押したときの動作
	/// </summary>
	public void OnClickButtonSkip()
	{
	}

	/// <summary>
	/// クイックボタンの押したときの動作
	/// </summary>
	public void OnChangeButtonFast(GameObject go)
	{
		// Reads the button's current speedType. Values other than the three constants fall through
		// the switch and leave the speed unchanged.
		BattleSpeedChangeButton button = go.GetComponent<BattleSpeedChangeButton>();
		if (null != button)
		{
			switch (button.speedType)
			{
				// Speed values match BattleSpeedChangeButton constants: normal 1x, fast 3x, slow
				// 0.5x. Each case sets its own flag and clears the other one.
				case BattleSpeedChangeButton.SPEED_NORMAL:
					{
						BattleData.doubleSpeed = false;
						BattleData.slowSpeed = false;
						BattleTime.timeScale = 1.0f;
					}
					break;

				case BattleSpeedChangeButton.SPEED_FAST:
					{
						BattleData.doubleSpeed = true;
						BattleData.slowSpeed = false;
						BattleTime.timeScale = 3.0f;
					}
					break;

				case BattleSpeedChangeButton.SPEED_SLOW:
					{
						BattleData.doubleSpeed = false;
						BattleData.slowSpeed = true;
						BattleTime.timeScale = 0.5f;
					}
					break;
			}
		}
	}

	public void ChangeButtonFast(int speed)
	{
		// ChangeSpeed clamps the value, runs the button's onChange delegates and updates its
		// sprite. The battle speed itself changes only through whatever those delegates do.
		BattleSpeedChangeButton button = m_FastButton.GetComponent<BattleSpeedChangeButton>();
		if (null != button)
		{
			button.ChangeSpeed(speed);
		}
	}
}
