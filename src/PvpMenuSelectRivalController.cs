/*
 * Drives the PvP room list window in three display modes: rival, rival with a search-condition
 * button, and log. SetData sets the mode's title and telop, stores the mode and room array,
 * rebuilds the list items through the adapter, and shows a mode-specific message when there are no
 * rooms. It then refreshes the condition label from the scene param. In a rival mode, clicking an
 * item asks for confirmation and joins the room, switching to dummy mode when the room has an
 * enemy id. In log mode, clicking an item offers a friend request to the room owner, which a
 * coroutine sends before waiting for the server reply.
 */
using System;
using System.Collections;
using UnityEngine;
using DrariLia;

public class PvpMenuSelectRivalController : AppWindowBase, IWindowController {

	#region 変数
	[DisplayName( "ListItemAdapter" )][SerializeField]
	private ListItemAdapter m_Adapter = null;

	[DisplayName( "データがない場合親オブジェクト" )][SerializeField]
	private GameObject m_objNonData = null;

	[DisplayName( "データがない場合ラベル" )][SerializeField]
	private UILabel m_uiNonDataText = null;

	[DisplayName( "データがない場合影ラベル" )][SerializeField]
	private UILabel m_uiNonDataTextShadow = null;

	[DisplayName( "条件設定ボタンオブジェクト" )][SerializeField]
	private GameObject m_objCondition = null;

	[DisplayName( "条件設定ラベル" )][SerializeField]
	private UILabel m_uiConditionLabel = null;

	PvpMenuUserListItem.EDispMode m_DispMode;
	BattleRoomData[] m_RoomList = null;

	#endregion
	#region パブリック関数
	/// <summary>
	/// Enableに合わせて表示する.
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	/// <summary>
	/// Disableに合わせて非表示.
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void SetData( PvpMenuUserListItem.EDispMode dispMode ,BattleRoomData[] roomList )
	{
		switch( dispMode )
		{
		case PvpMenuUserListItem.EDispMode.eRival:
			m_MenuData.text = TextData.GetText("PvpMenu",180170);
			m_TelopData.text = TextData.GetText("Telop",300044);
			m_objCondition.SetActive( false );
			break;
		case PvpMenuUserListItem.EDispMode.eRivalCondition:
			m_MenuData.text = TextData.GetText("PvpMenu",180170);
			m_TelopData.text = TextData.GetText("Telop",300042);
			m_objCondition.SetActive( true );
			break;
		default:
		// Any mode not listed falls through to the log texts.
		case PvpMenuUserListItem.EDispMode.eLog:
			m_MenuData.text = TextData.GetText("PvpMenu",180180);
			m_TelopData.text = TextData.GetText("Telop",300045);
			m_objCondition.SetActive( false );
			break;
		}

		SettingMenu();
		// The mode and room list must be stored before CreateList, which reads both.
		m_DispMode = dispMode;
		m_RoomList = roomList;

		CreateList();

		// A null array and an empty array both count as no data.
		if( m_RoomList == null || m_RoomList.Length <= 0 ){
			m_objNonData.SetActive( true );
			switch( dispMode )
			{
			case PvpMenuUserListItem.EDispMode.eRival:
			case PvpMenuUserListItem.EDispMode.eRivalCondition:
				m_uiNonDataText.SafeText( TextData.GetText("PvpMenu",180500) );
				m_uiNonDataTextShadow.SafeText( TextData.GetText("PvpMenu",180500) );
				break;
			default:
			case PvpMenuUserListItem.EDispMode.eLog:
				m_uiNonDataText.SafeText( TextData.GetText("PvpMenu",180501) );
				m_uiNonDataTextShadow.SafeText( TextData.GetText("PvpMenu",180501) );

				break;
			}

		}else{
			m_objNonData.SetActive( false );
		}

		SetSortText();
	}

	void CreateList()
	{
		if( m_Adapter != null )
		{
			#region create
			//初期化
			m_Adapter.Clear();
			if(m_RoomList != null)
			{
				int num = m_RoomList.Length;
				// Builds one item per room, in array order, each carrying the shared click
				// handler; the id handed back to OnClickButtonListItem is used as an index into a
				// room list.
				PvpMenuUserListItem.Data[] tab = new PvpMenuUserListItem.Data[num];
				for( int i = 0; i < num; ++i )
				{
					tab[i].mode = m_DispMode;
					tab[i].roomData = m_RoomList[i];
					tab[i].onClickFunction = OnClickButtonListItem;
				}

				m_Adapter.Create<PvpMenuUserListItem.Data>( tab ,null );
			}
			else
			{
				m_Adapter.Clear();
			}
			#endregion
		}
	}

	#endregion

	#region funciton
	void OnClickButtonListItem(int id)
	{

		switch(m_DispMode)
		{
		case PvpMenuUserListItem.EDispMode.eRival:
		case PvpMenuUserListItem.EDispMode.eRivalCondition:
			PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
			// Rival modes read owner and room fields from the scene's server room list at index
			// id, while log mode reads m_RoomList.
			string strName = scene.m_ServerData.m_RoomList[id].owner_profile.name;
			//表示タイトル表示
			OpenDialogYesNo( TextData.GetText("PvpMenu",180650),
				CMNUtil.StrFormat(TextData.GetText("PvpMenu" , 180651 ),strName ),(result)=>
				{
					// Only result 1 joins; any other result leaves the menu as it is.
					if(result == 1)
					{
						//決定

						bool bDummyMode = ( scene.m_ServerData.m_RoomList[id].enemy_id != 0 ); 
						
						//PvpMenu用のシーンデータを取得.
						PvpMenuScene.PvpMenuCtrlParam param
						= scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
						if(param != null)
						{
							// An enemy_id of 0 gives eJoin and any other value gives eJoinDummy;
							// the index is stored as the room to join.
							param.m_Mode = bDummyMode ? PvpMenuScene.EMode.eJoinDummy : PvpMenuScene.EMode.eJoin;

							param.m_RoomIndex = id;
						}

						// A dummy room copies its rule and recruit types into the create fields
						// and clears the password before the dummy battle setting menu opens; an
						// ordinary room goes to menu 6.
						if(bDummyMode )
						{
							param.m_DummyEnemyId = scene.m_ServerData.m_RoomList[id].enemy_id;
							param.m_CreateRoleType = scene.m_ServerData.m_RoomList[id].rule_type;
							param.m_CreateRecruitType = scene.m_ServerData.m_RoomList[id].recruit_type;
							param.m_Password = string.Empty;
							scene.OpenMenuAnimWait( ( int )PvpMenuScene.EMenu.eDummyBattleSetting ,false , true );
						}else{
							scene.OpenMenuAnimWait( 6 , false , true );
						}

					}
				});
		break;
		case PvpMenuUserListItem.EDispMode.eLog:
			// When register is false, the owner is offered a friend request through a yes/no
			// prompt; otherwise an OK notice is shown.
			if(!m_RoomList[id].register){
				//未申請
				m_RoomIndex_Friend = id;
				OpenDialogYesNo( TextData.GetText("Friend",130300),
				CMNUtil.StrFormat(TextData.GetText("Friend" , 130310 ),
				m_RoomList[id].owner_profile.name ),OnClickButtonRequest );
			}else{
				//申請済み
				OpenDialog( TextData.GetText("Friend",130495),
				CMNUtil.StrFormat( TextData.GetText("Friend",130496),m_RoomList[id].owner_profile.name ),
				TextData.GetText("Friend",130497) ,null);
		}
		break;
		default:

		break;
		}
	}

	/// <summary>
	/// Carries the clicked log index from the item click to the dialog callback and the coroutine,
	/// since those receive only the dialog result.
	/// </summary>
	int m_RoomIndex_Friend = 0;
	void OnClickButtonRequest(int result)
	{
		if( result == (int)AppDialog.EResult.eYes )
		{
			PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
			if(scene != null)
			{
				StartCoroutine( yieldRequestFriendRequest() );
			}
		}
	}

	IEnumerator yieldRequestFriendRequest()
	{
		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		if(scene != null)
		{
			scene.RequestFriendSendRequest( m_RoomList[m_RoomIndex_Friend].owner_profile.user_id ,m_RoomList[m_RoomIndex_Friend].owner_profile.name );
			
			// The success dialog appears only when a response exists and reports success;
			// otherwise nothing is shown.
			yield return StartCoroutine( scene.RequestWait() );

			if(scene.m_ServerData.m_Response != null && scene.m_ServerData.m_Response.isSuccess)
			{
				OpenDialog( TextData.GetText("Friend",130320),
				            CMNUtil.StrFormat( TextData.GetText("Friend",130330)  , m_RoomList[m_RoomIndex_Friend].owner_profile.name ),
				            TextData.GetText("System",10101),OnClickButtonRequestOK);
			}
		}
	}

	void OnClickButtonRequestOK(int result)
	{
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		// Reopens the rival log menu once the request has been confirmed.
		scene.OpenMenuAnimWait( ( int )PvpMenuScene.EMenu.eRivalLog  , false , true );

	}

	/// <summary>
	/// ボタン「条件設定」
	/// </summary>
	public void OnClickCondition(){
		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		// Search mode makes the condition window read and write the search param fields.
		scene.OpenSelectCondition(TextData.GetText("PvpMenu",180210),
				PvpMenuSelectConditionController.EType.eSearch,
				OnClickConditionOK);
	}

	void OnClickConditionOK()
	{
		// Runs after the condition window has written the param, so the label shows the new
		// recruit type; menu 4 then opens.
		SetSortText();
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(4,false,true);

	}

	void SetSortText()
	{
		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		
		//PvpMenu用のシーンデータを取得.
		PvpMenuScene.PvpMenuCtrlParam param
			= scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;

		string strText ;
		// Recruit type 0 shows the text the condition window uses for its all label; type n shows
		// text 180400+(n-1), so type 3 shows 180402, the text of condition button number 2.
		if(param.m_RecruitType == 0)
		{
			strText = TextData.GetText("PvpMenu",180399);
		}else{
			strText = TextData.GetText("PvpMenu",180400+(param.m_RecruitType-1));
		}
		m_uiConditionLabel.SafeText(strText);

	}
	#endregion

	#region Dialog
	AppDialog m_Dialog = null;
	AppDialog m_Dialog2 =null;
	/// <summary>
	/// A medium OK dialog is built once; ButtonFunction is replaced on every call, so calling
	/// without func clears any earlier callback.
	/// </summary>
	public AppDialog OpenDialog( string title , string mess , string buttonText , System.Action<int> func = null )
	{
		if( m_Dialog == null )
		{
			Camera ui = DrariLia.SceneBase.Instance.UICamera();
			m_Dialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eM,AppDialog.EDialogType.eOk,"DialogWindowYesNo",ui != null ? ui.transform.Find( "Panel") : null);
		}
		m_Dialog.SetData( title , mess , null );
		m_Dialog.ButtonFunction = func;
		m_Dialog.SetButtonText( buttonText , null);
		m_Dialog.Open();
		return m_Dialog;
	}

	/// <summary>
	/// A separately cached yes/no dialog; its callback is also replaced on every call, and both
	/// buttons get fixed system texts.
	/// </summary>
	public AppDialog OpenDialogYesNo( string title , string mess , System.Action<int> func )
	{
		if( m_Dialog2 == null )
		{
			Camera ui = DrariLia.SceneBase.Instance.UICamera();
			m_Dialog2 = AppDialog.CreateDialog( AppDialog.EDialogSize.eM,AppDialog.EDialogType.eYesNo,"DialogWindowYesNo",ui != null ? ui.transform.Find( "Panel") : null);
		}
		m_Dialog2.SetData( title , mess , null );
		m_Dialog2.ButtonFunction = func;
		m_Dialog2.SetButtonText( DrariLia.TextData.GetText("System",10101) , DrariLia.TextData.GetText("System",10102) );
		m_Dialog2.Open();
		return m_Dialog2;
	}
	#endregion
}
