/*
 * Confirmation dialog shown before a team-skill upgrade. SetData fills the source character with
 * its current and projected skill level, an experience gauge using add_exp, up to one icon per
 * slot for the material characters, a rarity warning and the price. The caller registers a
 * callback through the write-only ButtonFunction. Decide reports 1 and cancel reports 0, and both
 * then close the dialog. Awake looks up and labels the two buttons before any data is set.
 */
using UnityEngine;

/// <summary>
/// 生徒スキル強化確認ダイアログ
/// ファイル名 : CharaWindowSkillUpConfirmDialog.cs
/// 概要       : 生徒スキル強化確認ダイアログを管理するクラス
/// 作成日     : 2018/06/20
/// </summary>
public class CharaWindowSkillUpConfirmDialog : WindowBase
{
	/// <summary>
	/// データパラメータ用構造体
	/// </summary>
	[System.Serializable]
	private struct GroupLabel
	{
		/// <summary>
		/// Title/value pair. The int overload converts the value with ToString and forwards it to
		/// the string overload.
		/// </summary>
		[DisplayName("タイトル")]
		public UILabel m_LabelTitle;	// タイトル
		[DisplayName("値")]
		public UILabel m_LabelValue;	// 値

		/// <summary>
		/// 表示するデータ設定
		/// </summary>
		/// <param name="title">タイトル.</param>
		/// <param name="value">値.</param>
		public void SetData(string title, int value)
		{
			SetData(title, value.ToString());
		}

		/// <summary>
		/// 表示するデータ設定
		/// </summary>
		/// <param name="title">タイトル.</param>
		/// <param name="value">値.</param>
		public void SetData(string title, string value)
		{
			m_LabelTitle.SafeText(title);
			m_LabelValue.SafeText(value);
		}
	}
	#region 変数

	/// <summary>
	/// タイトル
	/// </summary>
	[DisplayName("タイトル")]
	[SerializeField]
	private UILabel m_LabelTitle;

	/// <summary>
	/// 注意文言
	/// </summary>
	[DisplayName("注意文言")]
	[SerializeField]
	private UILabel m_LabelAttention;

	/// <summary>
	/// 元素材
	/// </summary>
	[BeginGroup("元素材")]
	[DisplayName("顔アイコン")]
	[SerializeField]
	private UITexture m_TexSrc;

	/// <summary>
	/// 生徒名
	/// </summary>
	[DisplayName("生徒名")]
	[SerializeField]
	private UILabel m_LabelName;

	/// <summary>
	/// スキル名
	/// </summary>
	[DisplayName("スキル名")]
	[SerializeField]
	private GroupLabel m_GroupSkillName;

	/// <summary>
	/// スキル効果
	/// </summary>
	[DisplayName("スキル効果")]
	[SerializeField]
	private GroupLabel m_GroupSkillEffect;

	/// <summary>
	/// スキルLv
	/// </summary>
	[DisplayName("スキルLv")]
	[SerializeField]
	private GroupLabel m_GroupSkillLevel;

	/// <summary>
	/// 経験値
	/// </summary>
	[DisplayName("経験値")]
	[SerializeField]
	private ExpGauge m_GaugeExp;

	/// <summary>
	/// 餌素材
	/// </summary>
	[BeginGroup("餌素材")]
	[DisplayName("餌素材タイトル")]
	[SerializeField]
	private UILabel m_LabelBaitTitle;

	/// <summary>
	/// 顔アイコン
	/// </summary>
	[DisplayName("顔アイコン")]
	[EndGroup]
	[SerializeField]
	private UITexture[] m_TexDstArray;

	/// <summary>
	/// アイコンボタン
	/// </summary>
	[DisplayName("アイコンボタン")]
	[SerializeField]
	private UIButton[] m_ButtonArray;

	/// <summary>
	/// 必要資金
	/// </summary>
	[DisplayName("必要資金")]
	[SerializeField]
	private GroupLabel m_GroupPrice;	

    /// <summary>
	/// 獲得経験値
	/// </summary>
	[DisplayName("獲得経験値")]
	[SerializeField]
	private GroupLabel m_GroupExp;
	
	/// <summary>
	/// 決定ボタン
	/// </summary>
	[DisplayName("決定ボタン")]
	[SerializeField]
	private GameObject m_ObjButtonDecide;
	/// <summary>
	/// Not serialized. Awake fills it by searching the decide button object, so it stays null when
	/// m_ObjButtonDecide is unassigned.
	/// </summary>
	private UILabel m_LabelButtonDecide;

	/// <summary>
	/// キャンセルボタン
	/// </summary>
	[DisplayName("キャンセルボタン")]
	[SerializeField]
	private GameObject m_ObjButtonCancel;
	/// <summary>
	/// Found in Awake under the cancel button object, in the same way as the decide label.
	/// </summary>
	private UILabel m_LabelButtonCancel;

	/// <summary>
	/// 選択通知
	/// </summary>
	private System.Action<int> m_ButtonFunction;
	#endregion

	#region プロパティ

	/// <summary>
	/// ボタン通知を設定する.
	/// </summary>
	#region public System.Action<int> ButtonFunction
	public System.Action<int> ButtonFunction
	{
		// Write-only. The callback receives 1 for decide and 0 for cancel.
		set { m_ButtonFunction = value; }
	}
	#endregion
	#endregion

	#region 処理

	/// <summary>
	/// Awake this instance.
	/// </summary>
	#region public override void Awake()
	public override void Awake()
	{
		base.Awake();

		if(m_ObjButtonDecide != null)
		{
			// GetComponentInChildren returns the first UILabel on the button object or its
			// children.
			m_LabelButtonDecide = m_ObjButtonDecide.GetComponentInChildren<UILabel>();
			m_LabelButtonDecide.SafeText(DrariLia.TextData.GetText("System", 10110));
		}

		if(m_ObjButtonCancel != null)
		{
			m_LabelButtonCancel = m_ObjButtonCancel.GetComponentInChildren<UILabel>();
			m_LabelButtonCancel.SafeText(DrariLia.TextData.GetText("System", 10108));
		}
	}

	/// <summary>
	/// データ設定
	/// </summary>
	#region public void SetData(LantaTec.CharaData src, LantaTec.CharaData[] dstArray, LantaTec.LevelData level_data, int price, int add_exp, string new_description)
	public void SetData(LantaTec.CharaData src, LantaTec.CharaData[] dstArray, LantaTec.LevelData level_data, int price, int add_exp
    , string new_description)
	{
		// Despite its name, this holds the skill-level text built further down.
		string emptyString = string.Empty;

		// タイトル
		m_LabelTitle.SafeText(DrariLia.TextData.GetText("Chara", 71100));

		// 餌素材タイトル
		m_LabelBaitTitle.SafeText(DrariLia.TextData.GetText("Chara", 71101));

		// 通貨
		m_GroupPrice.SetData(DrariLia.TextData.GetText("Chara", 71102), 0);

		// 元素材
		if (src != null)
		{
			// 生徒の画像(上半身)を設定
			AppUtil.ChangeCharaTexture(m_TexSrc, src, LantaTec.ECharaTextureType.eFIconL);
		
			// 生徒名
			m_LabelName.SafeText(src.name);

			// Without a team skill, the skill name, effect, level, gauge and gained-experience
			// labels are not touched and keep whatever they showed before.
			if(src.TeamSkill != null)
			{
				bool isLevelUp = false;
				bool isMaxLevel = false;

				// スキル名
				m_GroupSkillName.SetData(DrariLia.TextData.GetText("Chara", 71103), src.TeamSkill.Name);

				// スキル効果
				m_GroupSkillEffect.SetData(DrariLia.TextData.GetText("Chara", 71104), new_description);

				// Cleared again so the level text starts empty for this calculation.
				emptyString = string.Empty;

				// 強化後のレベルデータがある場合
				if(level_data != null)
				{
					// スキルのレベルを強化成功と判別

					if(level_data.level > src.TeamSkill.level)
					{
						// The projected level is compared with the current level. For example,
						// level_data.level 4 against current 3 shows a red 4, giving "4/10" with a
						// max of 10.
						isLevelUp = true;

						// 強化後のレベルを赤色にして表示
						emptyString = "[FF0000]" + level_data.level + "[FFFFFF]";
					}

					// スキルがマックスレベル達成済みか確認
					isMaxLevel = (level_data.level >= src.TeamSkill.max_level) && (src.TeamSkill.max_level > 0);
				}

				// 強化後のレベルを設定
				if(isLevelUp == false)
				{
					// No projected level-up, or no level data, means the current level is shown
					// unchanged.
					emptyString = src.TeamSkill.level.ToString();
				}

				// スキルLv
				m_GroupSkillLevel.SetData(DrariLia.TextData.GetText("Chara", 71105), emptyString + "/" + src.TeamSkill.max_level);

				// 経験値バー
				int current_skillexp = src.team_skill_exp;
                // The gauge starts at the source's current skill experience and adds add_exp
                // within the projected level's exp_from to exp_to range. It is skipped when
                // level_data is null.
                if (m_GaugeExp != null && level_data != null)
				{
					m_GaugeExp.SetData(current_skillexp, add_exp, level_data.exp_from, level_data.exp_to, isLevelUp, isMaxLevel, DrariLia.TextData.GetText("Chara", 71106));
				}

				// 獲得経験値
                m_GroupExp.SetData(DrariLia.TextData.GetText("Common", 20018), add_exp);
			}
		}

		//------------------------------------------------
		// 餌素材(好感度によって消費できる餌の配列を送る)
		//------------------------------------------------
        int rarity = 3;
		// Set when any material has rarity of at least the threshold 3 above. Null materials are
		// excluded by the check inside the loop.
		bool isExceptionalStatus = false;	// 例外のステータス
		
		// Only min(slots, materials) icons are filled. For example, 5 slots and 2 materials fill
		// slots 0–1, and the second loop hides slots 2–4.
		int iMax 	= m_TexDstArray != null ? m_TexDstArray.Length : 0;
		int jMax 	= dstArray != null ? dstArray.Length : 0;

		int cnt = 0;
		for(int i = 0; i < iMax && i < jMax; i++)
		{

			// m_ButtonArray is indexed with the same i as m_TexDstArray, so it needs at least as
			// many entries.
			m_TexDstArray[i].gameObject.SafeActive(true);

			// 餌素材ボタンは表示のみとなる
			m_ButtonArray[i].isEnabled = false;

			// Called even when the material entry is null. Only the rarity check below guards
			// against null.
			AppUtil.ChangeCharaTexture(m_TexDstArray[i], dstArray[i], LantaTec.ECharaTextureType.eFIconL);
			// Ends equal to the number of filled slots, which is where the second loop starts.
			++cnt;

			if((dstArray[i] != null) && (dstArray[i].rarity >= rarity))
			{
				isExceptionalStatus = true;
			}
		}

		// 未使用の素材を空にする
		for(int i = cnt; i < iMax; ++i)
		{
			// Empty slots are hidden and their buttons enabled, the reverse of the filled slots
			// above.
			m_TexDstArray[i].gameObject.SafeActive(false);
			m_ButtonArray[i].isEnabled = true;
		}

		// 注意文言	
		if(isExceptionalStatus)
		{
			// The threshold value is inserted into the warning text through the format call.
			// Without any qualifying material the warning is cleared.
			m_LabelAttention.SafeText(CMNUtil.StrFormat(DrariLia.TextData.GetText("Chara", 70104), rarity.ToString()));	// 「★4が含まれています！」
		}
		else
		{
			m_LabelAttention.SafeText(string.Empty);
		}

		// The price group was set earlier with a different title and 0. This later call wins, so
		// the dialog ends up showing this title and the real price.
		m_GroupPrice.SetData(DrariLia.TextData.GetText("Common", 20015), price);
	}
	#endregion

	#region /*---- 操作 ----*/

	/// <summary>
	/// 決定
	/// </summary>
	#region public void OnClickButtonDecide()
	public void OnClickButtonDecide()
	{
		// The callback runs before Close. With no callback registered the button only closes the
		// dialog.
		if(m_ButtonFunction != null)
		{
			// OK
			m_ButtonFunction(1);
		}

		Close();
	}
	#endregion

	/// <summary>
	/// キャンセル
	/// </summary>
	#region public void OnClickButtonCancel()
	public void OnClickButtonCancel()
	{
		// The cancel counterpart of decide: it reports 0, then closes.
		if(m_ButtonFunction != null)
		{
			// Cancel
			m_ButtonFunction(0);
		}

		Close();
	}
	#endregion
	#endregion
	#endregion
	#endregion 処理
}
