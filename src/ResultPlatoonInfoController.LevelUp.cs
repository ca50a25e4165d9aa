using System.Collections;

/// <summary>
/// 獲得部隊情報のCtrl: the level-up part. Once the window has opened, each team plays its
/// characters' level-up animations one after another, then the expert-up notice if any; then the buttons come up.
/// </summary>
public partial class ResultPlatoonInfoController
{
	private IEnumerator yieldCheckLevelUp()
	{
		m_IsPlaying = true;
		while (m_Opening)
		{
			yield return null;
		}

		foreach (ResultTeamInfo team in m_TeamList)
		{
			while (!team.IsLevelUpEnd)
			{
				team.PlayAnim();
				yield return null;
				while (team.IsLevelUpPlaying)
				{
					yield return null;
				}
				team.NextAnim();
			}
		}

		// 錬度アップの通知（昇級した生徒がいる時だけ開く）を閉じるまで待つ
		ResultScene scene = SceneBase.Instance as ResultScene;
		WindowBase notice = scene.OpenNoticeExpertUp(scene.CommonData.diff_expert_data);
		while (notice != null && notice.IsOpen)
		{
			yield return null;
		}

		m_IsPlaying = false;
		m_LeftButtonObj.SafeActive(true);
		m_CenterButtonObj.SafeActive(true);
		m_RightButtonObj.SafeActive(true);
	}
}
