/*
 * Drives one tank piece on the hex battle map: its identity and parameters, its planned path, its
 * six-direction attack ranges, a per-frame move and rotate state machine, attack resolution
 * against a target list, damage, and hit, voice and destroy presentation. Initialize must run
 * before anything else, because it builds the attack-range table, the ghost preview and the AI
 * controller, and it subscribes to map clicks. Each action cycle then calls BattleUpdateStart,
 * BattleUpdate once per frame, and BattleUpdateFinish. Player taps edit m_MovePath,
 * m_TargetDirection and the ghost through OnClick and OnNotifySelectMap. Auto-targeting tanks get
 * a BattleMoveData from AIUpdate and apply it with ApplyMoveCommandData, which is the counterpart
 * of StoreMoveCommandData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LantaTec;
using DrariLia;

namespace Battle
{
	/// <summary>
	/// Awake takes this required Animation and registers the damage and destroy clips on it under
	/// their own names. Respawn, StartDestroy and PlayAnimation later play the clips by those
	/// names.
	/// </summary>
	[RequireComponent(typeof(Animation))]
	public class BattlePanzer : CMNBehaviour
	{
		/// <summary>
		/// Sentinel for "no attack yet", set far in the past so the first cooldown check in Attack
		/// passes. With an interval of 60 at frame 0, 0 - 60 = -60 is greater than -999999.
		/// BattleUpdateFinish leaves the value alone while it still equals this sentinel.
		/// </summary>
		const int RESET_LAST_ATTACK_FRAME = -999999;
		public delegate void OnDamageDelegate(BattlePanzer target, BattlePanzer attacker);
		public delegate void OnDecideMoveDelegate(BattlePanzer target);
		/// <summary>
		/// Unlike the other delegates this one returns bool. OnClick treats any subscriber
		/// returning true as having consumed a click on a tank that cannot be operated.
		/// </summary>
		public delegate bool OnDisabledClickDelegate(BattlePanzer target);
		public delegate void OnFocusedDelegate(BattlePanzer target, bool focus);
		public delegate void OnShowMessageDelegate(BattlePanzer target, string msg);
		public delegate void OnUpdateAilmentDelegate(BattlePanzer target);
		public delegate void OnUpdateEffectDelegate(BattlePanzer target);
		// 小破と判定される残り耐久力％
		[IntClamp(0, 100)]
		[DisplayName("小破と判定される残り耐久力％")]
		[Tooltip("この値を下回ると小破と判定される")]
		public int smallDamageRate = 50;
		// 中破と判定される残り耐久力％
		[IntClamp(0, 100)]
		[DisplayName("中破と判定される残り耐久力％")]
		[Tooltip("この値を下回ると中破と判定される")]
		public int halfDamageRate = 30;
		// ゴースト戦車プレハブ
		[DisplayName("ゴースト戦車プレハブ")]
		public GameObject ghostPanzerPrefab;

		// キャラアイコン基準座標
		[DisplayName("キャラアイコン基準座標")]
		[SerializeField]
		Transform m_IconTransform = null;

		/// <summary>
		/// Copied from data.user_id in Initialize. A value of 0 marks a CPU tank, which gets its
		/// leader seat and classification normalized there.
		/// </summary>
		uint m_UserId = 0u;
		Group m_MyGroup = Group.Nothing;
		int m_PanzerId = -1;
		bool m_IsLeader = false;
		bool m_IsFlag = false;
		BattlePanzerData m_PanzerData = null;
		bool m_OperationEnabled = false;
		/// <summary>
		/// Preview tank created in Initialize from ghostPanzerPrefab and placed under the map's
		/// ghost root. It shows the planned destination and facing, and its visibility is only
		/// changed while operationEnabled is true.
		/// </summary>
		GhostPanzer m_Ghost = null;
		[SerializeField]
		BattleParameter m_Parameter = new BattleParameter();

		// 移動中継地点プレハブ
		[DisplayName("移動中継地点プレハブ")]
		[SerializeField]
		[DisallowNullOrEmpty]
		GameObject m_TransitPointPrefab = null;

		/// <summary>
		/// Current facing in degrees about Z. The rotation step in BattleUpdate keeps it within
		/// 0..360, and it drives both the texture rotation and currentDirection.
		/// </summary>
		float m_CurAngle = 0;
		/// <summary>
		/// Facing wanted once the path is finished. BattleUpdate rotates in place toward it when
		/// the path is used up, and BattleUpdateFinish resets it to the facing actually reached.
		/// </summary>
		Direction m_TargetDirection = Direction.Right;
		/// <summary>
		/// Last hex the tank fully reached. It stays null until Respawn, CorrectPosition,
		/// ApplyMoveCommandData or BattleUpdate sets it; until then currentPos converts the
		/// transform position instead.
		/// </summary>
		Vector2i m_LastPosition = null;
		Direction m_LastDirection = Direction.Right;
		/// <summary>
		/// Planned hexes. Element 0 is the hex being entered, or the standing hex when the tank is
		/// idle, and the last element is the destination returned by targetPos. A single element
		/// means no pending move, which is why several setters reset the list to just currentPos.
		/// </summary>
		List<Vector2i> m_MovePath = new List<Vector2i>();
		/// <summary>
		/// Non-null makes isAutoTarget true. It is cleared together with the AI target and the
		/// targeting arrow when the player picks a hex, when the strategy leaves Nothing, or when
		/// this target is destroyed.
		/// </summary>
		BattlePanzer m_AttackTarget = null;
		StrategyType m_SelectStrategyType = StrategyType.Attack;
		bool m_Selected = false;
		bool m_Focused = false;
		/// <summary>
		/// Reachable hexes from CalcMoveHexArea. The selected setter fills it lazily, and
		/// BattleUpdateStart drops it so that each cycle recomputes it from the tank's new state.
		/// </summary>
		List<Vector2i> m_MoveArea = null;
		/// <summary>
		/// Attack offsets relative to the tank, one list per facing. The Right entry comes from
		/// data, and Initialize fills the other five by rotating it.
		/// </summary>
		Dictionary<Direction, List<Vector2i>> m_AttackRangeContainer = null;
		/// <summary>
		/// Absolute hexes currently highlighted as attack range. Setting visibleAttackRange to true
		/// appends to it, and setting it to false removes those icons and empties it.
		/// </summary>
		List<Vector2i> m_SelectAttackRange = null;
		/// <summary>
		/// Scratch lists reused by InvokeAttackCore on every attack instead of allocating new ones.
		/// </summary>
		List<Vector2i> m_WorkAttackRange = null;
		List<BattlePanzer> m_WorkAttackTarget = null;
		/// <summary>
		/// Frame of the last successful attack during a cycle. Between cycles BattleUpdateFinish
		/// rewrites it as minus the frames elapsed, so cooldown arithmetic carries over into the
		/// next cycle.
		/// </summary>
		int m_LastAttackFrame = RESET_LAST_ATTACK_FRAME;
		/// <summary>
		/// attackIntervalFrame as it was at the end of the previous cycle. BattleUpdateStart
		/// compares it with the current interval to rescale m_LastAttackFrame.
		/// </summary>
		int m_PrevAttackIntervalFrame = 0;
		AI.AIControl m_AI = null;
		/// <summary>
		/// Set in Initialize for tanks outside the local user's group in single play. It forces
		/// isAutoTarget, so BattleUpdate plans their moves through AIUpdate.
		/// </summary>
		bool m_IsAI = false;
		/// <summary>
		/// Outcome of the last auto step (ROT, MOVE or STOP), passed to CreateAIMoveData. It
		/// returns to NON at the start of each cycle and whenever the position is corrected.
		/// </summary>
		AI.AIControl.PanzerAction m_LastAction = AI.AIControl.PanzerAction.NON;
		// 搭乗員の座席ごとのボイスリスト
		Dictionary<int, BattleCharaVoiceList> m_VoiceDict = null;

		// 「戦車テクスチャ」
		[DisallowNullOrEmpty]
		[DisplayName("戦車テクスチャ")]
		[SerializeField]
		UITexture m_PanzerTexture = null;

		// 「戦車のHPゲージ」
		UISlider m_HpGauge;

		// 「戦車の攻撃クールタイムゲージ」
		UISlider m_AttackGauge;

		// 「戦車名ラベル」
		[SerializeField]
		[DisplayName("戦車名ラベル")]
		UILabel m_LabelName;

		// 「選択中マーク」
		[DisplayName("選択中マーク")]
		[SerializeField]
		GameObject m_SelectedObj;

		// 「左軍用」
		[DisplayName("左軍用")]
		[BeginGroup("フラッグアイコン")]
		[SerializeField]
		UISprite m_LeftFlagSprite;

		// 「右軍用」
		[DisplayName("右軍用")]
		[EndGroup]
		[SerializeField]
		UISprite m_RightFlagSprite;

		// 「左軍用」
		[DisplayName("左軍用")]
		[BeginGroup("前向き矢印")]
		[SerializeField]
		UISprite m_LeftArrowSprite;

		// 「右軍用」
		[DisplayName("右軍用")]
		[EndGroup]
		[SerializeField]
		UISprite m_RightArrowSprite;

		// 「ダメージアニメーション」
		[DisplayName("ダメージアニメーション")]
		[SerializeField]
		AnimationClip m_DamageAnimation;

		// 「大破アニメーション」
		[DisplayName("大破アニメーション")]
		[SerializeField]
		AnimationClip m_DestroyAnimation;

		// 「パラメータ上昇アイコン」
		[DisplayName("パラメータ上昇アイコン")]
		[SerializeField]
		GameObject m_ParamUpIcon;
		/// <summary>
		/// Cached in Awake by calling GetComponent on m_ParamUpIcon without a null check, so that
		/// icon must be assigned in the inspector. The same holds for m_ParamDownIcon below.
		/// </summary>
		UnityEngine.Animation m_ParamUpIconAnim;
		// 「パラメータ減少アイコン」
		[DisplayName("パラメータ減少アイコン")]
		[SerializeField]
		GameObject m_ParamDownIcon;
		UnityEngine.Animation m_ParamDownIconAnim;

		// 「特殊効果アイコン」
		[DisplayName("特殊効果アイコン")]
		[SerializeField]
		CmnCrossFadeSprite m_EffectIcon;

		// 「状態異常アイコン」
		[DisplayName("状態異常アイコン")]
		[SerializeField]
		CmnCrossFadeSprite m_AilmentIcon;

		/// <summary>
		/// Every child sprite, inactive ones included, gathered once in Awake. Update marks each of
		/// them changed while an animation plays.
		/// </summary>
		UISprite[] m_UISpriteList;

		/// <summary>
		/// Backing fields for the public events below. Each add and remove accessor only combines
		/// or removes the handler, and raising an event requires a null check because the field is
		/// null when nothing is subscribed.
		/// </summary>
		OnDamageDelegate m_OnDamageEvent;
		OnDisabledClickDelegate m_OnDisabledClickEvent;
		OnDecideMoveDelegate m_OnDecideMoveEvent;
		OnFocusedDelegate m_OnFocusedEvent;
		OnShowMessageDelegate m_OnShowMessageEvent;
		OnUpdateEffectDelegate m_OnUpdateEffect;
		OnUpdateAilmentDelegate m_OnUpdateAilment;

		public event OnDamageDelegate onDamageEvent
		{
			add { m_OnDamageEvent += value; }
			remove { m_OnDamageEvent -= value; }
		}
		public event OnDisabledClickDelegate onDisableClickEvent
		{
			add { m_OnDisabledClickEvent += value; }
			remove { m_OnDisabledClickEvent -= value; }
		}
		public event OnDecideMoveDelegate onDecideMove
		{
			add { m_OnDecideMoveEvent += value; }
			remove { m_OnDecideMoveEvent -= value; }
		}
		public event OnFocusedDelegate onFocusedEvent
		{
			add { m_OnFocusedEvent += value; }
			remove { m_OnFocusedEvent -= value; }
		}
		public event OnShowMessageDelegate onShowMessageEvent
		{
			add { m_OnShowMessageEvent += value; }
			remove { m_OnShowMessageEvent -= value; }
		}
		public event OnUpdateEffectDelegate onUpdateEffectEvent
		{
			add { m_OnUpdateEffect += value; }
			remove { m_OnUpdateEffect -= value; }
		}
		public event OnUpdateAilmentDelegate onUpdateAilmentEvent
		{
			add { m_OnUpdateAilment += value; }
			remove { m_OnUpdateAilment -= value; }
		}

		/// <summary>
		/// Set by NotifyCreateTargetingArrow. The strategy setter, attacks and target clearing use
		/// it without a null check, so that notification has to arrive before any of them run.
		/// </summary>
		BattleTargetingArrow m_TargetingArrow;
		BattleMinimapIcon m_MinimapIcon;
		/// <summary>
		/// Assigned from outside this class. The selected setter and OnNotifySelectMap read IsOpen
		/// on it without a null check, so it must be set before the tank can be selected.
		/// </summary>
		[HideInInspector]
		public BattleCourceArrowController directionSelector;

		// 中破時の煙エフェクト
		ParticleEffectManager.EffectData m_HalfDamageEffect;

		/// <summary>
		/// 戦車のユーザーIDを取得します。
		/// </summary>
		public uint userID { get { return m_UserId; } }

		/// <summary>
		/// 戦車の所属陣営を取得します。
		/// </summary>
		public Group group { get { return m_MyGroup; } }

		/// <summary>
		/// 戦車のIDを取得します。
		/// </summary>
		public int panzerID { get { return m_PanzerId; } }

		/// <summary>
		/// 戦車が隊長戦車かどうかを取得します。
		/// </summary>
		public bool isLeader { get { return m_IsLeader; } }

		/// <summary>
		/// 戦車が旗戦車かどうかを取得します。
		/// </summary>
		public bool isFlag { get { return m_IsFlag; } }

		/// <summary>
		/// 戦車の隊長キャラを取得します。
		/// </summary>
		public BattleCrewData leaderChara
		{
			get
			{
				// The leader is the first crew member in seat 1. The result is null when the data,
				// the crew list or such a seat is missing. For CPU tanks, Initialize promotes the
				// first seat-0 crew member to seat 1 so that a leader exists.
				if (m_PanzerData != null && m_PanzerData.crew_data != null)
					foreach (var crew in m_PanzerData.crew_data)
						if (crew != null && crew.position_no == 1)
							return crew;
				return null;
			}
		}

		/// <summary>
		/// 戦車のパラメータを取得します。
		/// </summary>
		public BattleParameter parameter { get { return m_Parameter; } }

		/// <summary>
		/// 現在使用している戦車データを取得します。
		/// </summary>
		public BattlePanzerData data { get { return m_PanzerData; } }

		/// <summary>
		/// 戦車テクスチャの横幅を取得します。(Read Only)
		/// </summary>
		public int width { get { return m_PanzerTexture.width; } }

		/// <summary>
		/// 戦車テクスチャの高さを取得します。(Read Only)
		/// </summary>
		public int height { get { return m_PanzerTexture.height; } }

		/// <summary>
		/// 戦車が破壊されているかどうかを取得します(Read Only)
		/// </summary>
		public bool isDead { get { return 0 >= m_Parameter.currentLife; } }

		/// <summary>
		/// 戦車を操作できる状態かどうかを取得、設定します。
		/// true のときは操作を受け付けます。
		/// </summary>
		public bool operationEnabled
		{
			get
			{
				return m_OperationEnabled;
			}
			set
			{
				m_OperationEnabled = value;
				// Enabling snaps the ghost onto the tank and cuts any multi-hex plan left from
				// before down to the standing hex, so an old path is not resumed. Disabling
				// deselects the tank, which also clears its highlights.
				if (m_OperationEnabled)
				{
					SyncGhostTransform();
					if (1 < m_MovePath.Count)
					{
						m_MovePath.Clear();
						m_MovePath.Add(currentPos);
					}
				}
				else
					selected = false;

				// The ghost's visibility follows the new value, but a dead tank's ghost is left
				// untouched.
				if (!isDead && null != m_Ghost)
					m_Ghost.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// NONE is idle. ROTATE turns toward the next hex or toward the final facing. WAIT means
		/// the turn is done but the next hex is not yet free. MOVE slides toward m_MovePath[0].
		/// BattleUpdate moves between these states through ChangePhase.
		/// </summary>
		enum Phase
		{
			NONE,
			MOVE,
			ROTATE,
			WAIT,
		}

		Phase m_Phase = Phase.NONE;

		/// <summary>
		/// フレーム更新が済んでいるかどうかを取得します
		/// </summary>
		public bool isUpdated { get { return Phase.NONE != m_Phase; } }

		/// <summary>
		/// 戦車が移動する目標のHEXを取得します。
		/// </summary>
		public Vector2i targetPos { get { return m_MovePath[m_MovePath.Count - 1]; } }

		/// <summary>
		/// 戦車が現在いるHEXを取得します。
		/// </summary>
		public Vector2i currentPos
		{
			get
			{
				// While moving, the tank lies between m_LastPosition and m_MovePath[0], and the
				// hex whose center is nearer is reported. At 40% of the way the old hex wins; an
				// exact tie reports the hex being entered.
				if (m_Phase == Phase.MOVE)
				{
					float curTarDist = Vector2.Distance(transform.localPosition, BattleManager.mapControl.GetHex2Pos(m_LastPosition));
					float tarDist = Vector2.Distance(transform.localPosition, BattleManager.mapControl.GetHex2Pos(m_MovePath[0]));
					if (curTarDist < tarDist)
						return m_LastPosition;
					else
						return m_MovePath[0];
				}
				// Before any hex has been recorded, for example during Initialize, the hex is
				// derived from the transform position.
				if (null == m_LastPosition)
					return BattleManager.mapControl.GetPos2Hex(transform.localPosition);
				return m_LastPosition;
			}
		}

		/// <summary>
		/// 戦車が自動で目標を捜しているかどうかを取得します。(Read Only)
		/// </summary>
		public bool isAutoTarget { get { return null != m_AttackTarget || m_IsAI || StrategyType.Nothing != selectStrategyType; } }

		/// <summary>
		/// True while any seat's voice list is playing. WaitDestroied keeps the wreck visible until
		/// this turns false.
		/// </summary>
		public bool isVoicePlaying
		{
			get
			{
				if (null == m_VoiceDict)
					return false;

				foreach(var list in m_VoiceDict.Values)
				{
					if (null != list && list.isPlaying)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 選択されている戦略タイプを取得、または設定します。
		/// 「おまかせ以外」に変更すると、戦車が自動で狙っていた目標が全て解除されます。
		/// </summary>
		public StrategyType selectStrategyType
		{
			get
			{
				return m_SelectStrategyType;
			}
			set
			{
				// Only a change from Nothing to some other strategy resets the plan: the path is
				// cut to the current hex and the AI target and the targeting arrow are cleared.
				// Changes between other strategies, or back to Nothing, only store the value.
				if (StrategyType.Nothing == m_SelectStrategyType && StrategyType.Nothing != value)
				{
					SyncGhostTransform();
					if (1 < m_MovePath.Count)
					{
						m_MovePath.Clear();
						m_MovePath.Add(currentPos);
					}
					m_AttackTarget = null;
					m_AI.SetTargetData(null);
					m_TargetingArrow.Clear();
					m_TargetingArrow.gameObject.SetActive(false);
				}
				m_SelectStrategyType = value;
			}
		}

		/// <summary>
		/// キャラアイコンを表示するワールド座標を取得します。
		/// </summary>
		public Vector3 iconWorldPos
		{
			get
			{
				if (null != m_IconTransform)
					return m_IconTransform.position;
				return transform.position;
			}
		}

		/// <summary>
		/// 戦車の進行方向を取得します。
		/// </summary>
		public Direction currentDirection { get { return BattleUtil.GetDirectionFromAngle(m_CurAngle); } }

		/// <summary>
		/// 戦車の進行方向の回転角度を取得します。
		/// </summary>
		public float currentAngle { get { return m_CurAngle; } }

		/// <summary>
		/// 戦車が最後に攻撃を行ったフレームを取得します(Read Only)
		/// </summary>
		public int lastAttackFrame { get { return m_LastAttackFrame; } }

		/// <summary>
		/// 戦車が選択されているかどうかを取得、設定します。
		/// true を指定することで選択状態となり、戦車が最後に選択されていた移動予定HEXと攻撃予定AreaがMapControlに保存されます。
		/// </summary>
		public bool selected
		{
			get
			{
				return m_Selected;
			}
			set
			{
				// XOR makes the setter act only on a real change, so setting the same value twice
				// never adds the highlights twice.
				if (m_Selected ^ value)
				{
					m_Selected = value;
					m_SelectedObj.SafeActive(value);
					if (m_Selected)
					{
						// Computed at most once per cycle, because BattleUpdateStart sets it back
						// to null.
						if (null == m_MoveArea)
							m_MoveArea = BattleManager.Instance.CalcMoveHexArea(this);
						HexIconController.SelectHex(2, m_MoveArea);	// 移動可能エリアを選択中として表示(自分を中心に移動可能なHEX)
						HexIconController.SelectHex(1, m_MovePath); // 現在の移動予定経路を選択中として表示
						visibleAttackRange = true;
					}
					else
					{
						// Deselecting also closes an open direction chooser before the move-area
						// and path highlights are removed.
						if (directionSelector.IsOpen)
							directionSelector.Close();
						HexIconController.DeleteHex(2, m_MoveArea);	// 移動可能エリアを選択から外す
						HexIconController.DeleteHex(1, m_MovePath); // 現在の移動予定経路を選択から外す
						visibleAttackRange = false;
					}
				}
			}
		}

		/// <summary>
		/// 戦車が注視状態かどうかを取得、設定します。
		/// true を指定すると、下部UIに戦車詳細が表示されます。
		/// </summary>
		public bool focused
		{
			get
			{
				return m_Focused;
			}
			set
			{
				// Same change-only guard as selected. The focused event is raised only when the
				// value actually flips.
				if (m_Focused ^ value)
				{
					m_Focused = value;
					m_SelectedObj.SafeActive(value);
					if (m_Focused)
						BattleManager.mapControl.SetMoving(transform.localPosition);
					if (m_OnFocusedEvent != null)
						m_OnFocusedEvent(this, value);
				}
			}
		}

		/// <summary>
		/// 戦車が表示されているかどうかを取得、設定します。
		/// </summary>
		public bool visibled
		{
			get
			{
				return gameObject.activeSelf;
			}
			set
			{
				// A dead tank ignores this setter. The ghost only mirrors the value while the tank
				// can be operated.
				if (!isDead)
				{
					this.gameObject.SetActive(value);
					if (operationEnabled && null != m_Ghost)
						m_Ghost.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// ゴースト戦車が表示されているかどうかを取得、設定します。
		/// </summary>
		public bool visibleGhost
		{
			get
			{
				if (null != m_Ghost)
					return m_Ghost.gameObject.activeSelf;
				return false;
			}
			set
			{
				// Ignored while the tank cannot be operated or has no ghost; in that case the
				// getter also reports false.
				if (operationEnabled && null != m_Ghost)
					m_Ghost.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// 自分の攻撃予定エリアが攻撃可能かどうかのアイコン表示を取得、設定します。
		/// </summary>
		public bool visibleAttackRange
		{
			set
			{
				// Range highlights are computed from the ghost's hex and facing while the ghost is
				// visible, otherwise from the tank itself. Each offset becomes an absolute hex, is
				// recorded, and gets icon id 4 when CheckObstacle reports the line blocked, or 3
				// otherwise. Nothing is cleared first, so callers set false and then true to
				// rebuild.
				if (value)
				{
					Vector2i posTrace;
					Direction dirTrace;
					if (null != m_Ghost && m_Ghost.gameObject.activeSelf)
					{
						posTrace = m_Ghost.currentPos;
						dirTrace = BattleUtil.GetDirectionFromAngle(m_Ghost.transform.localRotation.eulerAngles.z);
					}
					else
					{
						posTrace = currentPos;
						dirTrace = currentDirection;
					}

					foreach (Vector2i rangeHex in m_AttackRangeContainer[dirTrace])
					{
						Vector2i attackHex = BattleUtil.HexOffset(posTrace, rangeHex);
						m_SelectAttackRange.Add(attackHex);	// 攻撃可能判定のため、対象HEXと攻撃予定HEXを同期させておく
						int id = BattleManager.Instance.CheckObstacle(posTrace, attackHex) ? 4 : 3;
						HexIconController.SelectHex(id, attackHex);
					}
				}
				else
				{
					// Both icon ids are removed over every recorded hex, because each hex may
					// carry either one.
					HexIconController.DeleteHex(3, m_SelectAttackRange);
					HexIconController.DeleteHex(4, m_SelectAttackRange);
					m_SelectAttackRange.Clear();
				}
			}
		}

		/// <summary>
		/// エフェクトの再生を行う場合は、このTransformの下に生成して
		/// 行うことで、平行移動・回転が適用されるようになります。
		/// </summary>
		public Transform effectParent { get { return m_PanzerTexture.transform; } }

		/// <summary>
		/// この戦車が撃破した数を取得します。
		/// </summary>
		public int defeatNum { get; set; }

		/// <summary>
		/// Reads data without a null check, so it is only usable after Initialize. The leader's
		/// short name is included when a seat-1 crew member exists.
		/// </summary>
		public override string ToString()
		{
			BattleCrewData leader = leaderChara;
			if (leader != null)
				return string.Format("「{0}」{1} (uid={2},pid={3})", data.short_name_model, leader.short_name, userID, panzerID);
			else
				return string.Format("「{0}」(uid={1},pid={2})", data.short_name_model, userID, panzerID);
		}

		void Awake()
		{
			// The true argument includes inactive children, so sprites that are hidden now are
			// refreshed by Update later as well.
			m_UISpriteList = GetComponentsInChildren<UISprite>(true);
			m_SelectedObj.SafeActive(false);
			// Clips are registered under their own names so that Play, PlayQueued, IsPlaying and
			// Rewind can address them by clip.name.
			m_Animation = GetComponent<Animation>();
			if (null != m_DamageAnimation)
				m_Animation.AddClip(m_DamageAnimation, m_DamageAnimation.name);
			if (null != m_DestroyAnimation)
				m_Animation.AddClip(m_DestroyAnimation, m_DestroyAnimation.name);

			m_ParamUpIconAnim = m_ParamUpIcon.GetComponent<UnityEngine.Animation>();
			m_ParamDownIconAnim = m_ParamDownIcon.GetComponent<UnityEngine.Animation>();
		}

		/// <summary>
		/// Called with the spawned linked gauge object. The first UISlider among its children
		/// becomes the HP gauge and is synced at once.
		/// </summary>
		public void NotifyCreateHpGauge(LinkPrefab.SendParam param)
		{
			m_HpGauge = param.gmo.GetComponentInChildren<UISlider>();
			UpdateHpGauge();
		}

		public void NotifyCreateAttackGauge(LinkPrefab.SendParam param)
		{
			m_AttackGauge = param.gmo.GetComponentInChildren<UISlider>();
		}

		/// <summary>
		/// The arrow stays hidden until InvokeAttackCore calls SetTargeting on it.
		/// </summary>
		public void NotifyCreateTargetingArrow(LinkPrefab.SendParam param)
		{
			m_TargetingArrow = param.gmo.GetComponent<BattleTargetingArrow>();
			param.gmo.SetActive(false);
		}

		public void Initialize(Group group, BattlePanzerData data, Direction initDir, BattleMinimapIcon icon, AI.AIInfo aiData)
		{
			// Identity and flags are copied from data here; the other getters only return these
			// fields.
			m_PanzerData = data;
			m_UserId = data.user_id;
			m_MyGroup = group;
			m_PanzerId = data.tank_id;
			m_IsLeader = data.is_leader;
			m_IsFlag = data.is_flag;
			m_MinimapIcon = icon;
			if (null != m_LabelName)
				m_LabelName.text = data.short_name_model;
			AppUtil.ChangePanzerTexture(m_PanzerTexture, data.resource, EPanzerTextureType.eBattle);
			m_TargetDirection = initDir;
			m_LastDirection = initDir;
			m_CurAngle = BattleUtil.GetAngleFromDirection(initDir);
			// Resetting to the sentinel means the first attack is available immediately.
			m_LastAttackFrame = RESET_LAST_ATTACK_FRAME;
			defeatNum = 0;
			// The parameter object receives OnUpdateEffect and OnUpdateAilment as callbacks, which
			// rebuild icons and raise this tank's events whenever effects or ailments change.
			m_Parameter.Initialize(this, OnUpdateEffect, OnUpdateAilment);
			UpdateHpGauge();
			updateEffectIcon(m_Parameter);
			updateAilmentIcon(m_Parameter);
			// Recorded so that BattleUpdateStart can detect a later change of interval.
			m_PrevAttackIntervalFrame = m_Parameter.attackIntervalFrame;
			// m_LastPosition is still null here, so currentPos falls back to converting the
			// transform position.
			m_Parameter.currentHexInfo = BattleManager.mapControl.GetHexInfo(currentPos);

			// 戦略AIタイプにデフォルト値を設定
			m_SelectStrategyType = StrategyType.Attack;

			// チュートリアルなら戦略AIタイプを「いっせいにおまかせ」に変更
			if (BattleData.IsTutorial(2000) && data.user_id != 0)
			{
				m_SelectStrategyType = StrategyType.Everything;
			}

			// CPU戦車
			if (data.user_id == 0)
			{
				// 隊長戦車
				foreach (var crew in data.crew_data)
				{
					if (crew != null && 0 == crew.position_no)
					{
						crew.position_no = 1;
						break;
					}
				}

				// 車種区分
				if (string.IsNullOrEmpty(data.classification))
					data.classification = EPanzerClassification.medium.ToString();
			}

			m_PanzerTexture.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);

			// 旗戦車のアイコンを表示する
			if (m_IsFlag && BattleRule.Flag == BattleData.currentRule)
			{
				if (Group.Left == group)
				{
					if (null != m_LeftFlagSprite)
						m_LeftFlagSprite.gameObject.SetActive(true);
				}
				else if (Group.Right == group)
				{
					if (null != m_RightFlagSprite)
						m_RightFlagSprite.gameObject.SetActive(true);
				}
			}

			// 突撃方向矢印
			switch (group)
			{
			case Group.Left:
				m_LeftArrowSprite.gameObject.SetActive(true);
				m_RightArrowSprite.gameObject.SetActive(false);
				break;

			case Group.Right:
				m_LeftArrowSprite.gameObject.SetActive(false);
				m_RightArrowSprite.gameObject.SetActive(true);
				break;

			default:
				m_LeftArrowSprite.gameObject.SetActive(false);
				m_RightArrowSprite.gameObject.SetActive(false);
				break;
			}

			// アタックゲージ
			if (null != m_AttackGauge)
				m_AttackGauge.value = 1;

			// MapControlのクリックイベント通知を受け取る
			BattleManager.mapControl.m_ClickEvent += new MEMapControl.ClickEventHandler(OnNotifySelectMap);

			// Setting transform.parent keeps the world transform, which changes the local scale,
			// so the prefab's local scale is copied back afterwards. The ghost starts at the
			// tank's pose and hidden.
			GameObject ghostGO = CMNUtil.InstantiatePrefub(ghostPanzerPrefab, gameObject.name + "_Ghost");
			if (null != ghostGO)
			{
				ghostGO.transform.parent = BattleManager.mapControl.ghostPanzerRootTransform;
				ghostGO.transform.localScale = ghostPanzerPrefab.transform.localScale;
				m_Ghost = ghostGO.GetComponent<GhostPanzer>();
				if (null != m_Ghost)
				{
					m_Ghost.parent = this;
					m_Ghost.transform.localPosition = transform.localPosition;
					m_Ghost.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);
					m_Ghost.gameObject.SetActive(false);
				}
			}

			// カンマ区切りの攻撃範囲を内部で使用する形式へ変換する
			var strAtkRanges = data.attack_range.Split(new char[] { ',' });
			int numAtkRanges = strAtkRanges.Length / 2;
			var defaultRange = new Vector2i[numAtkRanges];
			for (int i = 0; i < numAtkRanges; ++i)
			{
				int x = 0, y = 0;
				if (!Int32.TryParse(strAtkRanges[i * 2], out x)) continue;
				if (!Int32.TryParse(strAtkRanges[i * 2 + 1], out y)) continue;
				defaultRange[i] = new Vector2i(x, y);
			}

			// 基本方向の攻撃範囲を生成
			int rangeCount = defaultRange.Length;
			m_AttackRangeContainer = new Dictionary<Direction, List<Vector2i>>();
			m_AttackRangeContainer[Direction.Right] = new List<Vector2i>(defaultRange);
			m_SelectAttackRange = new List<Vector2i>(rangeCount);
			m_WorkAttackRange = new List<Vector2i>(rangeCount);
			m_WorkAttackTarget = new List<BattlePanzer>();

			// 基本方向をもとに他方向の各HEXを算出
			for (int loopEnd = 6, i = 1; i < loopEnd; ++i)
			{
				Direction dir = (Direction)i;
				List<Vector2i> resultRange = new List<Vector2i>(rangeCount);
				foreach (Vector2i range in defaultRange)
				{
					resultRange.Add(BattleUtil.HexRotate(dir, range));
				}
				m_AttackRangeContainer[dir] = resultRange;
			}

			// In single play, tanks outside the local user's group become AI-controlled.
			// data.ai_type is applied only when it is a defined StrategyType other than Nothing;
			// otherwise the earlier default stays.
			Group myGroup = BattleData.GetGroup(LantaTec.RuntimeData.UserId);
			if (myGroup != group && !BattleData.multiPlay)
			{
				m_IsAI = true;
				// データで割り振られた戦略AIタイプを設定
				if (Enum.IsDefined(typeof(StrategyType), data.ai_type))
				{
					StrategyType st = (StrategyType)data.ai_type;
					if (st != StrategyType.Nothing)
					{
						// The setter is used here, but the field was just set to a value other
						// than Nothing, so its reset branch is skipped. That matters because m_AI
						// is only created below.
						selectStrategyType = st;
					}
				}
			}

			m_AI = new AI.AIControl();
			// The AI controller is created last; it receives the map data and this tank.
			m_AI.SetData(aiData, BattleManager.mapControl.GetMapData(), this);
		}

		/// <summary>
		/// プログラムからチュートリアル用にHEXを選択状態にする
		/// </summary>
		/// <param name="hex">選択するHEX</param>
		public void SelectHexForTutorial(Vector2i hex)
		{
			// Simulates a tap by sending press and release together on one hex, which
			// OnNotifySelectMap accepts as a selection. The sender is null, so the direction
			// chooser is not opened automatically after a new path is set.
			if (StrategyType.Nothing == selectStrategyType && selected)
			{
				var param = new MEMapControl.ClickEventArgs();
				param.hex = hex;
				param.isPress = true;
				param.isDrag = false;
				param.isRelease = true;
				param.isDoubleClick = false;
				OnNotifySelectMap(null, param);
			}
		}

		/// <summary>
		/// Voice lists are keyed by seat number and matched later against target_crew.position_no.
		/// The first list registered for a seat is kept and later duplicates are ignored.
		/// </summary>
		public void AddVoice(int _type, BattleCharaVoiceList _voice)
		{
			if (null == m_VoiceDict)
				m_VoiceDict = new Dictionary<int, BattleCharaVoiceList>();
			if (!m_VoiceDict.ContainsKey(_type))
				m_VoiceDict.Add(_type, _voice);
		}

		public void Respawn(Direction initDir, BattleMinimapIcon icon)
		{
			// A pending destroy coroutine is stopped first; otherwise it would deactivate the
			// revived object once it finished.
			if (null != m_WaitDestory)
			{
				StopCoroutine(m_WaitDestory);
				m_WaitDestory = null;
			}
			this.gameObject.SetActive(true);
			m_TargetDirection = initDir;
			m_LastDirection = initDir;
			m_CurAngle = BattleUtil.GetAngleFromDirection(initDir);
			m_LastAttackFrame = RESET_LAST_ATTACK_FRAME;
			// The hex is taken from the current transform, so the object should already stand on
			// the spawn hex. The path is reset to that single hex and the phase to idle.
			m_LastPosition = BattleManager.mapControl.GetPos2Hex(this.transform.localPosition);
			m_MovePath.Clear();
			m_MovePath.Add(m_LastPosition);
			m_Phase = Phase.NONE;
			m_LastAction = AI.AIControl.PanzerAction.NON;
			m_Parameter.currentHexInfo = BattleManager.mapControl.GetHexInfo(currentPos);
			m_MinimapIcon = icon;
			// HPは最大値に設定
			m_Parameter.currentLife = m_Parameter.maxLife;
			UpdateHpGauge();
			m_Parameter.ClearEffect(this);
			m_Parameter.ClearAilment(this);
			m_Parameter.UpdateBuff(this);
			m_PanzerTexture.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);
			if (null != m_AttackGauge)
				m_AttackGauge.value = 1;
			if (null != m_Ghost)
			{
				m_Ghost.parent = this;
				m_Ghost.transform.localPosition = this.transform.localPosition;
				m_Ghost.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);
				m_Ghost.gameObject.SetActive(false);
			}

			// 煙を消す
			if (m_HalfDamageEffect != null)
			{
				m_HalfDamageEffect.Stop();
				m_HalfDamageEffect = null;
			}

			// アニメーションを初期状態に戻す
			m_Animation.Play(m_DestroyAnimation.name);
			m_Animation.Sample();
			m_Animation.Stop();
		}

		/// <summary>
		/// 戦車位置を補正する
		/// </summary>
		public void CorrectPosition()
		{
			// PathがROTATEの時は位置と向きが中途半端な状態なので
			if (m_Phase == Phase.ROTATE)
			{
				Direction tmpDir = BattleUtil.GetDirection(m_LastPosition, m_MovePath[0]);
				m_CurAngle = BattleUtil.GetAngleFromDirection(tmpDir);
				m_LastDirection = tmpDir;
				m_PanzerTexture.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);
			}

			// MOVEの途中ならポジションが中途半端なので手前の座標を使う
			Vector2i correctPos = (m_Phase == Phase.MOVE) ? m_MovePath[0] : m_LastPosition;
			m_MovePath.Clear();
			m_MovePath.Add(correctPos);
			m_Phase = Phase.NONE;
			m_LastPosition = correctPos;
			m_LastAction = AI.AIControl.PanzerAction.NON;
			base.gameObject.transform.localPosition = BattleManager.mapControl.GetHex2Pos(correctPos);
		}

		/// <summary>
		/// 戦車位置を補正する
		/// </summary>
		/// <param name="initPos">戦車位置の座標</param>
		/// <param name="initDir">戦車の向き</param>
		public void CorrectPosition(Vector2i initPos, Direction initDir, bool is_resume = false)
		{
			m_CurAngle = BattleUtil.GetAngleFromDirection(initDir);
			m_LastDirection = initDir;
			// Only on resume does the target facing also change. Otherwise an old
			// m_TargetDirection that differs from initDir makes the next BattleUpdate rotate
			// toward it.
			if (is_resume)
			{
				m_TargetDirection = initDir;
			}
			m_PanzerTexture.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);
			m_MovePath.Clear();
			m_MovePath.Add(initPos);
			m_Phase = Phase.NONE;
			m_LastPosition = initPos;
			m_LastAction = AI.AIControl.PanzerAction.NON;
			base.gameObject.transform.localPosition = BattleManager.mapControl.GetHex2Pos(initPos);
		}

		/// <summary>
		/// ゲージ値の復元を行う
		/// </summary>
		/// <param name="curHp">HP</param>
		/// <param name="lastAttackFrame">最後に攻撃したフレーム数</param>
		public void RestoreGauge(int curHp, int lastAttackFrame)
		{
			// A value of 0 or less leaves life unchanged. Otherwise the smoke is started or
			// stopped to match the new life. With maxLife 1000 and halfDamageRate 30, a life of
			// 250 gives 25%, which is below 30, so smoke plays.
			if (curHp > 0)
			{
				m_Parameter.currentLife = curHp;
				UpdateHpGauge();

				// HPゲージ低下の演出
				if ((float)m_Parameter.currentLife / (float)m_Parameter.maxLife * 100 < halfDamageRate)
				{
					if (m_HalfDamageEffect == null)
						m_HalfDamageEffect = BattleManager.Instance.PlayEffect("ef_c_smoke_01", this);
				}
				else
				{
					if (m_HalfDamageEffect != null)
					{
						m_HalfDamageEffect.Stop();
						m_HalfDamageEffect = null;
					}
				}
			}
			// lastAttackFrame is expected in the negative-offset form written by
			// BattleUpdateFinish, so the frames already waited equal its negation. With -20 and an
			// interval of 60 the gauge shows 20 / 60, about 0.33; the sentinel clamps to a full
			// gauge.
			m_LastAttackFrame = lastAttackFrame;
			if (null != m_AttackGauge)
			{
				int delayFrame = -m_LastAttackFrame;
				delayFrame = Mathf.Clamp(delayFrame, 0, m_Parameter.attackIntervalFrame);
				m_AttackGauge.value = (float)delayFrame / (float)m_Parameter.attackIntervalFrame;
			}
		}

		/// <summary>
		/// 指定した進行方向の攻撃HEX情報をListで取得します。
		/// </summary>
		/// <param name="dir">戦車進行方向</param>
		/// <returns>指定した進行方向の攻撃可能HEX情報を格納したList(参照専用で)</returns>
		public List<Vector2i> GetAttackRange(Direction dir)
		{
			// Returns the stored list itself, so any change to it alters the tank's range.
			// Directions missing from the table give null.
			if (m_AttackRangeContainer.ContainsKey(dir))
				return m_AttackRangeContainer[dir];
			return null;
		}

		/// <summary>
		/// 現在の戦車移動に関する情報をデータに格納します。
		/// </summary>
		/// <param name="data">[in out] 格納先となるデータ</param>
		public void StoreMoveCommandData(ref BattleMoveData data)
		{
			// Only the final hex is written: a path [A, B, C] stores [C], and an empty path stores
			// an empty array. ApplyMoveCommandData then retraces the route. The current hex,
			// facing and life are added so the receiver can reconcile them.
			int movePathCount = m_MovePath.Count;
			int storeNum = (1 <= movePathCount) ? 1 : 0; // 経路があれば最終地点のみを格納する
			Vector2i[] moveTargets = new Vector2i[storeNum];
			for (int i = 0; i < storeNum; ++i)
			{
				// 現在の最終地点から逆順に格納
				moveTargets[i] = m_MovePath[movePathCount - 1 - i];
			}

			data.user_id = m_UserId;
			data.panzer_id = m_PanzerId;
			data.target_hex = moveTargets;
			data.target_dir = (int)m_TargetDirection;
			data.select_strategy = (int)selectStrategyType;
			data.current_hex = currentPos;
			data.current_dir = (int)currentDirection;
			data.current_life = m_Parameter.currentLife;
		}

		/// <summary>
		/// データに格納された戦車の移動情報を当てはめます
		/// </summary>
		/// <param name="data">格納済みのデータ</param>
		public void ApplyMoveCommandData(BattleMoveData data)
		{
			// The incoming data wins whenever position, facing or life disagree with local state;
			// each mismatch is logged and overwritten.
			if (currentPos != data.current_hex)
			{
				CMNDebug.LogWarning("渡されたデータと現在座標が異なります。 my=" + currentPos + " data=" + data.current_hex + " user=" + userID + " panzerId=" + panzerID);
				if (0 < m_MovePath.Count)
					m_MovePath[0] = data.current_hex;
				m_LastPosition = data.current_hex;
				this.transform.localPosition = BattleManager.mapControl.GetHex2Pos(data.current_hex);
			}
			if (currentDirection != (Direction)data.current_dir)
            {
				CMNDebug.LogWarning("渡されたデータと現在向きが異なります。 my=" + currentDirection + " data=" + data.current_dir + " user=" + userID + " panzerId=" + panzerID);
				m_CurAngle = BattleUtil.GetAngleFromDirection((Direction)data.current_dir);
			}
			if (m_Parameter.currentLife != data.current_life)
            {
				CMNDebug.LogWarning("渡されたデータと現在HPが異なります。 my=" + m_Parameter.currentLife + " data=" + data.current_life + " user=" + userID + " panzerId=" + panzerID);
				m_Parameter.currentLife = data.current_life;
            }

			// データは中継地点と最終地点で構成されているため、変換して保持しておく。
			// 目標値が1つの場合は経路を辿って格納し、複数ある場合はそのまま格納する
			m_MovePath.Clear();
			// With exactly one target, the route is traced from the current hex, and a failed
			// trace leaves the path empty and logs it. Any other count, zero included, is copied
			// verbatim. An empty path is handled by BattleUpdate, which re-adds currentPos when
			// needed.
			int targetNum = data.target_hex.Length;
			if (targetNum == 1)
			{
				for (int i = 0; i < targetNum; ++i)
				{
					Vector2i start = (0 == i) ? currentPos : data.target_hex[i - 1];
					List<Vector2i> path = BattleManager.Instance.HexTraceRoute(this, start, data.target_hex[i]);
					if (path != null)
					{
						if (0 < m_MovePath.Count && path[0] == m_MovePath[m_MovePath.Count - 1])
							path.RemoveAt(0);
						m_MovePath.AddRange(path);
					}
					else
					{
						CMNDebug.LogWarning("目標地点に到達する経路が生成出来ません。 i=" + i + " cur=" + currentPos + " tar=" + data.target_hex[i] + " user=" + userID + " panzerId=" + panzerID);
					}
				}
			}
			else
			{
				m_MovePath.AddRange(data.target_hex);
			}

			// An undefined direction value makes the facing come from the last step of the path. A
			// path shorter than two hexes keeps the previous target facing.
			if(Enum.IsDefined(typeof(Direction), data.target_dir))
			{
				m_TargetDirection = (Direction)data.target_dir;
			}
			else
			{
				// データ内に終点向きがなければ、終点座標から算出
				int pathCount = m_MovePath.Count;
				if (2 <= pathCount)
				{
					m_TargetDirection = BattleUtil.GetDirection(m_MovePath[pathCount - 2], m_MovePath[pathCount - 1]);
				}
			}

			// The setter is used, so moving from Nothing to another strategy here also clears the
			// path, target and arrow. Undefined values fall back to Nothing.
			if(Enum.IsDefined(typeof(StrategyType), data.select_strategy))
			{
				selectStrategyType = (StrategyType)data.select_strategy;
			}
			else
			{
				selectStrategyType = StrategyType.Nothing;
			}
		}

		/// <summary>
		/// 回復・状態異常フェーズ開始時の処理
		/// </summary>
		public void RecoverAilmentPhaseStart()
		{
			// Buffs are recomputed at both edges of this phase, so parameters reflect effects that
			// began or ended during it.
			m_Parameter.UpdateBuff(this);
		}

		/// <summary>
		/// 回復・状態異常フェーズ終了時の処理
		/// </summary>
		public void RecoverAilmentPhaseFinish()
		{
			m_Parameter.UpdateBuff(this);
		}

		/// <summary>
		/// 作戦フェーズ開始時の処理
		/// </summary>
		public void OperationPhaseStart()
		{
		}

		/// <summary>
		/// ターン毎の処理
		/// </summary>
		public void BattleTurnUpdate()
		{
			// Per-turn processing of effects and ailments is left entirely to the parameter
			// object.
			m_Parameter.UpdateEffectAndAilmentTurn();
		}


		/// <summary>
		/// 戦車の移動・攻撃アップデート処理を開始します。
		/// </summary>
		public void BattleUpdateStart()
		{
			// Buffs may change attackIntervalFrame, so the remaining cooldown is scaled to keep
			// the same fraction. With an offset of -30 and the interval going from 60 to 120, it
			// becomes -60: half the cooldown either way.
			m_Parameter.UpdateBuff(this);
			if (m_PrevAttackIntervalFrame != m_Parameter.attackIntervalFrame)
				m_LastAttackFrame = (int)(m_LastAttackFrame * ((float)m_Parameter.attackIntervalFrame / (float)m_PrevAttackIntervalFrame));
			// The move area is dropped so the next selection recomputes it from this cycle's
			// position.
			m_MoveArea = null;
			m_LastAction = AI.AIControl.PanzerAction.NON;
			m_Parameter.currentHexInfo = BattleManager.mapControl.GetHexInfo(currentPos);
		}

		Animation m_Animation;
		/// <summary>
		/// Holds the running destroy coroutine so that Respawn can stop it.
		/// </summary>
		IEnumerator m_WaitDestory = null;

		/// <summary>
		/// 戦車の移動・攻撃アップデート処理を行います。
		/// </summary>
		public void BattleUpdate()
		{
			// Dead tanks skip the whole update, movement, AI range calculation and gauge included.
			if (isDead) return;
			// 行動フェーズ中／速度０の時は戦車は移動しない
			if (BattleManager.isActionPhaseFinish == false &&
				m_Phase == Phase.NONE &&
				0 < m_Parameter.moveSpeed &&
				0 < m_Parameter.rotateSpeed &&
				!parameter.CheckMoveLimit()
				)
			{
				// ここで自動指定の戦車のみは目標を探索する
				if (isAutoTarget && 1 >= m_MovePath.Count)
				{
					// Auto tanks ask the AI only when no path is pending. The current strategy is
					// written into the result because ApplyMoveCommandData would otherwise replace
					// it through the setter.
					var moveData = AIUpdate();
					moveData.select_strategy = (int)selectStrategyType; // 戦略タイプは現在のものを維持する
					ApplyMoveCommandData(moveData);
				}

				// Popping the head makes m_LastPosition the standing hex and m_MovePath[0] the
				// next one. [A, B, C] becomes m_LastPosition A with path [B, C], and then the tank
				// rotates toward B.
				if (1 < m_MovePath.Count)
				{
					// 途中経路を一つ消化する
					m_LastPosition = m_MovePath[0];
					m_MovePath.RemoveAt(0);

					// 進行中のときは向きを補正する
					ChangePhase(Phase.ROTATE);
				}
				else if (m_TargetDirection != m_LastDirection)
				{
					// 終点に到達したものの向きが異なるので再度向きを補正する
					if (m_MovePath.Count == 0)	// ここを通る時点で無いことは無いとは思われるが
						m_MovePath.Add(currentPos);
					if (null == m_LastPosition)
						m_LastPosition = currentPos;
					ChangePhase(Phase.ROTATE);
				}
			}

			// 射程計算は戦車状態に関わらず行われる
			m_AI.CalcUpdate();

			// 戦車移動処理
			if (m_Phase == Phase.ROTATE)
			{
				Direction dir;
				// isEnd marks an in-place turn toward the final facing; otherwise the tank turns
				// to face the next hex.
				bool isEnd = (m_LastPosition == m_MovePath[0]);
				if (isEnd)
				{
					dir = m_TargetDirection;
				}
				else
				{
					dir = BattleUtil.GetDirection(m_LastPosition, m_MovePath[0]);
				}

				// 戦車向きを演算
				if (dir != m_LastDirection)
				{
					float rotateSec = m_Parameter.rotateSpeed;
					float nextAngle = BattleUtil.GetAngleFromDirection(dir);
					float lastAngle = BattleUtil.GetAngleFromDirection(m_LastDirection);
					float dire = nextAngle - lastAngle;
					float rot = (dire < 0) ? -1 : 1;
					if (Mathf.Abs(dire) > 180)
						rot *= -1;
					float tempAngle = m_CurAngle + (rotateSec * rot);
					if (tempAngle > 360)
						tempAngle -= 360;
					else if (tempAngle < 0)
						tempAngle += 360;
					// The angle snaps once it is within one frame's turn of the goal, and the
					// branches below then decide what follows the turn.
					if (Mathf.Abs(nextAngle - tempAngle) <= rotateSec)
					{
						m_CurAngle = nextAngle;
						m_LastDirection = dir;

						// 移動制限がかかっている場合は停止する
						if (parameter.CheckMoveLimit())
						{
							ChangePhase(Phase.NONE);
						}

						// 戦車移動（向き補正が終わり次第進行に進む）
						else if (isEnd)
						{
							ChangePhase(Phase.NONE);
						}

						// 自動指定の戦車移動
						else if (isAutoTarget)
						{
							// 1つ先だけ行って止まってほしいから、次の移動を改めて計算させる
							m_TargetDirection = dir;
							Vector2i current = m_MovePath[0];
							m_MovePath.Clear();
							m_MovePath.Add(current);
							ChangePhase(Phase.NONE);
							m_LastAction = AI.AIControl.PanzerAction.ROT;
						}
						// 行き先が占拠されていては、先に進めないのでステップ待機にする
						else if (!ChangePhase(Phase.WAIT))
						{
							m_MovePath.Insert(0, m_LastPosition);
						}
					}
					else
					{
						m_CurAngle = tempAngle;
					}

					m_PanzerTexture.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);
				}
				// 行き先が占拠されていては、先に進めないのでステップ待機にする
				else if (!ChangePhase(Phase.WAIT))
				{
					m_MovePath.Insert(0, m_LastPosition);
				}
			}

			// 戦車のステップ移動待機処理
			if (m_Phase == Phase.WAIT)
			{
				// When the move check passes but ChangePhase refuses MOVE, the step is undone: the
				// standing hex goes back to the front and CheckMoveHexEnable is called again with
				// the two hexes swapped.
				if (BattleManager.Instance.CheckMoveHexEnable(this, m_LastPosition, m_MovePath[0]))
				{
					if (!ChangePhase(Phase.MOVE))
					{
						m_MovePath.Insert(0, m_LastPosition);
						CMNDebug.Log("占有HEXを戻す。target=" + name + " from=" + m_MovePath[1] + " to=" + m_LastPosition);
						BattleManager.Instance.CheckMoveHexEnable(this, m_MovePath[1], m_LastPosition);	// 占有位置を元に戻す
					}
				}
				else
				{
					// 行き先が占有されているままで戦車移動フェーズが終了した場合
					if (BattleManager.isActionPhaseFinish)
					{
						m_Phase = Phase.NONE;
						m_MovePath.Insert(0, m_LastPosition);
					}

					// 攻撃指示の戦車が動くのをあきらめた時だけここに来る
					else if (isAutoTarget)
					{
						// 帰る場所を追加
						Vector2i current = m_LastPosition;
						m_MovePath.Clear();
						m_MovePath.Add(current);
						ChangePhase(Phase.NONE);
						m_LastAction = AI.AIControl.PanzerAction.STOP;
					}
				}
			}

			// 戦車移動中
			if (m_Phase == Phase.MOVE)
			{
				float speed = m_Parameter.moveSpeed;
				Vector2 curHexPos = BattleManager.mapControl.GetHex2Pos(m_LastPosition);
				Vector2 tarHexPos = BattleManager.mapControl.GetHex2Pos(m_MovePath[0]);
				float dist = Vector2.Distance(this.gameObject.transform.localPosition, tarHexPos);
				// Arrival counts once the remaining distance is within one frame's movement; the
				// transform then snaps exactly onto the hex center.
				if (Mathf.Abs(dist) <= speed)
				{
					// 中継地点へ到着
					this.gameObject.transform.localPosition = tarHexPos;
					m_LastPosition = m_MovePath[0];

					// 移動制限がかかっている場合は停止する
					if (parameter.CheckMoveLimit())
					{
						ChangePhase(Phase.NONE);
					}

					// 指示待ちの自動移動
					else if (isAutoTarget)
					{
						// 1つ先だけ行って止まってほしいから、次の移動を改めて計算させる
						Vector2i current = m_MovePath[0];
						m_MovePath.Clear();
						m_MovePath.Add(current);
						ChangePhase(Phase.NONE);
						m_LastAction = AI.AIControl.PanzerAction.MOVE;
					}

					// 通常の移動
					else if (1 < m_MovePath.Count)
					{
						// The head is popped only if the rotate phase was entered; otherwise the
						// arrived hex stays at the head, which keeps the path consistent.
						if (ChangePhase(Phase.ROTATE))
							m_MovePath.RemoveAt(0);
					}
					else
					{
						// 移動完了
						ChangePhase(Phase.NONE);
						// Once the destination is reached the ghost is no longer needed as a
						// preview, so it is hidden.
						if (null != m_Ghost)
							m_Ghost.gameObject.SetActive(false);
					}
				}
				else
				{
					// 目標HEXの方向へ進む
					float angle = Vector2.Angle(tarHexPos - curHexPos, Vector2.right);
					if (curHexPos.y > tarHexPos.y)
						angle = -angle;
					var moveDir = Quaternion.Euler(0, 0, angle) * (Vector3.right * speed);
					moveDir.x = BattleUtil.ToHalfAdjust(moveDir.x, 3);
					moveDir.y = BattleUtil.ToHalfAdjust(moveDir.y, 3);
					var tmpPosition = this.gameObject.transform.localPosition;
					tmpPosition += moveDir;
					this.gameObject.transform.localPosition = tmpPosition;
				}
			}

			// 戦車攻撃クールタイム
			if (null != m_AttackGauge)
			{
				// Elapsed frames are clamped to the interval and shown as a fraction. With the
				// last attack at 100, frame 130 and an interval of 60, the gauge shows 0.5.
				// curFrame is capped at the action phase's end frame, and a negative offset left
				// by BattleUpdateFinish adds the frames already waited.
				int curFrame = Mathf.Min(BattleManager.actionPhaseEndFrame, BattleTime.currentBattleFrame);
				int delayFrame = curFrame - m_LastAttackFrame;
				delayFrame = Mathf.Clamp(delayFrame, 0, m_Parameter.attackIntervalFrame);
				m_AttackGauge.value = (float)delayFrame / (float)m_Parameter.attackIntervalFrame;
			}

			// The previous and new hex info are compared before the stored value is replaced, so
			// parameter icons react only when the hex changes.
			var _hexInfo = BattleManager.mapControl.GetHexInfo(currentPos);
			UpdateHexEffectIcon (m_Parameter.currentHexInfo, _hexInfo);
			m_Parameter.currentHexInfo = _hexInfo;
		}

		public void UpdateHexEffectIcon(MEMap.MEMapHex _currentHex, MEMap.MEMapHex _nextHex)
		{
			// Entering a hex with the same id changes nothing, and the icons keep their state.
			if (_currentHex.id == _nextHex.id) {
				return;
			}
			var is_up = false;
			var is_down = false;
			// For each stat, CheckHexAttribute chooses between a hex's prm_ value when true and
			// its prm_diff_ value when false. A higher value on the new hex sets is_up and a lower
			// one sets is_down. Later stats are examined only until both flags are set, so both
			// icons can show together: attack rising and defense falling shows both.
			var attr1 = parameter.CheckHexAttribute (_currentHex);
			var attr2 = parameter.CheckHexAttribute (_nextHex);
			var val1 = 0;
			var val2 = 0;
			if (!is_up || !is_down) {
				val1 = ( attr1 ) ? _currentHex.prm_attack : _currentHex.prm_diff_attack;
				val2 = ( attr2 ) ? _nextHex.prm_attack : _nextHex.prm_diff_attack;
				if (val1 < val2) {
					is_up = true;
				}else if (val1 > val2) {
					is_down = true;
				}
			}
			if (!is_up || !is_down) {
				val1 = ( attr1 ) ? _currentHex.prm_defense : _currentHex.prm_diff_defense;
				val2 = ( attr2 ) ? _nextHex.prm_defense : _nextHex.prm_diff_defense;
				if (val1 < val2) {
					is_up = true;
				}else if (val1 > val2) {
					is_down = true;
				}
			}
			if (!is_up || !is_down) {
				val1 = ( attr1 ) ? _currentHex.prm_speed : _currentHex.prm_diff_speed;
				val2 = ( attr2 ) ? _nextHex.prm_speed : _nextHex.prm_diff_speed;
				if (val1 < val2) {
					is_up = true;
				}else if (val1 > val2) {
					is_down = true;
				}
			}
			if (!is_up || !is_down) {
				val1 = ( attr1 ) ? _currentHex.prm_mobile : _currentHex.prm_diff_mobile;
				val2 = ( attr2 ) ? _nextHex.prm_mobile : _nextHex.prm_diff_mobile;
				if (val1 < val2) {
					is_up = true;
				}else if (val1 > val2) {
					is_down = true;
				}
			}
			if (!is_up || !is_down) {
				val1 = ( attr1 ) ? _currentHex.prm_aim : _currentHex.prm_diff_aim;
				val2 = ( attr2 ) ? _nextHex.prm_aim : _nextHex.prm_diff_aim;
				if (val1 < val2) {
					is_up = true;
				}else if (val1 > val2) {
					is_down = true;
				}
			}
			// The icons are shown or hidden to match the flags, and their animation restarts each
			// time they are shown.
			if (m_ParamUpIcon != null) {
				m_ParamUpIcon.SafeActive(is_up);
				if (is_up) {
					m_ParamUpIconAnim.Play();
				}
			}
			if (m_ParamDownIcon != null) {
				m_ParamDownIcon.SafeActive(is_down);
				if (is_down) {
					m_ParamDownIconAnim.Play();
				}
			}
		}

		/// <summary>
		/// 戦車のアップデート終了時に行う処理
		/// </summary>
		public void BattleUpdateFinish()
		{
			// The absolute frame is turned into minus the frames elapsed up to the end of the
			// phase: an attack at 100 with the phase ending at 300 gives -200. The sentinel is
			// left as it is.
			if (RESET_LAST_ATTACK_FRAME < m_LastAttackFrame)
			{
				int curFrame = Mathf.Min(BattleManager.actionPhaseEndFrame, BattleTime.currentBattleFrame);
				m_LastAttackFrame = -(curFrame - m_LastAttackFrame);
			}

			m_PrevAttackIntervalFrame = m_Parameter.attackIntervalFrame;
			// An unreached final facing is dropped so that the next cycle does not keep turning
			// toward it.
			m_TargetDirection = m_LastDirection;
		}

		public BattleMoveData AIUpdate(BattleCommandData enemyCmd = null)
		{
			// The last step outcome is passed along so the AI can tell whether the previous step
			// turned, moved or stopped.
			return BattleManager.Instance.CreateAIMoveData(m_AI, enemyCmd, m_LastAction);
		}

		/// <summary>
		/// 戦車単体の攻撃処理を行う
		/// </summary>
		public void Attack(List<BattlePanzer> targetList)
		{
			int curFrame = BattleTime.currentBattleFrame;
			// The comparison is strict: with an interval of 60 and the last attack at 100, frame
			// 160 is refused and frame 161 attacks. Only an attack that InvokeAttackCore reports
			// as made records the frame and plays the voice and sound.
			if (curFrame - m_Parameter.attackIntervalFrame > m_LastAttackFrame)
			{
				if (InvokeAttackCore(targetList))
				{
					// 攻撃を成功した場合だけ記録
					m_LastAttackFrame = curFrame;

					// 「砲撃指示ボイス」 再生
					BattleVoiceData voiceData = PlayVoice(10310, BattleCharaVoiceList.EVoicePriority.eNormal,
						ESeatType.eCaptain,
						ESeatType.eGunner,
						ESeatType.eCharger,
						ESeatType.eOther);

					// 「吹き出し演出」 セリフ表示
					ShowMessageBalloon(voiceData);

					// SE再生
					try {
						// Enum.Parse is case-sensitive and throws on names it does not know, and
						// the catch logs that case. Only the three listed classifications play a
						// sound.
						EPanzerClassification oPanzerClassification = (EPanzerClassification)System.Enum.Parse(typeof(EPanzerClassification), data.classification);
						switch (oPanzerClassification) {
						case EPanzerClassification.light: // 軽量級 
							SEPlayer.PlayOneShot("light_panzer_attack", 1, 1);
						break;
						case EPanzerClassification.medium: // 中量級
							SEPlayer.PlayOneShot("middle_panzer_attack", 1, 1);
						break;
						case EPanzerClassification.heavy: // 重量級
							SEPlayer.PlayOneShot("heavy_panzer_attack", 1, 1);
						break;
						}
					} catch (Exception) {
						CMNDebug.LogWarning("convert panzer classification error. classification=" + data.classification + " this=" + ToString());
					}


				}
			}
		}

		/// <summary>
		/// 戦車が攻撃処理を行う実体
		/// </summary>
		/// <param name="targetList">射程範囲に確認したい戦車一覧</param>
		/// <returns>攻撃しようと思えたかどうか(実際に攻撃するとは限らない)</returns>
		bool InvokeAttackCore(List<BattlePanzer> targetList)
		{
			// 攻撃制限がかかっている場合は攻撃できない。
			if (m_Parameter.CheckAttackLimit())
				return false;

			// The attack offsets for the current facing are converted to absolute hexes around the
			// current hex.
			Vector2i curPos = currentPos;
			m_WorkAttackRange.Clear();
			m_WorkAttackTarget.Clear();
			var attackRangeList = m_AttackRangeContainer[currentDirection];
			foreach (Vector2i szOfs in attackRangeList)
			{
				m_WorkAttackRange.Add(BattleUtil.HexOffset(curPos, szOfs));
			}

			// 全部の敵を攻撃範囲にいるかどうかをチェックして攻撃を行う
			foreach (var tar in targetList)
			{
				// A target counts when it is alive, stands on one of these hexes, and
				// CheckObstacle reports the line to it clear.
				if(tar.isDead)
					continue;
				var tarPos = tar.currentPos;
				foreach (Vector2i pos in m_WorkAttackRange)
				{
					if (pos == tarPos && !BattleManager.Instance.CheckObstacle(currentPos, tar.currentPos))
					{
						m_WorkAttackTarget.Add(tar);
						break;
					}
				}
			}

			// 攻撃可能な戦車がいない
			if (0 >= m_WorkAttackTarget.Count)
			{
				return false;
			}
			// HEX距離が一番近い戦車を攻撃対象として扱う
			BattlePanzer target = null;
			// The nearest target by hex distance is chosen. The comparison is strict, so on a tie
			// the tank listed first in targetList wins.
			int targetDist = 99999;
			foreach (BattlePanzer tar in m_WorkAttackTarget)
			{
				int dist = BattleUtil.HexDisntance(curPos, tar.currentPos);
				if (dist < targetDist)
				{
					targetDist = dist;
					target = tar;
				}
			}
			// 念のための防衛処理
			if (null == target)
				return false;

			// 砲弾演出が終わった後に起動する処理
			Action callback = null;

			// ターゲットが回避判定
			if (target.parameter.CheckEvasion(m_Parameter))
			{
				// ログ出力
				BattleLogger.PutAttackMissLog(this, target);

				// MISSポップアップ表示
				callback = () =>
				{
					BattleManager.Instance.SpawnPopupMiss(target);
					BattleVoiceData voiceData = target.PlayVoice(10314, BattleCharaVoiceList.EVoicePriority.eNormal,
						ESeatType.eCaptain,
						ESeatType.eOperator,
						ESeatType.eDriver);
					target.ShowMessageBalloon(voiceData);
				};
			}
			else
			{
				bool critical = false;
				// Damage and any resulting defeat are applied at once, but the visuals wait for
				// the callback. Damage returns false for a target that is already dead, and then
				// no callback is made.
				int damage = target.parameter.CalcDamage(m_Parameter, out critical);
				bool isEffect = target.Damage(damage, this, critical);
				// ログ出力
				BattleLogger.PutAttackDamageLog(this, target, damage, critical);


				if (isEffect)
				{
					// ダメージ演出
					callback = () =>
					{
						target.DamageEffect(damage, this, critical);
						target.updateEffectIcon(target.parameter);
						target.updateAilmentIcon(target.parameter);
					};
				}
			}


			// 「砲弾演出」
			BattleManager.Instance.PlayEffect("ef_ba_shot_01", this, 0.6f);
			m_TargetingArrow.SetTargeting(this, target, callback);

			// True is returned even on a miss, so Attack starts the cooldown for any shot fired.
			return true;
		}

		/// <summary>
		/// 戦車にダメージを与える
		/// </summary>
		/// <param name="damage">戦車に与えるダメージ量</param>
		/// <returns>攻撃が有効だったかどうか(対象が既に破壊済みだったらfalseに)</returns>
		public bool Damage(int damage, BattlePanzer attacker, bool isCritical)
		{
			if (!isDead)
			{
				// Negative damage is treated as 0. The attacker's ailment list is then applied to
				// this tank before the damage event is raised.
				if (0 > damage) damage = 0;
				m_Parameter.currentLife -= damage;
				if (attacker != null)
				{
					int[] list = attacker.parameter.RotAttackAilmentList();
					if (list != null && list.Length > 0)
					{
						foreach( int id in list)
							parameter.AddAilment(this, id, false);
					}
				}
				if (m_OnDamageEvent != null)
				{
					m_OnDamageEvent(this, attacker);
				}
				// Damage may take life below zero. isDead compares with 0, so the exact amount
				// does not matter. defeatNum is counted on the attacker.
				if (0 >= m_Parameter.currentLife)
				{
					if (attacker != null)
						++attacker.defeatNum;
					BattleData.AddDefeatPanzerData(this, BattleTime.currentBattleFrame);
				}

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 戦車が持続被ダメージを受ける
		/// </summary>
		/// <returns>持続ダメージがあるかどうか</returns>
		public bool SlipDamage()
		{
			// Life drops by the parameter's slip damage, and the damage event is raised with a
			// null attacker. The gauge is not updated here.
			if (!isDead && parameter.slipDamage > 0)
			{
				m_Parameter.currentLife -= parameter.slipDamage;
				if (m_OnDamageEvent != null)
				{
					m_OnDamageEvent(this, null);
				}
				if (0 >= m_Parameter.currentLife)
				{
					++defeatNum;
					BattleData.AddDefeatPanzerData(this, BattleTime.currentBattleFrame);
				}

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 戦車が持続回復を受ける
		/// </summary>
		/// <returns>持続回復があるかどうか</returns>
		public bool SlipRecover()
		{
			// Life rises by the parameter's slip recovery. The gauge is not updated here either.
			if (!isDead && parameter.slipRecover > 0)
			{
			    m_Parameter.currentLife += parameter.slipRecover;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// HPゲージ低下の演出
		/// </summary>
		public void DamageEffect(int damage, BattlePanzer attacker, bool isCritical)
		{
			// 被弾エフェクト
			BattleManager.Instance.PlayEffect("ef_c_hit_01", this);

			// The gauge, popups and hit animation play even when the tank has just been destroyed;
			// the voice and smoke below are skipped in that case.
			UpdateHpGauge();

			// ダメージポップアップ表示
			BattleManager.Instance.SpawnPopup(this, DamagePopup.PopupType.Damage, damage);

			// 会心ポップアップ表示
			if (isCritical)
				BattleManager.Instance.SpawnPopupCritical(this);

			// 「被弾演出」
			PlayAnimation(m_DamageAnimation);

			if (m_Parameter.currentLife <= 0) return;

			// ダメージボイス再生と吹き出し表示
			if ((float)m_Parameter.currentLife / (float)m_Parameter.maxLife * 100 < halfDamageRate)
			{
				// 煙エフェクト
				if (m_HalfDamageEffect == null)
					m_HalfDamageEffect = BattleManager.Instance.PlayEffect("ef_c_smoke_01", this);

				// 「中破ボイス」 再生
				BattleVoiceData voiceData = PlayVoice(10313, BattleCharaVoiceList.EVoicePriority.eNormal,
					ESeatType.eCaptain,
					ESeatType.eOperator,
					ESeatType.eDriver);

				// 「吹き出し演出」 セリフ表示
				ShowMessageBalloon(voiceData);
			}
			else if ((float)m_Parameter.currentLife / (float)m_Parameter.maxLife * 100 < smallDamageRate)
			{
				// 「小破ボイス」 再生
				BattleVoiceData voiceData = PlayVoice(10312, BattleCharaVoiceList.EVoicePriority.eNormal,
					ESeatType.eCaptain,
					ESeatType.eOperator,
					ESeatType.eDriver
				);

				// 「吹き出し演出」 セリフ表示
				ShowMessageBalloon(voiceData);
			}
			else
			{
				// 「被弾ボイス」 再生
				BattleVoiceData voiceData = PlayVoice(10311, BattleCharaVoiceList.EVoicePriority.eNormal,
					ESeatType.eCaptain,
					ESeatType.eOperator,
					ESeatType.eDriver
				);

				// 「吹き出し演出」 セリフ表示
				ShowMessageBalloon(voiceData);
			}
		}

		/// <summary>
		/// 戦車が何かしらの原因で爆散するときに行う
		/// </summary>
		public void StartDestroy()
		{
			// 煙を消す
			if (m_HalfDamageEffect != null)
			{
				m_HalfDamageEffect.Stop();
				m_HalfDamageEffect = null;
			}

			// 戦車爆発中の挙動
			if (m_Animation.IsPlaying(m_DamageAnimation.name))
			{
				m_Animation.PlayQueued(m_DestroyAnimation.name);
				foreach (AnimationState ani in m_Animation)
				{
					ani.speed = BattleData.animationSpeed;
				}
			}
			else
			{
				m_Animation.Play(m_DestroyAnimation.name);
				m_Animation[m_DestroyAnimation.name].speed = BattleData.animationSpeed;
			}

			// The coroutine keeps the object visible until the destroy animation and, unless
			// effects are skipped, all voices have finished.
			m_WaitDestory = WaitDestroied();
			if (m_WaitDestory != null)
			{
				StartCoroutine(m_WaitDestory);
			}
		}

		/// <summary>
		/// 吹き出しメッセージを表示します
		/// </summary>
		/// <param name="voiceData"></param>
		public void ShowMessageBalloon(BattleVoiceData voiceData)
		{
			// Only the seat-1 leader shows speech balloons. Nothing is shown when effects are
			// skipped or when the line is empty.
			if (voiceData == null || voiceData.target_crew.position_no != 1) return;

			if(!BattleData.skipEffect)
			{
				if (m_OnShowMessageEvent != null && !string.IsNullOrEmpty(voiceData.word))
					m_OnShowMessageEvent(this, voiceData.word);
			}
		}

		/// <summary>
		/// 指定した座席の搭乗員からボイスを選んで再生します
		/// </summary>
		/// <param name="voiceType">ボイス種別</param>
		/// <param name="priority">再生優先度</param>
		/// <param name="args">候補となる座席</param>
		/// <returns>再生したボイスデータ</returns>
		public BattleVoiceData PlayVoice(int voiceType, BattleCharaVoiceList.EVoicePriority priority, params ESeatType[] args)
		{
			BattleVoiceData voiceData = GetVoiceData(voiceType, args);
			if (voiceData == null)
				return null;

			// The voice data is returned even when nothing plays, because of an empty resource or
			// no list for that seat, so a balloon can still show the line.
			if (!string.IsNullOrEmpty(voiceData.resource) && null != m_VoiceDict && m_VoiceDict.ContainsKey(voiceData.target_crew.position_no))
			{
				m_VoiceDict[voiceData.target_crew.position_no].Play(voiceData.resource, priority, 1f);
			}
			return voiceData;
		}

		/// <summary>
		/// 指定したボイスデータを再生します
		/// </summary>
		/// <param name="_voiceData">ボイスデータ</param>
		/// <param name="priority">再生優先度</param>
		public void PlayVoice(BattleVoiceData _voiceData, BattleCharaVoiceList.EVoicePriority priority)
		{
			if (_voiceData == null)
				return;

			if (!string.IsNullOrEmpty(_voiceData.resource) && null != m_VoiceDict && m_VoiceDict.ContainsKey(_voiceData.target_crew.position_no))
			{
				m_VoiceDict[_voiceData.target_crew.position_no].Play(_voiceData.resource, priority, 1f);
			}
		}

		/// <summary>
		/// 指定した座席の搭乗員からランダムにボイスデータを取得します
		/// </summary>
		/// <param name="voiceType">ボイス種別</param>
		/// <param name="args">候補となる座席(指定なしなら全搭乗員)</param>
		/// <returns>ボイスデータ</returns>
		public BattleVoiceData GetVoiceData(int voiceType, params ESeatType[] args)
		{
			BattleCrewData crew = null;
			// With no seats given, a random slot of crew_data is used, and a null slot ends with
			// null. With seats given, only those that an occupied crew member sits in are kept; a
			// seat listed twice counts twice, which doubles its chance.
			if (args.Length == 0)
			{
				int index = UnityEngine.Random.Range(0, data.crew_data.Length);
				crew = data.crew_data[index];
			}
			else
			{
				// 搭乗している座席だけを候補にする
				var seats = new List<ESeatType>();
				foreach (ESeatType seat in args)
				{
					foreach (BattleCrewData c in data.crew_data)
					{
						if (c != null && (int)seat == c.position_no)
						{
							seats.Add(seat);
							break;
						}
					}
				}
				if (seats.Count == 0)
					return null;

				int positionNo = (int)seats[UnityEngine.Random.Range(0, seats.Count)];
				foreach (BattleCrewData c in data.crew_data)
				{
					if (c != null && positionNo == c.position_no)
					{
						crew = c;
						break;
					}
				}
			}

			if (crew == null)
				return null;

			// The chosen crew member is attached to the returned voice data, which is what
			// PlayVoice and ShowMessageBalloon use to find the seat.
			BattleVoiceData voiceData = BattleData.GetVoiceData(crew.voice_group_id, voiceType);
			if (voiceData != null)
				voiceData.target_crew = crew;
			return voiceData;
		}

		/// <summary>
		/// 戦車が大破時の挙動のコルーチン
		/// </summary>
		/// <returns></returns>
		IEnumerator WaitDestroied()
		{
			// Yielding 0 waits one frame per check, first for every animation and then, unless
			// effects are skipped, for every voice.
			while (m_Animation.isPlaying)
			{
				yield return 0;
			}

			// 演出スキップでない場合は大破ボイスが終了するまで消えない
			if (!BattleData.skipEffect)
			{
				while (isVoicePlaying)
				{
					yield return 0;
				}
			}

			// 戦車全体を消去する
			this.gameObject.SetActive(false);
			// The handle is cleared after the object is deactivated, so a later Respawn has
			// nothing to stop.
			m_WaitDestory = null;
		}

		/// <summary>
		/// アニメーション再生中はUIの再描画を要求する
		/// </summary>
		void Update()
		{
			// While any clip plays, every sprite and the texture are marked changed so that the
			// animated values are redrawn.
			if (m_Animation.isPlaying)
			{
				foreach (var sprite in m_UISpriteList)
				{
					sprite.MarkAsChanged();
				}
				if (null != m_PanzerTexture)
				{
					m_PanzerTexture.MarkAsChanged();
				}
			}
		}

		/// <summary>
		/// 戦車のフェイズを切り替え、移動・回転などの状態を管理します
		/// </summary>
		/// <param name="next">次に切り替える状態</param>
		/// <returns>切り替えが成功したかどうか</returns>
		bool ChangePhase(Phase next)
		{
			// After the action phase ends, every transition is refused and the phase is forced to
			// NONE.
			if (BattleManager.isActionPhaseFinish)
			{
				m_Phase = Phase.NONE;
				return false;
			}

			// 動き出す時
			if ((m_Phase == Phase.NONE || m_Phase == Phase.WAIT) && (next == Phase.MOVE || next == Phase.ROTATE))
			{
				BattleManager.Instance.PlayPanzerDriveSE();
			}

			// 停まる時
			if ((m_Phase == Phase.MOVE || m_Phase == Phase.ROTATE) && (next == Phase.NONE || next == Phase.WAIT))
			{
				BattleManager.Instance.StopPanzerDriveSE();
			}

			m_Phase = next;
			return true;
		}

		/// <summary>
		/// 指定したアニメーションの再生を行います
		/// </summary>
		/// <param name="clip">指定するアニメーションのクリップ</param>
		void PlayAnimation(AnimationClip clip)
		{
			if (null != clip)
			{
				// アニメーション再生済みなら最初から再生し直し
				if (m_Animation.IsPlaying(clip.name))
				{
					m_Animation.Rewind(clip.name);
				}
				else
				{
					m_Animation.Play(clip.name);
				}
			}
		}

		/// <summary>
		/// 戦車のHPゲージ表示の更新を行います
		/// </summary>
		void UpdateHpGauge()
		{
			if (null != m_HpGauge)
			{
				// The gauge shows life as a fraction of maxLife.
				m_HpGauge.value = (float)m_Parameter.currentLife / (float)m_Parameter.maxLife;
			}
		}

		/// <summary>
		/// ゴーストのトランスフォームを親戦車のトランスフォームに同期させる
		/// </summary>
		void SyncGhostTransform()
		{
			if(m_Ghost != null)
			{
				// The ghost is placed on the center of the tank's hex with the tank's facing
				// snapped to a direction.
				m_Ghost.transform.localPosition = BattleManager.mapControl.GetHex2Pos(currentPos);
				m_Ghost.transform.localRotation = Quaternion.Euler(0, 0, BattleUtil.GetAngleFromDirection(currentDirection));
			}
		}

		/// <summary>
		/// Static, so it is shared by every BattlePanzer. It holds the hex of a press that has not
		/// yet been cancelled by a drag or by a release elsewhere.
		/// </summary>
		static Vector2i currentSelectHex = null;
		void OnNotifySelectMap(object sender, MEMapControl.ClickEventArgs args)
		{
			// 選択されている戦車は以下の処理を実行する
			if (selected)
			{
				// 押下からドラッグせずに同じHEXで離された場合のみ選択とみなす
				if (args.isPress)
				{
					// A press records the hex, a drag cancels it, and a release on another hex
					// cancels it. A single event with both press and release set, as built by
					// OnClick and SelectHexForTutorial, therefore counts as a tap.
					currentSelectHex = args.hex;
				}
				if (args.isDrag)
				{
					currentSelectHex = null;
				}
				if (args.isRelease && args.hex != currentSelectHex)
				{
					currentSelectHex = null;
				}

				if (args.isRelease && null != currentSelectHex)
				{
					if (directionSelector.IsOpen)
						directionSelector.Close();

					// 移動可能エリアに含まれていなければ何もしない
					bool isHitMove = false;
					foreach (var item in m_MoveArea)
					{
						if (item == currentSelectHex)
						{
							isHitMove = true;
							break;
						}
					}
					if (!isHitMove)
					{
						return;
					}

					// A null route changes nothing beyond clearing the pending hex. A found route
					// replaces any attack target.
					List<Vector2i> result = BattleManager.Instance.HexTraceRoute(this, currentPos, currentSelectHex);
					if (result != null)
					{
						// 攻撃目標は消える
						m_AttackTarget = null;
						m_AI.SetTargetData(null);
						m_TargetingArrow.Clear();
						m_TargetingArrow.gameObject.SetActive(false);

						// Tapping the hex where the visible ghost already stands opens the
						// direction chooser instead of re-planning. m_Ghost is used here without a
						// null check.
						Vector2i ghostPos = BattleManager.mapControl.GetPos2Hex(m_Ghost.transform.localPosition);
						bool isStraight = ghostPos == currentSelectHex && m_Ghost.gameObject.activeSelf;
						if (isStraight)
						{
							// ゴーストと同じHEXなら向きの選択を開く
							directionSelector.Open(m_Ghost.transform, new BattleCourceArrowController.SelectArrowCallback(OnSelectDirection));
						}
						else
						{
							// 方向ではなく普通のHEXを選ばれたときの処理
							HexIconController.DeleteHex(1, m_MovePath);	  // 移動経路表示の消去
							m_MovePath.Clear();
							m_MovePath.AddRange(result);
							HexIconController.SelectHex(1, result);	  // 移動経路表示の追加

							m_Ghost.transform.localPosition = BattleManager.mapControl.GetHex2Pos(currentSelectHex); // ゴーストを更新
							m_Ghost.gameObject.SetActive(true);

							// The destination facing follows the last step; a one-hex path keeps
							// the current facing.
							int pathNum = m_MovePath.Count;
							Direction dir;	// 最終目的地の向きを反映
							if (2 <= pathNum)
							{
								dir = BattleUtil.GetDirection(m_MovePath[pathNum - 2], m_MovePath[pathNum - 1]);
							}
							else
							{
								dir = this.m_LastDirection;
							}
							m_Ghost.transform.localRotation = Quaternion.Euler(0, 0, BattleUtil.GetAngleFromDirection(dir));
							m_TargetDirection = dir;

							// Setting false and then true rebuilds the highlights, because setting
							// true only appends.
							visibleAttackRange = false;
							visibleAttackRange = true;
							// Map taps pass a sender and open the chooser at once. The tutorial's
							// synthesized tap passes null and does not.
							if(sender != null)
							{
								directionSelector.Open(m_Ghost.transform, new BattleCourceArrowController.SelectArrowCallback(OnSelectDirection));
							}

							if (m_OnDecideMoveEvent != null)
							{
								m_OnDecideMoveEvent(this);
							}
						}
					}

					// 選択HEXは解除
					currentSelectHex = null;
				}
			}
			// 選択されていない場合でもドラッグがかかったら注視状態を解除する
			else if (m_Focused && args.isDrag && !BattleData.isTutorial)
			{
				// An unselected but focused tank loses focus when the map is dragged, except in
				// tutorials.
				BattleManager.focus = null;
			}
		}

		/// <summary>
		/// 移動時の目的地で向きをどっちにしたいか選ばれたときのコールバック
		/// </summary>
		/// <param name="dir">選ばれた方向</param>
		void OnSelectDirection(Direction dir)
		{
			// The chosen facing becomes the destination facing, is shown on the ghost, and the
			// range highlights are rebuilt. Selection is then cleared and the selected mark shown
			// again.
			m_TargetDirection = dir;
			m_Ghost.transform.localRotation = Quaternion.Euler(0, 0, BattleUtil.GetAngleFromDirection(dir));

			visibleAttackRange = false;
			visibleAttackRange = true;
			if (m_OnDecideMoveEvent != null)
			{
				m_OnDecideMoveEvent(this);
			}

			BattleManager.selection = null;

			// 方向選択から戻ってきたとき、方向選択に入ったときに非アクティブにしていた選択中マークをアクティブにする
			m_SelectedObj.SafeActive(true);
		}

		void OnClick()
		{
			// 戦車選択が無効なら何もしない
			if (!BattleData.IsEnablePanzerSelect)
			{
				return;
			}
			// 指示権なしの戦車はクリックしても詳細ウインドが表示される。注視状態となる
			if (!operationEnabled)
			{
				// いずれかの購読者が true を返したらクリックを消費したとみなす
				bool consumeOtherKiller = false;
				// Every subscriber is called through the invocation list, because invoking a
				// multicast delegate that returns bool only yields the last result. Any true keeps
				// the tank from being focused.
				if (m_OnDisabledClickEvent != null)
				{
					Delegate[] sublist = m_OnDisabledClickEvent.GetInvocationList();
					foreach (OnDisabledClickDelegate subscriber in sublist)
					{
						if (subscriber(this))
						{
							consumeOtherKiller = true;
						}
					}
				}

				if (!consumeOtherKiller)
				{
					// 普通に注視状態に移行
					BattleManager.focus = this;
				}
				return;
			}

			// おまかせ以外では戦車の直接移動・直接攻撃を受け付けない
			if (StrategyType.Nothing == selectStrategyType)
			{
				// When the tank is already selected, clicking it sends a tap on its own hex to
				// OnNotifySelectMap. An unselected tank becomes both selected and focused.
				if (selected)
				{
					MEMapControl.ClickEventArgs args = new MEMapControl.ClickEventArgs();
					args.hex = currentPos;
					args.isPress = true;
					args.isDrag = false;
					args.isRelease = true;
					args.isDoubleClick = false;
					OnNotifySelectMap(this, args);
				}
				else
				{
					BattleManager.selection = this;
					BattleManager.focus = this;
				}
			}
			else
			{
				// Under any other strategy a click only focuses the tank.
				BattleManager.focus = this;
			}

		}

		/// <summary>
		/// Fits the disabled-click event's signature. It always returns false, so it never consumes
		/// the click; it only clears selection when a tank of another group is clicked.
		/// </summary>
		public bool OnEnemyClick(BattlePanzer target)
		{
			// 選択中に敵戦車がクリックされたら選択を解除する
			if (selected && target.group != group)
			{
				BattleManager.selection = null;
			}
			return false;
		}

		/// <summary>
		/// Fits the damage event's signature. The attack target, the AI target and the arrow are
		/// cleared only when the tracked target has died.
		/// </summary>
		public void OnEnemyDamaged(BattlePanzer target, BattlePanzer attacker)
		{
			// 攻撃目標が破壊されたら目標を解除する
			if (target == m_AttackTarget && target.isDead)
			{
				m_AttackTarget = null;
				m_AI.SetTargetData(null);
				m_TargetingArrow.Clear();
				m_TargetingArrow.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// エフェクトのアイコンを作成する
		/// </summary>
		/// <param name="_update_icon"></param>
		void OnUpdateEffect (bool _update_icon) {
			// The flag from the parameter object decides whether the icons are rebuilt, while the
			// event is raised every time.
			if (_update_icon){
				updateEffectIcon (parameter);
			}
			if (m_OnUpdateEffect != null)
			{
				m_OnUpdateEffect(this);
			}
		}

		/// <summary>
		/// 状態異常のアイコンを作成する
		/// </summary>
		/// <param name="_update_icon"></param>
		void OnUpdateAilment(bool _update_icon)
		{
			if (_update_icon){
				updateAilmentIcon (parameter);
			}
			if (m_OnUpdateAilment != null)
			{
				m_OnUpdateAilment(this);
			}
		}

		/// <summary>
		/// 戦車データ情報を元にエフェクトのアイコンを作成する
		/// </summary>
		/// <param name="_param">戦車パラメータ</param>
		public void updateEffectIcon(BattleParameter _param)
		{
			// Distinct, non-empty resource names are collected in list order, so two effects
			// sharing an icon show it once. No effects gives an empty array.
			var res_list = new List<string>();
			SpecialEffectData[] data = parameter.getEffectList();
			if ((data != null) && (data.Length > 0)) {
				foreach (var d in data) {
					if ((d != null) && (!string.IsNullOrEmpty (d.resource)) && (!res_list.Contains(d.resource))) {
						res_list.Add (d.resource);
					}
				}
			}
			if (m_EffectIcon != null)
			{
				m_EffectIcon.SetData(res_list.ToArray());	
			}
			if (m_OnUpdateAilment != null)
			{
				m_OnUpdateAilment(this);
			}
		}

		/// <summary>
		/// 戦車データ情報を元に状態異常のアイコンを作成する
		/// </summary>
		/// <param name="_param">戦車パラメータ</param>
		public void updateAilmentIcon(BattleParameter _param)
		{
			// Built the same way as the effect icons, from the ailment list.
			var res_list = new List<string>();
			SpecialEffectData[] data = parameter.getAilmentList();
			if ((data != null) && (data.Length > 0)) {
				foreach (var d in data) {
					if ((d != null) && (!string.IsNullOrEmpty (d.resource)) && (!res_list.Contains(d.resource))) {
						res_list.Add (d.resource);
					}
				}
			}
			if (m_AilmentIcon != null)
			{
				m_AilmentIcon.SetData(res_list.ToArray());	
			}
			if (m_OnUpdateAilment != null)
			{
				m_OnUpdateAilment(this);
			}
		}

		void OnLongPress()
		{
			// A long press opens the detail menu for this tank through BattleManager.
			BattleManager.Instance.OpenPanzerDetailMenu(this);
		}

	}
}
