/*
 * On click, runs closeFunction when one is set. Otherwise it opens an OK dialog with a Battle
 * text, created on the first click and reused afterwards. The private getter means other code can
 * assign closeFunction but not read it.
 */
using System;
using UnityEngine;
using DrariLia;

/// <summary>
/// バトル終了カットイン
/// </summary>
public class CutinBattleFinish : DrariLia.CMNBehaviour
{
	/// <summary>
	/// 閉じたときの処理
	/// </summary>
	public Action closeFunction
	{
		private get;
		set;
	}

	private AppDialog m_Dialog;

	private void OnClick()
	{
		if (null == closeFunction)
		{
			if (null == m_Dialog)
			{
				var frontCamera = DrariLia.SceneBase.Instance.FrontCamera();

				m_Dialog = AppDialog.CreateDialog
				(
					AppDialog.EDialogSize.eL,
					AppDialog.EDialogType.eOk,
					"DialogWindowYesNo",
					frontCamera != null ? frontCamera.transform.Find("Panel") : null
				);
			}

			m_Dialog.SetData(string.Empty, TextData.GetText("Battle", 50100), null);
			m_Dialog.SetButtonText(TextData.GetText("System", 10100), null);
			m_Dialog.Open();
		}
		else
		{
			closeFunction();
		}
	}
}
