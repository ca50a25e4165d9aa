/*
 * Shows the monthly PVS result: a title, the player's position and rank, and the button text.
 * SetData first clears both the normal and the high value labels for position and rank. It then
 * writes each value into just one of them, chosen by its border flag, so switching display never
 * leaves an old value in the other label. The position number is formatted into Mypage text 30502
 * as its only argument, while the rank string is shown as given. The OK button closes the window.
 */
using LantaTec;
using UnityEngine;
/*=========================================================================*/
/* PVS 1ヵ月リザルト                                                         */
/*=========================================================================*/
public class MypagePvsResultController : WindowBase, IWindowController
{
	#region プロパティ
	#region SerializeField
	[SerializeField, DisplayName("タイトル")] private UILabel m_TitleLabel = null;
	[SerializeField, DisplayName("順位：テキスト")] private UILabel m_PositionTextLabel;
	[SerializeField, DisplayName("順位：値")] private UILabel m_PositionValueLabel;
	[SerializeField, DisplayName("順位：値(高順位)")] private UILabel m_PositionRareValueLabel;
	[SerializeField, DisplayName("段位：テキスト")] private UILabel m_RankTextLabel;
	[SerializeField, DisplayName("段位：値")] private UILabel m_RankValueLabel;
	[SerializeField, DisplayName("段位：値(高段位)")] private UILabel m_RankRareValueLabel;
	[SerializeField, DisplayName("ボタンテキスト")] private UILabel m_ButtonLabel = null;
	#endregion
	#region メンバ
	private bool m_Initialized = false;
	#endregion
	#endregion

	#region メソッド
	/// <summary>
	/// Only sets m_Initialized; the first-call branch does nothing.
	/// </summary>
	private void Init()
	{
		if (m_Initialized == false) {
		}

		m_Initialized = true;
	}
	
	public void SetData(int _pos, bool _pos_border, string _rank, bool _rank_border)
	{
		Init();
		
		m_PositionRareValueLabel.text = string.Empty;
		m_PositionValueLabel.text = string.Empty;
		m_RankRareValueLabel.text = string.Empty;
		m_RankValueLabel.text = string.Empty;
		
		// Example: with _pos 5 and _pos_border true, the formatted 5 goes into the high label and
		// the normal label stays empty.
		var pos_label = _pos_border ? m_PositionRareValueLabel : m_PositionValueLabel;
		var rank_label = _rank_border ? m_RankRareValueLabel : m_RankValueLabel;
		
		if (m_TitleLabel != null) {
			m_TitleLabel.SafeText(DrariLia.TextData.GetText("Mypage", 30500));
		}
		if (m_PositionTextLabel != null) {
			m_PositionTextLabel.SafeText(DrariLia.TextData.GetText("Mypage", 30501));
		}
		if (pos_label != null) {
			pos_label.SafeText(CMNUtil.StrFormat(DrariLia.TextData.GetText("Mypage", 30502), new string[] { _pos.ToString() }));
		}
		if (m_RankTextLabel != null) {
			m_RankTextLabel.SafeText(DrariLia.TextData.GetText("Mypage", 30503));
		}
		if (rank_label != null) {
			rank_label.SafeText(_rank);
		}
		if (m_ButtonLabel != null) {
			m_ButtonLabel.SafeText(DrariLia.TextData.GetText("Mypage", 30504));
		}
	}

	public void Enable()
	{
		base.gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	public void OnClickOKButton()
	{
		Close();
	}
    #endregion
}
