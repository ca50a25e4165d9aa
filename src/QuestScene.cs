/*
 * Runs the quest scene. Start restores or creates the shared QuestCtrlParam. The Create coroutine
 * then requests the quest init data and waits for it, loads two BGMs, the top voice and the
 * platoon leaders' voices, and opens the menu given by the menu id. OpenMenu maps an EMenu value
 * to one of four windows, each built once from a linked prefab and then opened and filled, and
 * restarts the matching BGM. Server responses fill m_ServerData, and the Select properties resolve
 * the selection ids in m_SceneParam against it. Every request increments m_requestCheck, and its
 * response decrements it whether or not it succeeded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// クエストシーン
/// </summary>
public class QuestScene : AppScene
{
	#region Server Params
	/// <summary>
	/// Cast from the integer menu id; eStage and eStageCheck take the implicit values 2 and 3.
	/// </summary>
	public enum EMenu
	{
		eArea		= 0,
		eFriend		= 1,
		eStage,
		eStageCheck,
	};

	// サーバーと通信するデータ
	public class QuestSeverData
	{
		public LantaTec.UserParamData				userData;			// ユーザーデータ
		public LantaTec.FormationServerSetting	settingData;		// 陣形設定データ
		public LantaTec.MapData					mapData;			// マップ情報
		/// <summary>
		/// Rebuilt in ResponseQuestInit from the deduplicated server platoons, so platoon numbers
		/// are unique here.
		/// </summary>
		public LantaTec.PlatoonData[]				platoonData;		// 所持している班データ
		/// <summary>
		/// Set by GetCampanionListResponse and may be null; SelectFriend handles that case.
		/// </summary>
		public LantaTec.FriendTeamData[]			friendData;			// フレンドのデータ

		/// <summary>
		/// Each value pairs a held count with its maximum. The counts are the raw response array
		/// lengths, so entries dropped as duplicates are still counted.
		/// </summary>
		public LantaTec.NumMax					card_num;			// 所持数の表示用
		public LantaTec.NumMax					tank_num;			// 所持数の表示用
		public LantaTec.NumMax					parts_num;			// 所持数の表示用
		public int								stamina_vmoney_value;		// 体力の購入価格

		// シーン内の一部で使う音声データ
		public LantaTec.SceneVoiceData			topVoiceData;
	};

	// クエスト内で使う情報
	public class QuestCtrlParam : AppScene.CtrlParam
	{
		/// <summary>
		/// Copied into the init request.
		/// </summary>
		public	bool							limited;
		// 所持数が最大のものがあるか
		public bool IsNumOrver	= false;
		
		/// <summary>
		/// -1 is used as "none"; OpenArea and OpenStage reset the friend id to it.
		/// </summary>
		public int								selectAreaID		= -1;
		// 選択したエリアID
		public int								selectStageID		= -1;
		// 選択したステージID
		public int								selectFriendID		= -1;
		// 選択したフレンドID

		// シーン内の一部で使う音声データ
		public LantaTec.VoiceDataGroup			m_TopVoice;
		/// <summary>
		/// Set when the top voice is loaded and cleared at the end of every OpenMenu.
		/// </summary>
		public bool								m_PlayTopVoice;
		/// <summary>
		/// Keyed by platoon number and replaced with a new dictionary on each Create.
		/// </summary>
		public Dictionary< int, LantaTec.VoiceDataGroup >	m_LeaderVoiceDict;		// 部隊長の音声セットデータ
	};

	// サーバーと通信するデータ
	public QuestSeverData		m_ServerData	= new QuestSeverData();
	// クエスト内で使うデータ
	public QuestCtrlParam		m_SceneParam	= new QuestCtrlParam();

	#endregion

	#region Field
	/// <summary>
	/// Each menu window is created by its Open method the first time it is needed and reused
	/// afterwards.
	/// </summary>
	private QuestAreaSelectController		m_CtrlAreaSelect;
	private QuestStageSelectController		m_CtrlStageSelect;
	private QuestFriendSelectController		m_CtrlFriendSelect;
	private QuestStageCheckController		m_CtrlStageCheck;
	private AppDialog						m_NumOverDialog;
	#endregion


	#region Property
	/// <summary>
	/// 選択したエリアデータ
	/// </summary>
	public LantaTec.AreaData SelectArea
	{
		get
		{
			// Scans linearly on every access, and mapData must already have been set by the init
			// response.
			foreach ( LantaTec.AreaData area in m_ServerData.mapData.areaArray ) {
				if ( area.area_id == m_SceneParam.selectAreaID ) {
					return area;
				}
			}
			// Also null when no area carries selectAreaID, for example while it is still -1.
			return null;
		}
	}

	/// <summary>
	/// 選択したステージデータ
	/// </summary>
	public LantaTec.StageData SelectStage
	{
		get
		{
			// SelectArea is evaluated twice here, and each evaluation scans all areas again.
			if ( SelectArea == null ) {
				return null;
			}

			foreach ( LantaTec.StageData stage in SelectArea.stageArray ) {
				if ( stage.stage_id == m_SceneParam.selectStageID ) {
					return stage;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// 選択したフレンドデータ
	/// </summary>
	public LantaTec.FriendTeamData SelectFriend
	{
		get
		{
			if ( m_ServerData.friendData == null ) {
				return null;
			}

			// Matches by user_id and returns null when no friend has the selected id.
			foreach ( LantaTec.FriendTeamData stage in m_ServerData.friendData ) {
				if ( stage.user_id == m_SceneParam.selectFriendID ) {
					return stage;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// 選択中の班を返す
	/// </summary>
	public LantaTec.PlatoonData SelectPlatoon
	{
		get
		{
			// Missing settings or a platoon number of zero or below yield an empty platoon object instead of null.
			if ( ( m_ServerData.settingData == null ) || ( m_ServerData.settingData.select_platoon_no <= 0 ) ) {
				return new LantaTec.PlatoonData();
			}
			// The lookup by select_platoon_no is delegated to AppUtil.SearchPlatoon.
			return AppUtil.SearchPlatoon( m_ServerData.platoonData, m_ServerData.settingData.select_platoon_no );
		}
	}
	#endregion

	#region Base
	/// <summary>
	/// 開始
	/// </summary>
	protected override void Start()
	{
		base.Start();

		CMNDebug.Log( "Quest Start" );

		// ---- サーバー通信開始 ----
		// 前回から情報を引いて着たら、クエスト内で使うデータを引き継ぐ
		m_MenuId = GetSceneParamMenuId();
		// A param object left from an earlier visit keeps its selections and loaded voices. The as
		// cast yields null for any other type, which is then replaced.
		m_SceneParam = GetSceneParamCtrl() as QuestScene.QuestCtrlParam;
		if ( m_SceneParam == null ) {
			// ない場合は生成しておく
			m_SceneParam = new QuestCtrlParam();
			// Registering the new object lets later visits to the scene restore it.
			SetSceneParamCtrl( m_SceneParam );
		}

		// History is recorded only when the scene was not entered with back enabled.
		StartCoroutine( Create( !GetSceneParamBackEnable() ) );
	}

	/// <summary>
	/// メニュー生成
	/// </summary>
	protected IEnumerator Create( bool historyEnable = true )
	{
		// 切り替えた画面の種類を格納しておく
		EMenu menu = ( EMenu )m_MenuId;

		// 画面情報の読み込み
		RequestQuestInit();
		// The init response has to arrive before any server data is read below.
		yield return StartCoroutine( RequestWait() );

		DrariLia.CMNBehaviour<AppSystem>.Instance.ShowLoading( false );

		// 画面遷移演出を入れる予定なので、この時点で読み込んでおく
		// 登校のBGM
		yield return StartCoroutine( DrariLia.SoundManager.yieldGetSoundData( "everyday_theme", DrariLia.SoundType.BGM, FinishLoadBGM ) );
		// 編集のBGM
		yield return StartCoroutine( DrariLia.SoundManager.yieldGetSoundData( "battle_ready", DrariLia.SoundType.BGM, null ) );

		// 帰宅のボイス
		if ( m_ServerData.topVoiceData != null && !string.IsNullOrEmpty( m_ServerData.topVoiceData.list_resource ) ) {
			// Loaded only when the init response named a voice list. The callback fills the group
			// only for a non-null list.
			yield return StartCoroutine( LoadVoiceList<CommonCharaVoiceList>( m_ServerData.topVoiceData.list_resource, LantaTec.ECharaVoiceType.eCommon, gameObject, false, ( CommonCharaVoiceList _voice ) =>
				{
					if ( _voice != null ) {
						m_SceneParam.m_TopVoice = new LantaTec.VoiceDataGroup();
						m_SceneParam.m_TopVoice.voice_data = m_ServerData.topVoiceData;
						m_SceneParam.m_TopVoice.voice_list = _voice;
						m_SceneParam.m_PlayTopVoice = true;
					}
				} ) );
		}
		// Recomputed from m_TopVoice, so a voice group kept in a restored param enables playback
		// even when nothing was loaded this time.
		m_SceneParam.m_PlayTopVoice = ( m_SceneParam.m_TopVoice != null );

		// 部隊長ボイス
		m_SceneParam.m_LeaderVoiceDict = new Dictionary<int, LantaTec.VoiceDataGroup>();
		// For each platoon only the first leader team is used, and within it the first ePYV seat
		// with a voice resource, so a platoon gets at most one entry.
		foreach ( LantaTec.PlatoonData platoon in m_ServerData.platoonData ) {
			if ( platoon == null ) {
				continue;
			}
			LantaTec.TeamData[] teamArray = platoon.teamArray;
			foreach ( LantaTec.TeamData team in teamArray ) {
				if ( team == null ) {
					continue;
				}

				// 部隊長
				if ( team.IsLeader ) {
					LantaTec.TeamCharaData[] c = team.charaArray;
					for ( int i = 0; i < c.Length; i++ ) {
						LantaTec.TeamCharaData chara = c[ i ];
						if ( chara == null ) {
							continue;
						}

						// ボーカル担当
						if ( chara.seat_type == (int)LantaTec.EClubPosType.ePYV && !string.IsNullOrEmpty( chara.data.voice_resource ) ) {
							yield return StartCoroutine( LoadVoiceList<CommonCharaVoiceList>( chara.data.voice_resource, LantaTec.ECharaVoiceType.eCommon, gameObject, false, ( CommonCharaVoiceList _voice ) =>
							{
								LantaTec.VoiceDataGroup voiceGroup = new LantaTec.VoiceDataGroup();
								voiceGroup.voice_data = null;
								voiceGroup.voice_list = _voice;
								// The key cannot repeat, because platoon numbers are unique in
								// platoonData. A group is added even when the loaded list is null.
								m_SceneParam.m_LeaderVoiceDict.Add( platoon.No, voiceGroup );
							} ) );

							break;
						}
					}
					// Stops after the first leader team, whether or not a voice was found in it.
					break;
				}
			}
		}


		// --- 次画面生成 ---
		OpenMenu( m_MenuId, m_SceneParam, historyEnable );

		// ３DModelの読み込みは気にしない。
		DrariLia.CMNBehaviour<AppSystem>.Instance.HideLoading();

		// AfterStart runs as a separate coroutine, so Create does not wait for it.
		StartCoroutine( AfterStart() );
	}
	#region BGM

	/// <summary>
	/// 登校のBGM読み込み完了
	/// </summary>
	private void FinishLoadBGM( DrariLia.SoundData data )
	{
		// Starts 'everyday_theme' as soon as it loads, before any menu is opened.
		DrariLia.BGMPlayer.Play( data );
	}
	#endregion

	/// <summary>
	/// メニュー切り替え
	/// </summary>
	public override void OpenMenu( int menuId, CtrlParam ctrlParam=null, bool historyEnable=true, bool closeEnable = true )
	{
		// The base switch runs before the window for menuId is opened and added.
		base.OpenMenu( menuId, ctrlParam, historyEnable, closeEnable );

		// BGM用変数
		string leaveBGMName = string.Empty;

		// 切り替わったメニューによって開くダイアログが違う
		switch ( ( EMenu )menuId ) {
			// 開始画面
			case EMenu.eArea:
				// The area and stage menus use 'everyday_theme'; the friend and stage-check menus
				// use 'battle_ready'.
				leaveBGMName = "everyday_theme";
				AddMenu( OpenArea() );
				break;
			// フレンド選択
			case EMenu.eFriend:
				leaveBGMName = "battle_ready";
				AddMenu( OpenFriend() );
				break;
			// ステージ選択
			case EMenu.eStage:
				leaveBGMName = "everyday_theme";
				AddMenu( OpenStage() );
				break;
			// ステージ確認 >> 出撃準備画面
			case EMenu.eStageCheck:
				leaveBGMName = "battle_ready";
				AddMenu( OpenStageCheck() );
				break;
		}

		// BGMが流れていない場合、該当するBGMを流しなおす
		if ( !DrariLia.BGMPlayer.IsPlayingName( leaveBGMName ) ) {
			// Both names are loaded during Create, and nothing is played if GetData returns null.
			DrariLia.SoundData data = DrariLia.CMNBehaviour<DrariLia.SoundManager>.Instance.GetData( leaveBGMName );
			if ( data != null ) {
				DrariLia.BGMPlayer.Play( data );
			}
		}

		// タイトルが既に再生済みなら以降再生しない
		m_SceneParam.m_PlayTopVoice = false;
	}

	/// <summary>
	/// メニュー切り替え
	/// </summary>
	public override void CloseMenu( SceneParam prm )
	{
		base.CloseMenu( prm );
	}
	#endregion

	/// <summary>
	/// メニュー生成
	/// </summary>
	private WindowBase OpenArea()
	{
		// Clearing the friend keeps an earlier choice out of CreateRoomRequest, which then sends 0
		// when SelectFriend finds no friend with this id.
		m_SceneParam.selectFriendID = -1;

		if ( m_CtrlAreaSelect == null ) {
			GameObject obj = CreateLinkPrefab( "QuestTop" );
			m_CtrlAreaSelect = obj.GetComponent<QuestAreaSelectController>();
		}
		// Open runs before SetData on every switch, on the same reused window.
		m_CtrlAreaSelect.Open();

		m_CtrlAreaSelect.SetData();
		return m_CtrlAreaSelect;
	}

	/// <summary>
	/// メニュー生成
	/// </summary>
	private WindowBase OpenStage()
	{
		m_SceneParam.selectFriendID = -1;

		if ( m_CtrlStageSelect == null ) {
			GameObject obj = CreateLinkPrefab( "QuestSelectStage" );
			m_CtrlStageSelect = obj.GetComponent<QuestStageSelectController>();
		}
		m_CtrlStageSelect.Open();

		m_CtrlStageSelect.SetData();
		return m_CtrlStageSelect;
	}

	/// <summary>
	/// メニュー生成
	/// </summary>
	private WindowBase OpenFriend()
	{
		// Unlike the area and stage menus, the friend menu leaves selectFriendID as it is.
		if ( m_CtrlFriendSelect == null ) {
			GameObject obj = CreateLinkPrefab( "QuestSelectFriend" );
			m_CtrlFriendSelect = obj.GetComponent<QuestFriendSelectController>();
		}
		m_CtrlFriendSelect.Open();

		m_CtrlFriendSelect.SetData();
		return m_CtrlFriendSelect;
	}

	/// <summary>
	/// メニュー生成
	/// </summary>
	private WindowBase OpenStageCheck()
	{
		if ( m_CtrlStageCheck == null ) {
			GameObject obj = CreateLinkPrefab( "QuestStageCheck" );
			m_CtrlStageCheck = obj.GetComponent<QuestStageCheckController>();
		}
		m_CtrlStageCheck.Open();

		m_CtrlStageCheck.SetData();
		return m_CtrlStageCheck;
	}

	/// <summary>
	/// クエスト情報更新
	/// </summary>
	private void RequestQuestInit()
	{
		m_requestCheck++;
		RequestData_QuestInit req = new RequestData_QuestInit();
		req.limited	= m_SceneParam.limited;
		// Sent through RequestSceneInit, while the other requests go straight to
		// HttpRequestManager.
		RequestSceneInit( HttpRequestDefine.QUEST_INIT, req, ResponseQuestInit );
	}

	/// <summary>
	/// クエスト情報の更新結果
	/// </summary>
	private void ResponseQuestInit( HttpMsgPackRequest response )
	{
		// On failure m_ServerData keeps whatever it held before.
		if ( response.isSuccess ) {
			ResponseData_QuestInit resoponse = response.GetResponseData<ResponseData_QuestInit>();

			// userData.Init runs before the data is stored and passed to FrontMenu.
			resoponse.userData.Init();
			// ユーザー情報を格納する
			m_ServerData.userData = resoponse.userData;
			// FrontMenuにすべて送る
			FrontMenu.SetUserParam( m_ServerData.userData );

			// マップ情報
			m_ServerData.mapData = resoponse.mapData;

			// マップ情報内部のステージ情報を並び変える
			foreach ( LantaTec.AreaData area in m_ServerData.mapData.areaArray ) {
				// 各エリアの初期化
				area.Init();
				// Sorts stages in descending order_no: stages with order_no 1, 3, 2 end up as 3,
				// 2, 1.
				System.Array.Sort( area.stageArray, ( LantaTec.StageData a, LantaTec.StageData b ) =>
				{
					return b.order_no - a.order_no;
				} );
			}
			// マップ情報を並び変える
			System.Array.Sort( m_ServerData.mapData.areaArray, ( LantaTec.AreaData a, LantaTec.AreaData b ) =>
			{
				// Areas are ordered the same way, with the highest order_no first.
				return b.order_no - a.order_no;
			} );

			// 陣形設定情報
			m_ServerData.settingData = resoponse.setting;

			// 班、戦車、生徒データ整形
			Dictionary<int, LantaTec.PlatoonData>	platoonDict		= new Dictionary<int, LantaTec.PlatoonData>();
			// Parts are indexed first because the tank loop below links parts by id.
			Dictionary<int, LantaTec.PanzerPartsData> partsDict	= new Dictionary<int, LantaTec.PanzerPartsData>();
			Dictionary<int, LantaTec.PanzerData> panzerDict		= new Dictionary<int, LantaTec.PanzerData>();
			Dictionary<int, LantaTec.CharaData> charaDict			= new Dictionary<int, LantaTec.CharaData>();

			// パーツ一覧
			foreach ( LantaTec.PanzerPartsData parts in resoponse.partsData ) {
				// For duplicate ids, the first entry wins.
				if ( partsDict.ContainsKey( parts.parts_id ) == false ) {
					partsDict.Add( parts.parts_id, parts );
				}
			}

			// 戦車一覧 ... There is a use of parts.
			foreach ( LantaTec.PanzerData panzer in resoponse.panzerData ) {
				if ( panzerDict.ContainsKey( panzer.tank_id ) == false ) {
					panzer.Init();
					if ( partsDict.ContainsKey( panzer.parts_id_weapon ) ) {
						panzer.parts_weapon = partsDict[ panzer.parts_id_weapon ];
						// Each linked part is marked as equipped on this tank_id. A part id
						// missing from the parts list leaves that slot unset.
						partsDict[ panzer.parts_id_weapon ].Equip( panzer.tank_id );
					}
					if ( partsDict.ContainsKey( panzer.parts_id_armor ) ) {
						panzer.parts_armor = partsDict[ panzer.parts_id_armor ];
						partsDict[ panzer.parts_id_armor ].Equip( panzer.tank_id );
					}
					if ( partsDict.ContainsKey( panzer.parts_id_drive ) ) {
						panzer.parts_drive = partsDict[ panzer.parts_id_drive ];
						partsDict[ panzer.parts_id_drive ].Equip( panzer.tank_id );
					}
					panzerDict.Add( panzer.tank_id, panzer );
				}
			}

			// 生徒一覧  
			foreach ( LantaTec.CharaData chara in resoponse.charaData ) {
				// 存在しない場合だけ追加する
				if ( charaDict.ContainsKey( chara.card_id ) == false ) {
					charaDict.Add( chara.card_id, chara );
				}
			}

			// 戦車、生徒を配列にする
			LantaTec.PanzerData[] panzerArray = new LantaTec.PanzerData[ panzerDict.Count ];
			// The platoon conversion below receives these deduplicated arrays.
			panzerDict.Values.CopyTo( panzerArray, 0 );
			LantaTec.CharaData[] charaArray = new LantaTec.CharaData[ charaDict.Count ];
			charaDict.Values.CopyTo( charaArray, 0 );

			// 班一覧
			foreach ( LantaTec.PlatoonServerData platoonServer in resoponse.platoonData ) {
				if ( platoonDict.ContainsKey( platoonServer.platoon_no ) == false ) {
					LantaTec.PlatoonData platoon = new LantaTec.PlatoonData( platoonServer.platoon_no );
					platoon.Convert( platoonServer, panzerArray, charaArray );
					if ( resoponse.setting != null ) {
						// With settings present, the platoon whose number equals friend_platoon_no
						// is flagged. Without settings, platoon 1 is flagged.
						platoon.FriendlyForces = ( platoon.No == resoponse.setting.friend_platoon_no );
					}
					else if ( platoon.No == 1 ) {
						platoon.FriendlyForces = true;
					}
					platoonDict.Add( platoon.No, platoon );
				}
			}
			m_ServerData.platoonData = new LantaTec.PlatoonData[ platoonDict.Count ];
			platoonDict.Values.CopyTo( m_ServerData.platoonData, 0 );

			// 体力の購入価格
			m_ServerData.stamina_vmoney_value = resoponse.stamina_vmoney_value;

			// パネルのおまけ情報を更新
			m_ServerData.card_num = new LantaTec.NumMax( resoponse.charaData.Length, resoponse.card_num_max );
			m_ServerData.tank_num = new LantaTec.NumMax( resoponse.panzerData.Length, resoponse.tank_num_max );
			m_ServerData.parts_num = new LantaTec.NumMax( resoponse.partsData.Length, resoponse.parts_num_max );

			// シーン内の一部で使う音声データ
			m_ServerData.topVoiceData = resoponse.voice;
			// The friend menu's tutorial check reads this flag.
			m_SceneParam.IsNumOrver	= AppUtil.CheckNumOver(	m_NumOverDialog,
															m_ServerData.card_num,
															m_ServerData.tank_num,
															m_ServerData.parts_num );
		}

		// Runs on failure too, so the pending count still drops.
		m_requestCheck--;
	}

	/// <summary>
	/// 部屋を用意する
	/// </summary>
	public void CreateRoomRequest()
	{
		m_requestCheck++;

		RequestData_QuestCreateRoom req = new RequestData_QuestCreateRoom();
		// SelectStage must resolve to a stage here, so an area and a stage have to be selected
		// before this call.
		req.select_stage_id		= SelectStage.stage_id;
		req.select_platoon_no	= SelectPlatoon.platoon_no;
		// 0 is sent when no friend is selected.
		req.friend_user_id		= ( SelectFriend != null ) ? SelectFriend.user_id : 0;

		CMNDebug.Log( "friend_user_id: " + req.friend_user_id );
		HttpRequestManager.Request( HttpRequestDefine.QUEST_CREATE_ROOM, req, CreateRoomResponse );
	}

	/// <summary>
	/// 部屋作成　戻り
	/// </summary>
	private void CreateRoomResponse( HttpMsgPackRequest response )
	{
		if ( response.isSuccess )
		{
			ResponseData_QuestCreateRoom	roomData = response.GetResponseData<ResponseData_QuestCreateRoom>();

			// On success the battle id and the quest room type are stored; on failure both keep
			// their previous values.
			LantaTec.RuntimeData.CurrentBattleId = roomData.battle_id;
			LantaTec.RuntimeData.CreateRoomType = (int)Parts.Const.WAITINGROOM_TYPE.QUEST;
		}
		else
		{
			// エラー
		}

		m_requestCheck--;
	}

	//-------------------------------------------------------------------
	/// <summary>
	/// 回復
	/// </summary>
	public void	RecoverStaminaRequest()
	{
		m_requestCheck++;
		// Sent with no request body.
		HttpRequestManager.Request( HttpRequestDefine.QUEST_RECOVER_STAMINA, null, RecoverStaminaResponse );
	}

	/// <summary>
	/// 回復結果　返答
	/// </summary>
	private void RecoverStaminaResponse( HttpMsgPackRequest response )
	{
		if ( response.isSuccess )
		{
			ResponseData_QuestRecoverStamina	data	= response.GetResponseData<ResponseData_QuestRecoverStamina>();

			UserInfoController	userInfo	= FrontMenu.GetUserParamController();
			// The front menu's stamina and vmoney values are updated from the response.
			userInfo.SetStamina( data.stamina_after );
			userInfo.SetPanzerSoul( data.vmoney_after, string.Empty );
		}
		else
		{
			// エラー
		}

		m_requestCheck--;
	}

	//-------------------------------------------------------------------
    /// <summary>
    /// フレンド情報のリクエスト
    /// </summary>
	public void	GetCampanionListRequest()
	{
		m_requestCheck++;
		RequestData_QuestGetCampanionList	req	= new RequestData_QuestGetCampanionList();
		// The list is requested for the currently selected stage.
		req.stage_id	= m_SceneParam.selectStageID;
		HttpRequestManager.Request( HttpRequestDefine.QUEST_GET_CAMPANION_LIST, req, GetCampanionListResponse );
	}

	/// <summary>
	/// キャンペーン　リスト　結果
	/// </summary>
	private void GetCampanionListResponse( HttpMsgPackRequest response )
	{
		if ( response.isSuccess )
		{
			// The list is stored as received, so friendData becomes null when the response carries
			// no list.
			ResponseData_QuestGetCampanionList resource = response.GetResponseData<ResponseData_QuestGetCampanionList>();
			
			LantaTec.FriendTeamData[]	campanionData = resource.campanion_list;
			if  ( ( campanionData != null ) && ( campanionData.Length > 0 ) ) 
			{
				foreach ( LantaTec.FriendTeamData friend in campanionData )
				{
					if ( ( friend == null ) || ( friend.platoon_data == null ) || ( friend.platoon_data.Length == 0 ) )
					{
						continue;
					}
					
					// Display fields are copied from the first platoon entry. Friends with no
					// platoon data are skipped.
					BattlePanzerData    panzerData   = friend.platoon_data[0];
					if ( panzerData != null )
					{
						friend.name_model			= panzerData.name_model;
						friend.short_name_model		= panzerData.short_name_model;
						friend.model_resource 		= panzerData.resource;
						
						if ( ( panzerData.crew_data != null ) && ( panzerData.crew_data.Length > 0 ) ) 
						{
							foreach ( BattleCrewData crew in panzerData.crew_data )
							{
								// The first crew member with position_no 1 supplies the leader
								// resource and its type.
								if ( crew.position_no == 1 )
								{
									friend.leader_resource      = crew.resource;
									friend.leader_resource_type = crew.resource_type;
									break;
								}
							}
						}
					}
				}
			}
			
			// リクエスト結果をデータクラスに格納
			m_ServerData.friendData		= campanionData;
		}
		else
		{
			// エラー
		} 
		
		m_requestCheck--;
	}
}
