/*
 * Fills a defeat cut-in. SetData formats the user name, found from the panzer's group through
 * BattleData, into a Battle text, and sets the panzer's model name and a fixed status text.
 * Animation exposes the serialized animation so callers can play it.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// 戦車の撃沈演出カットインの宣言部分
/// </summary>
public class CutinDefeatAnnounce : DrariLia.CMNBehaviour
{
	/// <summary>
	/// アニメーションインスタンス
	/// </summary>
	public Animation Animation
	{
		get { return m_Animation; }
	}

	/// <summary>
	/// ユーザ名ラベル
	/// </summary>
	[DisplayName("ユーザ名ラベル")]
	[SerializeField]
	private UILabel m_LabelUserName;

	/// <summary>
	/// 戦車名ラベル
	/// </summary>
	[DisplayName("戦車名ラベル")]
	[SerializeField]
	private UILabel m_LabelPanzerName;

	/// <summary>
	/// ステータスラベル
	/// </summary>
	[DisplayName("Status")]
	[SerializeField]
	private UILabel m_LabelStatus;

	/// <summary>
	/// アニメーション
	/// </summary>
	[DisplayName("アニメーションインスタンス")]
	[SerializeField]
	private Animation m_Animation;

	public void SetData(Battle.BattlePanzer panzer)
	{
		m_LabelUserName.SafeText(CMNUtil.StrFormat(TextData.GetText("Battle", 50400), BattleData.GetUserName(BattleData.GetUserId(panzer.group))));
		m_LabelPanzerName.SafeText(panzer.data.name_model);
		m_LabelStatus.SafeText(TextData.GetText("Zalvanor", 900107));
	}
}
