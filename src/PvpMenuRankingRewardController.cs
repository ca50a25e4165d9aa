/*
 * Shows the ranking reward tiers and highlights the tier that contains the player's rank. SetData
 * fills the labels, the title, the list, and a notice that appears only in the END phase. Tapping
 * a tier stores its rank_to as the scene's border and opens the event ranking menu.
 */
using LantaTec;
using UnityEngine;

public class PvpMenuRankingRewardController : AppWindowBase, IWindowController
{
	#region Serialize
	[SerializeField]
	[DisplayName("ListItemAdapter")]
	ListItemAdapter m_Adapter;
	[SerializeField, DisplayName("注意文言ラベル")] UILabel m_InfoLabel = null;
	#endregion

	#region Label Init
	/// <summary>
	/// 初期化
	/// </summary>
	void InitLabel()
	{
		m_Labels.RankRewardButton.SafeText( DrariLia.TextData.GetText( "PvpMenu", 180240 ) );
	}
	#endregion

	#region Window Operation
	public void Enable()
	{
		this.gameObject.SetActive(true);
	}


	public void Disable()
	{
		this.gameObject.SetActive(false);
	}

	[System.Serializable]
	public struct LabelData
	{
		[DisplayName("RankRewardButton")]
		public UILabel RankRewardButton;
	}


	[SerializeField][DisplayName("Labels")]LabelData m_Labels;


	/// <summary>
	/// Fills the labels, title and menu first, then the list; the notice label is filled last.
	/// </summary>
	public void SetData(LantaTec.PvSRewardData[] rewardList, int rank, bool is_debug = false)
	{
		InitLabel();
		m_MenuData.text = DrariLia.TextData.GetText( "PvpMenu", 180230 );
		SettingMenu();

		CreateList(rewardList, rank);

		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		bool is_reward_term = scene.m_ServerData.m_PvSEventData.current_schedule_type == (int)LantaTec.EPvSeasonScheduleType.END;
		if( m_InfoLabel != null ) {
			m_InfoLabel.SafeText( is_reward_term ? DrariLia.TextData.GetText( "PvpMenu", 181324 ) : string.Empty );
		}
	}
	/// <summary>
	/// A null list clears the adapter, and without an adapter nothing happens.
	/// </summary>
	void CreateList(LantaTec.PvSRewardData[] rewardList, int rank)
	{
		if (m_Adapter != null)
		{
			if (rewardList != null)
			{
				var rank_count = rewardList.Length;
				PvpMenuRankingRewardItem.Data[] itemDatas = new PvpMenuRankingRewardItem.Data[rank_count];

				for (int rankIndex = 0; rankIndex < rank_count; rankIndex++)
				{
					itemDatas[rankIndex].data = rewardList[rankIndex];
				// Both bounds are inclusive: rank 20 lights the tier 11 to 20, and rank 21 does
				// not.
				if (rank >= itemDatas[rankIndex].data.rank_from && rank <= itemDatas[rankIndex].data.rank_to)
					{
						itemDatas[rankIndex].nowEnable = true;
					}
					else
					{
						itemDatas[rankIndex].nowEnable = false;
					}

					// Every tier row calls OnClickButtonListItem with its own reward data.
					itemDatas[rankIndex].clickFunc = OnClickButtonListItem;
				}

				m_Adapter.Create(itemDatas);
			}
			else
			{
				m_Adapter.Clear();
			}
		}
	}
		
	public void OnClickButton_Grade() {		
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait( PvpMenuScene.PvpMenuIndex.SeasonRewardChart );
	}

	/// <summary>
	/// Stores the tier's rank_to as the scene border and opens the event ranking menu; for example,
	/// the tier 11 to 20 sets the border to 20.
	/// </summary>
	private void OnClickButtonListItem( PvSRewardData data )
	{
		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		scene.m_SceneParam.m_Border = data.rank_to;
		scene.OpenMenuAnimWait( PvpMenuScene.PvpMenuIndex.EventRanking, true );
	}
		
	/// <summary>
	/// デバッグメニューの描画
	/// </summary>
	public override void DrawMenuDebugMenu()
	{
	}

	#endregion
}
