/*
 * Displays the grade reward list for the player's current points, with a notice shown only during
 * the season's END phase. SetData must be called to fill the window. It builds one row per reward,
 * and every row receives the same point total so it can decide for itself whether it is achieved.
 * The grade button opens the grade list menu.
 */
using UnityEngine;

public class PvpMenuGradeRewardController : AppWindowBase, IWindowController
{
	#region API

	/// <summary>
	/// 初期化
	/// </summary>
	void InitLabel()
	{
		m_Labels.RankReward.SafeText( DrariLia.TextData.GetText( "PvpMenu", 181252 ) );
	}

	#region Menu Event

	public void Enable()
	{
		this.gameObject.SetActive( true );
	}


	public void Disable()
	{
		this.gameObject.SetActive( false );
	}
	#endregion
	#endregion

	#region private

	[System.Serializable]
	public struct LabelData
	{
		[DisplayName("RankReward")] public UILabel RankReward;
	}



	[SerializeField]
	[DisplayName("ListItemAdapter")]
	ListItemAdapter m_Adapter;
	[SerializeField, DisplayName("注意文言ラベル")]
	UILabel m_InfoLabel = null;
	[SerializeField][DisplayName("Labels")]LabelData m_Labels;


	/// <summary>
	/// Sets the labels, window title and menu first, then the list; the notice label is filled
	/// last.
	/// </summary>
	public void SetData(LantaTec.PvSRewardData[] rewardList, int point, bool is_debug = false)
	{
		InitLabel();
		m_MenuData.text = DrariLia.TextData.GetText( "PvpMenu", 180240 );
		SettingMenu();

		CreateList(rewardList, point);

		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		bool is_reward_term = scene.m_ServerData.m_PvSEventData.current_schedule_type == (int)LantaTec.EPvSeasonScheduleType.END;
		if( m_InfoLabel != null ) {
			m_InfoLabel.SafeText( is_reward_term ? DrariLia.TextData.GetText( "PvpMenu", 181325 ) : string.Empty );
		}
	}

	/// <summary>
	/// Every row gets the same player point total, which the row compares with its own threshold. A
	/// null list clears the adapter, and an empty array creates an empty list; without an adapter
	/// nothing happens.
	/// </summary>
	void CreateList(LantaTec.PvSRewardData[] rewardList, int point)
	{
		if (m_Adapter != null)
		{
			if (rewardList != null)
			{
				var rank_count = rewardList.Length;
				PvpMenuGradeRewardItem.Data[] itemDatas = new PvpMenuGradeRewardItem.Data[rank_count];

				for (int rankIndex = 0; rankIndex < rank_count; rankIndex++)
				{
					itemDatas[rankIndex].data = rewardList[rankIndex];
					itemDatas[rankIndex].point = point;
				}

				m_Adapter.Create(itemDatas);
			}
			else
			{
				m_Adapter.Clear();
			}
		}
	}

	/// <summary>
	/// Assumes the active scene is an AppScene.
	/// </summary>
	public void OnClickButton_Grade()
	{
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(PvpMenuScene.PvpMenuIndex.GradeList);
	}

	/// <summary>
	/// デバッグメニューの描画
	/// </summary>
	public override void DrawMenuDebugMenu()
	{
	}

	#endregion
}
