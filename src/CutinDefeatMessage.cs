/*
 * Shows a speaking character icon on the side of the panzer's group, plus a spoken line. Icons
 * come from linked prefabs reported through NotifyCreateCharaIcon, number 1 for left and 2 for
 * right. SetData shows the matching icon, hides the other and passes the panzer and voice to the
 * one shown.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// 戦車の撃沈演出カットインのメッセージ部分
/// </summary>
public class CutinDefeatMessage : DrariLia.CMNBehaviour
{
	/// <summary>
	/// アニメーションインスタンス
	/// </summary>
	public Animation animation
	{
		get { return m_Animation; }
	}

	/// <summary>
	/// セリフラベル
	/// </summary>
	[DisplayName("セリフラベル")]
	[SerializeField]
	private UILabel m_LabelMessage;

	/// <summary>
	/// アニメーション
	/// </summary>
	[DisplayName("アニメーションインスタンス")]
	[SerializeField]
	private Animation m_Animation;

	private BattleCharaIcon m_CharaIconLeft;

	private BattleCharaIcon m_CharaIconRight;

	public void NotifyCreateCharaIcon(LinkPrefab.SendParam param)
	{
		// Any other number is only logged and both icons stay as they were.
		switch (param.number)
		{
		case 1:
			m_CharaIconLeft = param.gmo.GetComponentInChildren<BattleCharaIcon>(); break;
		case 2:
			m_CharaIconRight = param.gmo.GetComponentInChildren<BattleCharaIcon>(); break;
		default:
			CMNDebug.LogWarning("unknown number=" + param.number); break;
		}
	}

	public void SetData(Battle.BattlePanzer panzer, BattleVoiceData voice)
	{
		// Every group other than Left uses the right icon.
		if (panzer.group == Battle.Group.Left)
		{
			if (null != m_CharaIconLeft)
			{
				m_CharaIconLeft.gameObject.SetActive(true);
				m_CharaIconLeft.SetParentPanzer(panzer, voice);
			}
			if (null != m_CharaIconRight)
			{
				m_CharaIconRight.gameObject.SetActive(false);
			}
		}
		else
		{
			if (null != m_CharaIconLeft)
			{
				m_CharaIconLeft.gameObject.SetActive(false);
			}
			if (null != m_CharaIconRight)
			{
				m_CharaIconRight.gameObject.SetActive(true);
				m_CharaIconRight.SetParentPanzer(panzer, voice);
			}
		}


		// A null voice gives an empty line, though the icon still receives the null voice.
		m_LabelMessage.SafeText(voice != null ? voice.word : string.Empty);
	}
}
