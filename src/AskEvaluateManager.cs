using System;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// Asks the player, once per user, to rate the app in the store. A battle result that opened a
/// new stage arms the question (AnalyzeStageData); the next screen that calls DoAsk shows it.
/// The user's save data records that it was asked.
/// </summary>
public class AskEvaluateManager : CMNBehaviour<AskEvaluateManager>
{
	private const string STORE_URL = "market://details?id=com.example.game";

	private bool m_Ask = false;

	public void AnalyzeStageData(ResultSingleData data)
	{
		if (data != null && data.stage != null && !SaveDataAccessor<SDUserData>.Data.user.askEvaluateFlag)
		{
			m_Ask = true;
		}
	}

	/// <summary>Shows the question if armed (under parent), then calls onEnd once it is answered or at once.</summary>
	public void DoAsk(Transform parent, Action onEnd = null)
	{
		if (!m_Ask)
		{
			// On the next frame: MypageScene.NextPopup counts a popup as shown only once its open call has returned.
			if (onEnd != null) StartCoroutine(yieldEnd(onEnd));
			return;
		}
		m_Ask = false;
		SaveDataAccessor<SDUserData>.Data.user.askEvaluateFlag = true;
		SaveDataAccessor<SDUserData>.Save();

		AppDialog dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", parent);
		dialog.SetData(TextData.GetText("System", 10400), TextData.GetText("System", 10410));
		dialog.ButtonFunction = result =>
		{
			if (result == AppDialog.YES)
			{
				Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? Constant.IosPageUrl : STORE_URL);
			}
			if (onEnd != null) onEnd();
		};
		dialog.Open();
	}

	private System.Collections.IEnumerator yieldEnd(Action onEnd)
	{
		yield return null;
		onEnd();
	}
}
