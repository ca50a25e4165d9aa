/*
 * Loads one tutorial overlay into the current scene's UI and plays a named command list from
 * TutorialSetting as a coroutine, driving the message window and the text arrow. Commands run in
 * order. A message waits until the window is skipped, and a wait command pauses for the given
 * seconds. DisplayClickArrow works apart from Play: it hooks a one-shot handler to a button so the
 * tap arrow hides on click. Any of the three parts may be missing, so each use checks for null.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using DrariLia;

/// <summary>
/// TutorialSetting の名前付きコマンド列を再生する。コマンドの種類(type)と値(values):
///  1 会話: 表示Y位置, キャラリソース, リソース種別, 表示名, メッセージ[, "1"なら名前にユーザー名] (タップで次へ)
///  2 待ち: 秒
///  3 説明付き矢印を出す: X, Y, テキスト
///  4 説明付き矢印を消す
/// </summary>
public class TutorialManager : CMNBehaviour<TutorialManager>
{
	private const int CMD_MESSAGE = 1;
	private const int CMD_WAIT = 2;
	private const int CMD_TEXT_ARROW = 3;
	private const int CMD_HIDE_TEXT_ARROW = 4;

	private const string PREFAB_PATH = "Prefabs/Common/CmnTutorial";

	[SerializeField]
	[DisplayName("会話ウィンドウ")]
	private TutorialMessageWindow m_MessageWindow = null;

	[SerializeField]
	[DisplayName("タップ矢印")]
	private TutorialTapArrow m_TapArrow = null;

	[SerializeField]
	[DisplayName("説明付き矢印")]
	private TutorialTextArrow m_TextArrow = null;

	protected override void Awake()
	{
		base.Awake();
		// All three parts start hidden, and the commands and DisplayClickArrow turn them on as
		// needed.
		SetActive(m_MessageWindow, false);
		SetActive(m_TapArrow, false);
		SetActive(m_TextArrow, false);
	}

	/// <summary>
	/// 表示中のシーンのUIに読み込む(読めなければ部品のない空のマネージャー)
	/// </summary>
	public static TutorialManager Load()
	{
		// The prefab is loaded once, and later calls return the existing instance. With no scene
		// or panel, the parent passed is null.
		if (null == instance)
		{
			GameObject panel = (null != SceneBase.Instance) ? SceneBase.Instance.UIPanel() : null;
			LoadInstance("TutorialManager", PREFAB_PATH, (null != panel) ? panel.transform : null);
		}
		return Instance;
	}

	/// <summary>
	/// 名前のコマンド列を最後まで再生する
	/// </summary>
	public IEnumerator Play(string name)
	{
		// A tap arrow left from an earlier step is hidden before the sequence starts.
		SetActive(m_TapArrow, false);
		TutorialSetting.TutorialCommand[] commands = TutorialSetting.Instance.GetCommandData(name);
		if (null == commands)
		{
			CMNDebug.LogWarning("tutorial not found. name=" + name);
			yield break;
		}

		foreach (var command in commands)
		{
			string[] v = command.values;
			switch (command.type)
			{
			case CMD_MESSAGE:
				if (null == m_MessageWindow)
				{
					// Without a window the message is only logged, and play goes straight on
					// without waiting for a tap.
					CMNDebug.Log("[Tutorial] " + v[3] + ": " + v[4]);
					break;
				}
				Vector3 pos = m_MessageWindow.transform.localPosition;
				// v[0] must be an integer; int.Parse throws on anything else.
				pos.y = int.Parse(v[0]);
				m_MessageWindow.transform.localPosition = pos;
				// A sixth value of "1" shows the user's name instead of v[3]. The length check
				// lets five-value commands leave it out.
				yield return m_MessageWindow.ShowMessage(v[3], v[1], v[2], v[4], isJobByAttributeType: 5 < v.Length && "1" == v[5]);
				break;
			case CMD_WAIT:
				// Invariant culture keeps "0.5" meaning half a second on locales that use a comma
				// as the decimal mark.
				yield return new WaitForSeconds(float.Parse(v[0], CultureInfo.InvariantCulture));
				break;
			case CMD_TEXT_ARROW:
				if (null != m_TextArrow)
				{
					m_TextArrow.gameObject.SetActive(true);
					m_TextArrow.SetData(int.Parse(v[0]), int.Parse(v[1]), v[2]);
				}
				break;
			case CMD_HIDE_TEXT_ARROW:
				SetActive(m_TextArrow, false);
				break;
			default:
				CMNDebug.LogWarning("unknown tutorial command. name=" + name + " type=" + command.type);
				break;
			}
		}
		// An arrow still showing is hidden here, so a sequence need not end with command 4.
		SetActive(m_TextArrow, false);
	}

	/// <summary>
	/// 押してほしいオブジェクトにタップ矢印を出す(ボタンなら押されたら消す)
	/// </summary>
	public void DisplayClickArrow(GameObject target, TutorialTapArrow.EType type)
	{
		if (null == m_TapArrow || null == target)
		{
			return;
		}
		m_TapArrow.gameObject.SetActive(true);
		m_TapArrow.transform.position = target.transform.position;
		m_TapArrow.SetType(type);

		UIButton button = target.GetComponent<UIButton>();
		if (null != button)
		{
			// The last argument makes the handler one-shot, so it is removed after the first
			// click.
			EventDelegate.Add(button.onClick, HideTapArrow, true);
		}
	}

	private void HideTapArrow()
	{
		SetActive(m_TapArrow, false);
	}

	private static void SetActive(Component component, bool active)
	{
		if (null != component)
		{
			component.gameObject.SetActive(active);
		}
	}
}
