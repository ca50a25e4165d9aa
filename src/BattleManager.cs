/*
 * Runs a two-side tank battle on a hex map through a chain of phases. NextTurn opens the operation
 * phase. Pressing ready gathers the player's move commands for the scene, and ApplyBattleCommand
 * then plays leader and team skills before the action phase, where Update steps every tank frame
 * by frame and pauses for queued destruction animations. After the action ends, FinishActionPhase
 * runs ailment-recovery skills and slip damage and loops back into NextTurn, unless a side is
 * wiped out or the turn limit ends the battle. All steps share the tank lists, the hex occupancy
 * map and m_CurrentPhase, and BattleTime.pause is set true at the start of every transition.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class BattleManager : DrariLia.CMNBehaviour<BattleManager>
{
	/// <summary>
	/// Number of caterpillar sound slots. PlayPanzerDriveSE counts every tank that starts driving
	/// but only gives a sound to counts below this value, so with 1 a single sound covers all
	/// driving tanks.
	/// </summary>
	private const int PANZER_DRIVE_SE_MAX = 1;

	/// <summary>
	/// Only ACTION and DESTROY have a per-frame function in m_UpdatePhaseFunc. NONE is set at the
	/// start of every transition, so Update does nothing while cut-ins and skills play, and RESULT
	/// stops the after-damage step from starting another turn.
	/// </summary>
	private enum Phase
	{
		NONE,
		OPERATION,	// 操作フェーズ開始.
		SKILL,		// スキル更新フェーズ開始.
		ACTION,		// アクションフェーズ更新開始.
		DESTROY,	// 戦車破壊演出.
		SKILL_AFTER,		// ダメージ後のスキル更新フェーズ開始.
		DESTROY_SLIP,			// 戦車破壊演出(スリップダメージによる破壊).
		RESULT,						// リザルトへ
	}

	/// <summary>
	/// Set to NONE at the start of each transition, and to OPERATION or ACTION only when the
	/// transition coroutine finishes. ApplyBattleCommand refuses commands unless it is NONE.
	/// </summary>
	private Phase m_CurrentPhase;
	/// <summary>
	/// Filled in Awake and looked up by m_CurrentPhase on each Update.
	/// </summary>
	private Dictionary<Phase, Action> m_UpdatePhaseFunc;	// フェーズの更新関数.

	// プレハブ
	[DisallowNullOrEmpty][DisplayName("戦車プレハブ")]			public GameObject	battlePanzerPrefab;			//	戦車プレハブ.
	[DisplayName("ダメージ数値プレハブ")][DisallowNullOrEmpty]	public GameObject	damagePopupPrefab;			//	ダメージ数値プレハブ.
	[DisplayName("MISS表示プレハブ")] [DisallowNullOrEmpty]		public GameObject	missPopupPrefab;			//	MISS表示プレハブ.
	[DisplayName("クリティカル表示プレハブ")][DisallowNullOrEmpty]public GameObject	criticalPopupPrefab;		//	クリティカル表示プレハブ.
	[DisplayName("バフ表示プレハブ")][DisallowNullOrEmpty]		public GameObject	buffPopupPrefab;			//	バフ表示プレハブ.
	[DisplayName("デバフ表示プレハブ")][DisallowNullOrEmpty]		public GameObject	debuffPopupPrefab;			//	デバフ表示プレハブ.
	[DisplayName("操作フェーズ開始カットインプレハブ")][DisallowNullOrEmpty] public GameObject cutinOperationPhasePrefab;
	[DisplayName("アクションフェーズカットインプレハブ")][DisallowNullOrEmpty] public GameObject cutinActionPhasePrefab;
	[DisplayName("HEXボタンプレハブ(チュートリアル用)")][DisallowNullOrEmpty] public GameObject hexButtonPrefab;

	// バトル状態(勝ち劣勢).
	private enum Situation
	{
		/// <summary>
		/// Chosen by CheckBattleSituation from the difference in survival ratios. It picks the BGM
		/// in NextTurn and the phase voice in the operation cut-in.
		/// </summary>
		Normal,
		Superior,
		Inferior,
	}

	// 破壊演出待ちデータ.
	private struct PanzerDestroyData
	{
		/// <summary>
		/// Queued by NotifyPanzerAttacked when a tank's life reaches zero and played in order by
		/// the destroy coroutines, which then clear the queue. The attacker is stored as received,
		/// null included.
		/// </summary>
		public Battle.BattlePanzer attacker;
		public Battle.BattlePanzer target;
	}

	// バトル状態.
	private Situation m_CurrentSituation;

	// ユーザの戦車オブジェクト一覧.
	private List<Battle.BattlePanzer>	m_AllObjectList;	// 全員.
	/// <summary>
	/// A tank sits in m_AllObjectList and in its side list while on the board. When it dies it is
	/// removed from both and appended to m_RetireList, and BattleContinue moves the player's
	/// retired tanks back into play.
	/// </summary>
	private List<Battle.BattlePanzer>	m_LeftObjectList;	// 左軍.
	private List<Battle.BattlePanzer>	m_RightObjectList;	// 右軍.
	private List<Battle.BattlePanzer>	m_RetireList;		// 戦列離脱(破壊されたの).
	/// <summary>
	/// Filled during battle updates and drained by InvokePanzerDestroy or InvokePanzerDestroySlip.
	/// </summary>
	private List<PanzerDestroyData>		m_WaitDestroyList;	// 破壊待機.

	// マップコントローラー.
	private MEMapControl		m_MapController;

	// 移動範囲検索.
	private MEMap.MEMapMoveRect	m_MapMoveRect;

	// 経路探索.
	private MEMap.MEMapTraceRoute	m_MapTraceRoute;

	// 戦車垣の親.
	private Transform		m_PanzerRoot;

	// バトルのクロック関連.
	private int				m_LastUpdateFrame;
	/// <summary>
	/// m_LastUpdateFrame is the next battle frame the action loop will process and is reset to 0
	/// when an action phase starts. m_IsBattleUpdate is true only while that loop runs, which makes
	/// isActionPhaseFinish read the live battle frame instead.
	/// </summary>
	private bool			m_IsBattleUpdate;

	/**/
	private Dictionary<Vector2, Battle.BattlePanzer> m_OccupyHexState;	// HEXの占有状態(中に戦車がいるかどうかを知るためのもの).

	/**/
	private Battle.BattlePanzer m_FocusPanzer;			// フォーカス中の戦車(NULL なら未フォーカス).
	/// <summary>
	/// Holds the focus across the skill and ailment phases, which clear it, and ChangePhaseAction
	/// restores it.
	/// </summary>
	private Battle.BattlePanzer m_PrevFocusPanzer;		// 直前にフォーカスしていた戦車.

	// 送信用バトルコマンド.
	private BattleCommandData				m_BattleCommandData;

	// ポップアップ用オブジェクトプール.
	private ObjectPool<DamagePopup>			m_DamagePopupPool;
	private ObjectPool<MissPopup>			m_MissPopupPool;
	private ObjectPool<CriticalPopup>		m_CriticalPopupPool;
	private ObjectPool<BuffPopup>			m_BuffPopupPool;
	/// <summary>
	/// Buff and debuff popups share the BuffPopup type but draw from separate pools built from
	/// different prefabs.
	/// </summary>
	private ObjectPool<BuffPopup>			m_DebuffPopupPool;

	// エフェクト管理.
	private ParticleEffectManager			m_EffectManager;

	// Header系UI.
	private BattleHeaderController			m_HeaderMenu;		// Header.

	// Operation系UI.
	private BattleOperationMenuController	m_OperationMenu;	// Operation.

	// CountDown系UI.
	private CountDownBattleTimeController	m_CountDownMenu;	// 時間をカウント.

	// スキル系UI.
	private BattleLeaderSkillMenuController	m_LeaderSkillMenu;	// リーダースキル.

	// 戦車操作UI.
	private BattleCourceArrowController		m_ArrowSelect;		// 移動方向矢印UI.

	// 座標選択.
	private BattleMinimapController			m_MiniMap;			// ミニマップUI.
	private CmnPanzerDetailMenuController	m_PanzerDetailMenu;	// 戦車詳細UI.
	private BattleMapDetailMenuController	m_MapDetailMenu;	// マップ詳細UI.

	// ポーズ.
	private BattlePauseMenuController		m_PauseMenu;		// ポーズUI.
	private OptionMenuDialogController		m_OptionMenu;		// オプションUI.

	// その他機能UI.
	private BattleAutoOrderController		m_CharaListLeft;	// 左軍オーダーUI.
	private BattleAutoOrderController		m_CharaListRight;	// 右軍オーダーUI.


	/// <summary>
	/// Parsed AI data cached by resource name, so tanks that share an AI file read it only once.
	/// </summary>
	private Dictionary<string,AI.AIInfo>		m_AIList;
	/// <summary>
	/// Result of the latest ReadAI call. Initialize reads it right after each ReadAI yields, so it
	/// has to be consumed before the next call overwrites it.
	/// </summary>
	private AI.AIInfo	m_AIData;

	// 各フェーズ開始前演出.
	private GameObject		m_CutinStartOperation;			//	操作フェーズ開始の演出.
	/// <summary>
	/// Each cut-in object is instantiated on first use and kept, and it is deactivated between
	/// plays.
	/// </summary>
	private Animation		m_CutinStartOperationAnim;
	private GameObject		m_CutinStartAction;				//	アクションフェーズ開始の演出.
	private Animation		m_CutinStartActionAnim;

	private Battle.SkillInvoke				m_SkillInvoke;		//	スキル発動管理.

	/// <summary>
	/// Looked up lazily by the destroy coroutines the first time they run.
	/// </summary>
	private Battle.PanzerDestroyInvoke		m_PanzerDestroyInvoke;	// 戦車破壊演出.

	// 戦車キャタピラ移動音.
	private List<DrariLia.SoundObject>		m_PanzerDriveSE;
	/// <summary>
	/// Count of tanks currently driving, raised by PlayPanzerDriveSE and lowered by
	/// StopPanzerDriveSE. It can exceed PANZER_DRIVE_SE_MAX, and it only indexes a sound slot while
	/// it is below that value.
	/// </summary>
	private int								m_CurrentDrivePanzer;

	// セーブデータ.
	private SDBattleData					m_SaveData;

	// サウンドのロード待ち.
	private List<Coroutine>					m_SoundLoadCoroutine = new List<Coroutine>();

	// マップコントローラー.
	public static MEMapControl mapControl
	{
		get
		{
			return Instance.m_MapController;
		}
	}

	// 操作フェーズ中かどうか.
	public static bool isOperationPhase
	{
		get
		{
			return Phase.OPERATION == Instance.m_CurrentPhase;
		}
	}

	// アクションフェーズの終了フレーム.
	public static int actionPhaseEndFrame
	{
		get
		{
			// The action-phase length is converted from seconds to milliseconds and then to battle
			// frames by BattleUtil.
			return BattleUtil.MilliSecToBattleFrame(Instance.m_CountDownMenu.actionPhaseSec * 1000);
		}
	}

	// アクションフェーズの時間が過ぎたかどうか.
	public static bool isActionPhaseFinish
	{
		get
		{
			// Inside Update_PhaseAction's frame loop the live battle frame is compared. Outside
			// the loop the last processed frame is used, so the answer matches what has actually
			// been simulated.
			if( Instance.m_IsBattleUpdate )
			{
				return BattleTime.currentBattleFrame > actionPhaseEndFrame;
			}
			return Instance.m_LastUpdateFrame > actionPhaseEndFrame;
		}
	}

	// 選択中の戦車.
	public static Battle.BattlePanzer selection
	{
		set
		{
			// Selection changes are ignored outside the operation phase.
			if( !isOperationPhase )
			{
				return;
			}

			// Null clears the selection on both sides and shows every tank normally again.
			if( null == value )
			{
				// 選択解除.
				foreach( var tmp in Instance.m_LeftObjectList )
				{
					tmp.selected = false;
					tmp.visibled = true;
				}
				foreach( var tmp in Instance.m_RightObjectList )
				{
					tmp.selected = false;
					tmp.visibled = true;
				}
			}
			else
			{
				// 同じ陣営はゴースト表示にする.
				List<Battle.BattlePanzer> list = Instance.GetPanzerList(value.group);
				// Every tank on the chosen tank's side becomes a hidden, unselected ghost, and
				// then only the chosen tank is shown and selected. The opposing side is left
				// untouched.
				foreach( var tmp in list )
				{
					tmp.visibled		= false;
					tmp.selected		= false;
					tmp.visibleGhost	= true;
				}
				value.visibled = true;
				value.selected = true;
			}
		}
	}

	// フォーカス中の戦車.
	public static Battle.BattlePanzer focus
	{
		get
		{
			return Instance.m_FocusPanzer;
		}
		set
		{
			Instance.m_FocusPanzer = value;
			// Only tanks still in m_AllObjectList are unfocused, so the dead-tank removal steps
			// clear focused themselves when they take a tank off the board.
			foreach( var tmp in Instance.m_AllObjectList )
			{
				tmp.focused = false;
			}
			if( null != value )
			{
				value.focused = true;
			}
		}
	}

	// 自陣営の戦車一覧.
	private List<Battle.BattlePanzer> myGroupList
	{
		get
		{
			// Both properties return the live list fields rather than copies, so a caller that
			// adds to or sorts the result changes m_LeftObjectList or m_RightObjectList. Any group
			// other than Left puts the user on the right side.
			return ( BattleData.GetGroup(LantaTec.RuntimeData.UserId) == Battle.Group.Left ) ? m_LeftObjectList : m_RightObjectList;
		}
	}

	// 相手陣営の戦車一覧.
	private List<Battle.BattlePanzer> opGroupList
	{
		get
		{
			return ( BattleData.GetGroup(LantaTec.RuntimeData.UserId) != Battle.Group.Left ) ? m_LeftObjectList : m_RightObjectList;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// フェーズ毎の更新関数のセット.
		m_UpdatePhaseFunc = new Dictionary<Phase, Action>();
		// Only these two phases are polled every frame. The other phases advance through
		// coroutines.
		m_UpdatePhaseFunc[Phase.ACTION] = Update_PhaseAction;
		m_UpdatePhaseFunc[Phase.DESTROY] = Update_PhaseDestroy;

		// ポップアップ繰り返し表示用オブジェクトプール.
		m_OccupyHexState	= new Dictionary<Vector2, Battle.BattlePanzer>();
		// Each pool starts with 10 instances. A popup goes back to its pool through its own
		// animation-finish callback.
		m_DamagePopupPool	= new ObjectPool<DamagePopup>();
		m_DamagePopupPool.Initialize(damagePopupPrefab, 10);
		m_MissPopupPool		= new ObjectPool<MissPopup>();
		m_MissPopupPool.Initialize(missPopupPrefab, 10);
		m_CriticalPopupPool = new ObjectPool<CriticalPopup>();
		m_CriticalPopupPool.Initialize(criticalPopupPrefab, 10);
		m_BuffPopupPool		= new ObjectPool<BuffPopup>();
		m_BuffPopupPool.Initialize(buffPopupPrefab, 10);
		m_DebuffPopupPool	= new ObjectPool<BuffPopup>();
		m_DebuffPopupPool.Initialize(debuffPopupPrefab, 10);
	}

	void Start()
	{

		// マップ.
		m_MapController	= this.GetComponentInChildren<MEMapControl>();
		m_MapMoveRect	= new MEMap.MEMapMoveRect();
		m_MapTraceRoute = new MEMap.MEMapTraceRoute(null, null);
        m_PanzerRoot = m_MapController.panzerRootTransform;

		m_AIList = new Dictionary<string, AI.AIInfo>();

		// エフェクト管理.
		m_EffectManager = GetComponent<ParticleEffectManager>();

		// スキル発動.
		m_SkillInvoke = this.GetComponentInChildren<Battle.SkillInvoke>();
	}

	/// <summary>
	/// Stores the UI controller that matches param.number as each linked prefab is instantiated,
	/// and ignores numbers it doesn't know. Apart from the minimap, each controller found is
	/// disabled right away and stays disabled until BattleStart or a phase enables it. Number 5
	/// also wires the ready button to OnNotifyOperationReady and searches inactive children for the
	/// leader-skill and pause controllers.
	/// </summary>
	public void NotifyCreateLinfPrefab( LinkPrefab.SendParam param )
	{
		switch( param.number )
		{
		case 1:
			m_CharaListLeft = param.gmo.GetComponent<BattleAutoOrderController>();
			if( null != m_CharaListLeft )
			{
				m_CharaListLeft.Disable();
			}
			break;
		case 2:
			m_CharaListRight = param.gmo.GetComponent<BattleAutoOrderController>();
			if( null != m_CharaListRight )
			{
				m_CharaListRight.Disable();
			}
			break;
		case 3:
			m_CountDownMenu = param.gmo.GetComponentInChildren<CountDownBattleTimeController>();
			if( null != m_CountDownMenu )
			{
				m_CountDownMenu.Disable();
			}
			break;
		case 4:
			m_MiniMap = param.gmo.GetComponentInChildren<BattleMinimapController>();
			break;
		case 5:
			m_OperationMenu = param.gmo.GetComponentInChildren<BattleOperationMenuController>();
			if( null != m_OperationMenu )
			{
				m_OperationMenu.clickReadyCallback = OnNotifyOperationReady;
				m_OperationMenu.Disable();
			}
			m_LeaderSkillMenu = param.gmo.GetComponentsInChildren<BattleLeaderSkillMenuController>(true)[0];
			if( null != m_LeaderSkillMenu )
			{
				m_LeaderSkillMenu.Disable();
			}
			m_PauseMenu = param.gmo.GetComponentsInChildren<BattlePauseMenuController>(true)[0];
			if( null != m_PauseMenu )
			{
				m_PauseMenu.Disable();
			}
			break;
		case 7:
			m_ArrowSelect = param.gmo.GetComponentInChildren<BattleCourceArrowController>();
			if( null != m_ArrowSelect )
			{
				m_ArrowSelect.Disable();
			}
			break;
		case 8:
			m_HeaderMenu = param.gmo.GetComponentInChildren<BattleHeaderController>();
			if( null != m_HeaderMenu )
			{
				m_HeaderMenu.Disable();
			}
			break;
		case 9:
			m_PanzerDetailMenu = param.gmo.GetComponentInChildren<CmnPanzerDetailMenuController>();
			if( null != m_PanzerDetailMenu )
			{
				m_PanzerDetailMenu.Disable();
			}
			break;
		case 10:
			m_MapDetailMenu = param.gmo.GetComponentInChildren<BattleMapDetailMenuController>();
			if( null != m_MapDetailMenu )
			{
				m_MapDetailMenu.Disable();
			}
			break;
		case 13:
			m_OptionMenu = param.gmo.GetComponentInChildren<OptionMenuDialogController>();
			if( null != m_OptionMenu )
			{
				m_OptionMenu.Disable();
			}
			break;
		default:
			break;
		}
	}

	// バトルの初期化.
	public IEnumerator Initialize(ResponseData_BattleInit data)
	{
		// Builds both sides from the init data, wires events and UI, and prepares the command and
		// save data. It finishes only after every voice and BGM load and the map texture change
		// have completed. If either side's user is missing it stops before any tank is spawned.
		BattleScene scene = DrariLia.SceneBase.Instance as BattleScene;

		// まだロード画面が表示されていて下から見えているので、ここで非表示にする.
		DrariLia.CMNBehaviour<AppSystem>.Instance.ShowLoading(false);

		m_AllObjectList		= new List<Battle.BattlePanzer>();
		m_LeftObjectList	= new List<Battle.BattlePanzer>();
		m_RightObjectList	= new List<Battle.BattlePanzer>();
		m_RetireList		= new List<Battle.BattlePanzer>();
		m_WaitDestroyList	= new List<PanzerDestroyData>();

		// One null slot per drive-sound channel. PlayPanzerDriveSE fills a slot the first time it
		// uses it.
		m_PanzerDriveSE			= new List<DrariLia.SoundObject>(PANZER_DRIVE_SE_MAX);
		m_CurrentDrivePanzer	= 0;
		for( int i = 0; i < PANZER_DRIVE_SE_MAX; ++i  )
		{
			m_PanzerDriveSE.Add(null);
		}

		// 移動範囲検索初期化.
		m_MapMoveRect.SetData(m_MapController.GetMapData());
		m_MapTraceRoute.SetMapData(m_MapController.GetMapData());

		// ミニマップ初期化.
		UIRoot root		= DrariLia.SceneBase.Instance.m_UIRoot;
		Vector2i mapsize = m_MapController.GetMapSize();
		m_MiniMap.Initialize(mapsize.x, mapsize.y, root.minimumWidth, root.minimumHeight, m_MapController.GetScale().x);

		// マップ上のHEX選択垣初期化.
		MEMapSelect mapSelect = m_MapController.GetComponentInChildren<MEMapSelect>();
		if( null != mapSelect )
		{
			Vector2i hexNum = m_MapController.GetHexNum();
			mapSelect.SetHexRect(0, 0, hexNum.x, hexNum.y);
		}

		// ユーザ各々の生成.
		BattleEntryUserData leftUser	= null;
		BattleEntryUserData rightUser	= null;
		// BattleData.GetGroup sorts each entry user to a side, and if two users map to the same
		// side the later one wins.
		foreach (var entry in data.entry_users)
		{
			if( BattleData.GetGroup(entry.user_id) == Battle.Group.Left )
			{
				// 左サイド.
				leftUser	= entry;
			}
			else if( BattleData.GetGroup(entry.user_id) == Battle.Group.Right )
			{
				// 右サイド.
				rightUser	= entry;
			}
		}

		// 左右が揃わない場合はエラー.
		if( leftUser == null || rightUser == null )
		{
			yield break;
		}

		// 自チーム味方戦車を配置.
		{
			// Start positions wrap by index, so with 3 player positions the fourth tank reuses
			// position 0.
			int idx = 0;
			List<MEMap.MEMapPosData> initPosList = m_MapController.GetPlayerPosData();
			int initPosListNum	= initPosList.Count;
			foreach (var tmp in leftUser.platoon_data)
			{
				GameObject go = CMNUtil.InstantiatePrefub(battlePanzerPrefab, "BattlePanzerL" + (idx + 1));
				go.transform.parent = m_PanzerRoot;
				go.transform.localScale = battlePanzerPrefab.transform.localScale;
				MEMap.MEMapPosData posData = initPosList[idx % initPosListNum];
				Vector2i hex = posData.pos;
				go.transform.localPosition = m_MapController.GetHex2Pos(hex);
				BattleMinimapIcon icon = m_MiniMap.CreateIcon(Battle.Group.Left);

				// 戦車初期化
				Battle.BattlePanzer obj = go.GetComponent<Battle.BattlePanzer>();
				obj.directionSelector = m_ArrowSelect;
				// Waits for this tank's AI to load and passes m_AIData straight into Initialize,
				// before the next tank's ReadAI can replace it.
				yield return StartCoroutine(ReadAI(tmp.ai_resource ));
				CMNDebug.Log("ai_file = " + tmp.ai_resource + ":userId = " + tmp.user_id + ":userId = " + tmp.tank_id);
				obj.Initialize(
					Battle.Group.Left,
				              tmp,
				              BattleUtil.GetDirectionFromAngle(posData.angle),
				              icon,
					m_AIData
				);

				// The tank's own damage and effect events report to this manager, and ailment
				// updates go to the same effect handler.
				obj.onDamageEvent += NotifyPanzerAttacked;
				obj.onUpdateEffectEvent += NotifyPanzerEffectUpdate;
				obj.onUpdateAilmentEvent += NotifyPanzerEffectUpdate;
				m_OccupyHexState[hex]		= obj;
				m_AllObjectList.Add(obj);
				m_LeftObjectList.Add(obj);

				// ボイス.
				GameObject voice_parent = new GameObject(go.name);
				voice_parent.transform.parent = mapControl.voiceRootTransform;
				if( null != obj.data && null != obj.data.crew_data )
				{
					foreach( BattleCrewData crew in obj.data.crew_data )
					{
						if( null == crew ) continue;
						BattleVoiceData voice_data = BattleData.GetVoiceData(crew.voice_group_id);
						if( null != voice_data
							&& !string.IsNullOrEmpty(voice_data.list_resource) )
						{
							// ボイスリスト読込。.
							Coroutine cor = StartCoroutine(scene.LoadVoiceList<BattleCharaVoiceList,object> (
								voice_data.list_resource, LantaTec.ECharaVoiceType.eBattle, voice_parent, false,
								( BattleCharaVoiceList _voice_list, object[] _params ) => { ((Battle.BattlePanzer)_params[0]).AddVoice(((BattleCrewData)_params[1]).position_no,_voice_list); },
								new object[] { obj, crew }
								));
							m_SoundLoadCoroutine.Add(cor);
						}
					}

				}

				++idx;
			}
		}

		// 自チーム敵戦車を配置.
		{
			int idx = 0;
			List<MEMap.MEMapPosData> initPosList = m_MapController.GetEnemyPosData();
			int initPosListNum	= initPosList.Count;
			foreach (var tmp in rightUser.platoon_data)
			{
				GameObject go = CMNUtil.InstantiatePrefub(battlePanzerPrefab, "BattlePanzerR" + (idx + 1));
				go.transform.parent = m_PanzerRoot;
				go.transform.localScale = battlePanzerPrefab.transform.localScale;
				MEMap.MEMapPosData posData = initPosList[idx % initPosListNum];
				Vector2i hex = posData.pos;
				go.transform.localPosition = m_MapController.GetHex2Pos(hex);
				BattleMinimapIcon icon = m_MiniMap.CreateIcon(Battle.Group.Right);

				Battle.BattlePanzer obj = go.GetComponent<Battle.BattlePanzer>();

				obj.directionSelector = m_ArrowSelect;
				yield return StartCoroutine(ReadAI(tmp.ai_resource ));
				CMNDebug.Log("ai_file = " + tmp.ai_resource + ":userId = " + tmp.user_id + ":userId = " + tmp.tank_id);
				obj.Initialize(
					Battle.Group.Right,
					tmp,
					BattleUtil.GetDirectionFromAngle(posData.angle),
					icon,
					m_AIData
				);

				obj.onDamageEvent += NotifyPanzerAttacked;
				obj.onUpdateEffectEvent += NotifyPanzerEffectUpdate;
				obj.onUpdateAilmentEvent += NotifyPanzerEffectUpdate;

				m_OccupyHexState[hex]		= obj;
				// Only right-side tanks have operation turned off here.
				obj.operationEnabled		= false;

				m_AllObjectList.Add(obj);
				m_RightObjectList.Add(obj);

				// ボイス.
				GameObject voice_parent = new GameObject(go.name);
				voice_parent.transform.parent = mapControl.voiceRootTransform;
				if( null != obj.data && null != obj.data.crew_data )
				{
					foreach( BattleCrewData crew in obj.data.crew_data )
					{
						if( null == crew ) continue;
						BattleVoiceData voice_data = BattleData.GetVoiceData(crew.voice_group_id);
						if( null != voice_data
							&& !string.IsNullOrEmpty(voice_data.list_resource) )
						{
							// ボイスリスト読込。.
							Coroutine cor = StartCoroutine(scene.LoadVoiceList<BattleCharaVoiceList,object> (
								voice_data.list_resource, LantaTec.ECharaVoiceType.eBattle, voice_parent, false,
								( BattleCharaVoiceList _voice_list, object[] _params ) => { ((Battle.BattlePanzer)_params[0]).AddVoice(((BattleCrewData)_params[1]).position_no,_voice_list); },
								new object[] { obj, crew }
							));
							m_SoundLoadCoroutine.Add(cor);
						}
					}
				}

				++idx;
			}
		}

		// Each side's order list forwards its icon clicks to the other list's OnClickEnemyList.
		m_CharaListLeft.SetData(m_LeftObjectList);
		m_CharaListLeft.onClickCharaIcon += m_CharaListRight.OnClickEnemyList;
		m_CharaListRight.SetData(m_RightObjectList);
		m_CharaListRight.onClickCharaIcon += m_CharaListLeft.OnClickEnemyList;

		m_SkillInvoke.Initialize(m_LeftObjectList, m_RightObjectList, data.team_skill_param);

		// チームリーダースキル情報取得.
		Battle.BattlePanzer leader = this.myGroupList.Find( x => x.isLeader );
		if( null != leader && null != leader.leaderChara )
		{
			m_LeaderSkillMenu.SetData(leader.leaderChara.leader_skill);
		}

		// ポーズメニューの初期化.
		m_PauseMenu.SetData(data);

		// 敵戦車クリックがコントロールできるように、両陣営をイベント登録.
		foreach (var my in m_AllObjectList)
		{
			// Every tank subscribes to each opposing tank's disabled-click and damage events. With
			// 3 tanks on each side, each of the two events gets 18 subscriptions in total.
			List<Battle.BattlePanzer> list = ( my.group == Battle.Group.Left ? m_RightObjectList : m_LeftObjectList );
			foreach (var enemy in list)
			{
				// クリック不能時イベント.
				enemy.onDisableClickEvent	+= my.OnEnemyClick;
				// ダメージと回復時イベント.
				enemy.onDamageEvent			+= my.OnEnemyDamaged;
			}
		}

		// エリアの先頭へ.
		m_MapController.SetMoving(myGroupList[0].transform.localPosition, 8.0f, null, true , true);

		// 先頭の戦車をフォーカス.
		focus = myGroupList[0];

		// ミニマップ消す.
		m_MiniMap.Disable();

		// ヘッダーの初期情報.
		if( null != m_HeaderMenu )
		{
			// The left user's name is shown as the player's name, with a text-table fallback when
			// it is empty. The right user's name is used as it is.
			m_HeaderMenu.userName			= string.IsNullOrEmpty(leftUser.user_name) ? DrariLia.TextData.GetText("Zalvanor", 900086) : leftUser.user_name;
			m_HeaderMenu.enemyName			= rightUser.user_name;
			m_HeaderMenu.leftPanzerMaxNum	= m_LeftObjectList.Count;
			m_HeaderMenu.leftPanzerNum		= m_LeftObjectList.Count;
			m_HeaderMenu.rightPanzerMaxNum	= m_RightObjectList.Count;
			m_HeaderMenu.rightPanzerNum		= m_RightObjectList.Count;

			// Drop items are shown only in single-player quests.
			m_HeaderMenu.dropItemVisibled = (Battle.RoomType.Quest_Single == BattleData.currentRoom);
		}

		// バトル戦車オブジェクトの初期化後に行う.
		int myGroupNum = myGroupList.Count;
		// One move entry per tank on the player's side. OnNotifyOperationReady resizes the array
		// when that count changes.
		m_BattleCommandData				= new BattleCommandData();
		m_BattleCommandData.user_id		= LantaTec.RuntimeData.UserId;
		m_BattleCommandData.move_data	= new BattleMoveData[myGroupNum];
		for (int i = 0; i < myGroupNum; ++i)
		{
			m_BattleCommandData.move_data[i] = new BattleMoveData();
		}

		m_BgmClip = new Dictionary<BGMType, AudioClip>();
		// Each situation BGM is loaded only when its name is set. ChangeBGM skips any type that is
		// missing from m_BgmClip.
		if( !string.IsNullOrEmpty(data.situation_bgm.normal) )
		{
			Coroutine cor = StartCoroutine( CMNResources.yieldLoad<AudioClip>(this,SoundSetting.PATH_BGM+data.situation_bgm.normal,
				( _audio )=>
				{
					m_BgmClip[BGMType.Normal] = _audio;
				}));
			m_SoundLoadCoroutine.Add(cor);
		}
		if (!string.IsNullOrEmpty(data.situation_bgm.superior))
		{
			Coroutine cor = StartCoroutine(CMNResources.yieldLoad<AudioClip>(this, SoundSetting.PATH_BGM + data.situation_bgm.superior,
				(_audio) =>
				{
					m_BgmClip[BGMType.Superior] = _audio;
				}));
			m_SoundLoadCoroutine.Add(cor);
		}
		if (!string.IsNullOrEmpty(data.situation_bgm.inferior))
		{
			Coroutine cor = StartCoroutine(CMNResources.yieldLoad<AudioClip>(this, SoundSetting.PATH_BGM + data.situation_bgm.inferior,
				(_audio) =>
				{
					m_BgmClip[BGMType.Inferior] = _audio;
				}));
			m_SoundLoadCoroutine.Add(cor);
		}
		if (!string.IsNullOrEmpty(data.situation_bgm.enemy_leader_skill))
		{
			Coroutine cor = StartCoroutine(CMNResources.yieldLoad<AudioClip>(this, SoundSetting.PATH_BGM + data.situation_bgm.enemy_leader_skill,
				(_audio) =>
				{
					m_BgmClip[BGMType.EnemySkill] = _audio;
				}));
			m_SoundLoadCoroutine.Add(cor);
		}

		// セーブデータ作成.
		if( !BattleData.multiPlay )
		{
			// Save data is built only outside multiplayer. Each PanzerData here wraps the live
			// tank, and SaveBattleData later refreshes it, matched by user and panzer id.
			m_SaveData = new SDBattleData();
			m_SaveData.appVersion			= ApplicationSetting.Version;
			m_SaveData.battleId				= data.battle_id;
			m_SaveData.currentTurn			= 0;
			foreach (var tmp in m_LeftObjectList)
			{
				SDBattleData.PanzerData sdPanzer = new SDBattleData.PanzerData();
				sdPanzer.data	= tmp;
				m_SaveData.leftPanzerList.Add(sdPanzer);
			}
			foreach (var tmp in m_RightObjectList)
			{
				SDBattleData.PanzerData sdPanzer = new SDBattleData.PanzerData();
				sdPanzer.data	= tmp;
				m_SaveData.rightPanzerList.Add(sdPanzer);
			}
		}

		// チュートリアル中はズーム出来ないようにする.
		if (BattleData.isTutorial)
		{
			m_MapController.SetScrollEnable(false);
			m_MapController.SetPinchEnable(false);
		}

		// 開始..
		m_CurrentPhase = Phase.NONE;
		BattleLogger.Begin(data.battle_id, leftUser, rightUser);

		// ボイス・BGMのロード待ち.
		if( null != m_SoundLoadCoroutine && m_SoundLoadCoroutine.Count > 0 ) {
			foreach( Coroutine cor in m_SoundLoadCoroutine ) {
				if( null != cor ) {
					yield return cor;
				}
			}
			m_SoundLoadCoroutine.Clear();
		}

		// マップタイルのロード待ち.
		yield return StartCoroutine (scene.WaitChangeTexture ());

		DrariLia.CMNBehaviour<AppSystem>.Instance.HideLoading(false);
	}

	// AIファイルを読んでバトル情報にセット.
	public IEnumerator ReadAI(string ai_resource )
	{
		// Leaves the loaded AI in m_AIData, or null when no resource is named, the file is missing
		// or parsing fails. Successful parses are cached in m_AIList by name. Failed ones are not
		// cached, so the same name is downloaded again on the next call.
		m_AIData	= null;

		if (ai_resource == null)
		{
			CMNDebug.Log("AIファイルが指定されていません、defaultで動作させます。");
			yield break;
		}
		else if (m_AIList.ContainsKey(ai_resource))
		{
			m_AIData	= m_AIList[ai_resource];
		}
		else
		{
			AI.AIReader aiReader = new AI.AIReader();
			byte[] bytes = null;
			yield return StartCoroutine(FileAccessor.DownloadFile(this, "AI/"+ai_resource, "bytes", ( _bytes ) => bytes = _bytes));

			if( bytes != null )
			{
				// ファイルが存在する場合
				m_AIData = aiReader.ReadAI(bytes);
				if (m_AIData == null)
				{
					CMNDebug.Log("AIファイルではありません");
				}
				else
				{
					// 読み込んだAIを登録.
					m_AIList.Add(ai_resource,m_AIData);
				}
			}
			else
			{
				CMNDebug.Log("AIファイルがありません、defaultで動作させます。");
			}
		}
	}

	// バトル初期化後に行う.
	//  autoNextTurn ... 自動でターンを経過させる.
	public void BattleStart(bool autoNextTurn = true)
	{
		// 次のターンに自動で繋げるかどうか.
		//  最初以外はタイミングが変わるので、コルーチンに移行してる際は切る.
		if( BattleData.currentTurn == 0 ) {
			// 独自に更新しているUIを更新.
			m_HeaderMenu.Enable();
			// All of this happens only while currentTurn is 0, so BattleResume zeroes the turn
			// before calling this method and restores it afterward.
			m_LeaderSkillMenu.Enable();
			m_PauseMenu		.Enable();
			m_CharaListLeft	.Enable();
			m_CharaListRight.Enable();
			m_OperationMenu	.Enable();

			// フェーズを進める.
			if( autoNextTurn ) {
				// BattleResume passes false, so no turn is started from here in that case.
				NextTurn();
			}
		}
	}

	// 移動・スキルのコマンドデータを適用.
	public void ApplyBattleCommand(BattleCommandData[] data_list)
	{
		// フェーズ切り替え中に呼ばれたら不正な状態なのでチェック.
		if (m_CurrentPhase != Phase.NONE)
		{
			// OnNotifyOperationReady leaves the phase at NONE while the command request is
			// outstanding, so any other phase means the commands arrived at the wrong time.
			CMNDebug.LogWarning("不明なフェーズ中にバトルコマンドを適用しようとした。 phase=" + m_CurrentPhase);
			return;
		}

		// A side uses its leader skill when any of its commands asks for it. Each move entry is
		// matched to a tank by user and panzer id among tanks still on the board, so a move for a
		// retired tank only logs a warning.
		bool useSkillLeft	= false;
		bool useSkillRight	= false;
		foreach( var tmp in data_list )
		{
			if( tmp.use_leader_skill )
			{
				Battle.Group group = BattleData.GetGroup( tmp.user_id );
				if( group == Battle.Group.Left){
					useSkillLeft	 = true;
				}else if( group == Battle.Group.Right ) {
					useSkillRight	 = true;
				}
			}
			BattleMoveData move;
			foreach (var data in tmp.move_data)
			{
				move = data;
				Battle.BattlePanzer target = m_AllObjectList.Find( x => ( x.userID == move.user_id ) && ( x.panzerID == move.panzer_id ) );
				if( null != target )
				{
					// 移動コマンドデータを適用..
					target.ApplyMoveCommandData(move);
				}
				else
				{
					CMNDebug.LogWarning("移動データの対象戦車が見つかりません。 user_id=" + tmp.user_id + " panzer_id=" + move.panzer_id );
				}
			}
		}

		// スキル更新フェーズ.
		ChangePhaseSkill( useSkillLeft, useSkillRight );
	}

	// アクションフェーズ終了.
	public void FinishActionPhase()
	{
		// 状態異常回復スキルフェーズ.
		ChangePhaseRecoverAilmentSkill();
	}

	// 次のターンへ.
	public void NextTurn()
	{
		// ターン進行.
		++BattleData.currentTurn;

		// ヘッダーの表示を更新.
		if( null != m_HeaderMenu )
		{
			m_HeaderMenu.currentTurn = BattleData.currentTurn;
		}
		// バトルログ.
		BattleLogger.PutTurnStartLog(BattleData.currentTurn);

		// 戦車の各ターン更新.
		foreach (var tmp in m_AllObjectList)
		{
			// The save below is taken after the turn counter and every tank's turn update have
			// both run.
			tmp.BattleTurnUpdate();
		}

		// ターン毎のデータを保存.
		SaveBattleData();

		// BGM切り替え.
		switch( CheckBattleSituation() )
		{
		// ChangeBGM returns early when that type is already playing, so calling it every turn
		// switches the music only when the situation changes.
		case Situation.Superior:
			ChangeBGM(BGMType.Superior);
			break;
		case Situation.Inferior:
			ChangeBGM(BGMType.Inferior);
			break;
		case Situation.Normal:
		default:
			ChangeBGM(BGMType.Normal);
			break;
		}

		// オートスキップで自動スキップできる場合は、操作フェーズをスキップする.
		if (m_PauseMenu.isSkip && 1 < BattleData.currentTurn && !BattleData.isTutorial)
		{
			// With auto-skip on, every turn after the first goes straight to
			// OnNotifyOperationReady outside tutorials, sending the tanks' stored commands without
			// an operation phase.
			OnNotifyOperationReady();
		}
		else
		{
			ChangePhaseOperation();
		}
	}

	// 戦車が向いている方向でのHEX座標から移動可能な範囲座標.
	public List<Vector2i> CalcMoveHexArea(Battle.BattlePanzer target)
	{
		// The tank's current hex info is cleared while the search runs and put back afterward. The
		// frame budget covers the whole action phase: an actionPhaseSec of 10 gives 10000 ms,
		// which BattleUtil converts to battle frames.
		MEMap.MEMapHex hex = target.parameter.currentHexInfo;
		target.parameter.currentHexInfo = null;
		float angle		= BattleUtil.GetAngleFromDirection( target.currentDirection );
		int battleFrame	= BattleUtil.MilliSecToBattleFrame(m_CountDownMenu.actionPhaseSec * 1000);
		List<Vector2i> list = m_MapMoveRect.SearchMoveRect(target.parameter.moveSpeed, target.parameter.rotateSpeed, target.parameter.hexAttribute, target.currentPos, angle, battleFrame);
		target.parameter.currentHexInfo = hex;
		return list;
	}

	// fromからtoまでのHEX経路座標で、コストが少ない経路.
	public List<Vector2i> HexTraceRoute(Battle.BattlePanzer target, Vector2i from, Vector2i to)
	{
		// Handles the current hex info the same way as CalcMoveHexArea. The route search uses the
		// tank's move and rotate speeds, its facing angle and its hex attributes.
		MEMap.MEMapHex hex = target.parameter.currentHexInfo;
		target.parameter.currentHexInfo = null;
		float angle = BattleUtil.GetAngleFromDirection(target.currentDirection);
		List<Vector2i> list = m_MapTraceRoute.GetRoute( from, to, target.parameter.moveSpeed, target.parameter.rotateSpeed, angle, target.parameter.hexAttribute );
		target.parameter.currentHexInfo = hex;
		return list;
	}

	public bool CheckObstacle(Vector2i from, Vector2i to)
	{
		return false;
	}

	// HEX座標移動可能チェックと占有状態更新.
	public bool CheckMoveHexEnable(Battle.BattlePanzer target, Vector2 from, Vector2 to)
	{
		// Returns true and moves the occupancy entry only when `to` is free and `from` is held by
		// target. If `to` is occupied, even by target itself, it returns false and changes
		// nothing. If `to` is free but `from` is not held by target, it logs a warning and also
		// returns false.
		if (false == m_OccupyHexState.ContainsKey(to))
		{
			// 誰も占めていないという前提.
			if (true == m_OccupyHexState.ContainsKey(from) && target == m_OccupyHexState[from])
			{
				// 前回の座標で自分が占有しているという条件に達していれば、今回分の更新をする.
				m_OccupyHexState.Remove(from);	// 前の情報を消す.
				m_OccupyHexState.Add(to, target);
				return true;
			}

			// 自分が占有してない場所にいった.
			CMNDebug.LogWarning("占有してないHEXに移動した状態.  target=" + target.name + " from=" +from + " to=" + to);
		}
		// 誰かが占有している事を示す.
		return false;
	}

	//
	public void SpawnPopup(Battle.BattlePanzer target, DamagePopup.PopupType type, int value)
	{
		// The popup is taken from the pool under the tank's transform and returned by its own
		// finish callback. That callback also clears itself, so a reused popup never runs an old
		// handler.
		DamagePopup popup = m_DamagePopupPool.Get(target.transform);
		popup.animationFinishCallback = () =>
		{
			m_DamagePopupPool.Pool(popup);
			popup.animationFinishCallback = null;
		};
		popup.PopupStart(type, value);
	}

	//
	public void SpawnPopupMiss(Battle.BattlePanzer target)
	{
		// Uses the same pooling pattern as SpawnPopup, with the miss pool.
		MissPopup popup = m_MissPopupPool.Get(target.transform);
		popup.animationFinishCallback = () =>
		{
			m_MissPopupPool.Pool(popup);
			popup.animationFinishCallback = null;
		};
		popup.PopupStart();
	}

	//
	public void SpawnPopupCritical(Battle.BattlePanzer target)
	{
		// Uses the same pooling pattern, with the critical pool.
		CriticalPopup popup = m_CriticalPopupPool.Get(target.transform);
		popup.animationFinishCallback = () =>
		{
			m_CriticalPopupPool.Pool(popup);
			popup.animationFinishCallback = null;
		};
		popup.PopupStart();
	}

	//
	public void SpawnPopupBuff(Battle.BattlePanzer target, string value)
	{
		BuffPopup popup = m_BuffPopupPool.Get(target.transform);
		popup.animationFinishCallback = () =>
		{
			m_BuffPopupPool.Pool(popup);
			popup.animationFinishCallback = null;
		};
		popup.PopupStart(value);
	}

	//
	public void SpawnPopupDebuff(Battle.BattlePanzer target, string value)
	{
		// Uses the debuff pool, which is separate from the buff pool even though both hold
		// BuffPopup.
		BuffPopup popup = m_DebuffPopupPool.Get(target.transform);
		popup.animationFinishCallback = () =>
		{
			m_DebuffPopupPool.Pool(popup);
			popup.animationFinishCallback = null;
		};
		popup.PopupStart(value);
	}

	// ランダムでボイスを再生
	public void PlayVoice( int voiceType, BattleCharaVoiceList.EVoicePriority priority, bool exclusion_dead = true )
	{
		// Picks a random tank on the player's side: only living ones, unless exclusion_dead is
		// false, in which case retired tanks are candidates too. Nothing plays when no tank
		// qualifies.
		Battle.BattlePanzer battlePanzer = SelectPanzerRandom( BattleData.GetGroup(LantaTec.RuntimeData.UserId),exclusion_dead );
		if( null != battlePanzer ) {
			battlePanzer.PlayVoice(voiceType, priority);
		}
	}

	// リーダーのボイスを再生
	public void PlayVoiceLeader( int voiceType, BattleCharaVoiceList.EVoicePriority priority, bool exclusion_dead = true )
	{
		// Only tanks still on the board are searched, so once the leader has moved to the retire
		// list it is not found and nothing plays.
		List<Battle.BattlePanzer> list = GetPanzerList( BattleData.GetGroup(LantaTec.RuntimeData.UserId) );
		if( null == list ) return;

		Battle.BattlePanzer battlePanzer = null;
		foreach( var tmp in list ) {
			if( tmp.isLeader ) {
				battlePanzer = tmp;
				break;
			}
		}
		if( null != battlePanzer ) {
			if( exclusion_dead && battlePanzer.isDead ) return;	//	死んだら喋らない～.
			battlePanzer.PlayVoice(voiceType, priority, LantaTec.ESeatType.eCaptain );
		}
	}

	// フォーカス戦車の選定.
	public void SetFocus(Battle.Group group, int team_no, bool open_menu)
	{
		List<Battle.BattlePanzer> list = GetPanzerList(group);
		if (null == list)
		{
			return;
		}

		Battle.BattlePanzer panzer	= null;
		// team_no is 1-based: 1 selects list[0], while 0 or a number past the end of the list
		// clears the focus.
		int index	= team_no - 1;
		if (0 <= index && list.Count > index )
		{
			panzer	= list[index];
		}

		// フォーカス処理.
		bool operationEnable = false;
		// Without open_menu, the tank's operationEnabled is forced false while focus is assigned
		// and restored right after, so the assignment sees a tank that can't be operated. With
		// open_menu the flag keeps its current value.
		if( (null != panzer) && (open_menu == false) )
		{
			operationEnable = panzer.operationEnabled;
			panzer.operationEnabled = false;
		}
		focus	= panzer;
		if( (null != panzer) && (open_menu == false ) )
		{
			panzer.operationEnabled = operationEnable;
		}
	}

	// 中断からの再開.
	public IEnumerator BattleContinue(System.Action<bool> finishCallback)
	{
		// Rebuilds the player's left side for a continue. Retired left tanks go back into the live
		// left list, sorted by order_no, and are respawned at start positions; right tanks are
		// moved to positions chosen by order_no. A new turn begins once the camera move completes
		// or 1.5 seconds pass. When the player is not on the left, finishCallback gets false and
		// nothing changes.
		Battle.Group myGroup = BattleData.GetGroup(LantaTec.RuntimeData.UserId);

		// 自分が左軍以外なはずがないのでエラー.
		if (myGroup != Battle.Group.Left)
		{
			CMNDebug.Log("continue, but player group not \"Left\".");
			if( null != finishCallback )
			{
				finishCallback(false);
			}
			yield break;
		}

		// 配置開始.
		List<Battle.BattlePanzer> list = this.myGroupList;	// 左軍こっちに送る.

		// 退避配列.
		List<Battle.BattlePanzer> retire = new List<Battle.BattlePanzer>(m_RetireList.Count);
		foreach (var tmp in m_RetireList)
		{
			if (tmp.group == myGroup)
			{
				list.Add(tmp);
			}
			else
			{
				retire.Add(tmp);
			}
		}
		// 編成順に並べ替え.
		list.Sort((a, b) => a.data.order_no - b.data.order_no);
		// Only right-side tanks stay retired.
		m_RetireList.Clear();
		m_RetireList.AddRange(retire);	// 再格納.

		// 左軍の再配置.
		m_OccupyHexState.Clear();
		// The occupancy map and the all-tanks list are rebuilt from scratch below, left side
		// first, then right.
		m_AllObjectList.Clear();

		int idx = 0;
		List<MEMap.MEMapPosData> initPosList = m_MapController.GetPlayerPosData();
		int initPosListNum = initPosList.Count;
		foreach (var tmp in list)
		{
			MEMap.MEMapPosData posData = initPosList[idx % initPosListNum];
			Vector2i hex = posData.pos;
			BattleMinimapIcon icon = m_MiniMap.CreateIcon(Battle.Group.Left);
			tmp.gameObject.transform.localPosition = m_MapController.GetHex2Pos(hex);
			tmp.Respawn(BattleUtil.GetDirectionFromAngle(posData.angle), icon);
			tmp.parameter.UpdateBuff(tmp);

			m_AllObjectList.Add(tmp);
			m_OccupyHexState[hex] = tmp;

			++idx;
		}
		m_CharaListLeft.Repaint();

		// 右軍の配置.
		idx = 0;
		initPosList		= m_MapController.GetEnemyPosData();
		initPosListNum	= initPosList.Count;
		foreach (var tmp in opGroupList)
		{
			// The right side picks its start position from each tank's order_no rather than its
			// list index, wrapped by the position count. For example, order_no 5 with 4 positions
			// uses position 1.
			idx					= tmp.data.order_no;

			MEMap.MEMapPosData posData = initPosList[idx % initPosListNum];
			Vector2i hex = posData.pos;
			tmp.CorrectPosition( hex, BattleUtil.GetDirectionFromAngle( posData.angle), false );
			tmp.parameter.UpdateBuff(tmp);

			m_OccupyHexState[hex]	= tmp;
			m_AllObjectList.Add(tmp);	// スタート位置の戦車を更新対象へ.
		}

		// エリアの先頭へ.
		bool finished	= false;
		float start		= Time.time;
		// Waits for the camera-move callback, for at most 1.5 seconds of Time.time.
		float waitMax	= 1.5f;
		m_MapController.SetMoving(list[0].transform.localPosition, 8.0f, () => { finished = true; }, true, true);

		if( null != m_HeaderMenu )
		{
			m_HeaderMenu.leftPanzerNum	= list.Count;
			m_HeaderMenu.Enable();
		}
		m_CountDownMenu.Enable();

		// リーダースキル情報を再設定.
		Battle.BattlePanzer leader = myGroupList.Find( x => x.isLeader );
		if( null != leader && null != leader.leaderChara )
		{
			m_LeaderSkillMenu.SetData(leader.leaderChara.leader_skill);
			m_LeaderSkillMenu.buttonEnabled = false;
		}
		// Auto-skip is turned off, so the continued battle starts with a normal operation phase.
		m_PauseMenu.isSkip = false;

		// カメラ移動の完了を待つ(最大待ち時間あり).
		while( !finished && Time.time - start < waitMax )
		{
			yield return 0;
		}

		m_MapController.SetPinchEnable(true);
		NextTurn();

		if( null != finishCallback )
		{
			finishCallback(true);
		}
	}

	// スキル実行からの再開.
	public IEnumerator BattleResume()
	{
		// フレンド画面の準備を先に要求しておく.
		DrariLia.CMNBehaviour<FrontMenu>.Instance.RequestFrontMenuInit();
		// Restores a single-player battle from the stored SDBattleData: positions, gauges, effects
		// and ailments for living tanks, retirement for dead ones, header counts and drop items,
		// then the turn number. It starts no turn itself, because BattleStart is called with
		// false.
		m_SaveData = SaveDataAccessor<SDBattleData>.Data;

		// 再開なので配置をやり直す.
		m_OccupyHexState.Clear();
		// 左軍は配列から外れてるかもしれないので、左軍情報を元に調整する.
		foreach (var sdPanzer in m_SaveData.leftPanzerList)
		{
			// After the occupancy map is cleared, PanzerResume lets each living tank from the save
			// claim its saved hex again.
			if (false == PanzerResume(sdPanzer, m_LeftObjectList))
			{
			}
		}
		// 右軍も一応調整する.
		foreach (var sdPanzer in m_SaveData.rightPanzerList)
		{
			if (false == PanzerResume(sdPanzer, m_RightObjectList))
			{
			}
		}

		// エリアの先頭へ.
		if( myGroupList.Count > 0 )
		{
			m_MapController.SetMoving(myGroupList[0].transform.localPosition, 8.0f, null, true , true);
		}

		if (null != m_HeaderMenu)
		{
			m_HeaderMenu.leftPanzerNum	=	m_LeftObjectList.Count;
			m_HeaderMenu.rightPanzerNum	=	m_RightObjectList.Count;
			foreach (var drop in BattleData.getDropItems)
			{
				m_HeaderMenu.AddDropItemNum(drop);
			}
		}

		// BattleStart only enables the UI while the turn is 0, so the turn is zeroed here and
		// restored further down.
		BattleData.currentTurn	= 0;

		// 通常のバトル開始処理.
		BattleStart(false);	// 自動ターン進行を止める.

		yield return null;	// カメラエリアの移動や、戦車の登録を待つ用.

		// 再描画.
		m_CharaListLeft.Repaint();
		m_CharaListRight.Repaint();

		//ゲージ調整.
		m_LeaderSkillMenu.AddSkillGauge(m_SaveData.leaderSkillGaugeCount, m_PauseMenu.isSkip);
		Battle.BattlePanzer leader = myGroupList.Find( x => x.isLeader );
		if( null == leader )
		{
			m_LeaderSkillMenu.DisableSkillButton();
		}
		else
		{
			if( !leader.isDead && leader.parameter.CheckLeaderSkillLimit() ) {
				m_LeaderSkillMenu.LimitSkillButton();
			}
		}

		//	NPCのスキルゲージ復帰.
		BattleData.npcSkillGauge	= m_SaveData.npcLeaderSkillGaugeCount;

		// ターン数を復元.
		if( !m_SaveData.isContinue ) {
			// NextTurn saves after incrementing, so a regular save holds the turn it was taken in.
			// One is subtracted so that the next increment lands on that turn again; a saved 4
			// restores 3. A save made for a continue keeps its number, and a value of 0 or less
			// becomes 0.
			BattleData.currentTurn	= ( 0 < m_SaveData.currentTurn ) ? m_SaveData.currentTurn-1 : 0;
		}else{
			BattleData.currentTurn	= ( 0 < m_SaveData.currentTurn ) ? m_SaveData.currentTurn : 0;
		}

		// フェーズを進める前に、存在するならフレンド画面の準備が終わっているのを待つ.
		yield return StartCoroutine( DrariLia.CMNBehaviour<FrontMenu>.Instance.RequestWait() );

		UserInfoController ctrl = FrontMenu.GetUserParamController();
		if( null != ctrl )
		{
			// Once the front menu is ready, the player's real money is copied into BattleData.
			BattleData.virtualMoney	= ctrl.UserParam.real_money;
		}
	}

	// 再開時のセーブ情報を見て戦車を調整する.
	private bool PanzerResume(SDBattleData.PanzerData sdPanzer, List<Battle.BattlePanzer> list)
	{
		// Returns false only when no tank in list matches the saved user and panzer id.
		Battle.BattlePanzer target = list.Find(x => (x.userID == sdPanzer.user_id) && (x.panzerID == sdPanzer.panzer_id));
		if (null == target)
		{
			CMNDebug.LogWarning(string.Format("failed find savedata panzer(L). user={0} panzer={1}", sdPanzer.user_id, sdPanzer.panzer_id));
			return false;
		}

		// まだ生きてるなら現在のHP、ステータス異常を復元する.
		if (0 < sdPanzer.current_hp)
		{
			//位置情報とゲーム内でのHPを戦車の初期値に適応させる.
			target.CorrectPosition(sdPanzer.current_pos, (Battle.Direction) sdPanzer.current_dir, true);
			target.RestoreGauge(sdPanzer.current_hp, sdPanzer.attack_frame);
			target.defeatNum				=	sdPanzer.defeat_count;
			// A living tank claims its saved hex again.
			m_OccupyHexState[sdPanzer.current_pos] = target;

			//	エフェクト効果.
			if (null != sdPanzer.effect_list && 0 < sdPanzer.effect_list.Length)
			{
				for (int i = 0; i < sdPanzer.effect_list.Length; i++)
				{
					int effectId		= sdPanzer.effect_list[i].effect_id;
					// Saved turn counts are lowered by one before the effect is added again, so a
					// current_turn of 3 is passed as 2. Ailments below are handled the same way.
					int currentTurn		= sdPanzer.effect_list[i].current_turn - 1;
					int currentNum		= sdPanzer.effect_list[i].current_num;
					target.parameter.AddEffect(target, effectId, currentTurn, currentNum, false);
				}
			}

			//	状態異常.
			if (null != sdPanzer.ailment_list && 0 < sdPanzer.ailment_list.Length)
			{
				for (int i = 0; i < sdPanzer.ailment_list.Length; i++)
				{
					int effectId		= sdPanzer.ailment_list[i].effect_id;
					int currentTurn		= sdPanzer.ailment_list[i].current_turn - 1;
					int currentNum		= sdPanzer.ailment_list[i].current_num;
					target.parameter.AddAilment(target, effectId, currentTurn, currentNum, false);
				}
			}
		}
		else
		{
			// 戦線離脱の処理を行う.
			BattleData.currentTurn = sdPanzer.defeat_turn;
			// A dead tank is recorded as defeated at its saved frame, then taken off the board
			// into m_RetireList and deactivated. currentTurn is set to the saved defeat turn
			// before AddDefeatPanzerData, and BattleResume overwrites it later.
			BattleData.AddDefeatPanzerData(target, sdPanzer.defeat_frame);
			target.defeatNum				=	sdPanzer.defeat_count;
			target.parameter.currentLife	= 0;
			list.Remove(target);
			m_AllObjectList.Remove(target);
			m_RetireList.Add(target);
			target.gameObject.SetActive(false);
		}

		return true;
	}

	// リザルトAPIに送る自陣戦車のデータを作成する.
	public BattleResultAlivePanzerData[] CreateAlivePanzerData(Battle.Group group )
	{
		// リストアップ.
		List<Battle.BattlePanzer> list = new List<Battle.BattlePanzer>(m_AllObjectList.Capacity);
		// Collects the group's on-board tanks followed by its retired ones, so destroyed tanks are
		// reported with their life rather than left out. Negative life is clamped, so -15 from
		// slip damage is sent as 0.
		var enemyList = GetPanzerList(group);
		foreach(var tmp in enemyList )
		{
			if( tmp.group == group ) {
				list.Add(tmp);
			}
		}
		foreach( var tmp in m_RetireList ) {
			if( tmp.group == group ) {
				list.Add( tmp );
			}
		}

		// 作成.
		int listNum = list.Count;
		var data			= new BattleResultAlivePanzerData[listNum];
		for( int i = 0; i < listNum; ++i ) {
			Battle.BattlePanzer tmp	= list[i];
			BattleResultAlivePanzerData alive	=new BattleResultAlivePanzerData();
			alive.user_id		=	(int)tmp.userID;
			alive.tank_id		=	tmp.data.tank_id;
			alive.hp_current	=	tmp.parameter.currentLife;
			alive.defeat_count	=	tmp.defeatNum;
			if( 0 > alive.hp_current ) {
				// スリップダメージで-になる可能性.
				alive.hp_current	= 0;
			}
			data[i]				=	alive;
		}

		return data;
	}

	// 戦車の詳細UIを開く.
	public void OpenPanzerDetailMenu(Battle.BattlePanzer target)
	{
		// The detail menus open only during the operation phase, each with a half-transparent
		// black background.
		if( isOperationPhase 
			&& null != m_PanzerDetailMenu ) {
			m_PanzerDetailMenu.SetData(target);
			m_PanzerDetailMenu.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
			m_PanzerDetailMenu.Open();
		}
	}

	// Mapの詳細UIを開く.
	public void OpenMapDetailMenu(MEMap.MEMapHex _hexInfo)
	{
		if (isOperationPhase
			&& null != _hexInfo
			&& null != m_MapDetailMenu)
		{
			m_MapDetailMenu.SetData(_hexInfo);
			m_MapDetailMenu.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
			m_MapDetailMenu.Open();
		}
	}

	// オプションUIを開く.
	public void OpenOptionMenu()
	{
		// Unlike the detail menus, the option menu opens in any phase.
		if( null != m_OptionMenu )
		{
			m_OptionMenu.SetData(OptionMenuDialogController.eOptionType.eBattle, null );
			m_OptionMenu.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
			m_OptionMenu.Open();
		}
	}

	// 戦車が攻撃を受けた際の通知.
	public void NotifyPanzerAttacked(Battle.BattlePanzer target, Battle.BattlePanzer attacker)
	{
		// 攻撃した側のリーダースキルゲージを加算.
		if (null != attacker)
		{
			// An attacker on the player's side adds one to the player's leader gauge per hit. An
			// attacker with user id 0, the id CreateAIBattleCommand gives AI commands, adds to the
			// NPC gauge instead. A tank whose life is at or below zero loses its hex, drops focus
			// and is queued for the destruction animation.
			if (attacker.group == BattleData.GetGroup(LantaTec.RuntimeData.UserId) )
			{
				m_LeaderSkillMenu.AddSkillGauge(1, m_PauseMenu.isSkip);
			}
			else if (attacker.userID == 0)
			{
				BattleData.npcSkillGauge++;
			}
		}

		// 死んだら戦線から外す.
		if (null != target && target.parameter.currentLife <= 0)
		{
			// The loop breaks right after Remove, so enumeration never continues over the changed
			// dictionary.
			foreach (var hexKey in m_OccupyHexState.Keys)
			{
				if (target == m_OccupyHexState[hexKey])
				{
					m_OccupyHexState.Remove(hexKey);
					break;
				}
			}

			// ステータスUIのフォーカスを自動解除.
			if (target == m_FocusPanzer)
			{
				focus = null;
			}

			// 破壊演出リストを追加(演出のコルーチンは大本のループ外で分けて呼び出す).
			PanzerDestroyData data;
			data			= new PanzerDestroyData();
			data.attacker	= attacker;
			data.target		= target;
			// The destruction is only queued here. Update_PhaseAction sees that the queue is not
			// empty and switches to the DESTROY phase.
			m_WaitDestroyList.Add(data);

			// リーダーが死んだ場合はスキルボタンを無効にする
			if ( BattleData.GetGroup(LantaTec.RuntimeData.UserId) == target.group && target.isLeader)
			{
				m_LeaderSkillMenu.DisableSkillButton();
			}
		}
	}

	// 戦車のスキル効果が発動、もしくは解除された際の通知.
	public void NotifyPanzerEffectUpdate( Battle.BattlePanzer target )
	{
		// リーダーならスキルボタンに通知.
		if( false == target.isDead && BattleData.GetGroup(LantaTec.RuntimeData.UserId) == target.group && target.isLeader)
		{
			// Only a living leader on the player's side affects the skill button. At its limit the
			// button is marked limited. Otherwise the skill data is refreshed and the button stays
			// disabled until ChangePhaseOperationCore enables it again.
			if( target.parameter.CheckLeaderSkillLimit() ) {
				m_LeaderSkillMenu.LimitSkillButton();
			}else{
				m_LeaderSkillMenu.SetData(target.leaderChara.leader_skill);
				//	スキル情報を更新した直後は押せないようにしておく.
				m_LeaderSkillMenu.buttonEnabled = false;
			}
		}
	}

	// 戦車の状態異常が発動、もしくは解除された際の通知.
	public void NotifyPanzerAilmentUpdate( Battle.BattlePanzer target )
	{
		NotifyPanzerEffectUpdate(target);
	}

	// エフェクト再生.
	public ParticleEffectManager.EffectData PlayEffect(string effectName, Battle.BattlePanzer target, float posOfsScale = 0.0f)
	{
		Vector3 pos = Vector3.zero;

		// A zero scale gives no offset. Otherwise the effect shifts right by half the tank width
		// times the scale, so a width of 4 and a scale of 0.5 give 1 unit.
		if (false == Mathf.Approximately(0.0f, posOfsScale))
		{
			pos = Vector3.right * (target.width / 2) * posOfsScale;
		}

		return m_EffectManager.CreateEffect(effectName, target.effectParent, pos);
	}

	// 戦車キャタピラ移動音.
	public void PlayPanzerDriveSE()
	{
		// Counts each tank that starts driving. Only starts while the count is below
		// PANZER_DRIVE_SE_MAX touch a sound: the slot's sound is created through
		// SoundPlayer.PlaySe on first use and played again after that.
		if( m_CurrentDrivePanzer < PANZER_DRIVE_SE_MAX )
		{
			if( null == m_PanzerDriveSE[m_CurrentDrivePanzer] )
			{
				DrariLia.SoundData data = DrariLia.SoundManager.GetSoundData("panzer_drive", DrariLia.SoundType.SE);
				if (null != data)
				{
					m_PanzerDriveSE[m_CurrentDrivePanzer] = SoundPlayer.PlaySe(data.clip, data.volume, true, 128);
				}
			}
			else
			{
				m_PanzerDriveSE[m_CurrentDrivePanzer].Play();
			}
		}
		m_CurrentDrivePanzer++;
	}

	// 戦車キャタピラ移動音.
	public void StopPanzerDriveSE()
	{
		// With a limit of 1, three driving tanks bring the count to 3. The first two stops only
		// lower it to 2 and 1, and the sound stops when the last tank stops and the count returns
		// to 0.
		m_CurrentDrivePanzer--;
		if( 0 <= m_CurrentDrivePanzer
			&& m_CurrentDrivePanzer < PANZER_DRIVE_SE_MAX
			&& null != m_PanzerDriveSE[m_CurrentDrivePanzer] )
		{
			m_PanzerDriveSE[m_CurrentDrivePanzer].Stop();
		}
	}

	// 戦車キャタピラ移動音.
	public void StopAllPanzerDriveSE()
	{
		foreach( DrariLia.SoundObject sound in m_PanzerDriveSE )
		{
			if( (null != sound) && (true == sound.IsPlaying) )
			{
				sound.Stop();
			}
		}
		// Resets the driving count after stopping every sound, so the next PlayPanzerDriveSE
		// starts again from slot 0.
		m_CurrentDrivePanzer = 0;
	}

	public void PauseAllPanzerDriveSE()
	{
		foreach( DrariLia.SoundObject sound in m_PanzerDriveSE )
		{
			if( (null != sound) && (true == sound.IsPlaying) )
			{
				sound.Pause();
			}
		}
	}

	public void ResumeAllPanzerDriveSE()
	{
		// Resumes only slots that were in use, up to the count capped at PANZER_DRIVE_SE_MAX. With
		// 0 tanks driving nothing resumes, and with 3 driving only slot 0 resumes.
		int num = (PANZER_DRIVE_SE_MAX <= m_CurrentDrivePanzer ) ? PANZER_DRIVE_SE_MAX : m_CurrentDrivePanzer;
		for( int i = 0; i < num; ++i )
		{
			var sound = m_PanzerDriveSE[i];
			if( null != sound )
			{
				sound.Play();
			}
		}
	}

	// アクションの各フェーズでのチュートリアル.
	public void PlayTutorial( int step )
	{
		// Only steps 2003 and 3003 have an operation tutorial here, and only when
		// BattleData.IsTutorial accepts the step. Any other step just logs a warning.
		if( BattleData.IsTutorial(step) )
		{
			switch( step )
			{
			case 2003: StartCoroutine( PlayTutorial_First_Operation1_3() );	break;
			case 3003: StartCoroutine( PlayTutorial_Secont_Operation1_3() );	break;
			default: CMNDebug.LogWarning( "not implement tutorial step=" + step ); break;
			}
		}
	}

	//チュートリアル1-3(2-3).
	private IEnumerator PlayTutorial_First_Operation1_3()
	{
		// Each tutorial plays its script, points the tap arrow at the ready button and then
		// advances the tutorial step.
		TutorialManager mng	= TutorialManager.Load();
		yield return StartCoroutine( mng.Play( "battle_first_operation1_3" ) );
		mng.DisplayClickArrow( m_OperationMenu.readyButtonObj, TutorialTapArrow.EType.eLeft );

		BattleData.NextTutorialStep();
	}
	//チュートリアル2-3(3-3).
	private IEnumerator PlayTutorial_Secont_Operation1_3()
	{
		TutorialManager mng	= TutorialManager.Load();
		yield return StartCoroutine( mng.Play( "battle_second_operation1_3" ) );
		mng.DisplayClickArrow( m_OperationMenu.readyButtonObj, TutorialTapArrow.EType.eLeft );

		BattleData.NextTutorialStep();
	}

	// フェーズ別の更新.
	private void Update()
	{
		// Does nothing until Initialize has created the tank lists. After that it runs the current
		// phase's function, if it has one, and keeps the minimap view in step with the camera.
		if (null == m_AllObjectList)
		{
			return;
		}

		// フェーズの更新.
		if (m_UpdatePhaseFunc.ContainsKey(m_CurrentPhase))
		{
			m_UpdatePhaseFunc[m_CurrentPhase].Invoke();
		}

		// ミニマップの更新.
		m_MiniMap.SetViewAreaPosition(m_MapController.GetPosition());
	}

	/// <summary>
	/// While battle time runs, catches up on every battle frame from m_LastUpdateFrame up to the
	/// current one. frameOffset is the distance to the current frame: going from 10 to 13, the loop
	/// runs i = 10, 11, 12 with offsets -2, -1, 0. After the action time, frames run move-only, and
	/// the phase end is checked only on a frame where no tank reports an update.
	/// </summary>
	private void Update_PhaseAction()
	{
		if( !BattleTime.isStop ) {
			int frame	= BattleTime.currentBattleFrame;
			int waitFrame = BattleUtil.MilliSecToBattleFrame( m_CountDownMenu.actionPhaseSec * 1000 );
			m_IsBattleUpdate = true;

			for( int i = m_LastUpdateFrame; i < frame; ++i )
			{
				BattleTime.frameOffset	= ( i + 1 ) - frame;
				bool isWaitFrame		= ( BattleTime.currentBattleFrame > waitFrame );
				bool isUpdated			= BattleObjectUpdate( isWaitFrame );

				// 破壊された戦車がある場合.
				if( 0 < m_WaitDestroyList.Count && m_CurrentPhase == Phase.ACTION  ) {
					// 一端描画完了までループを抜ける.
					BattleTime.pause	= true;

					// 破壊演出フェーズへ移動しておく.
					m_CurrentPhase		= Phase.DESTROY;

					// 次のループ開始から始める.
					frame				= i+1;
					// A death pauses battle time and switches to DESTROY. Setting frame to i + 1
					// makes the next run start right after the frame that caused it.
					break;
				}

				// Once the action time is over and nothing moved this frame, the finish check may
				// end the phase or the battle. If the phase changed, processing stops after this
				// frame.
				if( isWaitFrame && !isUpdated ) {
					// 終了チェック.
					CheckActionPhaseFinish();
					if( m_CurrentPhase != Phase.ACTION ) {
						// 終わったなら終わった.
						frame = i + 1;
						break;
					}
				}
			}
			BattleTime.frameOffset	= 0;
			m_LastUpdateFrame = frame;
			m_IsBattleUpdate	= false;

			// エリアの更新.
			if( null != m_FocusPanzer )
			{
				// The camera follows the focused tank on every update.
				m_MapController.SetMoving(m_FocusPanzer.transform.localPosition, 8.0f, null, false, true );
			}

			// 移動音のピッチをバトルスピードに合わせる.
			foreach( DrariLia.SoundObject sound in m_PanzerDriveSE )
			{
				if( (null != sound) && (true == sound.IsPlaying ) )
				{
					// The drive-sound pitch follows battle speed: 1.15 at double speed, 0.85 at
					// slow speed and 1.0 otherwise.
					sound.Audio.pitch	= BattleData.doubleSpeed ? 1.15f : (BattleData.slowSpeed ? 0.85f : 1.0f );
				}
			}
		}
	}

	/// <summary>
	/// Starts the destruction coroutine and moves to NONE at the same time, so the next Update does
	/// not start it again. The coroutine itself returns the phase to ACTION.
	/// </summary>
	private void Update_PhaseDestroy()
	{
		// 戦車破壊演出待ちは、中断中なのでフレーム経過はしていない.
		StartCoroutine(InvokePanzerDestroy());
		m_CurrentPhase = Phase.NONE;
	}

	// 戦車の更新.
	//  moveOnly = true の場合、移動のみ.
	private bool BattleObjectUpdate( bool moveOnly )
	{
		// Runs BattleUpdate on every on-board tank from last to first, so RemoveAt on a dead tank
		// does not skip the next one, and reports whether any living tank set isUpdated. With
		// moveOnly it stops there. Otherwise every tank attacks the opposing list in a separate
		// pass, so attack results do not depend on update order, and the header's alive counts are
		// refreshed.
		bool isUpdated	= false;
		// 移動のみの場合は、このフレームでどれか一つでも更新があるかどうかの判定用だけ欲しいので、
		// 停止中の戦車も更新させる必要がある.

		// 戦車の更新.
		m_CurrentSituation = CheckBattleSituation();
		// m_CurrentSituation is taken from the header counts before this frame's updates change
		// them, and InvokePanzerDestroy compares against it when deciding whether to sound the
		// alarm.
		int num = m_AllObjectList.Count;
		for (int i = num - 1; i >= 0; --i)
		{
			var tmp = m_AllObjectList[i];
			tmp.BattleUpdate();

			if (tmp.isDead)
			{
				// 盤面から消す.
				var ary = GetPanzerList(tmp.group);
				m_AllObjectList.RemoveAt(i);
				ary.Remove(tmp);
				tmp.focused = false;
				m_RetireList.Add(tmp);
			}else if( tmp.isUpdated ) {
				isUpdated	= true;
			}
		}

		// 移動のみの場合はここまで.
		if( moveOnly ) {
			return isUpdated;
		}

		// 攻撃する・されるのチェックは必ずアップデートの外部で行うこと.
		// 順番関係なく互いにやるため.
		num = m_AllObjectList.Count;
		for (int i = num - 1; i >= 0; --i)
		{
			var panzer		= m_AllObjectList[i];
			var target		= (panzer.group == Battle.Group.Left ) ? m_RightObjectList : m_LeftObjectList;
			panzer.Attack( target );
		}

		if(  null != m_HeaderMenu )
		{
			int aliveNum	= 0;
			foreach( var panzer in m_LeftObjectList )
			{
				if( !panzer.isDead ) ++aliveNum;
			}
			m_HeaderMenu.leftPanzerNum	= aliveNum;
			
			aliveNum		= 0;
			foreach( var panzer in m_RightObjectList )
			{
				if( !panzer.isDead ) ++aliveNum;
			}
			m_HeaderMenu.rightPanzerNum	= aliveNum;
		}
		return isUpdated;
	}

	// バトル優劣判定.
	private Situation CheckBattleSituation()
	{
		// my holds the left side's survival percentage and enemy the right side's, and they are
		// swapped below when the player is on the right. For example, 4 of 5 alive against 2 of 5
		// gives 80 and 40, so the balance is (80 - 40) * 10 = 400, which is compared with the
		// BattleConst thresholds.
		float my	= ((float)m_HeaderMenu.leftPanzerNum	/ (float)m_HeaderMenu.leftPanzerMaxNum) * 100.0f;
		float enemy	= ((float)m_HeaderMenu.rightPanzerNum	/ (float)m_HeaderMenu.rightPanzerMaxNum) * 100.0f;

		// 左が自分、右が敵とは限らないので入れ替える.
		Battle.Group group	= BattleData.GetGroup(LantaTec.RuntimeData.UserId);
		float a				= ( group == Battle.Group.Left ) ? my : enemy;
		float b				= ( group == Battle.Group.Left ) ? enemy : my;

		// 残存率の差で判定.
		float balance		= (a - b) * 10.0f;
		if( balance >= BattleConst.SUPERIOR_BGM_SITUATION_RATE)
		{
			// 優勢.
			return Situation.Superior;
		}
		else if( balance <= BattleConst.INFERIOR_BGM_SITUATION_RATE )
		{
			// 劣勢.
			return Situation.Inferior;
		}
		// 通常.
		return Situation.Normal;
	}

	// アクションフェーズが終わりそうかどうかのチェック.
	private void CheckActionPhaseFinish()
	{
		// 先にバトル結果チェック.
		if (false == CheckBattleResult())
		{
			// バトルが継続してるかの判定.
			if (true == isActionPhaseFinish)
			{
				// The phase-end notice is sent only once the action time is over and only when no
				// side has been wiped out, because in that case CheckBattleResult has already
				// switched to the result phase.
				OnNotifyFinishAction();
			}
		}
	}

	// 勝利敗北チェック.
	private bool CheckBattleResult()
	{
		// 戦車の数で判定. フラッグ戦ではフラッグ戦車が残っていなければ全滅扱い.
		bool isAllDeadMy	= true;
		// Under the Flag rule, a side with living tanks but no living flag tank counts as wiped
		// out. If both sides are wiped out, single-player quests count a win and other rooms a
		// draw. The method switches to the result phase itself and returns true whenever the
		// battle has ended.
		bool isAllDeadOp	= true;
		bool hasFlag		= false;

		List<Battle.BattlePanzer> list	= this.myGroupList;
		foreach (var tmp in list)
		{
			if (false == tmp.isDead)
			{
				isAllDeadMy	= false;
				if (tmp.isFlag)
				{
					hasFlag	= true;
				}
			}
		}
		if (BattleData.currentRule == Battle.BattleRule.Flag && !hasFlag)
		{
			isAllDeadMy	= true;
		}

		// hasFlag is reset before it is reused for the opposing side.
		hasFlag	= false;
		list = this.opGroupList;
		foreach( var tmp in list ) {
			if( false == tmp.isDead ) {
				isAllDeadOp	= false;
				if( tmp.isFlag ) {
					hasFlag	= true;
				}
			}
		}
		if( BattleData.currentRule == Battle.BattleRule.Flag && !hasFlag ) {
			isAllDeadOp	= true;
		}

		if (isAllDeadOp && isAllDeadMy )
		{
			// 両軍全滅の場合、シングルクエストは勝ち、それ以外は引き分け.
			if( BattleData.currentRoom == Battle.RoomType.Quest_Single ) {
				ChangePhaseResult( Battle.ResultType.Win, false );
			} else {
				ChangePhaseResult( Battle.ResultType.Draw, false );
			}
		}
		else if(isAllDeadOp )
		{
			// 相手が全滅した場合は勝ち.
			ChangePhaseResult( Battle.ResultType.Win, false );
		}
		else if(isAllDeadMy )
		{
			// 自分が全滅した場合は負け.
			ChangePhaseResult( Battle.ResultType.Lose, false );
		}
		return ( isAllDeadOp || isAllDeadMy );
	}

	// ターン超過は戦車の数とHPで判定.
	private Battle.ResultType CheckTurnLimitResult()
	{
		// The side with more living tanks wins. On a tie the summed HP percentages decide, with
		// each tank's share truncated to an int. For example, two against two with 50% and 100%
		// versus 80% and 80% gives 150 against 160, a loss, and equal sums give a draw.
		Battle.ResultType result = Battle.ResultType.Draw;
		int myAlive				= 0;
		int enemyAlive			= 0;

		int myLife				= 0;
		int enemyLife			= 0;

		List<Battle.BattlePanzer> list = this.myGroupList;
		foreach( var tmp in list ) {
			if( !tmp.isDead ) {
				// 生存中.
				++myAlive;
				myLife	+= (int)( ( (float)tmp.parameter.currentLife / (float)tmp.parameter.maxLife ) * 100 );
			}
		}

		list = this.opGroupList;
		foreach( var tmp in list ) {
			if( !tmp.isDead ) {
				// 生存中.
				++enemyAlive;
				enemyLife += (int)(((float)tmp.parameter.currentLife / (float)tmp.parameter.maxLife ) * 100 );
			}
		}

		// 生存数で判定.
		if( myAlive != enemyAlive ) {
			result = ( myAlive > enemyAlive ) ? Battle.ResultType.Win : Battle.ResultType.Lose;
		}
		// 生存数が同じ場合はHP%で判定.
		else if( myLife != enemyLife ) {
			result = ( myLife > enemyLife ) ? Battle.ResultType.Win : Battle.ResultType.Lose;
		}
		else {
			// それでも同じなら引き分け.
			result = Battle.ResultType.Draw;
		}

		return result;
	}

	// 戦車破壊演出(OnDestroy()ではやらない).
	private IEnumerator InvokePanzerDestroy()
	{
		// Plays every queued destruction in turn while drive sounds are paused, then clears the
		// queue, lets battle time run again and returns to ACTION. If the destroy component can't
		// be found, the queue is cleared with no animation.
		PauseAllPanzerDriveSE();

		if( null == m_PanzerDestroyInvoke )
		{
			m_PanzerDestroyInvoke = this.GetComponentInChildren<Battle.PanzerDestroyInvoke>();
			if( null == m_PanzerDestroyInvoke )
			{
				CMNDebug.LogWarning( "PanzerDestroyInvoke インスタンスが取得出来ません。");
			}
		}

		Battle.Group myGroup = BattleData.GetGroup(LantaTec.RuntimeData.UserId);
		bool hasMyPanzer = false;

		if( null != m_PanzerDestroyInvoke )
		{
			foreach (var tmp in m_WaitDestroyList)
			{
				yield return StartCoroutine( m_PanzerDestroyInvoke.Play( tmp.target, tmp.attacker, m_HeaderMenu ) );
				if( myGroup == tmp.target.group ) {
					hasMyPanzer = true;
				}
			}
		}
		m_WaitDestroyList.Clear();

		BattleTime.pause = false;
		m_CurrentPhase = Phase.ACTION;

		// まだ終了は確定してないのでチェック.
		if( false == isActionPhaseFinish )
		{
			// The finish check runs here only while action time remains. After that, the move-only
			// check in Update_PhaseAction ends the phase.
			CheckActionPhaseFinish();
		}

		if( m_CurrentPhase == Phase.ACTION )
		{
			// The alarm plays when the situation has just turned inferior compared with the one
			// stored at the start of the last battle update. The leader voice plays when a
			// destroyed tank was on the player's side. Both happen only while the action phase
			// continues.
			if( m_CurrentSituation != Situation.Inferior && CheckBattleSituation() == Situation.Inferior )
			{
				DrariLia.SEPlayer.PlayOneShot("alart",1.0f,1.0f);
			}
			if( hasMyPanzer )
			{
				PlayVoiceLeader( 10309, BattleCharaVoiceList.EVoicePriority.eNormal, true );
			}
			ResumeAllPanzerDriveSE();

		}
	}

	// 戦車破壊演出(スリップダメージによる破壊).
	private IEnumerator InvokePanzerDestroySlip()
	{
		// Plays back like InvokePanzerDestroy, but battle time stays paused and only the win/lose
		// check runs afterward. That check may move to RESULT, which stops
		// ChangePhaseAfterDamageCore from starting a new turn.
		PauseAllPanzerDriveSE();

		if( null == m_PanzerDestroyInvoke )
		{
			m_PanzerDestroyInvoke = this.GetComponentInChildren<Battle.PanzerDestroyInvoke>();
			if( null == m_PanzerDestroyInvoke )
			{
				CMNDebug.LogWarning( "PanzerDestroyInvoke インスタンスが取得出来ません。");
			}
		}

		Battle.Group myGroup = BattleData.GetGroup(LantaTec.RuntimeData.UserId);
		bool hasMyPanzer = false;
		if( null != m_PanzerDestroyInvoke )
		{
			foreach (var tmp in m_WaitDestroyList)
			{
				yield return StartCoroutine( m_PanzerDestroyInvoke.Play( tmp.target, tmp.attacker, m_HeaderMenu ) );
				if( myGroup == tmp.target.group ) {
					hasMyPanzer = true;
				}
			}
		}
		m_WaitDestroyList.Clear();
		CheckBattleResult();
	}


	// 指定陣営の戦車一覧取得.
	private List<Battle.BattlePanzer> GetPanzerList(Battle.Group group)
	{
		// Returns the live list fields, or null for any group other than Left and Right.
		if (group == Battle.Group.Left)
		{
			return m_LeftObjectList;
		}
		else if( group == Battle.Group.Right )
		{
			return m_RightObjectList;
		}
		return null;
	}

	private Battle.BattlePanzer SelectPanzerRandom( Battle.Group group, bool exclusion_dead = true )
	{
		// With exclusion_dead false, every tank in the group's list and each of its retired tanks
		// is a candidate, each only once. Otherwise only tanks in the list that are not dead are
		// candidates. Random.Range with ints excludes the upper bound, so with 3 candidates the
		// index is 0 to 2.
		List<Battle.BattlePanzer> list	= GetPanzerList(group);
		List<Battle.BattlePanzer> temp	= new List<Battle.BattlePanzer>(list.Count);
		foreach( var tmp in list )
		{
			if( (!exclusion_dead) || (!tmp.isDead ) ) {
				temp.Add(tmp);
			}
		}

		// リストから外れた戦車を入れる.
		if( !exclusion_dead ) {
			foreach( var tmp in m_RetireList ) {
				if( (tmp.group == group) && !temp.Contains(tmp) ) {
					temp.Add(tmp);
				}
			}
		}

		// カラならnull.
		if( temp.Count == 0 ) {
			return null;
		}

		// ランダム抽出.
		int random				= UnityEngine.Random.Range( 0, temp.Count );
		return temp[random];
	}

	// ready押した際のコールバック.
	private void OnNotifyOperationReady()
	{
		// 開いているメニューを閉じる.
		if( null != m_PanzerDetailMenu && m_PanzerDetailMenu.IsOpen )
		{
			// Ends the operation phase, whether it is called from the ready button, the
			// multiplayer countdown or auto-skip. Open menus close, the UI and the player's tanks
			// are locked, and battle time pauses with the phase at NONE. Each tank's stored move
			// and the leader-skill request are then sent through the scene, and the phase stays
			// NONE until ApplyBattleCommand runs.
			m_PanzerDetailMenu.Close();
		}
		if( null != m_PauseMenu && m_PauseMenu.isWindowOpen )
		{
			m_PauseMenu.OnCloseWindow();
		}
		if (null != m_OptionMenu && m_OptionMenu.IsOpen)
		{
			m_OptionMenu.Close();
		}
		if (null != m_MapDetailMenu && m_MapDetailMenu.IsOpen)
		{
			m_MapDetailMenu.Close();
		}

		// UI操作.
		m_OperationMenu.readyButtonEnabled = false;
		m_LeaderSkillMenu.buttonEnabled = false;
		m_LeaderSkillMenu.effectEnabled = m_PauseMenu.isSkip;

		// 非表示を解除して操作不可にする.
		List<Battle.BattlePanzer> list = this.myGroupList;
		foreach (var tmp in list)
		{
			tmp.visibled			= true;
			tmp.operationEnabled	= false;
		}

		// マルチプレイ時.
		if( BattleData.multiPlay ) {
			m_PauseMenu.menuButtonEnabled	= false;		// 固定.
			m_PauseMenu.ChangeButtonFast(BattleData.multiPlaySpeed);
		}

		m_CurrentPhase = Phase.NONE;

		// バトル停止.
		BattleTime.pause = true;

		// 編成している戦車数が変わった場合(リーダーの死亡・救助)に対応.
		List<Battle.BattlePanzer> myGroupList = this.myGroupList;
		int myGroupNum		= myGroupList.Count;
		// The move array is resized to the side's current size. Array.Resize keeps the existing
		// entries and only new slots get fresh objects, so growing from 3 to 5 creates entries 3
		// and 4.
		if( myGroupNum != m_BattleCommandData.move_data.Length )
		{
			int cur = m_BattleCommandData.move_data.Length;
			Array.Resize<BattleMoveData>( ref m_BattleCommandData.move_data, myGroupNum );
			for (int i = cur; i < myGroupNum; ++i)
			{
				m_BattleCommandData.move_data[i] = new BattleMoveData();
			}
		}

		// バトルコマンドを戦車から収集.
		for (int i = 0; i < myGroupNum; ++i)
		{
			// Entry i is filled from the tank at index i of the player's live list.
			myGroupList[i].StoreMoveCommandData(ref m_BattleCommandData.move_data[i]);
		}
		m_BattleCommandData.use_leader_skill	= m_LeaderSkillMenu.requestSkill;

		//	コマンドをリクエストする.
		BattleScene scene = DrariLia.SceneBase.Instance as BattleScene;
		scene.NotifyRequestBattleCommand( BattleData.currentTurn, m_BattleCommandData );
	}

	// アクションフェーズ終了時のコールバック.
	private void OnNotifyFinishAction()
	{
		// フェーズの通知だけにして、次のフェーズへはここでは切り替えを行わない.
		// 返答が来てからバトル情報を集計して切り替え.
		m_CurrentPhase = Phase.NONE;

		// バトル停止.
		BattleTime.pause = true;

		// アクション終了通知.
		StopAllPanzerDriveSE();
		// Every on-board tank gets its end-of-action call after the drive sounds have stopped.
		foreach (var tmp in m_AllObjectList)
		{
			tmp.BattleUpdateFinish();
		}

		// デモチュートリアルの場合は、操作ステップ以外では引き分けで終了する.
		if (BattleData.IsDemoTutorial
			&& !BattleData.IsTutorial(1001)
			&& !BattleData.IsTutorial(1002)
			&& !BattleData.IsTutorial(1003))
		{
			// In demo tutorials, a turn ending outside steps 1001 to 1003 ends the battle as a
			// draw.
			BattleScene scene = DrariLia.SceneBase.Instance as BattleScene;
			scene.NotifyBattleFinish(Battle.ResultType.Draw);
		}
		else
		{
			// ターン経過上限チェック.
			if (0 < BattleData.limitTurn && BattleData.limitTurn <= BattleData.currentTurn )
			{
				// A limitTurn of 0 means there is no limit. With a limit of 10, the battle ends
				// when the tenth turn's action ends: in single play that is a loss outright, and
				// in multiplayer CheckTurnLimitResult decides.
				ChangePhaseResult( BattleData.multiPlay ? CheckTurnLimitResult() : Battle.ResultType.Lose, false );
			}
			else
			{
				// APIを通して次のターン.
				BattleScene scene = DrariLia.SceneBase.Instance as BattleScene;
				// Otherwise the scene is asked to finish the turn, and the flow continues only
				// when FinishActionPhase is called.
				scene.NotifyRequestTurnFinish();
			}
		}
	}

	// 制限時間.
	private void OnNotifyTimeLimitAction()
	{
	}

	// AI用のバトルコマンドデータを作成する.
	public BattleCommandData CreateAIBattleCommand(Battle.Group group, BattleCommandData enemyCmd)
	{
		// Builds an AI command for one side with user id 0, putting the leader's move first and
		// the rest in list order. The leader skill is requested only for a living leader with
		// skill data that is not at its limit and whose positive invoke_interval is not above the
		// NPC gauge, so an interval of 5 fires once the gauge reaches 5. Requesting it resets the
		// gauge to 0. With no tanks, move_data is left unset.
		List<Battle.BattlePanzer> list = new List<Battle.BattlePanzer>();
		Battle.BattlePanzer leader = null;

		List<Battle.BattlePanzer> charaList = ( group == Battle.Group.Left ? m_LeftObjectList : m_RightObjectList );

		foreach (var tmp in charaList)
		{
			if (tmp.isLeader)
			{
				leader = tmp;
				list.Insert(0, tmp);
			}
			else
			{
				list.Add(tmp);
			}
		}

		BattleCommandData data	= new BattleCommandData();
		data.user_id			= 0;//AI.
		data.use_leader_skill	= false;

		if ( 0 < list.Count )
		{
			// リーダースキル使用判定.
			if ( null != leader
				&& !leader.isDead
				&& null != leader.leaderChara
				&& null != leader.leaderChara.leader_skill
				&& null != leader.leaderChara.leader_skill.param
				&& !leader.parameter.CheckLeaderSkillLimit()	//	制限チェック.
				&& leader.leaderChara.leader_skill.invoke_interval <= BattleData.npcSkillGauge && 0 < leader.leaderChara.leader_skill.invoke_interval )
			{
				data.use_leader_skill = true;
				BattleData.npcSkillGauge = 0;//	消費.
			}

			data.move_data = new BattleMoveData[list.Count];
			int i = 0;
			foreach (var tmp in list)
			{
				data.move_data[i] = tmp.AIUpdate(enemyCmd);

				// ユーザーごとの戦略の種類を送る
				data.move_data[i].select_strategy = (int)tmp.selectStrategyType;
				i++;
			}
		}

		return data;
	}

	// AI用のバトルコマンドデータを作成する.
	public BattleMoveData CreateAIMoveData(AI.AIControl ai,
	                                       BattleCommandData enemyCmd = null,
		                                   AI.AIControl.PanzerAction action = AI.AIControl.PanzerAction.NON)
	{
		// enemyCmd は　NULLでもいいように！!
		return ai.Run(BattleData.currentTurn, m_LeftObjectList, m_RightObjectList, enemyCmd,action );
	}

	// 操作フェーズへ.
	private void ChangePhaseOperation()
	{
		// Starts the operation phase with the phase at NONE and battle time paused. In multiplayer
		// it starts a countdown of operationPhaseSec that calls OnNotifyOperationReady when it
		// finishes, so an idle player is treated as ready.
		m_CurrentPhase = Phase.NONE;

		// マルチプレイの場合は時間経過によりReadyボタン押下扱いとする.
		if( BattleData.multiPlay )
		{
			m_PauseMenu.ChangeButtonFast( 0 );
			m_CountDownMenu.Enable();
			m_CountDownMenu.ResetCountDown(m_CountDownMenu.operationPhaseSec);
			m_CountDownMenu.countDownFinishCallback	= OnNotifyOperationReady;
		}
		BattleTime.pause = true;

		StartCoroutine(ChangePhaseOperationCore());
	}
	private IEnumerator ChangePhaseOperationCore()
	{
		// Input stays locked while the cut-in plays and is unlocked once the player's tanks can be
		// operated.
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		if( null != scene )
		{
			scene.LockInput();
		}

		// チュートリアル3-4リーダースキル発動直後演出.
		if( BattleData.IsTutorial(3004) )
		{
			m_LeaderSkillMenu.AddSkillGauge( m_LeaderSkillMenu.skillGaugeMax, m_PauseMenu.isSkip );
		}

		//	操作フェーズになった瞬間にカットイン再生.
		if( null == m_CutinStartOperation )
		{
			// The cut-in is instantiated once under the UI panel with the prefab's local position
			// and scale, then reused every turn.
			GameObject go = CMNUtil.InstantiatePrefub(cutinOperationPhasePrefab, cutinOperationPhasePrefab.name);
			go.transform.parent = DrariLia.SceneBase.Instance.UIPanel().transform;
			go.transform.localPosition = cutinOperationPhasePrefab.transform.localPosition;
			go.transform.localScale = cutinOperationPhasePrefab.transform.localScale;
			m_CutinStartOperation = go;
			m_CutinStartOperationAnim = go.GetComponent<Animation>();
		}

		Battle.BattlePanzer voiceTarget = SelectPanzerRandom( BattleData.GetGroup(LantaTec.RuntimeData.UserId),true );
		if( null != voiceTarget ) {
			// A random living tank on the player's side speaks the phase voice, chosen by the
			// current situation.
			switch( CheckBattleSituation() ) {
			case Situation.Superior:	voiceTarget.PlayVoice(10302, BattleCharaVoiceList.EVoicePriority.ePhase);	break;
			case Situation.Inferior:	voiceTarget.PlayVoice(10303, BattleCharaVoiceList.EVoicePriority.ePhase);	break;
			case Situation.Normal:	default: voiceTarget.PlayVoice(10301, BattleCharaVoiceList.EVoicePriority.ePhase);	break;
			}
		}

		if( null != m_CutinStartOperation )
		{
			m_CutinStartOperation.SetActive(true);
			m_CutinStartOperationAnim.Play();
			// The clip speed follows BattleData.animationSpeed, and the coroutine waits frame by
			// frame until the animation stops.
			m_CutinStartOperationAnim[m_CutinStartOperationAnim.clip.name].speed = BattleData.animationSpeed;
			while (true == m_CutinStartOperationAnim.isPlaying )
			{
				yield return 0;
			}
			m_CutinStartOperation.SetActive(false);
		}

		m_CurrentPhase = Phase.OPERATION;

		m_OperationMenu.readyButtonEnabled = true;

		// オペレーション可能な戦車一覧を取得.
		List<Battle.BattlePanzer> targetList = this.myGroupList;
		foreach( var tmp in targetList ) {
			tmp.operationEnabled = true;
		}

		foreach( var tmp in m_AllObjectList ) {
			tmp.OperationPhaseStart();
		}

		// オート配置.
		m_CharaListLeft.OperationPhaseStart();
		m_CharaListRight.OperationPhaseStart();

		m_LeaderSkillMenu.buttonEnabled = true;

		//　リーダースキルが発動可能ならSEを鳴らす.
		if( m_LeaderSkillMenu.isInvokableSkill)
		{
			DrariLia.SEPlayer.PlayOneShot("leader_skill", 1.0f, 1.0f);
		}

		// In multiplayer, battle time runs during the operation phase itself and the countdown
		// stays visible. In single play the countdown is hidden and time stays paused until the
		// action phase.
		if( BattleData.multiPlay ) {
			//	フェーズ本番は常に再生.
			BattleTime.pause = false;
			// メニューを使用可能にする.
			m_PauseMenu.menuButtonEnabled = true;
		}else{
			m_CountDownMenu.Disable();
		}

		if( null != scene ) {
			scene.UnLockInput();
		}

		// チュートリアル.
		if( BattleData.IsDemoTutorial )
		{
			if( BattleData.IsTutorial(1001) )
			{
				TutorialManager mng	= TutorialManager.Load();
				yield return StartCoroutine( mng.Play( "battle_demo_operation1" ) );
				mng.DisplayClickArrow( m_OperationMenu.readyButtonObj, TutorialTapArrow.EType.eLeft );

				BattleData.NextTutorialStep();
			}
			else if( BattleData.IsTutorial(1002) )
			{
				TutorialManager mng	= TutorialManager.Load();
				yield return StartCoroutine( mng.Play( "battle_demo_operation2" ) );
				mng.DisplayClickArrow( m_OperationMenu.readyButtonObj, TutorialTapArrow.EType.eLeft );

				BattleData.NextTutorialStep();
			}
			else if( BattleData.IsTutorial(1003) )
			{
				TutorialManager mng	= TutorialManager.Load();
				yield return StartCoroutine( mng.Play( "battle_demo_operation3" ) );
				mng.DisplayClickArrow( m_OperationMenu.readyButtonObj, TutorialTapArrow.EType.eLeft );

				BattleData.NextTutorialStep();
			}
			else
			{
				TutorialManager mng	= TutorialManager.Load();
				mng.DisplayClickArrow( m_OperationMenu.readyButtonObj, TutorialTapArrow.EType.eLeft );
			}
		}
		else if( BattleData.IsFirstTutorial ) // 1-1チュートリアル.
		{

			if( BattleData.IsTutorial(2001) )
			{
				TutorialManager mng	= TutorialManager.Load();
				yield return StartCoroutine( mng.Play( "battle_first_operation1_1" ) );
				mng.DisplayClickArrow( m_CharaListLeft.firstIconObj, TutorialTapArrow.EType.eLeft );

				BattleData.NextTutorialStep();
			}
			else if( BattleData.IsTutorial(2005) )
			{
				TutorialManager mng	= TutorialManager.Load();
				yield return StartCoroutine( mng.Play( "battle_first_operation2_1" ) );
				mng.DisplayClickArrow( m_OperationMenu.readyButtonObj, TutorialTapArrow.EType.eLeft );

				BattleData.NextTutorialStep();
			}
			else
			{//	それ以外.
				TutorialManager mng	= TutorialManager.Load();
				mng.DisplayClickArrow( m_OperationMenu.readyButtonObj, TutorialTapArrow.EType.eLeft );
			}
		}
		else if( BattleData.IsSecondTutorial ) // 2-1チュートリアル.
		{
			if( BattleData.IsTutorial(3001) )
			{
				TutorialManager mng	= TutorialManager.Load();
				yield return StartCoroutine( mng.Play( "battle_second_operation1_1" ) );
				mng.DisplayClickArrow( m_CharaListLeft.firstIconObj, TutorialTapArrow.EType.eLeft );

				BattleData.NextTutorialStep();
			}
			else if( BattleData.IsTutorial(3004) )
			{
				TutorialManager mng	= TutorialManager.Load();
				yield return StartCoroutine( mng.Play( "battle_second_operation2_1" ) );

				//	タップアローのコールバックが使えないので、スキルボタンが押された瞬間を監視.
				UIButton btn	= m_LeaderSkillMenu.leaderSkillButton;
				bool click		= false;
				// A flag set by the skill button's onClick is polled every frame. The tutorial
				// step advances once after the click and again after the second script has played.
				EventDelegate.Add( btn.onClick, ()=>{ click = true; }, true );
				mng.DisplayClickArrow(btn.gameObject, TutorialTapArrow.EType.eLeft);

				while( false == click )
				{
					yield return null;
				}
				BattleData.NextTutorialStep();
				yield return StartCoroutine( mng.Play( "battle_second_operation2_2" ) );
				mng.DisplayClickArrow( m_OperationMenu.readyButtonObj, TutorialTapArrow.EType.eLeft );
				BattleData.NextTutorialStep();
			}
			else
			{
				TutorialManager mng	= TutorialManager.Load();
				mng.DisplayClickArrow( m_OperationMenu.readyButtonObj, TutorialTapArrow.EType.eLeft );
			}
		}

	}

	// スキル更新フェーズへ.
	private void ChangePhaseSkill( bool useSkillLeft, bool useSkillRight )
	{
		// Locks the player's tanks, moves the focus into m_PrevFocusPanzer and clears it, then
		// pauses battle time and runs the skill coroutine. ChangePhaseAction later restores the
		// focus.
		List<Battle.BattlePanzer> list = this.myGroupList;	// 非表示を解除.
		foreach (var tmp in list)
		{
			tmp.visibled			= true;
			tmp.operationEnabled	= false;
		}

		m_CharaListLeft .ActionPhaseStart();
		m_CharaListRight.ActionPhaseStart();

		m_PrevFocusPanzer = m_FocusPanzer;
		focus = null;

		m_CurrentPhase = Phase.NONE;

		// バトル停止.
		BattleTime.pause = true;

		StartCoroutine( ChangePhaseSkillCore( useSkillLeft, useSkillRight ) );
	}
	private IEnumerator ChangePhaseSkillCore( bool useSkillLeft, bool useSkillRight )
	{
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		if( null != scene )
		{
			scene.LockInput();
		}

		// MAPの拡大縮小の操作を抑制.
		m_MapController.SetPinchEnable(false);

		// スキルの発動判定.
		if( useSkillLeft )
		{
			// Each skill is waited on in full, left before right and leader skills before team
			// skills. Team skill targets are switched for both sides afterward.
			yield return StartCoroutine(UseLeaderSkill(Battle.Group.Left) );
		}
		if( useSkillRight )
		{
			yield return StartCoroutine(UseLeaderSkill(Battle.Group.Right) );
		}

		// チーム全員スキルの発動判定.
		bool useTeamSkillLeft	= m_SkillInvoke.isInvokeTeamSkill(Battle.Group.Left);
		bool useTeamSkillRight	= m_SkillInvoke.isInvokeTeamSkill(Battle.Group.Right);
		if( useTeamSkillLeft )
		{
			yield return StartCoroutine(UseTeamSkill(Battle.Group.Left) );
		}
		if( useTeamSkillRight )
		{
			yield return StartCoroutine(UseTeamSkill(Battle.Group.Right) );
		}
		m_SkillInvoke.ChangeTeamSkillTarget(Battle.Group.Left);
		m_SkillInvoke.ChangeTeamSkillTarget(Battle.Group.Right);

		// アクションフェーズに繋げる.
		ChangePhaseAction();
	}

	private IEnumerator UseLeaderSkill(Battle.Group group)
	{
		// BGM差し替え.
		Battle.Group myGroup = BattleData.GetGroup(LantaTec.RuntimeData.UserId);
		// For the player's side, the menu's UseSkill is called and, after the skill plays, the
		// coroutine waits while the gauge drains. An enemy leader skill in a single-player quest
		// switches to the enemy-skill BGM first.
		if (group == myGroup)
		{
			// リーダースキル使用フラグ.
			m_LeaderSkillMenu.UseSkill();
		}
		else
		{
			if ( BattleData.currentRoom == Battle.RoomType.Quest_Single )
			{
				// EnemySkill BGM.
				ChangeBGM(BGMType.EnemySkill);
			}
		}

		// スキル更新(中でリーダースキル専用での消費ゲージ更新をやる).
		List<Battle.BattlePanzer> list	= GetPanzerList(group);
		yield return StartCoroutine( m_SkillInvoke.InvokeLeaderSkill(list, m_MapController) );

		if (group == myGroup)
		{
			// リーダースキルゲージが減算してる間は待つ(それが終わったら正式にフェーズを進める).
			while (true == m_LeaderSkillMenu.isDecreaseGauge)
			{
				yield return 0;
			}
		}
	}

	private IEnumerator UseTeamSkill(Battle.Group group )
	{
		// 中で実行してる待機中はHeaderが効かないようにする.
		m_HeaderMenu.Disable();
		List<Battle.SkillInvoke.TeamSkillLotData> list = null;
		yield return StartCoroutine( m_SkillInvoke.InvokeTeamSkill( group, GetPanzerList(group), m_MapController, list ) );
		m_HeaderMenu.Enable();
	}

	private IEnumerator UseRecAilmentTeamSkill(Battle.Group group)
	{
		// 中で実行してる待機中はHeaderが効かないようにする.
		m_HeaderMenu.Disable();
		yield return StartCoroutine( m_SkillInvoke.InvokeRecAilmentTeamSkill( group, GetPanzerList(group), m_MapController ) );
		m_HeaderMenu.Enable();
	}

	// アクションフェーズへ.
	private void ChangePhaseAction()
	{
		// アクション開始前処理.
		foreach (var tmp in m_AllObjectList)
		{
			// Every tank gets its start-of-action call, and the focus from before the skill phase
			// comes back. The countdown is reset to actionPhaseSec, while the phase stays NONE
			// with time paused until the cut-in coroutine sets ACTION.
			tmp.BattleUpdateStart();
		}

		if( null != m_PrevFocusPanzer )
		{
			focus = m_PrevFocusPanzer;
			m_PrevFocusPanzer = null;
		}

		m_CurrentPhase = Phase.NONE;

		// アクションフェーズのカウントダウン開始.
		m_CountDownMenu.Enable();
		m_CountDownMenu.ResetCountDown(m_CountDownMenu.actionPhaseSec);
		m_CountDownMenu.countDownFinishCallback = OnNotifyTimeLimitAction;

		// フェーズ遷移中はバトルも停まってる.
		BattleTime.pause = true;

		StartCoroutine(ChangePhaseActionCore());
	}
	private IEnumerator ChangePhaseActionCore()
	{
		// カットイン表示用ゲームオブジェクト作成.
		if (null == m_CutinStartAction)
		{
			GameObject go = CMNUtil.InstantiatePrefub(cutinActionPhasePrefab, cutinActionPhasePrefab.name);
			go.transform.parent = DrariLia.SceneBase.Instance.UIPanel().transform;
			go.transform.localPosition = cutinActionPhasePrefab.transform.localPosition;
			go.transform.localScale = cutinActionPhasePrefab.transform.localScale;
			m_CutinStartAction = go;
			m_CutinStartActionAnim = go.GetComponent<Animation>();
		}

		Battle.BattlePanzer leader = myGroupList.Find( x => x.isLeader );
		if( null != leader ) {
			leader.PlayVoice(10304, BattleCharaVoiceList.EVoicePriority.ePhase, LantaTec.ESeatType.eCaptain );
		}

		if( null != m_CutinStartAction )
		{
			m_CutinStartAction.SetActive(true);
			m_CutinStartActionAnim.Play();
			m_CutinStartActionAnim[m_CutinStartActionAnim.clip.name].speed = BattleData.animationSpeed;
			while (true == m_CutinStartActionAnim.isPlaying )
			{
				yield return 0;
			}
			m_CutinStartAction.SetActive(false);
		}

		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		if( null != scene )
		{
			scene.UnLockInput();
		}

		// Pinch zoom is re-enabled here only outside tutorials.
		if( !BattleData.isTutorial ) {
			// MAPの拡大縮小の操作を許可
			m_MapController.SetPinchEnable(true);
		}

		// チュートリアル.
		if( BattleData.IsTutorial(2004) )
		{
			TutorialManager mng = TutorialManager.Load();
			yield return StartCoroutine( mng.Play( "battle_first_action1" ) );

			BattleData.NextTutorialStep();
		}

		// Resetting m_LastUpdateFrame to 0 makes the next Update_PhaseAction process from battle
		// frame 0.
		m_CurrentPhase = Phase.ACTION;

		// バトル開始.
		BattleTime.pause = false;

		// フレームカウントをリセット.
		m_LastUpdateFrame	= 0;
	}

	// 状態異常回復スキル更新フェーズへ.
	private void ChangePhaseRecoverAilmentSkill()
	{
		foreach( var tmp in m_AllObjectList )
		{
			// Each tank gets its ailment-recovery start call before the same lock, focus and pause
			// steps as ChangePhaseSkill.
			tmp.RecoverAilmentPhaseStart();
		}

		List<Battle.BattlePanzer> list = this.myGroupList;	// 非表示を解除.
		foreach( var tmp in list )
		{
			tmp.visibled			= true;
			tmp.operationEnabled	= false;
		}

		m_PrevFocusPanzer = m_FocusPanzer;
		focus = null;
		m_CurrentPhase = Phase.NONE;

		// バトル停止.
		BattleTime.pause = true;

		StartCoroutine( ChangePhaseRecoverAilmentSkillCore() );
	}
	private IEnumerator ChangePhaseRecoverAilmentSkillCore()
	{
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		if( null != scene )
		{
			scene.LockInput();
		}
		// MAPの拡大縮小の操作を抑制.
		m_MapController.SetPinchEnable(false);

		// 状態異常のチームスキル発動.
		bool useTeamSkillLeft	= m_SkillInvoke.isInvokeRecAilmentTeamSkill(Battle.Group.Left);
		// Ailment-recovery team skills run left then right, and targets switch for both sides.
		// Each tank's finish call follows before the after-damage phase begins.
		bool useTeamSkillRight	= m_SkillInvoke.isInvokeRecAilmentTeamSkill(Battle.Group.Right);
		if( useTeamSkillLeft )
		{
			yield return StartCoroutine(UseRecAilmentTeamSkill(Battle.Group.Left) );
		}
		if( useTeamSkillRight )
		{
			yield return StartCoroutine(UseRecAilmentTeamSkill(Battle.Group.Right) );
		}
		m_SkillInvoke.ChangeRecAilmentTeamSkillTarget(Battle.Group.Left);
		m_SkillInvoke.ChangeRecAilmentTeamSkillTarget(Battle.Group.Right);

		foreach( var tmp in m_AllObjectList )
		{
			tmp.RecoverAilmentPhaseFinish();
		}

		// アクション後フェーズに繋げる.
		ChangePhaseAfterDamage();
	}

	// ダメージ後フェーズ(状態異常・スリップダメージ・ターンチェンジ).
	private void ChangePhaseAfterDamage()
	{
		List<Battle.BattlePanzer> list = this.myGroupList;	// 非表示を解除.
		foreach( var tmp in list )
		{
			tmp.visibled			= true;
			tmp.operationEnabled	= false;
		}

		m_PrevFocusPanzer = m_FocusPanzer;
		focus = null;
		m_CurrentPhase = Phase.NONE;

		// バトル停止.
		BattleTime.pause = true;

		StartCoroutine( ChangePhaseAfterDamageCore() );
	}
	private IEnumerator ChangePhaseAfterDamageCore()
	{
		// スリップダメージ(コールバック関数では死亡演出はしない). 
		var num = m_AllObjectList.Count;
		// Slip damage runs from the last tank back, so removing a dead one keeps the remaining
		// indexes valid, and tanks that are already dead are skipped. A tank killed here leaves
		// the board immediately, and any destruction queued during this pass plays afterward in
		// InvokePanzerDestroySlip.
		var end	= num - 1;
		for( int i = end; i >= 0; --i ) {
			var tmp = m_AllObjectList[i];
			if( null == tmp || tmp.isDead ) continue;

			if( tmp.SlipDamage() ) {
				tmp.DamageEffect(tmp.parameter.slipDamage, null, false);
			}
			if( tmp.isDead ) {
				// 盤面から消す.
				var ary = GetPanzerList(tmp.group);
				m_AllObjectList.RemoveAt(i);
				ary.Remove(tmp);
				tmp.focused = false;
				m_RetireList.Add(tmp);
			}
		}
		yield return StartCoroutine(InvokePanzerDestroySlip());

		// 結果になっていなければ、次のターンへ.
		if( m_CurrentPhase != Phase.RESULT ) {
			// もとに戻す.
			m_MapController.SetPinchEnable(true);
			// If there is no result, pinch zoom is restored and the next turn begins.
			NextTurn();
		}
	}

	// 結果表示フェーズ.
	public void ChangePhaseResult(Battle.ResultType result , bool is_resume = false)
	{
		// バトル停止.
		BattleTime.pause = true;

		// Sets RESULT with time paused, locks the player's tanks, pinch zoom, header and
		// countdown, and stops the drive sounds. Clearing m_CurrentBgmType lets the next ChangeBGM
		// call play even the same type again. A loss that does not come from a resume is saved
		// with forContinue true before the scene is told the result.
		m_CurrentPhase = Phase.RESULT;

		// 自陣営の操作を無効化.
		List<Battle.BattlePanzer> list = this.myGroupList;
		foreach (var tmp in list)
		{
			tmp.operationEnabled = false;
		}

		m_MapController.SetPinchEnable(false);
		m_HeaderMenu.Disable();
		m_CountDownMenu.Disable();

		// BGM状態をリセット.
		m_CurrentBgmType = BGMType.None;
		StopAllPanzerDriveSE();

		// 敗北時はコンティニュー用にバトルの状態を保存.
		if (result == Battle.ResultType.Lose && !is_resume)
		{
			SaveBattleData(true);
		}

		BattleScene scene = DrariLia.SceneBase.Instance as BattleScene;
		scene.NotifyBattleFinish( result );
	}


	// BGMの種類.
	private enum BGMType
	{
		None,
		Normal,
		Superior,
		Inferior,
		EnemySkill,
	}

	// BGM制御変数.
	private BGMType m_CurrentBgmType;
	private Dictionary<BGMType, AudioClip> m_BgmClip;

	// BGM差し替え.
	private void ChangeBGM(BGMType next)
	{
		// Switches only when the type differs and its clip has loaded. A missing or null clip
		// leaves m_CurrentBgmType unchanged, so a later call for the same type still goes through
		// the check.
		if (next == m_CurrentBgmType)
		{
			return;
		}

		if (m_BgmClip.ContainsKey(next))
		{
			// 指定音楽をロード.
			AudioClip clip = m_BgmClip[next];
			if (null != clip)
			{
				DrariLia.BGMPlayer.Play(clip, true, 0.5f, 1.0f);
				m_CurrentBgmType = next;
			}
		}
	}

	// バトルの現状を保存する
	public void SaveBattleData( bool forContinue = false )
	{
		// Writes only in single play outside tutorials, and only with save data whose battle id is
		// not 0. Each on-board and retired tank's saved entry is matched by user and panzer id and
		// pointed at the live tank, then the whole object is stored and saved.
		if( m_SaveData != null && m_SaveData.battleId != 0 && (!BattleData.multiPlay) && !BattleData.isTutorial )
		{
			m_SaveData.isContinue = forContinue;
			m_SaveData.currentTurn				= BattleData.currentTurn;
			m_SaveData.leaderSkillGaugeCount	= m_LeaderSkillMenu.currentSkillGauge;
			m_SaveData.npcLeaderSkillGaugeCount	= BattleData.npcSkillGauge;
			{
				// 戦車用の変数.
				SDBattleData.PanzerData sdPanzer;
				foreach (var tmp in m_AllObjectList)
				{
					List<SDBattleData.PanzerData> list = (tmp.group == Battle.Group.Left) ? m_SaveData.leftPanzerList : m_SaveData.rightPanzerList;
					sdPanzer = list.Find(x => x.user_id == tmp.userID && x.panzer_id == tmp.panzerID);
					sdPanzer.data = tmp;
				}
			}

			// 戦線から離脱した戦車の情報を保存.
			{
				SDBattleData.PanzerData sdPanzer;
				foreach( var tmp in m_RetireList ) {
					List<SDBattleData.PanzerData> list = (tmp.group == Battle.Group.Left) ? m_SaveData.leftPanzerList : m_SaveData.rightPanzerList;
					sdPanzer = list.Find(x => x.user_id == tmp.userID && x.panzer_id == tmp.panzerID);
					sdPanzer.data = tmp;
					// 戦線を離脱しているなら、離脱時のターンとフレーム情報が入っていない場合がある.
					if( (0 == sdPanzer.defeat_turn) || (0 == sdPanzer.defeat_frame) ) {
						var datas = BattleData.GetDefeatPanzerData(tmp.group);
						var data = datas.Find( x => ( x.user_id == tmp.userID && x.tank_id == tmp.panzerID ) );
						if( null != data ) {
							sdPanzer.defeat_turn = data.turn;
							sdPanzer.defeat_frame = data.battle_frame;
						}
					}
				}
			}
			SaveDataAccessor<SDBattleData>.Data = m_SaveData;
			SaveDataAccessor.Save(typeof(SDBattleData));
		}
	}
}
