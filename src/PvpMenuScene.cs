/*
 * Drives a battle-menu scene: it fetches setup data from the server, opens one of several window
 * controllers per menu id, and runs the room lifecycle for player-versus-player, event and
 * computer matches up to the hand-off to the "Battle" scene. Start reads the menu id and the
 * shared parameter object, Create issues the init requests and loads sound and voice, and OpenMenu
 * then builds or reuses the matching controller, often from a coroutine that first waits for a
 * request. Each Request method raises m_requestCheck, and its response handler acts on the reply
 * and lowers the counter again whether or not the call succeeded. Waiting for an opponent or a
 * battle start is a small phase machine: response handlers set m_CurrentPhase, and Update sends
 * the next poll once the request interval has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LantaTec;
using DrariLia;

/// <summary>
/// Keeps one instance of each window controller, created from a link prefab on first open and
/// reused afterwards, plus the server data and the parameter object that those controllers share.
/// </summary>
public class PvpMenuScene : AppScene
{
	//------------------------------------------------------------
	#region 共通

	private Phase m_CurrentPhase;

	/// <summary>
	/// Controllers start null and are filled on first open. The national and personal menus share
	/// m_CtrlSelectPerson; the rival, password and log menus share m_CtrlSelectRival; both ranking
	/// menus share m_CtrlEventRanking; and every VS variant shares m_CtrlVS.
	/// </summary>
	private PvpMenuTopController m_CtrlTop;
	private PvpMenuSelectTypeController m_CtrlSelectType;
	private PvpMenuSelectPersonController m_CtrlSelectPerson;
	private PvpMenuSelectRivalController m_CtrlSelectRival;
	private PvpMenuVSController m_CtrlVS;
	private PvpMenuEventEntranceController m_CtrlEventEntrance;
	private PvpMenuEventRankingController m_CtrlEventRanking;
	private PvpMenuRankingRewardController m_CtrlRankingReward;
	private PvpMenuGradeRewardController m_CtrlGradeReward;
	private PvpMenuConsumeMunitionController m_CtrlConsumeMunition;
	private PvpMenuSelectConditionController m_CtrlSelectCondition;
	/// <summary>
	/// Start replaces this with the object stored in the scene params, or registers this new one,
	/// so controllers and request builders read and write one shared instance.
	/// </summary>
	[HideInInspector] public PvpMenuCtrlParam m_SceneParam = new PvpMenuCtrlParam();
	/// <summary>サーバ受信データ</summary>
	[HideInInspector] public PvpMenuServerData m_ServerData = new PvpMenuServerData();

	/// <summary>リクエスト間隔</summary>
	private float REQUEST_INTERVAL_SEC { get { return (m_ServerData == null || m_ServerData.request_interval_sec <= 0) ? 1f : m_ServerData.request_interval_sec; } }
	/// <summary>前回リクエストした時刻</summary>
	private float m_RequestDeltaTime;
	/// <summary>
	/// Holds the border passed to RequestEventGetBorderList until its reply arrives, so the reply
	/// can be filed under that key; the handler resets it to 0.
	/// </summary>
	private int m_TmpBorder;

	/// <summary>送受信データ</summary>
	public class PvpMenuServerData
	{
		/// <summary>取得したレスポンス</summary>
		public HttpMsgPackRequest m_Response;
		/// <summary>ルーム情報</summary>
		public BattleRoomData[] m_RoomList;
		/// <summary>参加者情報</summary>
		public UserProfileData[] m_EntryUserList;
		/// <summary>陣形設定</summary>
		public FormationServerSetting m_FormationSetting;
		/// <summary>編成</summary>
		public PlatoonData[] m_PlatoonList;
		/// <summary>地形アイコン</summary>
		public string m_StageIcon;
		/// <summary>PVSイベント情報</summary>
		public PvSEventData m_PvSEventData;
		/// <summary>PVS中ユーザ情報</summary>
		public PvSUserData m_PvSUserData;
		/// <summary>PVS全ランキング</summary>
		public PvSUserData[] m_PvSTotalRankList;
		/// <summary>PVSローカルランキング</summary>
		public PvSUserData[] m_PvSLocalRankList;
		/// <summary>PVS境界値ランキング</summary>
		public Dictionary<int, PvSUserData[]> m_DictBorderRankList = new Dictionary<int, PvSUserData[]>();
		/// <summary>PVSボーダー情報</summary>
		public int[] m_PvSBorderList;
		/// <summary>ランキング集計中フラグ</summary>
		public bool m_RankingCalculation;
		/// <summary>カード情報数</summary>
		public NumMax m_CardNum;
		/// <summary>戦車情報数</summary>
		public NumMax m_PanzerNum;
		/// <summary>パーツ情報数</summary>
		public NumMax m_PartsNum;
		/// <summary>ランキング報酬一覧</summary>
		public PvSRewardData[] m_RewardRankings;
		/// <summary>グレード報酬一覧</summary>
		public PvSRewardData[] m_RewardGrades;
		/// <summary>報酬回収人数リスト</summary>
		public int[] m_Costs;
		/// <summary>ステージリスト</summary>
		public int[] m_Stages;
		/// <summary>グレードリスト</summary>
		public string[] m_PointStrs;

		/// <summary>
		/// Filled from the init reply; Create loads the voice list it names and hands the result to
		/// the controllers through m_SceneParam.m_TopVoice.
		/// </summary>
		public SceneVoiceData topVoiceData;
		public int stamina_vmoney_value;		// 弾薬アイテムと戦車魂の交換レート
		/// <summary>
		/// Read through REQUEST_INTERVAL_SEC, which falls back to 1 second when this is 0 or
		/// negative: 0 gives a poll every second, 2.5 a poll every 2.5 seconds.
		/// </summary>
		public float request_interval_sec;		// 対戦ポーリング秒数 秒
		public int vs_control_timer;			// vs画面時、何も操作しなかった場合のタイムアウト時間（エントリー待ち中、ユーザーが出撃ボタンを押した後）
		public int vs_control_end_timer;		// vs画面時、何も操作しなかった場合のタイムアウト時間（マッチング中、出撃ボタンを押していない）
		public int vs_control_pvs_timer;		// vs画面時、何も操作しなかった場合のタイムアウト時間（マッチング中、出撃ボタンを押していない）
	}
	/// <summary>コントローラ間送受信データ</summary>
	public class PvpMenuCtrlParam : AppScene.CtrlParam
	{
		/// <summary>
		/// m_CreateRoleType and m_CreateRecruitType go into the create-room requests as rule and
		/// recruit type, while m_RoleType and m_RecruitType go into the public room-list request;
		/// the defaults are sent unchanged unless something sets them first.
		/// </summary>
		public int m_CreateRoleType = 1;
		public int m_RoleType = 3;
		public int m_CreateRecruitType = 1;
		/// <summary>戦闘ID</summary>
		public int m_BattleId;
		/// <summary>AIバトルの場合FFを使う</summary>
		public int m_DummyEnemyId;
		/// <summary>パスワードモード時入力するパスワード</summary>
		public string m_Password;
		/// <summary>モード</summary>
		public EMode m_Mode;
		/// <summary>募集状態</summary>
		public int m_RecruitType;
		/// <summary>選択しているルーム</summary>
		public int m_RoomIndex;
		/// <summary>ステージNo</summary>
		public int m_StageNo = 1;
		/// <summary>フロントメニューから引き継ぐ、挨拶ボイス情報</summary>
		public VoiceDataGroup m_TopVoice;
		/// <summary>挨拶ボイスを再生するか、自フレーム処理後は必ずfalseにしてください</summary>
		public bool m_PlayTopVoice;
		/// <summary>選択している境界値</summary>
		public int m_Border;
	}
	/// <summary>
	/// The last two names are aliases: eJoin equals eGuest and eJoinDummy equals ePvd_Guest, so a
	/// switch on the mode can't tell them apart.
	/// </summary>
	public enum EMode
	{
		eHost,
		eGuest,
		ePvs,
		ePvd_Host,
		ePvd_Guest,
		eJoin		= eGuest,
		eJoinDummy	= ePvd_Guest,
	}

	#endregion


	//------------------------------------------------------------
	#region 管理系


	/// <summary>メニュー</summary>
	public enum EMenu
	{
		/// <summary>
		/// The underlying values run from 0 to 15 in declaration order, and OpenMenu switches on
		/// them; the four-digit numbers in the trailing comments are not the enum values. The
		/// aliases at the end reuse earlier values, so eRivalLog opens exactly the same menu as
		/// eLog.
		/// </summary>
		eTop,						// 1000 TOP
		eSelectType,				// 1010 対戦選択
		eSelectNational,			// 1020 国別対戦選択
		eSelectPersonal,			// 1030 個人対戦
		eSelectRival,				// 1040 対戦相手
		eSelectRivalPassword,		// 1041 パスワード入力
		eVS,						// 1050 VS
		eLog,
		ePvsEntrance,				// 3010 フェスタイメン
		ePvsRank,					// 3020 ランキング
		ePvsRankBorder,				// 3021 ランキング境界値
		ePvsRankReward,				// 3030 ランキング報酬一覧
		ePvsGradeReward,			// 3040 グレード報酬一覧
		ePvsConsumeMunition,		// 3050 挑戦回数変更
		ePvsVS,						// 3060 フェスタイメンVS
		ePvdVS,						// 攻防CPU戦
		eNationalBattle			= eSelectNational,
		eNationalBattlePublic	= eSelectRival,
		ePersonalBattle			= eSelectPersonal,
		eRivalLog				= eLog,
		eDummyBattleSetting		= ePvdVS,
	}

	/// <summary>Menu ids under the names the event windows use.</summary>
	public enum Menu
	{
		/// <summary>
		/// Each member is cast from an EMenu member, so passing (int)Menu.eBattle to OpenMenu opens
		/// the event VS menu.
		/// </summary>
		eBattle			= (int)EMenu.ePvsVS,
		eRanking		= (int)EMenu.ePvsRank,
		eRankingReward	= (int)EMenu.ePvsRankReward,
		eGradeReward	= (int)EMenu.ePvsGradeReward,
		ePreTest		= (int)EMenu.ePvsConsumeMunition,
	}

	/// <summary>Menu ids of the reward and ranking windows, passed as ints.</summary>
	public static class PvpMenuIndex
	{
		/// <summary>
		/// Plain ints equal to EMenu values and usable directly as a menuId. Following OpenMenu's
		/// switch, GradeList opens the ranking-reward window and SeasonRewardChart opens the
		/// grade-reward window.
		/// </summary>
		public const int GradeList			= (int)EMenu.ePvsRankReward;
		public const int SeasonRewardChart	= (int)EMenu.ePvsGradeReward;
		public const int EventRanking		= (int)EMenu.ePvsRankBorder;
	}

	/// <summary>Menu ids of the top window's two ways in: practice (free) and event battles.</summary>
	public enum DisplayMode
	{
		ePractice	= (int)EMenu.eSelectType,
		eEvent		= (int)EMenu.ePvsEntrance,
	}

	/// <summary>Menu ids that other scenes open this scene with.</summary>
	public enum EParam
	{
		/// <summary>
		/// Because this equals ePvsEntrance, Create also sends the event init request after the PvP
		/// init when another scene opens this one with it.
		/// </summary>
		eBattleResult	= (int)EMenu.ePvsEntrance,
	}


	/// <summary>フェーズステータス</summary>
	public enum Phase
	{
		/// <summary>
		/// Only WAIT_ENTRY and WAIT_START make Update send a poll. The REQUESTING values mark a
		/// poll in flight so that no second poll goes out, and the response handler moves the phase
		/// back or on.
		/// </summary>
		NONE,
		WAIT_ENTRY,
		WAIT_ENTRY_REQUESTING,
		WAIT_START,
		WAIT_START_REQUESTING,
	}


	/// <summary>起動直後の処理</summary>
	protected override void Start()
	{
		base.Start();

		CMNDebug.Log("PvpMenu Start");
		// 共通パラメータ
		m_MenuId = GetSceneParamMenuId();
		// コントローラ引継ぎパラメータ
		m_SceneParam = GetSceneParamCtrl() as PvpMenuCtrlParam;
		// Without a stored parameter object, a new one is made and registered, so later lookups in
		// this scene return the same instance the controllers use.
		if (m_SceneParam == null)
		{
			m_SceneParam = new PvpMenuCtrlParam();
			SetSceneParamCtrl(m_SceneParam);
		}
		// Create runs as a coroutine so the init requests and the asset loads can finish before
		// any window opens.
		StartCoroutine(Create(!GetSceneParamBackEnable()));
	}


	/// <summary>
	/// コンテンツ生成
	/// </summary>
	protected IEnumerator Create(bool historyEnable = true)
	{
		// Every menu id sends the PvP init request. The event entrance also waits for that request
		// to finish before sending the event init, so both replies are in m_ServerData before its
		// window reads ranking and reward data.
		switch ((EMenu)m_MenuId)
		{
			case EMenu.eTop:
				RequestPvpInit();
				break;
			case EMenu.eSelectType:
				RequestPvpInit();
				break;
			case EMenu.ePvsEntrance:
				RequestPvpInit();
				yield return StartCoroutine(RequestWait());
				RequestEventInit();
				break;
			default:
				RequestPvpInit();
				break;
		}

		// Waits for the request issued last above before loading sound, so the init reply is in
		// m_ServerData by the time the voice check reads topVoiceData.
		yield return StartCoroutine(this.RequestWait());

		DrariLia.CMNBehaviour<AppSystem>.Instance.ShowLoading(false);
		//------------------------------------------------------------
		// BGMロード
		yield return StartCoroutine(SoundManager.yieldGetSoundData("everyday_theme", SoundType.BGM, FinishLoadBGM));       // デイリーコンプリート後BGM
		// Both BGM tracks are loaded here so that OpenMenu can later fetch either one through
		// SoundManager.GetData; only the first is started, through FinishLoadBGM.
		yield return StartCoroutine(SoundManager.yieldGetSoundData("battle_ready", SoundType.BGM, null));       // Battle Ready

		//------------------------------------------------------------
		// ボイスロード
		if (m_ServerData.topVoiceData != null && string.IsNullOrEmpty(m_ServerData.topVoiceData.list_resource) == false)
		{
			// The callback builds m_TopVoice only when a list actually loaded. It sets
			// m_PlayTopVoice so that the first menu opened below can play the greeting; OpenMenu
			// clears the flag again afterwards.
			yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(m_ServerData.topVoiceData.list_resource, ECharaVoiceType.eCommon, base.gameObject, false,
				(_voice) =>
				{
					if (_voice != null)
					{
						m_SceneParam.m_TopVoice = new VoiceDataGroup();
						m_SceneParam.m_TopVoice.voice_data = m_ServerData.topVoiceData;
						m_SceneParam.m_TopVoice.voice_list = _voice;
						// ボイスを再生するようにしておく
						m_SceneParam.m_PlayTopVoice = true;
					}
				}
			));
		}

		//------------------------------------------------------------
		// メニューオープン
		this.OpenMenu(this.m_MenuId, m_SceneParam, historyEnable);
		DrariLia.CMNBehaviour<AppSystem>.Instance.HideLoading(false);
		StartCoroutine(AfterStart());
		yield break;
	}


	private void FinishLoadBGM(SoundData data) { BGMPlayer.Play(data, true, 1f, 1f); }

	/// <summary>
	/// メニューを切り替える すでにオープンされているメニュー数以上のidが指定された場合新規に開く
	/// </summary>
	public override void OpenMenu(int menuId, AppScene.CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
	{
		// The base call comes first; IsErrorRetry is then set on every open, and the VS coroutines
		// turn it off just before their window is shown.
		base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);
		//２回目以降エラー戻りを表示するように
		DrariLia.CMNBehaviour<AppSystem>.Instance.IsErrorRetry = true;
		// Every non-VS menu selects "everyday_theme", and the three VS menus switch to
		// "battle_ready". The check below starts the chosen track only if it isn't already playing
		// and was loaded, so moving between two non-VS menus doesn't restart the music.
		string BGMName = "everyday_theme";
		switch ((EMenu)menuId)
		{
			case EMenu.eTop: AddMenu(OpenTop()); break;
			case EMenu.eSelectType: AddMenu(OpenSelectType()); break;
			case EMenu.eSelectNational: AddMenu(OpenSelectNational()); break;
			case EMenu.eSelectPersonal: AddMenu(OpenSelectPersonal()); break;
			// These coroutine cases fetch data before their window opens, so the window can appear
			// frames after this method returns, while the AddMenu cases open within this call.
			case EMenu.eSelectRival: StartCoroutine(yieldOpenSelectRival()); break;
			case EMenu.eSelectRivalPassword: StartCoroutine(yieldOpenSelectRivalPassword()); break;
			case EMenu.eVS: BGMName = "battle_ready"; StartCoroutine(yieldOpenVS(closeEnable)); break;
			case EMenu.eLog: StartCoroutine(yieldOpenLog()); break;

			case EMenu.ePvsEntrance: AddMenu(OpenEventEntrance()); break;
			case EMenu.ePvsRank: StartCoroutine(yieldOpenEventRanking()); break;
			// The border is read from m_SceneParam.m_Border, so callers set it before opening
			// ePvsRankBorder.
			case EMenu.ePvsRankBorder: StartCoroutine(yieldOpenEventRankingBorder(m_SceneParam.m_Border)); break;
			case EMenu.ePvsRankReward: AddMenu(OpenRankingReward()); break;
			case EMenu.ePvsGradeReward: AddMenu(OpenGradeReward()); break;
			case EMenu.ePvsConsumeMunition: StartCoroutine(yieldOpeneConsumeMunition(closeEnable)); break;
			case EMenu.ePvsVS: BGMName = "battle_ready"; StartCoroutine(yieldOpenPvsVS(closeEnable)); break;
			case EMenu.ePvdVS: BGMName = "battle_ready"; StartCoroutine(yieldOpenPvdVS(closeEnable)); break;
		}

		// ループBGMを再生していない場合再生
		if (BGMPlayer.IsPlayingName(BGMName) == false)
		{
			SoundData bgmData = SoundManager.Instance.GetData(BGMName);
			if (bgmData != null)
			{
				BGMPlayer.Play(bgmData, true, 1f, 1f);
			}
		}
		// The flag is cleared on every open. A controller set up synchronously above can still see
		// it as true, but one reached after a coroutine has yielded finds it false.
		m_SceneParam.m_PlayTopVoice = false;
	}

	public override void OpenMenu(int menuId, bool historyEnable = true, bool closeEnable = true)
	{
		// This overload reuses the scene's own parameter object.
		OpenMenu(menuId, m_SceneParam, historyEnable, closeEnable);
	}

	public override void CloseMenu(SceneParam prm)
	{
		base.CloseMenu(prm);
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private WindowBase OpenTop()
	{
		// The controller is created once from the "PvpMenuTop" link prefab and reused afterwards.
		// If the prefab isn't found, the field stays null and the method returns null without
		// opening anything; the other Open methods below follow the same pattern.
		if (m_CtrlTop == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuTop");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlTop = obj.GetComponent<PvpMenuTopController>();
			}
		}

		if (m_CtrlTop != null)
		{
			m_CtrlTop.Open();

			m_CtrlTop.SetData();
		}
		return m_CtrlTop;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private WindowBase OpenSelectType()
	{
		if (m_CtrlSelectType == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuSelectType");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlSelectType = obj.GetComponent<PvpMenuSelectTypeController>();
			}
		}

		if (m_CtrlSelectType != null)
		{
			m_CtrlSelectType.Open();

			m_CtrlSelectType.SetData();
		}

		// Clearing the flag here means a later OpenSelectPersonal won't replay the left-button
		// press unless the password room list has been opened again in between.
		m_OpenPasswordEnable = false;
		return m_CtrlSelectType;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private WindowBase OpenSelectNational()
	{
		if (m_CtrlSelectPerson == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuSelectPerson");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlSelectPerson = obj.GetComponent<PvpMenuSelectPersonController>();
			}
		}

		if (m_CtrlSelectPerson != null)
		{
			m_CtrlSelectPerson.Open();

			// The national and personal menus reuse one controller and differ only in the two text
			// entries passed to SetData.
			m_CtrlSelectPerson.SetData(TextData.GetText("PvpMenu", 180120), TextData.GetText("PvpMenu", 180130));
		}
		return m_CtrlSelectPerson;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private WindowBase OpenSelectPersonal()
	{
		if (m_CtrlSelectPerson == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuSelectPerson");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlSelectPerson = obj.GetComponent<PvpMenuSelectPersonController>();
			}
		}

		if (m_CtrlSelectPerson != null)
		{
			m_CtrlSelectPerson.Open();

			m_CtrlSelectPerson.SetData(TextData.GetText("PvpMenu", 180150), TextData.GetText("PvpMenu", 180160));
		}
		// yieldOpenSelectRivalPassword sets this flag once the password room list is shown. The
		// next open of this menu then calls the controller's left-button handler once and drops
		// the flag.
		if (m_OpenPasswordEnable)
		{
			m_CtrlSelectPerson.OnClickButton_Left();
			m_OpenPasswordEnable = false;
		}
		return m_CtrlSelectPerson;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private IEnumerator yieldOpenSelectRival()
	{
		// The room list must arrive before the window opens, since SetData takes
		// m_ServerData.m_RoomList.
		RequestPvpGetRoomList();
		yield return StartCoroutine(this.RequestWait());

		AddMenu(OpenSelectRival(PvpMenuUserListItem.EDispMode.eRivalCondition));
	}

	private WindowBase OpenSelectRival(PvpMenuUserListItem.EDispMode mode)
	{
		if (m_CtrlSelectRival == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuSelectRival");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlSelectRival = obj.GetComponent<PvpMenuSelectRivalController>();
			}
		}

		if (m_CtrlSelectRival != null)
		{
			m_CtrlSelectRival.Open();

			// The same controller serves the public room list, the password room list and the
			// battle log, switched by the display mode passed here.
			m_CtrlSelectRival.SetData(mode, m_ServerData.m_RoomList);
		}
		return m_CtrlSelectRival;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private IEnumerator yieldOpenSelectRivalPassword()
	{
		// The request searches by m_SceneParam.m_Password. The flag is set after AddMenu, so it
		// affects the next open of the personal menu.
		RequestPvpGetPasswordRoomList();
		yield return StartCoroutine(this.RequestWait());

		AddMenu(OpenSelectRival(PvpMenuUserListItem.EDispMode.eRival));
		m_OpenPasswordEnable = true;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private IEnumerator yieldOpenVS(bool closeEnable)
	{
		// The host creates a room. Every other mode enters the room at m_RoomIndex in the list
		// fetched earlier.
		switch (this.m_SceneParam.m_Mode)
		{
			case EMode.eHost:
				RequestPvpCreateRoom();
				break;
			case EMode.eGuest:
			default:
				RequestPvpEntryRoom(m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex].battle_id);
				break;
		}

		yield return StartCoroutine(this.RequestWait());

		// 他ユーザーがルーム作成・エントリーしようとしてエラーになった場合は前の画面に戻る
		if (m_ServerData.m_Response.isSuccess == false)
		{
			// On failure, the newest history entry decides where to go next. The rival or password
			// lists are reopened, which fetches their room list again; any other entry steps back
			// one menu.
			DrariLia.SceneBase.HistoryData histData = GetHistory();
			AppScene.SceneParam scene_param = (AppScene.SceneParam)histData.param;
			int menu_id = scene_param.id;
			switch (menu_id)
			{
				// 対戦相手選択
				case (int)EMenu.eSelectRival:
					this.OpenMenuAnimWait((int)EMenu.eSelectRival, false, true);
					break;
				// パスワード入力
				case (int)EMenu.eSelectRivalPassword:
					this.OpenMenuAnimWait((int)EMenu.eSelectRivalPassword, false, true);
					break;
				default:
					this.BackMenu(true);
					break;
			}
			yield break;
		}

		// 次は先にスクリプトで画像テクスチャの切り替え等を行う為、コントローラを表示処理は此処で行う
		WindowBase vsWindow = OpenVS(closeEnable);
		// With closeEnable set, the VS window is registered here but stays inactive (OpenVS hid
		// it) until the textures have been swapped. Without it, the window is neither added nor
		// opened again; only its data is refreshed by OpenVS.
		if (closeEnable)
		{
			AddMenu(vsWindow);
		}

		// 画像の切り替えを待つ
		yield return StartCoroutine(WaitChangeTexture());

		// 探索画面を閉じてからOpen(GIF動画とアニメが被るのを防ぐ為)
		if (closeEnable)
		{
			// This reverses the IsErrorRetry value that OpenMenu set, and it stays off until
			// another menu opens.
			DrariLia.CMNBehaviour<AppSystem>.Instance.IsErrorRetry = false;
			m_CtrlVS.Open();
		}
	}

	private WindowBase OpenVS(bool closeEnable)
	{
		if (m_CtrlVS == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuVs");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlVS = obj.GetComponent<PvpMenuVSController>();
			}
		}

		if (m_CtrlVS != null)
		{
			// The host is shown its own room at m_RoomIndex, which ResponsePvpCreateRoom set to 0
			// in a one-entry list, with no opponent yet.
			switch (this.m_SceneParam.m_Mode)
			{
				case EMode.eHost:
					m_CtrlVS.SetData(
						PvpMenuVSController.EDispMode.eRivalWait,
						m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex],
						null,
						m_SceneParam.m_Password);
					break;

				case EMode.eGuest:
				default:
					// Picks whichever of the first two entry users isn't the room owner. With
					// entries [100, 200] and owner 100, idx becomes 1 and user 200 is shown; with
					// [200, 100], idx stays 0.
					int idx = 0;
					if (m_ServerData.m_EntryUserList[0].user_id == m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex].owner_profile.user_id)
					{
						idx += 1;
					}

					m_CtrlVS.SetData(
						PvpMenuVSController.EDispMode.eBattleStart,
						m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex],
						m_ServerData.m_EntryUserList[idx],
						m_SceneParam.m_Password);
					break;
			}
			// The window is hidden right after SetData so the caller can add it to the menu stack
			// and wait for textures before it becomes visible.
			if (closeEnable)
			{
				m_CtrlVS.gameObject.SetActive(false);
			}
		}
		return m_CtrlVS;
	}


	private IEnumerator yieldOpenPvsVS(bool closeEnable)
	{
		// Event rooms are requested for m_SceneParam.m_StageNo; the reply fills the battle id and
		// the entry users that OpenPvsVS reads.
		RequestPvpEventCreateRoom();

		yield return StartCoroutine(this.RequestWait());

		// 他ユーザーがルーム作成・エントリーしようとしてエラーになった場合は前の画面に戻る
		if (m_ServerData.m_Response.isSuccess == false)
		{
			this.BackMenu(true);
			yield break;
		}

		// The mode is set only after a successful reply and kept afterwards, so a later
		// OpenTimeOutDialog treats this player as a non-host and shows the OK dialog.
		this.m_SceneParam.m_Mode = EMode.ePvs;

		// 次は先にスクリプトで画像テクスチャの切り替え等を行う為、コントローラを表示処理は此処で行う
		WindowBase vsWindow = OpenPvsVS(closeEnable);
		if (closeEnable)
		{
			AddMenu(vsWindow);
		}

		// 画像の切り替えを待つ
		yield return StartCoroutine(WaitChangeTexture());

		// 探索画面を閉じてからOpen(GIF動画とアニメが被るのを防ぐ為)
		if (closeEnable)
		{
			DrariLia.CMNBehaviour<AppSystem>.Instance.IsErrorRetry = false;
			m_CtrlVS.Open();
		}
	}
	private WindowBase OpenPvsVS(bool closeEnable)
	{
		if (m_CtrlVS == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuVs");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlVS = obj.GetComponent<PvpMenuVSController>();
			}
		}

		if (m_CtrlVS != null)
		{
			// The room is built locally with this user as owner. The opponent is the first entry
			// whose id differs from RuntimeData.UserId; with no such entry, Array.Find returns the
			// type's default value.
			m_CtrlVS.SetData(
				PvpMenuVSController.EDispMode.eBattlePVS,
				CreatePvSRoomData((int)RuntimeData.UserId),
				System.Array.Find(m_ServerData.m_EntryUserList, x => x.user_id != RuntimeData.UserId),
				string.Empty);

			if (closeEnable)
			{
				m_CtrlVS.gameObject.SetActive(false);
			}
		}
		return m_CtrlVS;
	}
	private IEnumerator yieldOpenPvdVS(bool closeEnable)
	{
		// PvD rooms send m_DummyEnemyId, and the reply stores the enemy id the server chose, which
		// ChangeScenePVD later passes to the battle.
		RequestPvdCreateRoom();

		yield return StartCoroutine(this.RequestWait());

		// 他ユーザーがルーム作成・エントリーしようとしてエラーになった場合は前の画面に戻る
		if (m_ServerData.m_Response.isSuccess == false)
		{
			this.BackMenu(true);
			yield break;
		}

		// 次は先にスクリプトで画像テクスチャの切り替え等を行う為、コントローラを表示処理は此処で行う
		WindowBase vsWindow = OpenPvdVS(closeEnable);
		if (closeEnable)
		{
			AddMenu(vsWindow);
		}

		// 画像の切り替えを待つ
		yield return StartCoroutine(WaitChangeTexture());

		// 探索画面を閉じてからOpen(GIF動画とアニメが被るのを防ぐ為)
		if (closeEnable)
		{
			DrariLia.CMNBehaviour<AppSystem>.Instance.IsErrorRetry = false;
			m_CtrlVS.Open();
		}
	}
	private WindowBase OpenPvdVS(bool closeEnable)
	{
		if (m_CtrlVS == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuVs");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlVS = obj.GetComponent<PvpMenuVSController>();
			}
		}

		if (m_CtrlVS != null)
		{
			// Only the host is named as owner; a guest passes 0. For a host with id 500 and
			// entries [500, 900], the owner profile is user 500 and the opponent is 900. For a
			// guest, the opponent is the first entry whose id isn't 0.
			int host_user_id = this.m_SceneParam.m_Mode == EMode.ePvd_Host ? (int)RuntimeData.UserId : 0;
			m_CtrlVS.SetData(
				PvpMenuVSController.EDispMode.eBattlePVD,
				CreatePvDRoomData(host_user_id),
				System.Array.Find(m_ServerData.m_EntryUserList, x => x.user_id != host_user_id),
				string.Empty);

			if (closeEnable)
			{
				m_CtrlVS.gameObject.SetActive(false);
			}
		}
		return m_CtrlVS;
	}

	/// <summary>
	/// メニューを開く
	/// </summary>
	private IEnumerator yieldOpenLog()
	{
		// The history reply is turned into m_RoomList so that the log window can use the same
		// rival controller and SetData as the room lists.
		RequestPvpGetHistory();
		yield return StartCoroutine(this.RequestWait());

		AddMenu(OpenLog());
	}

	private WindowBase OpenLog()
	{
		if (m_CtrlSelectRival == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuSelectRival");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlSelectRival = obj.GetComponent<PvpMenuSelectRivalController>();
			}
		}

		if (m_CtrlSelectRival != null)
		{
			m_CtrlSelectRival.Open();

			m_CtrlSelectRival.SetData(PvpMenuUserListItem.EDispMode.eLog, m_ServerData.m_RoomList);
		}
		return m_CtrlSelectRival;
	}

	/// <summary>
	/// 攻守対戦ルールを作成
	/// </summary>
	public BattleRoomData CreatePvDRoomData(int owner_user_id)
	{
		// Both locally built rooms use room_type 4. Here the rule type comes from
		// m_CreateRoleType; in CreatePvSRoomData it comes from the event data.
		var roomData = new BattleRoomData()
		{
			room_type = 4,
			rule_type = m_SceneParam.m_CreateRoleType,
			owner_profile = System.Array.Find(m_ServerData.m_EntryUserList, x => x.user_id == owner_user_id),
			owner_user_id = owner_user_id,
		};
		return roomData;
	}
	/// <summary>PvSのルーム情報を作成</summary>
	public BattleRoomData CreatePvSRoomData(int _owner_user_id)
	{
		// Without event data, the rule type falls back to 1.
		BattleRoomData battleRoomData = new BattleRoomData()
		{
			room_type = 4,
			rule_type = (m_ServerData.m_PvSEventData == null) ? 1 : m_ServerData.m_PvSEventData.rule_type,
			owner_profile = System.Array.Find(m_ServerData.m_EntryUserList, x => x.user_id == _owner_user_id),
			owner_user_id = _owner_user_id,
		};
		return battleRoomData;
	}


	/// <summary>
	/// コントローラ生成して選択肢UI開く
	/// </summary>
	public WindowBase OpenSelectCondition(string text, PvpMenuSelectConditionController.EType type, System.Action clickFunc)
	{
		// A new half-transparent black background is created under the controller's parent on each
		// call before the controller opens with the text, type and callback. Unlike the menus,
		// this window isn't added to the menu stack here.
		if (m_CtrlSelectCondition == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuWindowSelectCondition");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				this.m_CtrlSelectCondition = obj.GetComponent<PvpMenuSelectConditionController>();
			}
		}
		if (m_CtrlSelectCondition != null)
		{
			m_CtrlSelectCondition.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f),
																		m_CtrlSelectCondition.transform.parent.gameObject);
			m_CtrlSelectCondition.Open();
			m_CtrlSelectCondition.SetData(text, type, clickFunc);
		}
		return m_CtrlSelectCondition;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private WindowBase OpenEventEntrance()
	{
		if (m_CtrlEventEntrance == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuEventEntrance");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlEventEntrance = obj.GetComponent<PvpMenuEventEntranceController>();
			}
		}

		if (m_CtrlEventEntrance != null)
		{
			m_CtrlEventEntrance.Open();

			m_CtrlEventEntrance.SetData();
		}
		return m_CtrlEventEntrance;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private IEnumerator yieldOpenEventRanking()
	{
		RequestEventGetRanking();
		yield return StartCoroutine(this.RequestWait());

		// 集計中は表示しない
		if (m_ServerData.m_RankingCalculation)
		{
			// When the server reports that the ranking is still being calculated, a dialog is
			// shown instead. Its button steps back a menu, and no ranking window is added.
			OpenRankingCalcDialog();
			yield break;
		}

		AddMenu(OpenEventRanking());
	}

	private WindowBase OpenEventRanking()
	{
		if (m_CtrlEventRanking == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuRankingAround");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlEventRanking = obj.GetComponent<PvpMenuEventRankingController>();
			}
		}

		if (m_CtrlEventRanking != null)
		{
			// Cached border lists are dropped each time the ranking window opens, before the
			// controller is given its rank and data.
			m_ServerData.m_DictBorderRankList.Clear();
			m_CtrlEventRanking.Open();

			m_CtrlEventRanking.CurrentRank = -1;
			m_CtrlEventRanking.SetData(-1, -1);
		}
		return m_CtrlEventRanking;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private IEnumerator yieldOpenEventRankingBorder(int _border)
	{
		// Both requests go out before a single wait. Both handlers write m_RankingCalculation, so
		// the value tested below is the one from whichever reply was handled last.
		RequestEventGetRanking();
		RequestEventGetBorderList(_border);
		yield return StartCoroutine(this.RequestWait());

		// 集計中は表示しない
		if (m_ServerData.m_RankingCalculation)
		{
			OpenRankingCalcDialog();
			yield break;
		}

		AddMenu(OpenEventRankingBorder(_border));
	}

	private WindowBase OpenEventRankingBorder(int _border)
	{
		if (m_CtrlEventRanking == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuRankingAround");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlEventRanking = obj.GetComponent<PvpMenuEventRankingController>();
			}
		}

		if (m_CtrlEventRanking != null)
		{
			m_ServerData.m_DictBorderRankList.Clear();
			m_CtrlEventRanking.Open();

			// CurrentRank takes the requested border here, where the plain ranking window uses -1.
			m_CtrlEventRanking.CurrentRank = _border;
			m_CtrlEventRanking.SetData(-1, -1);
		}
		return m_CtrlEventRanking;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private WindowBase OpenRankingReward()
	{
		if (m_CtrlRankingReward == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuRankingReward");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlRankingReward = obj.GetComponent<PvpMenuRankingRewardController>();
			}
		}

		if (m_CtrlRankingReward != null)
		{
			m_CtrlRankingReward.Open();

			// Reads m_PvSUserData.ranking_position from the event init reply, which Create
			// requests when the scene starts at the event entrance.
			m_CtrlRankingReward.SetData(m_ServerData.m_RewardRankings, m_ServerData.m_PvSUserData.ranking_position, false);
		}
		return m_CtrlRankingReward;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private WindowBase OpenGradeReward()
	{
		if (m_CtrlGradeReward == null)
		{
			LinkPrefab LinkPrefab = GetLinkPrefab("PvpMenuGradeReward");
			if (LinkPrefab != null)
			{
				GameObject obj = LinkPrefab.Create();
				m_CtrlGradeReward = obj.GetComponent<PvpMenuGradeRewardController>();
			}
		}

		if (m_CtrlGradeReward != null)
		{
			m_CtrlGradeReward.Open();

			// m_RewardGrades is in the order ResponseEventInit left it, reversed from the server's
			// order, and is passed with the user's event point total.
			m_CtrlGradeReward.SetData(m_ServerData.m_RewardGrades, m_ServerData.m_PvSUserData.point, false);
		}
		return m_CtrlGradeReward;
	}


	/// <summary>
	/// メニューを開く
	/// </summary>
	private IEnumerator yieldOpeneConsumeMunition(bool closeEnable)
	{
		// The controller is created inactive. When closeEnable is set, it is registered before its
		// data is ready, and it is opened only after SetData below.
		if (m_CtrlConsumeMunition == null)
		{
			LinkPrefab linkPrefab = GetLinkPrefab("PvpMenuConsumeMunition");
			if (linkPrefab != null)
			{
				GameObject obj = linkPrefab.Create();
				m_CtrlConsumeMunition = obj.GetComponent<PvpMenuConsumeMunitionController>();
				GameObjectExtension.SafeActive(obj, false);
			}
		}

		if (closeEnable)
		{
			AddMenu(m_CtrlConsumeMunition);
		}

		if (m_CtrlConsumeMunition != null)
		{
			// FrontMenu may still be loading the user data, so the wait below can take several
			// frames with the loading overlay shown.
			UserParamData user = FrontMenu.GetUserParam();
			if (user == null)
			{
				// ユーザ情報が揃うまで待つ
				yield return StartCoroutine(waitOpeneConsumeMunition());
				user = FrontMenu.GetUserParam();
			}
			// SetData receives the cost list, the grade strings, current and maximum stamina, and
			// the exchange rate from the init reply.
			m_CtrlConsumeMunition.SetData(m_ServerData.m_Costs, m_ServerData.m_PointStrs, user.stamina, user.stamina_max, m_ServerData.stamina_vmoney_value);
			m_CtrlConsumeMunition.Open();
		}
	}

	/// <summary>
	/// ユーザ情報が取得できるまで待つ
	/// </summary>
	private IEnumerator waitOpeneConsumeMunition()
	{
		// Returns at once if the user data is present. Otherwise it escalates in three steps: it
		// waits for FrontMenu's own pending requests, then for a fresh front-menu init request,
		// and then one frame at a time, with no limit, until the data appears.
		if (FrontMenu.GetUserParam() != null)
		{
			yield break;
		}

		// 通信中のリクエストを待つ
		DrariLia.CMNBehaviour<AppSystem>.Instance.ShowLoading(false);
		yield return StartCoroutine(DrariLia.CMNBehaviour<FrontMenu>.Instance.RequestWait());
		yield return null;
		DrariLia.CMNBehaviour<AppSystem>.Instance.HideLoading(false);
		if (FrontMenu.GetUserParam() != null)
		{
			yield break;
		}

		// 取り直す
		DrariLia.CMNBehaviour<FrontMenu>.Instance.RequestFrontMenuInit();
		yield return null;
		DrariLia.CMNBehaviour<AppSystem>.Instance.ShowLoading(false);
		yield return StartCoroutine(DrariLia.CMNBehaviour<FrontMenu>.Instance.RequestWait());
		yield return null;
		DrariLia.CMNBehaviour<AppSystem>.Instance.HideLoading(false);
		if (FrontMenu.GetUserParam() != null)
		{
			yield break;
		}

		// 取得できるまで待ち続ける
		DrariLia.CMNBehaviour<AppSystem>.Instance.ShowLoading(false);
		while (FrontMenu.GetUserParam() == null)
		{
			yield return null;
		}
		DrariLia.CMNBehaviour<AppSystem>.Instance.HideLoading(false);
	}

	//------------------------------------------------------------
	#endregion


	//------------------------------------------------------------
	#region ポーリング

	private bool m_OpenPasswordEnable;
	/// <summary>
	/// Each dialog field holds one window created on first use and reused afterwards;
	/// OpenDialogYesNo and OpenDialogOk return the instance to be stored back here.
	/// </summary>
	private AppDialog m_DialogYesNo;
	private AppDialog m_DialogOk;
	private AppDialog m_RankingDisable;

	/// <summary>
	/// 相手のエントリー待ちポーリング
	/// </summary>
	private void OnClickDialogButton_WaitEntry(int button)
	{
		// Any button cancels the room entry; the button index is not looked at.
		this.RequestPvpCancelRoomEntry();
	}


	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();

		switch (this.m_CurrentPhase)
		{
			case Phase.WAIT_ENTRY:
				// Polls once the interval has passed since the last request: with the last request
				// at 10.0 s and a 2 s interval, the next one goes out on the first frame at or
				// after 12.0 s. Switching to the REQUESTING phase first keeps later frames from
				// sending again before the reply arrives.
				if ((Time.time - m_RequestDeltaTime) >= REQUEST_INTERVAL_SEC)
				{
					this.m_RequestDeltaTime = Time.time;
					this.m_CurrentPhase = Phase.WAIT_ENTRY_REQUESTING;
					this.RequestPvpWaitRoomEntryPolling();
				}
				break;

			case Phase.WAIT_START:
				// Uses the same timing for the wait after readying up; the reply handler then
				// chooses between battle start, breakup and another poll.
				if ((Time.time - m_RequestDeltaTime) >= REQUEST_INTERVAL_SEC)
				{
					this.m_RequestDeltaTime = Time.time;
					this.m_CurrentPhase = Phase.WAIT_START_REQUESTING;
					this.RequestPvpWaitRoomReadyPolling();
				}
				break;
		}
	}

	/// <summary>
	/// PVS用対戦画面へシーン遷移
	/// </summary>
	public void ChangeScenePVS()
	{
		// Voice info is unlocked before leaving the scene. The battle scene receives room type 2
		// here, 3 from a started PvP room and 4 from PvD, and only PvD passes a dummy enemy id.
		UnLockAllVoiceInfo();

		RuntimeData.CurrentBattleId = this.m_SceneParam.m_BattleId;
		RuntimeData.CreateRoomType = 2;
		RuntimeData.DummyEnemyId = 0;
		ChangeScene("Battle", null, true, true);
	}

	/// <summary>
	/// 攻防用対戦画面へシーン遷移
	/// </summary>
	public void ChangeScenePVD()
	{
		UnLockAllVoiceInfo();

		RuntimeData.CurrentBattleId = m_SceneParam.m_BattleId;
		RuntimeData.CreateRoomType = 4;
		// This is the enemy id that the PvD create-room reply returned, not necessarily the one
		// that was requested.
		RuntimeData.DummyEnemyId = m_SceneParam.m_DummyEnemyId;
		ChangeScene("Battle", null, true, true);
	}

	/// <summary>
	/// タイムアウトダイアログ表示
	/// </summary>
	public void OpenTimeOutDialog()
	{
		// The message is chosen by the phase at call time: the two entry-waiting phases give
		// 180600, and anything else gives 180601. A breakup seen by
		// ResponsePvpWaitRoomReadyPolling sets NONE before calling here, so it gets 180601.
		bool eNone = (m_CurrentPhase == Phase.WAIT_ENTRY) || (m_CurrentPhase == Phase.WAIT_ENTRY_REQUESTING);
		int mess0id = eNone ? 180600 : 180601;
		this.m_CurrentPhase = Phase.NONE;
		// Hosts get a yes/no dialog and everyone else an OK dialog; OnClickButtonTimeOunt handles
		// both.
		if (this.m_SceneParam.m_Mode == EMode.eHost)
		{
			this.m_DialogYesNo = this.OpenDialogYesNo(this.m_DialogYesNo, TextData.GetText("PvpMenu", mess0id),
													TextData.GetText("PvpMenu", 180610), this.OnClickButtonTimeOunt);
		}
		else
		{
			this.m_DialogOk = this.OpenDialogOk(this.m_DialogOk, TextData.GetText("PvpMenu", mess0id),
												TextData.GetText("PvpMenu", 180611), this.OnClickButtonTimeOunt);
		}
	}
	private void OnClickButtonTimeOunt(int result)
	{
		// A result of 1 goes to the battle-type menu. Any other result reopens the VS menu, which
		// sends the create or entry request again for the current mode.
		if (result == 1)
			this.OpenMenuAnimWait((int)EMenu.eSelectType, true, true);
		else
			this.OpenMenuAnimWait((int)EMenu.eVS, false, false);
	}

	/// <summary>
	/// トップに戻る
	/// </summary>
	public void Back2Menu()
	{
		// すでにコントローラが存在している場合がある為、削除しておく
		base.CloseMenu(GetMenuSceneParam());
		// 戻り履歴を削除(すでにHistory等になっている可能性がある為)
		DeleteHistory();
		// windowを動的生成して表示
		BackMenu(false);
	}


	//------------------------------------------------------------
	#endregion


	//------------------------------------------------------------
	#region ダイアログ

	
	/// <summary>
	/// ダイアログをオープンする(YESNO)
	/// </summary>
	public AppDialog OpenDialogYesNo(AppDialog dialog, string title, string mess, System.Action<int> func)
	{
		// The dialog is created on the first call only, under the UI camera's "Panel" child when a
		// UI camera exists. Later calls reuse the instance passed in and only replace its text and
		// callback.
		if (dialog == null)
		{
			Camera UICamera = SceneBase.Instance.UICamera();
			dialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL,
				AppDialog.EDialogType.eYesNo,
				"DialogWindowYesNo",
				(UICamera != null) ? UICamera.transform.Find("Panel") : null);
		}
		dialog.SetData(title, mess, null);
		dialog.ButtonFunction = func;
		dialog.Open();
		return dialog;
	}


	/// <summary>
	/// ダイアログをオープンする(Okのみ)
	/// </summary>
	public AppDialog OpenDialogOk(AppDialog dialog, string title, string mess, System.Action<int> func)
	{
		if (dialog == null)
		{
			Camera UICamera = SceneBase.Instance.UICamera();
			dialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL,
				AppDialog.EDialogType.eOk,
				"DialogWindowYesNo",
				(UICamera != null) ? UICamera.transform.Find("Panel") : null);
		}
		dialog.SetData(title, mess, null);
		// The OK dialog also sets its single button label from the "System" text table.
		dialog.SetButtonText(DrariLia.TextData.GetText("System", 10100));
		dialog.ButtonFunction = func;
		dialog.Open();
		return dialog;
	}

	/// <summary>
	/// ランキング集計中ダイアログオープン
	/// </summary>
	public void OpenRankingCalcDialog()
	{
		string mess0 = TextData.GetText("PvpMenu", 181330);
		string mess1 = TextData.GetText("PvpMenu", 181331);
		string btnMess = TextData.GetText("PvpMenu", 181332);

		// Unlike the other two dialogs, this one sits under the front camera's panel, and its
		// button steps back one menu whatever the result.
		Camera FrontCamera = SceneBase.Instance.FrontCamera();
		if (this.m_RankingDisable == null)
		{
			this.m_RankingDisable = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL,
				AppDialog.EDialogType.eOk,
				"DialogWindowYesNo",
				(FrontCamera != null) ? FrontCamera.transform.Find("Panel") : null);
		}
		m_RankingDisable.SetData(mess0, mess1, null);
		this.m_RankingDisable.SetButtonText(btnMess);
		this.m_RankingDisable.ButtonFunction = (_result) =>	// OK
		{
			BackMenu(true);		// フェスタイメンメニューへ
		};
		this.m_RankingDisable.Open();
	}

	//------------------------------------------------------------
	#endregion


	//------------------------------------------------------------
	#region リクエスト

	private void RequestPvpCreateRoom()
	{
		// The battle version read from AppValueSetting is sent here and with both room-list
		// requests.
		this.m_requestCheck++;
		RequestData_PvPCreateRoom requestData = new RequestData_PvPCreateRoom();
		requestData.rule_type = m_SceneParam.m_CreateRoleType;
		requestData.recruit_type = m_SceneParam.m_CreateRecruitType;
		requestData.password = m_SceneParam.m_Password;
		requestData.battle_version = CMNScriptableObject<AppValueSetting>.Instance.GetIntValue("BATTLE_VERSION");

		HttpRequestManager.Request(HttpRequestDefine.PVP_CREATE_ROOM, requestData, ResponsePvpCreateRoom);
	}
	private void ResponsePvpCreateRoom(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_PvPCreateRoom responseData = response.GetResponseData<ResponseData_PvPCreateRoom>();
			// The room list is replaced by the new room alone, so that m_RoomIndex 0 points at it
			// for OpenVS and for the entry poll.
			this.m_ServerData.m_RoomList = new BattleRoomData[1];
			this.m_ServerData.m_RoomList[0] = responseData.room_data;
			this.m_SceneParam.m_RoomIndex = 0;
			this.m_SceneParam.m_BattleId = responseData.room_data.battle_id;
			this.m_SceneParam.m_DummyEnemyId = 0;
			CMNDebug.Log("create room. battle_id=" + this.m_SceneParam.m_BattleId);
			// Entering WAIT_ENTRY with the clock reset makes Update send the first entry poll one
			// interval later.
			this.m_CurrentPhase = Phase.WAIT_ENTRY;
			this.m_RequestDeltaTime = Time.time;
		}
		// 通信結果保存
		this.m_ServerData.m_Response = response;
		this.m_requestCheck--;
	}


	public void RequestPvpCancelRoomEntry()
	{
		this.m_requestCheck++;
		// The phase is dropped when the request is sent, so polling stops even if the cancel
		// fails. The battle id is cleared only when the server confirms is_canceled.
		this.m_CurrentPhase = Phase.NONE;
		RequestData_PvPCancelRoomEntry requestData = new RequestData_PvPCancelRoomEntry();
		requestData.battle_id = this.m_SceneParam.m_BattleId;

		HttpRequestManager.Request(HttpRequestDefine.PVP_CANCEL_ROOM_ENTRY, requestData, ResponsePvpCancelRoomEntry);
	}
	private void ResponsePvpCancelRoomEntry(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_PvPCancelRoomEntry responseData = response.GetResponseData<ResponseData_PvPCancelRoomEntry>();
			CMNDebug.Log("cancel room entry. battle_id=" + this.m_SceneParam.m_BattleId);
			if (responseData.is_canceled)
			{
				this.m_SceneParam.m_BattleId = 0;
				this.m_CurrentPhase = Phase.NONE;
			}
		}
		// 通信結果保存
		this.m_ServerData.m_Response = response;
		this.m_requestCheck--;
	}


	private void RequestPvpEntryRoom(int battleId)
	{
		this.m_requestCheck++;
		// The id is stored before the request, so the later polls and the ready call use it.
		this.m_SceneParam.m_BattleId = battleId;
		RequestData_PvPEntryRoom requestData = new RequestData_PvPEntryRoom();
		requestData.battle_id = battleId;

		HttpRequestManager.Request(HttpRequestDefine.PVP_ENTRY_ROOM, requestData, ResponsePvpEntryRoom);
	}
	private void ResponsePvpEntryRoom(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_PvPEntryRoom responseData = response.GetResponseData<ResponseData_PvPEntryRoom>();
			this.m_ServerData.m_EntryUserList = responseData.entry_users;
			CMNDebug.Log("entry room. battle_id=" + this.m_SceneParam.m_BattleId);
		}
		// 通信結果保存
		this.m_ServerData.m_Response = response;
		this.m_requestCheck--;
	}


	public void RequestPvpReadyRoom()
	{
		this.m_requestCheck++;
		RequestData_PvPReadyRoom requestData = new RequestData_PvPReadyRoom();
		requestData.battle_id = m_SceneParam.m_BattleId;

		HttpRequestManager.Request(HttpRequestDefine.PVP_READY_ROOM, requestData, ResponsePvpReadyRoom);
	}
	private void ResponsePvpReadyRoom(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			CMNDebug.Log("ready room. battle_id=" + this.m_SceneParam.m_BattleId);
			// After readying, the client moves on to polling for the start of battle.
			this.m_CurrentPhase = Phase.WAIT_START;
			this.m_RequestDeltaTime = Time.time;
		}
		// 通信結果保存
		this.m_ServerData.m_Response = response;
		this.m_requestCheck--;
	}


	private void RequestPvpWaitRoomEntryPolling()
	{
		this.m_requestCheck++;
		RequestData_PvPWaitRoomEntryPolling requestData = new RequestData_PvPWaitRoomEntryPolling();
		requestData.battle_id = this.m_SceneParam.m_BattleId;

		HttpRequestManager.Request(HttpRequestDefine.PVP_WAIT_ROOM_ENTRY_POLLING, requestData, ResponsePvpWaitRoomEntryPolling);
	}
	private void ResponsePvpWaitRoomEntryPolling(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_PvPWaitRoomEntryPolling responseData = response.GetResponseData<ResponseData_PvPWaitRoomEntryPolling>();
			// Entry users are replaced on every successful poll. Once members are gathered, the
			// phase stays at WAIT_ENTRY_REQUESTING, so entry polling stops. When m_MenuId is the
			// VS menu, the VS window is switched to the battle-start view with the non-owner entry
			// as opponent. Otherwise polling resumes. This handler leaves m_ServerData.m_Response
			// untouched, as does the ready-poll handler.
			this.m_ServerData.m_EntryUserList = responseData.entry_users;

			if (responseData.is_gather_member)
			{
				if (m_MenuId == (int)EMenu.eVS)
				{
					int idx = 0;
					if (m_ServerData.m_EntryUserList[0].user_id == m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex].owner_profile.user_id)
					{
						idx += 1;
					}

					m_CtrlVS.SetData(
						PvpMenuVSController.EDispMode.eBattleStart,
						m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex],
						m_ServerData.m_EntryUserList[idx],
						m_SceneParam.m_Password);
				}
			}
			else
			{
				this.m_CurrentPhase = Phase.WAIT_ENTRY;
			}
		}
		this.m_requestCheck--;
	}


	private void RequestPvpWaitRoomReadyPolling()
	{
		this.m_requestCheck++;
		RequestData_PvPWaitRoomReadyPolling requestData = new RequestData_PvPWaitRoomReadyPolling();
		requestData.battle_id = this.m_SceneParam.m_BattleId;

		HttpRequestManager.Request(HttpRequestDefine.PVP_WAIT_ROOM_READY_POLLING, requestData, ResponsePvpWaitRoomReadyPolling);
	}
	private void ResponsePvpWaitRoomReadyPolling(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_PvPWaitRoomReadyPolling responseData = response.GetResponseData<ResponseData_PvPWaitRoomReadyPolling>();

			if (responseData.is_start == true)
			{
				// 対戦開始！
				CMNDebug.Log("start battle!! battle_id=" + this.m_SceneParam.m_BattleId);
				UnLockAllVoiceInfo();
				RuntimeData.CurrentBattleId = this.m_SceneParam.m_BattleId;
				RuntimeData.CreateRoomType = 3;
				RuntimeData.DummyEnemyId = 0;
				// The battle scene receives this room's battle id with room type 3 and no dummy
				// enemy.
				ChangeScene("Battle", null, true, true);
			}
			else if (responseData.is_breakup == true)
			{
				CMNDebug.Log("is_breakup");
				// 解散！
				this.m_CurrentPhase = Phase.NONE;
				// OpenTimeOutDialog sees NONE here and picks its second message; the VS timer is
				// stopped after the dialog is shown.
				this.OpenTimeOutDialog();
				if (this.m_CtrlVS != null)
				{
					this.m_CtrlVS.StopTimer();
				}
			}
			else
			{
				// When neither flag is set, the phase goes back to WAIT_START so Update polls
				// again after the interval.
				this.m_CurrentPhase = Phase.WAIT_START;
			}
		}
		this.m_requestCheck--;
	}


	private void RequestPvpGetRoomList()
	{
		this.m_requestCheck++;
		RequestData_PvPGetRoomList requestData = new RequestData_PvPGetRoomList();
		requestData.recruit_type = m_SceneParam.m_RecruitType;
		requestData.rule_type = m_SceneParam.m_RoleType;
		requestData.battle_version = CMNScriptableObject<AppValueSetting>.Instance.GetIntValue("BATTLE_VERSION");

		HttpRequestManager.Request(HttpRequestDefine.PVP_GET_ROOM_LIST, requestData, ResponsePvpGetRoomList);
	}
	private void ResponsePvpGetRoomList(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_PvPGetRoomList responseData = response.GetResponseData<ResponseData_PvPGetRoomList>();
			this.m_ServerData.m_RoomList = responseData.room_list;
		}
		// 通信結果保存
		this.m_ServerData.m_Response = response;
		this.m_requestCheck--;
	}

	private void RequestPvpGetPasswordRoomList()
	{
		this.m_requestCheck++;
		RequestData_PvPGetPasswordRoomList requestData = new RequestData_PvPGetPasswordRoomList();
		requestData.password = m_SceneParam.m_Password;
		requestData.battle_version = CMNScriptableObject<AppValueSetting>.Instance.GetIntValue("BATTLE_VERSION");

		HttpRequestManager.Request(HttpRequestDefine.PVP_GET_PASSWORD_ROOM_LIST, requestData, ResponsePvpGetPasswordRoomList);
	}
	private void ResponsePvpGetPasswordRoomList(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_PvPGetRoomList responseData = response.GetResponseData<ResponseData_PvPGetRoomList>();
			// The password room-list reply uses the same response type as the public list and
			// overwrites the same m_RoomList.
			this.m_ServerData.m_RoomList = responseData.room_list;
		}
		// 通信結果保存
		this.m_ServerData.m_Response = response;
		this.m_requestCheck--;
	}

	private void RequestPvpGetHistory()
	{
		this.m_requestCheck++;

		HttpRequestManager.Request(HttpRequestDefine.PVP_GET_HISTORY, null, ResponsePvpGetHistory);
	}
	private void ResponsePvpGetHistory(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_PvPGetHistory responseData = response.GetResponseData<ResponseData_PvPGetHistory>();

			// Each history entry is copied into a fresh BattleRoomData; an empty history sets
			// m_RoomList to null rather than to an empty array.
			if (responseData.history_list.Length > 0)
			{
				this.m_ServerData.m_RoomList = new BattleRoomData[responseData.history_list.Length];
				for (int i = 0; i < responseData.history_list.Length; i++)
				{
					this.m_ServerData.m_RoomList[i] = new BattleRoomData();
					this.m_ServerData.m_RoomList[i].CopyData(responseData.history_list[i]);
				}
			}
			else
			{
				this.m_ServerData.m_RoomList = null;
			}
		}
		// 通信結果保存
		this.m_ServerData.m_Response = response;
		this.m_requestCheck--;
	}

	/// <summary>初期化リクエスト実行</summary>
	private void RequestPvpInit()
	{
		this.m_requestCheck++;

		// This request is sent through RequestSceneInit instead of calling
		// HttpRequestManager.Request directly.
		RequestSceneInit(HttpRequestDefine.PVP_INIT, null, ResponsePvpInit);
	}
	private void ResponsePvpInit(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_PvPInit responseData = response.GetResponseData<ResponseData_PvPInit>();
			this.m_ServerData.m_FormationSetting = responseData.setting;

			Dictionary<int, PlatoonData> platoonDataDict = new Dictionary<int, PlatoonData>();
			Dictionary<int, PanzerPartsData> partsDataDict = new Dictionary<int, PanzerPartsData>();
			Dictionary<int, PanzerData> panzerDataDict = new Dictionary<int, PanzerData>();
			Dictionary<int, CharaData> charaDataDict = new Dictionary<int, CharaData>();

			// For parts, tanks, cards and platoons alike, a duplicate id keeps its first
			// occurrence and later ones are skipped.
			foreach (PanzerPartsData partsData in responseData.partsData)
			{
				if (partsDataDict.ContainsKey(partsData.parts_id) == false)
				{
					partsDataDict.Add(partsData.parts_id, partsData);
				}
			}

			foreach (PanzerData panzerData in responseData.panzerData)
			{
				if (panzerDataDict.ContainsKey(panzerData.tank_id) == false)
				{
					// Each tank is initialised and linked to its weapon, armor and drive parts by
					// id, and each linked part records the tank id through Equip. A part id with
					// no matching part leaves that slot unassigned here.
					panzerData.Init();
					if (partsDataDict.ContainsKey(panzerData.parts_id_weapon))
					{
						panzerData.parts_weapon = partsDataDict[panzerData.parts_id_weapon];
						partsDataDict[panzerData.parts_id_weapon].Equip(panzerData.tank_id);
					}
					if (partsDataDict.ContainsKey(panzerData.parts_id_armor))
					{
						panzerData.parts_armor = partsDataDict[panzerData.parts_id_armor];
						partsDataDict[panzerData.parts_id_armor].Equip(panzerData.tank_id);
					}
					if (partsDataDict.ContainsKey(panzerData.parts_id_drive))
					{
						panzerData.parts_drive = partsDataDict[panzerData.parts_id_drive];
						partsDataDict[panzerData.parts_id_drive].Equip(panzerData.tank_id);
					}
					panzerDataDict.Add(panzerData.tank_id, panzerData);
				}
			}

			foreach (CharaData charaData in responseData.charaData)
			{
				if (charaDataDict.ContainsKey(charaData.card_id) == false)
				{
					charaDataDict.Add(charaData.card_id, charaData);
				}
			}

			// 編成データの変換(FormationDataからレベル・経験値を使用するため)
			PanzerData[] panzerDataList = new PanzerData[panzerDataDict.Count];
			// Convert receives plain arrays built from the deduplicated tanks and cards.
			panzerDataDict.Values.CopyTo(panzerDataList, 0);
			CharaData[] charaDataList = new CharaData[charaDataDict.Count];
			charaDataDict.Values.CopyTo(charaDataList, 0);
			foreach (PlatoonServerData platoonServerData in responseData.platoonData)
			{
				if (platoonDataDict.ContainsKey(platoonServerData.platoon_no) == false)
				{
					PlatoonData platoonData = new PlatoonData(platoonServerData.platoon_no);
					platoonData.Convert(platoonServerData, panzerDataList, charaDataList);
					// The friendly platoon is the one whose number matches
					// setting.friend_platoon_no. Without a setting, platoon 1 is marked, and the
					// other platoons are left as constructed.
					if (responseData.setting != null)
					{
						platoonData.FriendlyForces = (platoonData.No == responseData.setting.friend_platoon_no);
					}
					else
					{
						if (platoonData.No == 1)
						{
							platoonData.FriendlyForces = true;
						}
					}

					platoonDataDict.Add(platoonData.No, platoonData);
				}
			}

			this.m_ServerData.m_PlatoonList = new PlatoonData[platoonDataDict.Count];
			platoonDataDict.Values.CopyTo(this.m_ServerData.m_PlatoonList, 0);
			this.m_ServerData.m_StageIcon = responseData.topographical_icon;
			// Counts use the raw array lengths, duplicates included, paired with the server's
			// maximum values.
			this.m_ServerData.m_CardNum = new NumMax(responseData.charaData.Length, responseData.card_num_max);
			this.m_ServerData.m_PanzerNum = new NumMax(responseData.panzerData.Length, responseData.tank_num_max);
			this.m_ServerData.m_PartsNum = new NumMax(responseData.partsData.Length, responseData.parts_num_max);
			this.m_ServerData.m_PvSEventData = responseData.eventData;
			if (responseData.eventData != null && responseData.eventData.schedule != null)
			{
				// Each schedule entry of the event is initialised here, right after the event data
				// is stored.
				foreach (var sche in responseData.eventData.schedule)
					sche.Init();
			}
			this.m_ServerData.stamina_vmoney_value = responseData.stamina_vmoney_value;
			// REQUEST_INTERVAL_SEC reads this value, so the polling rate follows the latest init
			// reply.
			this.m_ServerData.request_interval_sec = responseData.request_interval_sec;
			this.m_ServerData.vs_control_timer = responseData.vs_control_timer;
			this.m_ServerData.vs_control_end_timer = responseData.vs_control_end_timer;
			this.m_ServerData.vs_control_pvs_timer = responseData.vs_control_pvs_timer;

			this.m_ServerData.topVoiceData = responseData.voice;
		}
		// 通信結果保存
		this.m_ServerData.m_Response = response;
		this.m_requestCheck--;
	}


	//------------------------------------------

	/// <summary>リクエスト 「フレンド申請送信」</summary>
	public void RequestFriendSendRequest(int userId, string friendName)
	{
		this.m_requestCheck++;

		RequestData_FriendSendRequest requestData = new RequestData_FriendSendRequest();
		requestData.target_user_id = userId;

		// システムメッセージ
		AppSystemDialog AppSystemDialog = DrariLia.CMNBehaviour<AppSystem>.Instance.SystemDialog;
		if (AppSystemDialog != null)
		{
			// The friend name is set as the system dialog's text argument before the request goes
			// out.
			AppSystemDialog.SetTextArgs(new string[] { friendName });
		}

		HttpRequestManager.Request(HttpRequestDefine.FRIEND_SEND_REQUEST, requestData, ResponseFriendSendRequest);
	}
	private void ResponseFriendSendRequest(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
		}

		// 通信結果保存
		this.m_ServerData.m_Response = response;
		this.m_requestCheck--;
	}

	/// <summary>初期化リクエスト実行</summary>
	public void RequestEventInit()
	{
		this.m_requestCheck++;

		HttpRequestManager.Request(HttpRequestDefine.PVP_EVENT_INIT, null, ResponseEventInit);
	}
	private void ResponseEventInit(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_PvPEventInit responseData = response.GetResponseData<ResponseData_PvPEventInit>();
			this.m_ServerData.m_PvSUserData = responseData.userData;

			this.m_ServerData.m_RewardRankings = responseData.rewardRankings;
			// Grade rewards are reversed in place before they are stored, so a server list [g1,
			// g2, g3] becomes [g3, g2, g1].
			System.Array.Reverse(responseData.rewardGrades);
			this.m_ServerData.m_RewardGrades = responseData.rewardGrades;
			this.m_ServerData.m_Costs = responseData.costs;
			this.m_ServerData.m_Stages = responseData.stage_no;
			this.m_ServerData.m_PointStrs = responseData.event_point_str;
		}
		// This handler, like the ranking, border and stamina handlers, doesn't store the reply in
		// m_ServerData.m_Response.
		this.m_requestCheck--;
	}

	/// <summary>タイラントフェスタ ランキングリスト取得リクエスト</summary>
	public void RequestEventGetRanking()
	{
		this.m_requestCheck++;

		HttpRequestManager.Request(HttpRequestDefine.PVP_EVENT_GET_RANKING, null, ResponseEventGetRanking);
	}

	/// <summary>タイラントフェスタ ランキングリスト取得レスポンス</summary>
	private void ResponseEventGetRanking(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_PvPEventGetRankingList responseData = response.GetResponseData<ResponseData_PvPEventGetRankingList>();
			// The total, local and border lists are replaced together, and under_calculation
			// decides whether the ranking coroutines show their window.
			this.m_ServerData.m_PvSTotalRankList = responseData.tatalRankingList;
			this.m_ServerData.m_PvSLocalRankList = responseData.localRankingList;
			this.m_ServerData.m_PvSBorderList = responseData.border_list;
			this.m_ServerData.m_RankingCalculation = responseData.under_calculation;
		}

		this.m_requestCheck--;
	}


	/// <summary> (タイラントフェスタ)　境界値指定してのZランキングリスト取得リクエスト</summary>
	public void RequestEventGetBorderList(int _border)
	{
		this.m_requestCheck++;

		RequestData_PvPEventGetBorderList requestData = new RequestData_PvPEventGetBorderList();
		requestData.border = _border;

		this.m_TmpBorder = _border;
		HttpRequestManager.Request(HttpRequestDefine.PVP_EVENT_GET_BORDER, requestData, ResponseEventGetBorderList);
	}

	/// <summary>(タイラントフェスタ)　境界値指定してのZランキングリスト取得レスポンス</summary>
	private void ResponseEventGetBorderList(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_PvPEventGetBorderList responseData = response.GetResponseData<ResponseData_PvPEventGetBorderList>();
			// The reply is filed under the border remembered at request time, replacing any
			// earlier list for the same border; m_TmpBorder is reset to 0 even when the request
			// failed.
			this.m_ServerData.m_RankingCalculation = responseData.under_calculation;
			// ディクション存在してるか
			if (this.m_ServerData.m_DictBorderRankList.ContainsKey(this.m_TmpBorder) == true)
			{
				this.m_ServerData.m_DictBorderRankList[this.m_TmpBorder] = responseData.ranking_list;
			}
			else
			{
				this.m_ServerData.m_DictBorderRankList.Add(this.m_TmpBorder, responseData.ranking_list);
			}
		}
		this.m_TmpBorder = 0;

		this.m_requestCheck--;
	}


	/// <summary>ルーム作成リクエスト</summary>
	private void RequestPvpEventCreateRoom()
	{
		this.m_requestCheck++;
		RequestData_PvPEventCreateRoom requestData = new RequestData_PvPEventCreateRoom();
		requestData.event_stage_no = m_SceneParam.m_StageNo;

		HttpRequestManager.Request(HttpRequestDefine.PVP_EVENT_CREATE_ROOM, requestData, ResponsePvpEventCreateRoom);
	}
	private void ResponsePvpEventCreateRoom(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_PvPEventCreateRoom responseData = response.GetResponseData<ResponseData_PvPEventCreateRoom>();
			this.m_SceneParam.m_BattleId = responseData.battle_id;
			this.m_SceneParam.m_DummyEnemyId = 0;
			// The entry users stored here are what OpenPvsVS searches for the opponent and for
			// this user's owner profile.
			this.m_ServerData.m_EntryUserList = responseData.entry_users;
			CMNDebug.Log("create room. battle_id=" + this.m_SceneParam.m_BattleId);
		}
		// 通信結果保存
		this.m_ServerData.m_Response = response;
		this.m_requestCheck--;
	}
	/// <summary>スタミナ回復リクエスト</summary>
	public void RecoverStaminaRequest()
	{
		this.m_requestCheck++;
		HttpRequestManager.Request(HttpRequestDefine.QUEST_RECOVER_STAMINA, null, RecoverStaminaResponse);
	}
	/// <summary>スタミナ回復レスポンス</summary>
	private void RecoverStaminaResponse(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_QuestRecoverStamina responseData = response.GetResponseData<ResponseData_QuestRecoverStamina>();

			// The front menu's displayed stamina and SetPanzerSoul value are updated from the
			// after-values in the reply.
			UserInfoController controller = FrontMenu.GetUserParamController();
			controller.SetStamina(responseData.stamina_after);
			controller.SetPanzerSoul(responseData.vmoney_after);
		}
		this.m_requestCheck--;
	}

	/// <summary>ルーム作成リクエスト</summary>
	public void RequestPvdCreateRoom()
	{
		this.m_requestCheck++;
		RequestData_PvDCreateRoom requestData = new RequestData_PvDCreateRoom();
		requestData.rule_type = m_SceneParam.m_CreateRoleType;
		requestData.recruit_type = m_SceneParam.m_CreateRecruitType;
		requestData.password = m_SceneParam.m_Password;
		// The requested enemy id is sent here; ResponsePvdCreateRoom replaces m_DummyEnemyId with
		// the one the server returns.
		requestData.enemy_id = m_SceneParam.m_DummyEnemyId;

		HttpRequestManager.Request(HttpRequestDefine.PVD_CREATE_ROOM, requestData, ResponsePvdCreateRoom);
	}
	private void ResponsePvdCreateRoom(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_PvDCreateRoom responseData = response.GetResponseData<ResponseData_PvDCreateRoom>();
			this.m_SceneParam.m_BattleId = responseData.battle_id;
			this.m_SceneParam.m_DummyEnemyId = responseData.enemy_id;
			this.m_ServerData.m_EntryUserList = responseData.entry_users;
			CMNDebug.Log("create room. battle_id=" + this.m_SceneParam.m_BattleId);
		}

		// 通信結果保存
		this.m_ServerData.m_Response = response;
		this.m_requestCheck--;
	}
	#endregion
}
