/*
 * Shows the event ranking window in one of three modes held in m_CurrentRank: the top list, the
 * list around the player, or the list around a chosen border rank. SetData redraws the header,
 * footer, tab buttons and border list, then starts yieldCreateList. That coroutine reads the
 * matching array from the scene's server data, fetching a missing border ranking from the server
 * first. The switch methods and border entry clicks change m_CurrentRank and call SetData again.
 * After each list is built, a delayed scroll centres the focused row.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class PvpMenuEventRankingController : AppWindowBase, IWindowController
{
	#region serialize

	// Window系UI部品
	[SerializeField, DisplayName("Top100")]
	private ButtonGroup m_TotalButton = null;
	[SerializeField, DisplayName("自己ランク")]
	private ButtonGroup m_LocalButton = null;

	[SerializeField, DisplayName("表示物なし")]
	private UILabel m_NonItemLabel = null;
	[SerializeField, DisplayName("画面下のラベル")]
	private UILabel m_TelopLabel = null;

	[DisplayName("ボーダーアダプタ")]
	[SerializeField] private ListItemAdapter m_BorderAdapter;
	[SerializeField, DisplayName("ランキングアダプタ")]
	private ListItemAdapter m_RankingAdapter = null;

	[System.Serializable]
	private class ButtonGroup
	{
		[DisplayName("ラベル")]
		public UILabel label = null;
		[DisplayName("ボタン")]
		public UIButton button = null;
	}
	#endregion

	#region memberValiable
	/// <summary>
	/// Negative and zero are reserved modes. Any other value of m_CurrentRank is read as a border
	/// rank taken from the server border list and compared with each user's ranking_position.
	/// </summary>
	public const int RANK_TYPE_LOCAL = -1;
	public const int RANK_TYPE_TOTAL = 0;

	/// <summary>
	/// Starts in local mode, so the first SetData shows the list around the player unless
	/// CurrentRank is set beforehand.
	/// </summary>
	private int m_CurrentRank = RANK_TYPE_LOCAL;

	public int CurrentRank
	{
		get
		{
			return m_CurrentRank;
		}

		set
		{
			m_CurrentRank = value;
		}
	}
	#endregion

	/// <summary>
	/// Rebuilds the whole window for the current mode in this order: header and footer text, tab
	/// states, border list, then the ranking list in a coroutine.
	/// </summary>
	public void SetData(int debug_num = -1, int debug_mine_index = -1)
	{
		// Assumes the active scene is a PvpMenuScene; its server data supplies every list used
		// here.
		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		m_MenuData.text = DrariLia.TextData.GetText( "PvpMenu", 181340 );
		SettingMenu();

		{
			string text_data_type = "PvpMenu";
			int text_data_index = 0;

			LantaTec.PvSEventData data = scene.m_ServerData.m_PvSEventData;
			// The footer text depends only on whether the season schedule has reached END.
			if( data.current_schedule_type == (int)LantaTec.EPvSeasonScheduleType.END) {
				text_data_index = 181335;
			}
			else {
				text_data_index = 181334;
			}

			m_TelopLabel.text = DrariLia.TextData.GetText( text_data_type, text_data_index );
		}

		if( m_TotalButton.label != null ) {
			m_TotalButton.label.SafeText( DrariLia.TextData.GetText( "PvpMenu", 181341 ) );
		}
		if( m_TotalButton.button != null ) {
			// The tab for the mode already shown is disabled, so pressing the active tab cannot
			// start a rebuild.
			m_TotalButton.button.SetEnableAll( m_CurrentRank != RANK_TYPE_TOTAL );
		}

		if( m_LocalButton.label != null ) {
			m_LocalButton.label.SafeText( DrariLia.TextData.GetText( "PvpMenu", 181342 ) );
		}
		if( m_LocalButton.button != null ) {
			m_LocalButton.button.SetEnableAll( m_CurrentRank != RANK_TYPE_LOCAL );
		}

		int focus_border_index = -1;
		// The border list is built only when the server sent at least one border; otherwise the
		// adapter is cleared so old borders do not stay on screen.
		if( m_BorderAdapter != null && scene.m_ServerData.m_PvSBorderList != null && scene.m_ServerData.m_PvSBorderList.Length > 0) {
			int count = scene.m_ServerData.m_PvSBorderList.Length;

			PvpMenuBorderListItem.Data[] datas = new PvpMenuBorderListItem.Data[count];
			for( int i = 0; i < count; i++ ) {
				PvpMenuBorderListItem.Data data = new PvpMenuBorderListItem.Data();
				data.border = scene.m_ServerData.m_PvSBorderList[i];
				// Marks the entry equal to the current mode as selected; while the mode is -1 or
				// 0, an entry matches only if the server list holds that same value.
				data.selected = ( data.border == m_CurrentRank );
				// Every entry calls back into SwitchBorderRank with its own border value.
				data.clickFunc = SwitchBorderRank;
                if (data.border == m_CurrentRank)
                {
                    focus_border_index = i;
                }

				datas[i] = data;
			}
			m_BorderAdapter.Create( datas );
			// A focus of 0 is already at the top and -1 means no match, so only positive indices
			// start a scroll.
			if( focus_border_index > 0 ) {
				StartCoroutine( yieldScrollBorder( focus_border_index ) );
			}
		}
		else if( m_BorderAdapter != null ) {
			m_BorderAdapter.Clear();
		}

		// The ranking list is built in a coroutine because a border ranking may first need a
		// server round trip.
		StartCoroutine( yieldCreateList( debug_num, debug_mine_index ) );

	}
	/// <summary>
	/// Clears the ranking list, picks the user array for the current mode, then either shows the
	/// empty-state text or builds one item per user and scrolls to the focused row.
	/// </summary>
	private IEnumerator yieldCreateList( int debug_num = -1, int debug_mine_index = -1 )
	{
		if( m_RankingAdapter != null ) {
			m_RankingAdapter.Clear();
		}

		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		LantaTec.PvSUserData[] userData = null;
		bool is_exists = false;
		if( m_CurrentRank == RANK_TYPE_TOTAL ) {
			is_exists = ( scene.m_ServerData.m_PvSTotalRankList != null && scene.m_ServerData.m_PvSTotalRankList.Length > 0 );
			userData = scene.m_ServerData.m_PvSTotalRankList;
		}
		else if( m_CurrentRank == RANK_TYPE_LOCAL ) {
			is_exists = ( scene.m_ServerData.m_PvSLocalRankList != null && scene.m_ServerData.m_PvSLocalRankList.Length > 0 );
			userData = scene.m_ServerData.m_PvSLocalRankList;
		}
		else {
			// Border rankings are cached per border in a dictionary; an entry counts only if it
			// exists and is non-empty.
			if( scene.m_ServerData.m_DictBorderRankList.ContainsKey( m_CurrentRank ) &&
				scene.m_ServerData.m_DictBorderRankList[ m_CurrentRank ] != null &&
				scene.m_ServerData.m_DictBorderRankList[ m_CurrentRank ].Length > 0 ) {
				userData = scene.m_ServerData.m_DictBorderRankList[ m_CurrentRank ];
			}
			if( userData == null ) {
				// On a cache miss it requests that border from the server, waits for the request
				// to finish, and reads the dictionary again; if the entry is still missing or
				// empty, the empty-state text is shown.
				scene.RequestEventGetBorderList( m_CurrentRank );
				yield return StartCoroutine( scene.RequestWait() );
				if( scene.m_ServerData.m_DictBorderRankList.ContainsKey( m_CurrentRank ) &&
					scene.m_ServerData.m_DictBorderRankList[ m_CurrentRank ] != null &&
					scene.m_ServerData.m_DictBorderRankList[ m_CurrentRank ].Length > 0 ) {
					userData = scene.m_ServerData.m_DictBorderRankList[ m_CurrentRank ];
				}
			}
		}
		if( m_NonItemLabel != null ) {
			// The empty-state label is cleared when there is data; otherwise it gets the
			// mode-specific text from GetNonItemText.
			m_NonItemLabel.SafeText( userData != null && userData.Length > 0 ? string.Empty : GetNonItemText( m_CurrentRank ) );
		}
		if( userData == null || userData.Length == 0) {
			yield break;
		}

		int user_count = userData.Length;
		int focus_index = -1;
		int pre_focus_index = -1;
		bool under_rank_found = false;
		PvpMenuEventRankingItem.Data[] itemDatas = new PvpMenuEventRankingItem.Data[user_count];

		for ( int userIndex = 0; userIndex < user_count; userIndex++)
		{


			LantaTec.PvSUserData User = null;
			if (userData.Length > userIndex)
			{
				User = userData[userIndex];
			}


			PvpMenuEventRankingItem.Data ItemData;
			ItemData.user = User;
			// Rows get no click handler, so tapping a ranking row does nothing.
			ItemData.clickFunc = null;


			if (m_CurrentRank == RANK_TYPE_TOTAL)
			{
				// Total mode always focuses row 0, which later means no scroll.
				focus_index = 0;
			}
			else if (m_CurrentRank == RANK_TYPE_LOCAL)
			{
				// Local mode focuses the row whose user id equals the logged-in player's; if
				// several match, the last one wins.
				if (User.user_id == (int)LantaTec.RuntimeData.UserId)
				{
					focus_index = userIndex;
				}
			}
			else
			{
				// Border mode focuses the row whose ranking_position equals the border. If no row
				// matches, the last row decides a fallback: if some row ranks past the border,
				// focus goes to the last row ranked before it; if none does, focus goes to the
				// last row. Example with border 100: positions 98, 99, 101, 102 focus index 1;
				// positions 97, 98, 99 focus index 2; positions 101, 102 leave focus at -1.
				if (User != null)
				{
					if (User.ranking_position > m_CurrentRank)
					{
						under_rank_found = true;
					}

					if (User.ranking_position < m_CurrentRank && userIndex > pre_focus_index)
					{
						pre_focus_index = userIndex;
					}


					if (User.ranking_position == m_CurrentRank)
					{
						focus_index = userIndex;
					}
					else if (focus_index == -1 && userIndex == user_count - 1)
					{

						if (under_rank_found)
						{
							if (pre_focus_index != -1)
							{
								focus_index = pre_focus_index;
							}
						}
						else {
							focus_index = userIndex;
						}
					}
				}
			}



			itemDatas[userIndex] = ItemData;
		}
		m_RankingAdapter.Create( itemDatas );
		if( focus_index > 0 ) {
			StartCoroutine( yieldScrollRanking( focus_index ) );
		}
	}
	/// <summary>
	/// Waits 0.3 seconds, then does nothing if the list needs no vertical movement. Otherwise it
	/// centres the row by scrolling to the index minus half a page; for example, index 10 with 6
	/// lines per page scrolls to 7.
	/// </summary>
	private IEnumerator yieldScrollBorder( int _index ) {
		yield return new WaitForSeconds( 0.3f );
		if( m_BorderAdapter.IsShouldMoveVertically == false ) {
			yield break;
		}

		if( _index >= 0 ) {
			m_BorderAdapter.SmoothScroll( _index - ( m_BorderAdapter.LinePerPage / 2 ) );
		}
	}
	/// <summary>
	/// Uses the same centring rule as yieldScrollBorder, applied to the ranking list.
	/// </summary>
	private IEnumerator yieldScrollRanking( int _index ) {
		yield return new WaitForSeconds( 0.3f );
		if( m_RankingAdapter.IsShouldMoveVertically == false ) {
			yield break;
		}

		if( _index >= 0 ) {
		    m_RankingAdapter.SmoothScroll( _index - ( m_RankingAdapter.LinePerPage / 2 ) );
        }
	}
	/// <summary>
	/// Returns the empty-state text for total, local, or any other value treated as a border rank,
	/// checked in that order.
	/// </summary>
	private string GetNonItemText( int _rank ) {
		string text = string.Empty;
		if( _rank == RANK_TYPE_TOTAL ) {
			text = DrariLia.TextData.GetText( "PvpMenu", 181344 );
		}
		else if( _rank == RANK_TYPE_LOCAL ) {
			text = DrariLia.TextData.GetText( "PvpMenu", 181345 );
		}
		else {
			text = DrariLia.TextData.GetText( "PvpMenu", 181346 );
		}
		return text;
	}
	/// <summary>
	/// The total and local switches always rebuild, even when that mode is already shown.
	/// </summary>
	public void SwitchTotalRank() {
		m_CurrentRank = RANK_TYPE_TOTAL;
		SetData( -1, -1 );
	}
	public void SwitchLocalRank() {
		m_CurrentRank = RANK_TYPE_LOCAL;
		SetData( -1, -1 );
	}
	/// <summary>
	/// Called from a border entry; choosing the border already shown is ignored, so the list is not
	/// rebuilt.
	/// </summary>
	public void SwitchBorderRank( int _border ) {
		if( m_CurrentRank != _border ) {
			m_CurrentRank = _border;
			SetData( -1, -1 );
		}
	}
#region Window Operation

	public void Enable()
	{
		this.gameObject.SetActive(true);
	}


	public void Disable()
	{
		this.gameObject.SetActive(false);
	}
#endregion

	/// <summary>
	/// デバッグメニューの描画
	/// </summary>
	public override void DrawMenuDebugMenu()
	{
	}
}
