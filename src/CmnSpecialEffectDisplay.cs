/*
 * Fills one special-effect row from a SpecialEffectData and the turn and use counters already
 * spent. A null effect hides the row; otherwise the icon, name and description are set, and each
 * of four optional counter labels is written only when it is assigned in the inspector. Remaining
 * counts are the effect's totals minus the current counters, clamped at 0, and formatted through
 * text-table templates.
 */
using UnityEngine;
using LantaTec;


/// <summary>
/// 特殊効果表示ロジック
/// </summary>
public class CmnSpecialEffectDisplay : DrariLia.CMNBehaviour
{
#region variables
	/// <summary>
	/// スプライト
	/// </summary>
	[SerializeField]
	[DisplayName("スプライト")]
	private UISprite m_IconSprite = null;
	
	/// <summary>
	/// 効果名
	/// </summary>
	[SerializeField]
	[DisplayName("効果名")]
	private UILabel m_NameLabel = null;

	/// <summary>
	/// 効果説明
	/// </summary>
	[SerializeField]
	[DisplayName("効果説明")]
	private UILabel m_DescriptionLabel = null;

	/// <summary>
	/// あと○ターン
	/// </summary>
	[SerializeField]
	[DisplayName("あと○ターン")]
	private UILabel m_LeftTurnLabel = null;

	/// <summary>
	/// あと○回
	/// </summary>
	[SerializeField]
	[DisplayName("あと○回")]
	private UILabel m_LeftNumLabel = null;

	/// <summary>
	/// ターン数(セパレート)
	/// </summary>
	[SerializeField]
	[DisplayName("ターン数(セパレート)")]
	private UILabel m_SepTurnLabel = null;

	/// <summary>
	/// 回数(セパレート)
	/// </summary>
	[SerializeField]
	[DisplayName("回数(セパレート)")]
	private UILabel m_SepNumLabel = null;
#endregion

#region accessor
	/// <summary>
	/// Write-only: it switches the GameObject on or off and offers no getter.
	/// </summary>
	public bool Visible
	{
		set
		{
			gameObject.SafeActive(value);
		}
	}
#endregion

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="data">特殊効果データ</param>
	/// <param name="current_turn">現在のターン数</param>
	/// <param name="current_num">現在の回数</param>
	public void SetData(LantaTec.SpecialEffectData data, int current_turn, int current_num)
	{
		// A null effect only hides the row; the labels keep whatever text they held before.
		if (data == null) { Visible = false; return; }

		Visible = true;

		if (m_IconSprite != null)
		{
			m_IconSprite.spriteName = data.resource;
		}

		if (m_NameLabel != null)
		{
			m_NameLabel.SafeText(data.Name);
		}

		if (m_DescriptionLabel != null)
		{
			m_DescriptionLabel.SafeText(data.Description);
		}

		if (m_LeftTurnLabel != null)
		{
			// Example: effect_turn 3 and current_turn 1 give 2 turns left; a current_turn of 5
			// would give -2, clamped to 0.
			int leftTurn = data.effect_turn - current_turn;
			if (leftTurn < 0)
				leftTurn = 0;

			// The remaining-turns label is cleared when the effect has no turn limit or none are
			// left, so an expired effect shows no "0".
			if (0 < data.effect_turn && 0 < leftTurn)
			{
				string turnText = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 26010), new string[] { leftTurn.ToString() });
				m_LeftTurnLabel.SafeText(turnText);
			}
			else
			{
				m_LeftTurnLabel.SafeText(string.Empty);
			}
		}

		if (m_LeftNumLabel != null)
		{
			// Same remaining-count rule as the turn label, applied to effect_num and current_num.
			int leftNum = data.effect_num - current_num;
			if (leftNum < 0)
				leftNum = 0;

			// This condition checks effect_num, so the uses label is shown for an
			// effect with no turn count as long as uses remain.
			if (0 < data.effect_num && 0 < leftNum)
			{
				string numText = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 26011), new string[] { leftNum.ToString() });
				m_LeftNumLabel.SafeText(numText);
			}
			else
			{
				m_LeftNumLabel.SafeText(string.Empty);
			}
		}

		if(m_SepTurnLabel != null)
		{
			// Recomputed here because this label is independent of the remaining-turns label and
			// may be assigned alone.
			int leftTurn = data.effect_turn - current_turn;
			if (leftTurn < 0)
				leftTurn = 0;

			// Unlike the remaining-turns label, this is shown while the total is positive, even at
			// 0 left; e.g. effect_turn 3 and current_turn 4 give the values 0 and 3.
			if (0 < data.effect_turn)
			{
				string turnText = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 26012), new string[] { leftTurn.ToString(), data.effect_turn.ToString() });
				m_SepTurnLabel.SafeText(turnText);
			}
			else
			{
				m_SepTurnLabel.SafeText(string.Empty);
			}
		}

		if(m_SepNumLabel != null)
		{
			int leftNum = data.effect_num - current_num;
			if (leftNum < 0)
				leftNum = 0;

			// Shows remaining and total uses, even when the remaining count is 0, as long as
			// effect_num is positive.
			if (0 < data.effect_num)
			{
				string numText = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 26013), new string[] { leftNum.ToString(), data.effect_num.ToString() });
				m_SepNumLabel.SafeText(numText);
			}
			else
			{
				m_SepNumLabel.SafeText(string.Empty);
			}
		}
	}
}
