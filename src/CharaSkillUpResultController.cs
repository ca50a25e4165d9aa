/*
 * Shows the result of a team-skill upgrade and offers to close or upgrade again. SetData calls
 * SettingMenu, stores the server data and control parameter, and wires the header back button. It
 * then decides level-up and max-level by comparing the before-values in the control parameter with
 * the character's current data. From those flags it fills the skill labels, experience gauge,
 * message and button states. Both close paths step back through scene history. Continue refreshes
 * the character from the server dictionary, reopens a menu and closes this window.
 */
using UnityEngine;

/// <summary>
/// 生徒強化結果画面
/// ファイル名 : CharaSkillUpResultController.cs
/// 概要       : 生徒強化結果画面で管理するクラス
/// 作成日     : 2018/06/20
/// </summary>
public class CharaSkillUpResultController : AppWindowBase, LantaTec.IWindowController
{
	#region 構造体定義

	/// <summary>
	/// 生徒パラメータ用構造体
	/// </summary>
	[System.Serializable]
	private struct GroupLabel
	{
		/// <summary>
		/// Title/value pair. The int overload converts the value with ToString and forwards it to
		/// the string overload.
		/// </summary>
		[DisplayName("タイトル")]
		public UILabel m_LabelTitle;    // タイトル
		[DisplayName("値")]
		public UILabel m_LabelValue;    // 値

		/// <summary>
		/// 表示するデータ設定
		/// </summary>
		#region public void SetData(string title, int value)
		/// <param name="title">タイトル.</param>
		/// <param name="value">値.</param>
		public void SetData(string title, int value)
		{
			SetData(title, value.ToString());
		}
		#endregion

		/// <summary>
		/// 表示するデータ設定
		/// </summary>
		#region public void SetData(string title, string value)
		/// <param name="title">タイトル.</param>
		/// <param name="value">値.</param>
		public void SetData(string title, string value)
		{
			m_LabelTitle.SafeText(title);
			m_LabelValue.SafeText(value);
		}
		#endregion
	}
	#endregion

	#region 変数

	// タイトル
	[SerializeField]
	[DisplayName("タイトル")]
	private UILabel m_LabelTitle;

	// メッセージ
	[SerializeField]
	[DisplayName("メッセージ")]
	private UILabel m_LabelMessage;

	// 生徒画像
	[DisplayName("生徒画像")]
	[SerializeField]
	private UITexture m_TexChara;

	// スキル名
	[DisplayName("スキル名")]
	[SerializeField]
	private GroupLabel m_GroupSkillName;

	// スキル効果
	[DisplayName("スキル効果")]
	[SerializeField]
	private GroupLabel m_GroupSkillEffect;

	// スキルLv
	[DisplayName("スキルLv")]
	[SerializeField]
	private GroupLabel m_GroupSkillLevel;

	// 経験値
	[DisplayName("経験値")]
	[SerializeField]
	private ExpGauge m_GaugeExp;

	// 閉じるボタン
	[DisplayName("閉じるボタン")]
	[SerializeField]
	private UIButton m_ButtonDecide;

	// 閉じるボタンラベル
	[DisplayName("閉じるボタンラベル")]
	[SerializeField]
	private UILabel m_LabelButtonDecide;

	// 続けて強化ボタン
	[DisplayName("続けて強化ボタン")]
	[SerializeField]
	private UIButton m_ButtonContinue;

	// 続けて強化ボタンラベル
	[DisplayName("続けて強化ボタンラベル")]
	[SerializeField]
	private UILabel m_LabelButtonContinue;

	// サーバーデータ
	private FormationScene.FormationServerData m_ServerData;

	// コントロールパラメータ
	private FormationScene.FormationCtrlParam m_CtrlParam;

	#endregion

	#region 外部からの処理

	/// <summary>
	/// Awake this instance.
	/// </summary>
	#region public override void Awake()
	public override void Awake()
	{
		// Button captions are set once when the object wakes, independent of any later SetData
		// call.
		base.Awake();

		// 各ボタンラベルの文言をリストから取得して設定
		m_LabelButtonDecide.SafeText(DrariLia.TextData.GetText("System", 10105));   // 「閉じる」
		m_LabelButtonContinue.SafeText(DrariLia.TextData.GetText("Chara", 71111)); // 「続けて強化」
	}
	#endregion

	/// <summary>
	/// 有効化
	/// </summary>
	#region public void Enable()
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	#endregion

	/// <summary>
	/// 無効化
	/// </summary>
	#region public void Disable()
	public void Disable()
	{
		gameObject.SetActive(false);
	}
	#endregion

	/// <summary>
	/// サーバーデータを設定
	/// </summary>
	#region public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	/// <param name="serverData">サーバーデータ.</param>
	/// <param name="ctrlParam">コントロールパラメータ.</param>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		//	最初に呼ぶこと
		SettingMenu();

		// Stored after SettingMenu. The button handlers read these fields later, so SetData must
		// have run before any button is pressed.
		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		// フロントメニューの戻るボタン機能を設定
		DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = OnClickButtonBack;

		// charaData holds the state after the upgrade. The before-level and before-experience come
		// separately from ctrlParam.
		LantaTec.CharaData charaData				= ctrlParam.m_CharaData;
		LantaTec.LevelData afterSkillLevelData	= ctrlParam.m_AfterSkillLevelData;
		// スキルのレベルアップフラグ
		// スキルのマックス到達フラグ
		bool isLevelUp, isMaxLevel;
		// Both flags stay false when there is no after-level data, which also disables the gauge
		// and the continue button further down.
		isLevelUp = isMaxLevel = false;

		if(charaData == null)
		{
			// With no character data, the method leaves after storing the fields and setting the
			// back button, so the labels keep their previous content.
			return;
		}

		// 強化結果メッセージ
		m_LabelTitle.SafeText(DrariLia.TextData.GetText("Chara", 71110));

		// 生徒の画像(上半身)を設定
		AppUtil.ChangeCharaTexture(m_TexChara, charaData, LantaTec.ECharaTextureType.eFull);

		// スキル名
		m_GroupSkillName.SetData(DrariLia.TextData.GetText("Chara", 71103), charaData.TeamSkill.Name);
		
		// スキル効果
		m_GroupSkillEffect.SetData(DrariLia.TextData.GetText("Chara", 71104), charaData.TeamSkill.Description);

		// Filled with a colored level on level-up, otherwise with the plain current level.
		string skillLevel = string.Empty;
		// スキルのレベルを強化成功と判別
		if(afterSkillLevelData != null)
		{
			// Level-up is detected by comparing the stored before-level with team_skill_level. For
			// example, before 2 and now 3 give "[FF0000]3[FFFFFF]", where NGUI color tags draw 3
			// in red and the following "/max" in white.
			if(ctrlParam.m_BeforeSkillLevel < charaData.team_skill_level)
			{
				isLevelUp = true;

				// 強化後のレベルを赤色にして表示
				skillLevel = "[FF0000]" + charaData.team_skill_level + "[FFFFFF]";
			}
			
			// スキルがマックスレベル達成済みか確認
			isMaxLevel = (afterSkillLevelData.level >= charaData.TeamSkill.max_level) && (charaData.TeamSkill.max_level > 0);
		}

		// 強化後のレベルを設定
		if(isLevelUp == false)
		{
			// Without a level-up, including when after-level data is missing, the plain current
			// level is used. For example, 3 with a max of 10 shows "3/10".
			skillLevel = charaData.TeamSkill.level.ToString();
		}

		// スキルLv
		m_GroupSkillLevel.SetData(DrariLia.TextData.GetText("Chara", 71105), skillLevel + "/" + charaData.TeamSkill.max_level);

		// 経験値バー
		if(m_GaugeExp != null && afterSkillLevelData != null)
		{
			// The gauge starts at the experience before the upgrade and adds the difference to the
			// current value, within the after-level's exp_from to exp_to range. For example, 150
			// before and 230 now give an add of 80.
			int beforeSkillExp = ctrlParam.m_BeforeSkillExp;
			int addSkillExp = charaData.team_skill_exp - ctrlParam.m_BeforeSkillExp;

			// Uses afterSkillLevelData, which the condition above has checked for null.
			m_GaugeExp.SetData(beforeSkillExp, addSkillExp, afterSkillLevelData.exp_from, afterSkillLevelData.exp_to, isLevelUp, isMaxLevel, DrariLia.TextData.GetText("Chara", 71106));
		}

		// メッセージ
		string message = string.Empty;
		// On level-up, one message line is shown, and a second line is appended after a newline
		// when the skill started at level 0. Otherwise a single experience-gained line is shown.
		if(isLevelUp)
		{
			// スキルのレベルが一段階上昇している
			message += DrariLia.TextData.GetText("Chara", 71107);   // 「×強化できました！」

			// レベルなしから強化した場合、メッセージ追記「強化されました！」
			if(ctrlParam.m_BeforeSkillLevel == 0)
			{
				message += "\n";
				message += DrariLia.TextData.GetText("Chara", 71108);   // 「強化されました！」
			}
		}
		else
		{
			// レベルは一つも上がっていない
			// スキルのレベル上昇部分は「経験値獲得」と表示
			// メッセージ
			message += DrariLia.TextData.GetText("Chara", 71109);   // 「経験値を獲得しました！」
		}

		// メッセージ
		m_LabelMessage.SafeText(message);

		// 閉じるボタン
		m_ButtonDecide.isEnabled = true;

		// 続けて強化ボタンは次レベルの経験値が設定されている時に有効にする
		m_ButtonContinue.SetEnableAll(afterSkillLevelData != null && !(afterSkillLevelData.exp_to == 0));

		// If the detail screen's character is the same card and the server dictionary has it, the
		// reference is replaced by the dictionary entry. All three conditions must hold.
		if(m_CtrlParam.m_DetailChara != null && m_CtrlParam.m_DetailChara.card_id == charaData.card_id
			&& m_ServerData.m_DictChara.ContainsKey(charaData.card_id))
		{
			m_CtrlParam.m_DetailChara = m_ServerData.m_DictChara[charaData.card_id];
		}
	}
	#endregion
	#endregion

	#region 処理

	/// <summary>
	/// 閉じるボタンを押した
	/// </summary>
	#region public void OnClickButtonDecide()
	public void OnClickButtonDecide()
	{
		// 生徒強化メインへ
		DrariLia.SceneBase.Instance.ChangeBackHistory(true);
	}
	#endregion

	/// <summary>
	/// 戻るボタンを押した
	/// </summary>
	#region private void OnClickButtonBack()
	private void OnClickButtonBack()
	{
		// 生徒強化メインへ
		DrariLia.SceneBase.Instance.ChangeBackHistory(true);
	}
	#endregion

	/// <summary>
	/// 続けて強化するボタンを押した
	/// </summary>
	#region public void OnClickButtonContinue()
	public void OnClickButtonContinue()
	{
		// m_CharaData is refreshed from the server dictionary by card id when present, and
		// otherwise kept as it was. This happens before menu 5 is opened and this window is closed
		// with the default Close argument.
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;

		// 生徒強化する生徒のサーバーデータを取得
		int charaid = m_CtrlParam.m_CharaData.card_id;

		if(m_ServerData.m_DictChara.ContainsKey(charaid))
		{
			m_CtrlParam.m_CharaData = m_ServerData.m_DictChara[charaid];
		}

		// 生徒強化メインに戻る
		scene.OpenMenuAnimWait(5, false, true);  // MenuID = 5
		Close();
	}
	#endregion
	#endregion
}
