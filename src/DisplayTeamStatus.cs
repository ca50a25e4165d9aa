/*
 * Fills a team status panel from a team number, the team's data and a flag that controls how
 * endurance is shown. The team name is always set from the number. Null or empty data shows a
 * placeholder for every value, under the same titles used when data is present, and hides the flag
 * object. Otherwise the panel shows rank, cost, endurance as a max and shown-value pair, attack,
 * armor, charge, sight, mobility, movement, terrain aptitude and the flag state.
 */
using UnityEngine;

#region public class DisplayTeamStatus : DrariLia.CMNBehaviour
/// <summary>
/// Display team status.
/// </summary>
public class DisplayTeamStatus : DrariLia.CMNBehaviour
{
	// チーム名
	[SerializeField]
	[DisplayName("チーム名")]
	[BeginGroup("チームステータス")]
	private UILabel m_LabelName;

	// ランク
	[SerializeField]
	[DisplayName("ランク[Rank]")]
	private LantaTec.DisplayObjectGroup m_GroupRank;

	// コスト
	[SerializeField]
	[DisplayName("コスト[Cost]")]
	private LantaTec.DisplayObjectGroup m_GroupCost;

	// 耐久力
	[SerializeField]
	[DisplayName("耐久力[Endurance]")]
	private LantaTec.DisplayObjectGroup m_GroupEndurance;

	// 攻撃
	[SerializeField]
	[DisplayName("攻撃[Attack]")]
	public LantaTec.DisplayObjectGroup m_GroupAttack;

	// 装甲
	[SerializeField]
	[DisplayName("装甲[Armor]")]
	private LantaTec.DisplayObjectGroup m_GroupArmor;

	// 装填速度
	[SerializeField]
	[DisplayName("装填速度[Charge]")]
	private LantaTec.DisplayObjectGroup m_GroupCharge;

	// 照準
	[SerializeField]
	[DisplayName("照準[Sight]")]
	private LantaTec.DisplayObjectGroup m_GroupSight;

	// 機動
	[SerializeField]
	[DisplayName("機動[Mobile]")]
	private LantaTec.DisplayObjectGroup m_GroupMobile;

	// 移動
	[SerializeField]
	[DisplayName("移動[Move]")]
	private LantaTec.DisplayObjectGroup m_GroupMove;

	// 地形適正
	[SerializeField]
	[DisplayName("地形適正[Land]")]
	private DisplayAptitude m_Aptitude;

	// フラッグ
	[SerializeField]
	[DisplayName("フラッグ")]
	[EndGroup]
	private GameObject m_ObjFlag;
		
	#region 処理

	/// <summary>
	/// データを設定
	/// </summary>
	#region public void SetData(int no, LantaTec.TeamData data, bool is_max)
	/// <param name="no">チームの番号</param>
	/// <param name="data">チームデータ</param>
	/// <param name="is_max">耐久力を最大に表示するか</param>
	public void SetData(int no, LantaTec.TeamData data, bool is_max)
	{
		// The name depends only on the team number, so it is set even when the data is missing.
		AppUtil.DispTeamName(m_LabelName, no);

		// One placeholder string is reused for every value in the no-data branch.
		string emptyString = DrariLia.TextData.GetText("Common", 20002);   // 「-」

		// A null team and a team marked empty are treated the same way.
		if(data == null || data.IsEmpty == true)
		{
			// データ無し
			m_ObjFlag.SafeActive(false);
			m_GroupRank.SetTitleValue(DrariLia.TextData.GetText("Common", 21400), emptyString);			// ランク
			m_GroupCost.SetTitleValue(DrariLia.TextData.GetText("Common", 21410), emptyString);			// コスト
			// The separator is assigned before SetTitleMaxValue in both branches.
			m_GroupEndurance.Separator = "/";
			m_GroupEndurance.SetTitleMaxValue(DrariLia.TextData.GetText("Common", 21407), emptyString, emptyString);	// 耐久力
			m_GroupAttack.SetTitleValue(DrariLia.TextData.GetText("Common", 21401), emptyString);			// 攻撃
			m_GroupArmor.SetTitleValue(DrariLia.TextData.GetText("Common", 21402), emptyString);			// 装甲
			m_GroupCharge.SetTitleValue(DrariLia.TextData.GetText("Common", 21406), emptyString);			// 装填速度
			m_GroupSight.SetTitleValue(DrariLia.TextData.GetText("Common", 21404), emptyString);			// 照準
			m_GroupMobile.SetTitleValue(DrariLia.TextData.GetText("Common", 21403), emptyString);		    // 機動
			m_GroupMove.SetTitleValue(DrariLia.TextData.GetText("Common", 21405), emptyString);				// 移動

			// m_Aptitude is optional and null-checked. The stat groups are called without a check.
			if(m_Aptitude != null)
			{
				// Aptitude 0 is passed when there is no team, with the same true second argument
				// as the data branch.
				m_Aptitude.SetData(0, true);	// 駆動適正無し
			}
		}
		else
		{
			// データあり
			m_ObjFlag.SafeActive(data.Flag);
			// Rank is converted to display text through AppUtil.ConvertRankTeam, while the other
			// stats are passed as they come from the team data.
			m_GroupRank.SetTitleValue(DrariLia.TextData.GetText("Common", 21400), AppUtil.ConvertRankTeam(data.Rank));	// ランク
			m_GroupCost.SetTitleValue(DrariLia.TextData.GetText("Common", 21410), data.Cost);			// コスト
			m_GroupEndurance.Separator = "/";
			// MaxHp is passed first, then the shown value. When is_max is true both are MaxHp, so
			// MaxHp 500 and Hp 320 pass 500 and 500; otherwise they pass 500 and 320.
			m_GroupEndurance.SetTitleMaxValue(DrariLia.TextData.GetText("Common", 21407), data.MaxHp, (is_max == true) ? data.MaxHp : data.Hp);	// 耐久力
			m_GroupAttack.SetTitleValue(DrariLia.TextData.GetText("Common", 21401), data.Attack);			// 攻撃
			m_GroupArmor.SetTitleValue(DrariLia.TextData.GetText("Common", 21402), data.Defense);			// 装甲
			m_GroupCharge.SetTitleValue(DrariLia.TextData.GetText("Common", 21406), data.LoadSpeed);		// 装填速度
			m_GroupSight.SetTitleValue(DrariLia.TextData.GetText("Common", 21404), data.Hit);				// 照準
			m_GroupMobile.SetTitleValue(DrariLia.TextData.GetText("Common", 21403), data.Evade);			// 機動
			m_GroupMove.SetTitleValue(DrariLia.TextData.GetText("Common", 21405), data.Move);				// 移動

			if(m_Aptitude != null)
			{
				// The team's own aptitude value replaces the 0 used in the no-data branch.
				m_Aptitude.SetData(data.Aptitude, true);
			}
		}
	}
	#endregion
	#endregion
}
#endregion
