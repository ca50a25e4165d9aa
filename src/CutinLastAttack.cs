/*
 * Fills a cut-in panel with the leader character's portrait, the tank image and a voice line for
 * one battle tank, with both images facing opposite to the tank's group side. Awake caches the
 * object's Animation component, which the Animation property returns; before Awake runs, that
 * property is null. SetData does nothing when the tank or its leader is missing.
 */
using DrariLia;
using UnityEngine;
using Battle;

/// <summary>
/// 最後のアタック回転時のカットイン画面演出についてのクラス.
/// </summary>
public class CutinLastAttack : CMNBehaviour
{
	#region enum
	#endregion

	#region const
	#endregion

	#region public static
	#endregion

	#region property
	public Animation Animation				{ get { return m_Animation; } }
	#endregion

	#region serialize
	[SerializeField, DisplayName("キャラテクスチャ")]
	private UITexture m_CharaTexture;

	[SerializeField, DisplayName("戦車テクスチャ")]
	private UITexture m_PanzerTexture;

	[SerializeField, DisplayName("セリフラベル")]
	private UILabel m_MessageLabel;
	#endregion

	#region private
	private Animation		m_Animation;
	#endregion

	#region public
	#endregion

	#region Unity methods

	void Awake()
	{
		m_Animation = GetComponent<Animation>();
	}
	#endregion

	#region delegate
	#endregion

	#region public static methods
	#endregion

	#region public methods

	/// <summary>
	/// カットイン演出に関わるデータを設定する
	/// </summary>
	public void SetData(Battle.BattlePanzer panzer, BattleVoiceData voice)
	{
		// 戦車情報が無い場合は終了
		if (null == panzer)
		{
			// Early exits change nothing, so the textures and label keep whatever an earlier call
			// set.
			return;
		}

		// リーダーキャラがいない場合は終了
		BattleCrewData leader = panzer.leaderChara;
		if (null == leader)
		{
			return;
		}

		// キャラ情報設定
		LantaTec.ECharaTextureType charaType = panzer.group == Group.Left ? LantaTec.ECharaTextureType.Right : LantaTec.ECharaTextureType.Left;
		AppUtil.ChangeCharaTexture(m_CharaTexture, leader.resource, charaType, leader.resource_type);
		LantaTec.EPanzerTextureType panzerType = panzer.group == Group.Left ? LantaTec.EPanzerTextureType.LargeRight : LantaTec.EPanzerTextureType.LargeLeft;
		AppUtil.ChangePanzerTexture(m_PanzerTexture, panzer.data.resource, panzerType);

		// セリフ設定
		if (null != voice)
		{
			m_MessageLabel.SafeText(voice.word);
		}
		else
		{
			// A null voice empties the label, so a line from an earlier cut-in does not stay on
			// screen.
			m_MessageLabel.SafeText(string.Empty);
		}
	}
	#endregion

	#region private methods
	#endregion
}
