/*
 * Fills a fixed set of inspector-configured slots with characters' portraits and team-skill names,
 * pairing slots with characters by index. Slots beyond the character count have their objects
 * hidden. Extra characters beyond the slot count are ignored.
 */
using DrariLia;
using System;
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// チームスキル時のカットイン画面演出についてのクラス.
/// </summary>
public class CutinTeamSkill : CMNBehaviour
{
	#region enum

	/// <summary>
	/// Facing chosen per slot in the inspector; SetData maps Left and Right to the matching
	/// LantaTec character texture type.
	/// </summary>
	private enum TextureType
	{
		Left,
		Right,
	}
	#endregion

	#region const
	#endregion

	#region public static
	#endregion

	#region property
	#endregion

	#region serialize
	[SerializeField, DisplayName("キャラデータ")]
	CutinChara[] m_CutinCharaList = new CutinChara[0];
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
	public void SetData(BattleCrewData[] charaList)
	{
		int num = charaList.Length;
		// Clamps to the slot count; for example, 5 characters and 3 slots fill 3 slots, while 2
		// characters and 3 slots fill 2.
		if (num > m_CutinCharaList.Length)
		{
			num = m_CutinCharaList.Length;
		}

		for (int i = 0; i < num; i++)
		{
			CutinChara cutinChara = m_CutinCharaList[i];
			// Reactivates the slot's objects, since an earlier call with fewer characters may have
			// hidden them.
			foreach(var gameObj in cutinChara.objectList)
			{
				gameObj.SetActive(true);
			}

			BattleCrewData data = charaList[i];

			// キャラテクスチャの設定
			LantaTec.ECharaTextureType charaType = cutinChara.charaTextureType == TextureType.Left ? LantaTec.ECharaTextureType.Left : LantaTec.ECharaTextureType.Right;
			AppUtil.ChangeCharaTexture(cutinChara.charaTexture, data.resource, charaType, data.resource_type);

			// チームスキルの設定
			if (null != data.team_skill)
			{
				cutinChara.skillNameLabel.SafeText(data.team_skill.name);
			}
		}

		// チーム構成キャラの数が設定値より小さい場合は非表示にする
		int count = m_CutinCharaList.Length;
		// Starts at the clamped count, so only the unfilled slots are hidden; with 2 characters
		// and 3 slots only slot index 2 is hidden.
		for (int i = num; i < count; i++)
		{
			CutinChara cutinChara = m_CutinCharaList[i];
			foreach (var gameObj in cutinChara.objectList)
			{
				gameObj.SetActive(false);
			}
		}
	}
	#endregion

	#region private methods
	#endregion

	#region private classes
	/// <summary>
	/// カットイン演出に関わるキャラクターの設定情報
	/// </summary>
	[Serializable]
	private class CutinChara
	{
		/// <summary>
		/// キャラテクスチャ
		/// </summary>
		[DisplayName("キャラテクスチャ")]
		public UITexture charaTexture;

		/// <summary>
		/// キャラテクスチャの向き
		/// </summary>
		[DisplayName("キャラテクスチャの向き")]
		public TextureType charaTextureType;

		/// <summary>
		/// スキル名ラベル
		/// </summary>
		[DisplayName("スキル名ラベル")]
		public UILabel skillNameLabel;

		/// <summary>
		/// 表示切替オブジェクトリスト
		/// </summary>
		[DisplayName("表示切替オブジェクト")]
		public GameObject[] objectList = new GameObject[0];
	}
	#endregion
}
