/*
 * Fills and runs the in-battle pause window. SetData writes the stage name, the win and lose
 * conditions, an optional turn-limit line and mission text, and enables retire outside tutorials.
 * Retire opens a yes/no dialog that is created once and reused; a result of 1 from it ends the
 * battle as a retire through the current BattleScene. Closing the window also closes that dialog
 * if it is open, and the setup button opens BattleManager's option menu.
 */
using System;
using UnityEngine;
using DrariLia;

/// <summary>
/// バトルポーズメニューのウィンドウ
/// </summary>
public class BattlePauseMenuWindow : WindowBase
{
	/// <summary>
	/// Groups the heading labels. Their text comes from TextData rather than from battle data.
	/// </summary>
	[Serializable]
	public struct LabelData
	{
		[DisplayName("ConditionWinTitle")]
		public UILabel ConditionWinTitle;
		[DisplayName("ConditionLoseTitle")]
		public UILabel ConditionLoseTitle;
		[DisplayName("ConditionSpecialTitle")]
		public UILabel ConditionSpecialTitle;
		[DisplayName("RetireButton")]
		public UILabel RetireButton;
	}

	[SerializeField]
	[DisplayName("ステージ名ラベル")]
	private UILabel m_LabelStageName;

	[SerializeField]
	[DisplayName("勝利条件ラベル")]
	private UILabel m_LabelWinCondition;

	[SerializeField]
	[DisplayName("敗北条件ラベル1")]
	private UILabel m_LabelLoseCondition1;

	[SerializeField]
	[DisplayName("敗北条件ラベル2(制限ターン)")]
	private UILabel m_LabelLoseCondition2;

	[SerializeField]
	[DisplayName("特殊条件ラベル")]
	private UILabel m_LabelMission;

	[SerializeField]
	[DisplayName("特殊条件表示切り替えオブジェクト")]
	private GameObject m_ObjMission;

	[SerializeField]
	[DisplayName("リタイアボタン")]
	private UIButton m_ButtonRetire;

	[SerializeField]
	[DisplayName("Labels")]
	private LabelData m_Labels;

	private AppDialog m_Dialog;

	/// <summary>
	/// Called on every SetData, so the headings are rewritten each time the window is filled.
	/// </summary>
	private void InitLabel()
	{
		m_Labels.ConditionWinTitle.text = TextData.GetText("Zalvanor", 900042);
		m_Labels.ConditionLoseTitle.text = TextData.GetText("Zalvanor", 900043);
		m_Labels.ConditionSpecialTitle.text = TextData.GetText("Zalvanor", 900045);

		m_Labels.RetireButton.text = TextData.GetText("Zalvanor", 900102); // リタイアボタンのテキスト設定
	}

	public void SetData(ResponseData_BattleInit data)
	{
		this.InitLabel();

		m_LabelStageName.SafeText(data.stage_name);
		m_LabelWinCondition.SafeText(AppUtil.GetWinRequirement((int)BattleData.currentRule));
		m_LabelLoseCondition1.SafeText(AppUtil.GetLoseRequirement((int)BattleData.currentRule));

		if (null != m_LabelLoseCondition2)
		{
			// The turn-limit line is shown only for a positive limitTurn outside multiplayer. Its
			// text is still built in every case.
			m_LabelLoseCondition2.gameObject.SetActive((0 < BattleData.limitTurn) && !BattleData.multiPlay);

			// Wraps the turn limit as a TURN-type additional lose condition, so AppUtil formats it
			// like any other added lose condition.
			LantaTec.AddLoseCondition addLoseCondition = new LantaTec.AddLoseCondition();
			addLoseCondition.condition_type = (int)AdditionalLoseConditionType.TURN;
			addLoseCondition.condition_value = BattleData.limitTurn;
			m_LabelLoseCondition2.SafeText(AppUtil.GetAddLoseRequirement(addLoseCondition));
		}

		// Without mission data the whole mission block is hidden rather than left with an empty
		// label.
		if (null != data.mission_data)
		{
			m_ObjMission.SafeActive(true);
			m_LabelMission.SafeText(data.mission_data.condition_text);
		}
		else
		{
			m_ObjMission.SafeActive(false);
		}

		if (null != m_ButtonRetire)
		{
			m_ButtonRetire.isEnabled = !data.is_tutorial;
		}
	}

	public override void Close(bool deleteEnable = false)
	{
		// Closes the retire dialog first so it does not stay on screen after the pause window goes
		// away.
		if ((null != m_Dialog) && m_Dialog.IsOpen)
		{
			m_Dialog.Close();
		}
		base.Close(deleteEnable);
	}

	public void OnClickRetireButton()
	{
		// Created on the first click and reused afterwards. It is parented under the front
		// camera's "Panel" child when a front camera exists.
		if (null == m_Dialog)
		{
			Camera frontCamera = SceneBase.Instance.FrontCamera();
			m_Dialog = AppDialog.CreateDialog
			(
				AppDialog.EDialogSize.eL,
				AppDialog.EDialogType.eYesNo,
				"DialogWindowYesNo",
				frontCamera != null ? frontCamera.transform.Find("Panel") : null
			);
		}

		// Single quest rooms use a different message id from all other rooms.
		int textId = (BattleData.currentRoom == Battle.RoomType.Quest_Single) ? 50501 : 50500;
		m_Dialog.SetData(string.Empty, TextData.GetText("Battle", textId), null);
		// Assigned again on every open, because OnClickButton clears it.
		m_Dialog.ButtonFunction = OnClickButton;
		m_Dialog.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
		m_Dialog.Open();
	}
	public void OnClickSetupButton()
	{
		CMNBehaviour<BattleManager>.Instance.OpenOptionMenu();
	}

	private void OnClickButton(int result)
	{
		// Clearing the handler first makes it fire at most once per open.
		m_Dialog.ButtonFunction = null;

		if (result == 1)
		{
			// The cast expects the current scene to be a BattleScene.
			BattleScene scene = SceneBase.Instance as BattleScene;
			scene.NotifyBattleFinish(Battle.ResultType.Retire);
		}
	}
}
