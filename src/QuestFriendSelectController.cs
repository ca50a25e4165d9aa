/*
 * Shows the quest friend-selection list, built from the scene's friend data, and reports the
 * chosen friend back to the quest scene. SetData resets the selection, fills the list with one
 * entry per friend, and may start a forced tutorial on the first entry. Each entry's tap handler
 * is OnFriendItemSelect and its long-press handler is OnFriendItemLongPress. A tap stores the
 * friend's user_id in the scene params and goes back to the previous menu. A long press opens a
 * tank detail dialog that is created once and reused.
 */
using UnityEngine;

public class QuestFriendSelectController : AppWindowBase, IWindowController
{
	private QuestScene				m_Quest;
	private ListItemAdapter			m_ListItem;
	private bool					m_Initialized;
    private bool                    m_Selected;
    private CmnPanzerDetailMenuController	m_CtrlFriendDetail;
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void	Init()
	{
		// Lookups repeat until both the list child and the quest scene have been found.
		if	( m_Initialized == false )
		{
			m_ListItem = gameObject.GetComponentInChildren<ListItemAdapter>();
			// The as cast gives null whenever the current scene is not a QuestScene, which keeps
			// m_Initialized false.
			m_Quest	= DrariLia.SceneBase.Instance as QuestScene;
		}
		m_Initialized	= ( m_ListItem != null ) && ( m_Quest != null );
	}
		//--------------------------------------------------------------
	//--------------------------------------------------------------
	/// <summary>
	/// データの設定
	/// </summary>
	public void SetData()
	{
		// SettingMenu runs before the list check, so it happens even when the list child has not
		// been found yet.
		SettingMenu();

		// Clearing the flag lets one new tap be accepted each time the menu is filled again.
		m_Selected = false;

		Init();

		// メニューが生成中は、動作しない
		if ( m_ListItem == null ) {
			return;
		}

		//---------------------------------
		// リストアイテムの表示設定
		//---------------------------------
		// 一旦クリア
		m_ListItem.Clear();

		// データ数を設定
		FriendUserListItem.Data[]	data	= new FriendUserListItem.Data[ m_Quest.m_ServerData.friendData.Length ];

		// One entry per element of friendData, which the quest scene fills from the companion list
		// response.
		for	( int i = 0; i < m_Quest.m_ServerData.friendData.Length; i++ )
		{
			LantaTec.FriendTeamData	friendData	= m_Quest.m_ServerData.friendData[ i ];
			data[ i ].mode					= FriendUserListItem.EDispMode.eFriendSelect;
			data[ i ].friend				= friendData;
			data[ i ].is_friend				= friendData.register;
			data[ i ].onClickFunction		= OnFriendItemSelect;
            data[ i ].onLongPressFunction	= OnFriendItemLongPress;
		}

		// 情報を反映
		m_ListItem.Create( data );
		

		//------------------
		// チュートリアル
		//------------------
		QuestScene	scene	= DrariLia.SceneBase.Instance as QuestScene;
		// The forced tutorial points an arrow at the first list entry. It runs only when nothing
		// is over its held maximum, tutorials 9999 and 1070 are both still needed, and the list
		// has at least one entry.
		if	(
				( scene.m_SceneParam.IsNumOrver	== false )	&&
				( AppUtil.IsNeedTutorial( 9999 ) ) &&
				( AppUtil.IsNeedTutorial( 1070 ) ) &&
				( m_ListItem.ItemCount > 0 )
			)
		{
			PlayForcedTutorial( "forced_quest_friend",
								m_ListItem.GetObject( 0 ).gameObject,
								TutorialTapArrow.EType.eLeft );
		}
	}


	/// <summary>
	/// フレンド　選択
	/// </summary>
	private	void	OnFriendItemSelect( LantaTec.FriendProfileData	_data )
	{
		// Taps during the open or close animation are ignored.
		if	( ( m_Closing == true ) || ( m_Opening == true ) )
		{
			return;
		}

		Init();

		// エリアクラスがなければきっと、画面遷移中。または、Android端末で画面遷移中にタッチしたから反応しちゃった。とか。
		if	( ( m_Quest == null ) || ( m_Selected == true ) )
		{
			return;
		}

		// 選んだフレンドを教えてあげる。
		m_Quest.m_SceneParam.selectFriendID = _data.user_id;

		// The selected id is the one CreateRoomRequest later sends as friend_user_id.
		CMNDebug.Log( "FriendUserID: " + _data.user_id );

		// 前のメニューに戻る。
		m_Quest.BackMenuAnimWait();

		// Set last, so any further tap is ignored until SetData runs again, and the menu is not
		// popped twice.
		m_Selected	= true;
	}

	//------------------------------------------------------------------
    /// <summary>
    /// フレンド　長押しされた
    /// </summary>
    private void    OnFriendItemLongPress( LantaTec.FriendProfileData _data )
    {
        if	( ( m_Closing == true ) || ( m_Opening == true ) )
		{
			return;
		}
		
        // チュートリアル中はロックする。
        if( AppUtil.IsNeedTutorial( 1070 ) == true ) {
            // Long presses stay locked while tutorial 1070 is needed, the same tutorial that
            // SetData's forced guide checks.
            return;
        }

        // An entry that is not a FriendTeamData, or that has no platoon data, opens nothing.
        LantaTec.FriendTeamData   friendData  = _data as LantaTec.FriendTeamData;

        if  ( ( friendData == null ) || ( friendData.platoon_data == null ) ) {
            // エラー
            return;
        }
        
	    // Only the first element of platoon_data is shown in the detail dialog.
	    OpenFriendDetailDialog( friendData.platoon_data[0] );
    }


	/// <summary>
	/// ウィンドウの表示
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive( true );
	}

	/// <summary>
	/// ウィンドウの非表示
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive( false );
	}

    /// <summary>
    /// 戦車詳細画面を開く
    /// </summary>
    public WindowBase OpenFriendDetailDialog( BattlePanzerData _data )
    {
        // The detail menu is built from its linked prefab on the first long press and reused
        // afterwards.
        if ( m_CtrlFriendDetail == null ) {
            QuestScene scene =DrariLia.SceneBase.Instance as QuestScene;
            GameObject obj = scene.CreateLinkPrefab( "CmnPanzerDetailMenu" );
            m_CtrlFriendDetail = obj.GetComponent<CmnPanzerDetailMenuController>();
        }

        m_CtrlFriendDetail.SetData( _data );
		// Each open attaches a newly created background, black at half opacity.
		m_CtrlFriendDetail.BackGround = AppUtil.CreateBackGround( new Color( 0f, 0f, 0f, 0.5f ) );
        m_CtrlFriendDetail.Open();

        // Returned so callers can work with the opened window.
        return m_CtrlFriendDetail;
    }
}
