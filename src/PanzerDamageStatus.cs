/// <summary>
/// 戦車ダメージ状況表示用
/// </summary>

using UnityEngine;
using DrariLia;

/// <summary>
/// Declares no methods, only label references for other code to fill.
/// </summary>
public class PanzerDamageStatus : CMNBehaviour
{
    /// <summary>
    /// BeginGroup here and EndGroup on m_RepairTimeValueLabel enclose all six labels in one group,
    /// so fields declared between them join it.
    /// </summary>
    [DisplayName("ダメージラベル")]
    [SerializeField]
    [BeginGroup("ステータス")]
    public UILabel m_DamageLabel;
    [DisplayName("出撃不可ラベル")]
    [SerializeField]
    public UILabel m_CanNotSallyTextLabel;
    [SerializeField]
    [DisplayName("修理中ラベル")]
    public UILabel m_RepairLabel;
	[DisplayName("修理完了ラベル")]
	[SerializeField]
	public UILabel m_RepairCompLabel;
    [SerializeField]
	[DisplayName("回復時間(テキスト)ラベル")]
    public UILabel m_RepairTimeTextLabel;
    [DisplayName("回復時間(値)ラベル")]
    [SerializeField]
    [EndGroup]
    public UILabel m_RepairTimeValueLabel;
}
