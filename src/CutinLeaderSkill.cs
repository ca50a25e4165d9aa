/*
 * Shows the tank leader's portrait and leader-skill name in a cut-in, with the portrait facing
 * opposite to the tank's group side. Nothing is changed when the tank or leader is null.
 */
using DrariLia;
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// リーダースキル時のカットイン画面演出についてのクラス.
/// </summary>
public class CutinLeaderSkill : CMNBehaviour
{
	#region enum
	#endregion

	#region const
	#endregion

	#region public static
	#endregion

	#region property
	#endregion

	#region serialize
	[SerializeField, DisplayName("キャラテクスチャ")]
	private UITexture m_CharaTexture;

	[SerializeField, DisplayName("スキル名ラベル")]
	private UILabel m_SkillNameLabel;
	#endregion

	#region private
	#endregion

	#region public
	#endregion

	#region Unity methods
	#endregion

	#region delegate
	#endregion

	#region public static methods
	#endregion

	#region public methods

	/// <summary>
	/// カットイン演出に関わるデータを設定する
	/// </summary>
	public void SetData(Battle.BattlePanzer panzer)
	{
		// 戦車情報が無い場合は終了
		if (null == panzer)
		{
			return;
		}

		// リーダーキャラがいない場合は終了
		BattleCrewData leader = panzer.leaderChara;
		if (null == leader)
		{
			return;
		}

		// キャラ情報設定
		LantaTec.ECharaTextureType charaType = panzer.group == Battle.Group.Left ? LantaTec.ECharaTextureType.Right : LantaTec.ECharaTextureType.Left;
		AppUtil.ChangeCharaTexture(m_CharaTexture, leader.resource, charaType, leader.resource_type);

		// リーダースキル情報設定
		if (null != leader.leader_skill)
		{
			// There is no else branch, so a leader without a leader skill leaves the label's
			// previous text in place.
			m_SkillNameLabel.SafeText(leader.leader_skill.name);
		}
	}
	#endregion

	#region private methods
	#endregion
}
