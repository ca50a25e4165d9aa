/*
 * Drives the battle unit list panel. SetData builds one list row per unit, wires each row's
 * order-button, portrait and speech callbacks back into this controller, and creates a speech
 * balloon pool for the side of the first unit. Tapping a row's order button moves and opens the
 * shared strategy window, and the window's selection callback writes the chosen strategy back to
 * the unit and its row. Phase changes turn the rows' order-needed marks on or off, and map drags
 * or releases close the window. Speech balloons are capped by messageBallonMax and tracked per
 * unit until their open sequence ends or Disable releases them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using Battle;

public class BattleAutoOrderController : WindowBase, IWindowController {
	// キャラ画像押下時
	public delegate void OnClickCharaIconDelegate();
	/// <summary>
	/// Handlers are kept in m_OnClickCharaIcon, which OnClickCharaButton calls when any row's
	/// portrait is tapped; the row and unit arguments are not passed on.
	/// </summary>
	public event OnClickCharaIconDelegate onClickCharaIcon
	{
		add{ m_OnClickCharaIcon += value; }
		remove{ m_OnClickCharaIcon -= value; }
	}

	// インスペクタ設定
	[DisplayName("左軍用セリフふきだしプレハブ")]
	[DisallowNullOrEmpty]
	public GameObject leftMessageBallonPrefab;
	[DisplayName("右軍用セリフふきだしプレハブ")]
	[DisallowNullOrEmpty]
	public GameObject rightMessageBallonPrefab;
	/// <summary>
	/// Limits how many balloons can show at once and is also the pool's initial size in SetData;
	/// with the default of 3, a fourth request is dropped until a running one finishes.
	/// </summary>
	[DisplayName("セリフふきだしの同時表示最大数")]
	[IntClamp(0)]
	public int messageBallonMax = 3;
	
	// インスペクタ設定
	[SerializeField][DisplayName("ListItemAdapter")]
	private ListItemAdapter m_ListItemAdapter = null;
	[DisplayName("スクロールボタンオブジェクト(root)")]
	[SerializeField]
	private GameObject m_ScrollButtonObj = null;
	[SerializeField][DisplayName("上スクロールボタンオブジェクト")]
	private GameObject m_ScrollButtonUp = null;
	[SerializeField][DisplayName("下スクロールボタンオブジェクト")]
	private GameObject m_ScrollButtonDown = null;
	[DisplayName("スクロール用UIPanel")]
	[SerializeField]
	private UIPanel m_ScrollPanel = null;
	/// <summary>
	/// Both bounds are in the local space of the select window's parent; OnClickOrderButton clamps
	/// the window's y into this range.
	/// </summary>
	[SerializeField][DisplayName("作戦リストY座標上限")]
	private float m_OrderListMaxPosY = 0f;	// リスト一番上が無線アイコンと被らない値
	[SerializeField][DisplayName("作戦リストY座標下限")]
	private float m_OrderListMinPosY = 0f;	// リストがウィンドウから見切れる直前の値
	
	// 作戦選択ウィンドウ
	private BattleAutoOrderSelectWindow m_OrderSelectWindow = null;
	// セリフふきだしプール
	private ObjectPool<BattleMessageBalloonController> m_MessageBalloonPool;
	// セリフふきだし中の機体
	private HashSet<BattlePanzer> m_CurrentMessagePanzer;
	// 表示中のセリフふきだし
	private Dictionary<BattlePanzer, BattleMessageBalloonController> m_ShowingBalloons = new Dictionary<BattlePanzer, BattleMessageBalloonController>();
	
	// キャラ画像押下時
	private OnClickCharaIconDelegate m_OnClickCharaIcon;
	
	/// キャラアイコンオブジェクトアクセサ
	public GameObject firstIconObj
	{
		// Returns the object the adapter gives for index 0, or null when the list has no items.
		get{
			if(0 < m_ListItemAdapter.ItemCount){
				Transform tran = m_ListItemAdapter.GetObject(0);
				return tran.gameObject;
			}
			return null;
		}
	}
	
	#region event methods
	public override void Awake() {
		base.Awake();
		// The window is hidden at once so it starts closed; if no child window is found, the order
		// and map handlers skip it.
		m_OrderSelectWindow = GetComponentInChildren<BattleAutoOrderSelectWindow>();
		if(null != m_OrderSelectWindow){
			m_OrderSelectWindow.gameObject.SetActive(false);
		}
	}
	
	public override void Start() {
		base.Start();
		StartCoroutine(YieldWaitStart());
	}
	
	private IEnumerator YieldWaitStart(){
		// mapControl may not exist yet when Start runs, so this polls once per frame and
		// subscribes once it appears.
		while(null == BattleManager.mapControl){
			yield return 0;
		}
		
		// マップをタッチしたら作戦撰択ウィンドウを閉じる
		BattleManager.mapControl.m_ClickEvent += OnNotifySelectMap;
	}
	#endregion
	
	#region implement IWindowController
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
		// Deactivating the object stops this behaviour's coroutines, so ShowMessageSequence never
		// reaches its cleanup; this loop returns each balloon and frees each unit instead, so they
		// can speak again after Enable.
		foreach(var pair in m_ShowingBalloons){
			m_MessageBalloonPool.Pool(pair.Value);
			m_CurrentMessagePanzer.Remove(pair.Key);
		}
		m_ShowingBalloons.Clear();
	}
	
	public void Repaint()
	{
		if(null != m_ListItemAdapter){
			m_ListItemAdapter.Refresh();
		}
	}
	#endregion
	
	#region public methods
	/// 表示初期化
	public void SetData( List<BattlePanzer> panzerList ){
		// An empty list leaves the pool and unit set unassigned. Every row uses the balloon prefab
		// of the first unit's group, and each call replaces the pool and the set.
		if(null != m_ListItemAdapter){
			int num = panzerList.Count;
			if(0 < num){
				BattleAutoOrderListItem.Data[] datas = new BattleAutoOrderListItem.Data[num];
				for(int i = 0 ; i < num ; ++i){
					datas[i].panzer = panzerList[i];
					datas[i].clickOrderSelectDelegate = OnClickOrderButton;
					datas[i].clickCharaIconDelegate = OnClickCharaButton;
					datas[i].showMessageDelegate = OnShowMessageBalloon;
				}
				m_ListItemAdapter.Create(datas, null);
				
				GameObject balloonPrefab = Group.Left == panzerList[0].group ? leftMessageBallonPrefab : rightMessageBallonPrefab;
				m_MessageBalloonPool = new ObjectPool<BattleMessageBalloonController>();
				m_MessageBalloonPool.Initialize(balloonPrefab, messageBallonMax);
				m_CurrentMessagePanzer = new HashSet<BattlePanzer>();
			}
		}
	}
	
	///  1フレーム毎の更新
	private void Update(){
	}
	
	/// 作戦フェイズ開始
	public void OperationPhaseStart()
	{
		// The needOrderMark setter decides per row whether the mark really appears.
		foreach(var item in m_ListItemAdapter.Behaviours){
			// 作戦設定可能マークを表示
			item.needOrderMark = true;
		}
	}
	
	/// 戦場フェイズ開始
	public void ActionPhaseStart()
	{
		foreach(var item in m_ListItemAdapter.Behaviours){
			// 作戦設定可能マークを消去
			item.needOrderMark = false;
		}
		// 作戦撰択ウィンドウを閉じる
		if(m_OrderSelectWindow.IsOpen){
			m_OrderSelectWindow.Close();
		}
		
	}
	#endregion
	
	#region private methods
	///  作戦ボタン押下時
	private void OnClickOrderButton(BattleAutoOrderListItem item, BattlePanzer target){
		// 作戦入力ウィンドウの開閉
		if(null != m_OrderSelectWindow){
			// 作戦選択ウィンドウの表示位置を調整
			Transform tran = item.orderSelectWindowPosition;
			// The row's anchor goes from its parent's local space to world space, then into the
			// window parent's local space, and y is clamped. With max 200 and min -300, an anchor
			// at y 250 opens the window at 200.
			if(null != tran){
				// 作戦選択ウィンドウの位置
				Vector3 pos = tran.parent.TransformPoint(tran.localPosition);
				pos = m_OrderSelectWindow.transform.parent.InverseTransformPoint(pos);
				if(m_OrderListMaxPosY < pos.y){
					pos.y = m_OrderListMaxPosY;
				} else if(pos.y < m_OrderListMinPosY){
					pos.y = m_OrderListMinPosY;
				}
				// Tapping the row that opened the window gives the same clamped position, so a
				// second tap closes it; rows whose anchors clamp to the same bound also act as a
				// toggle.
				if(Mathf.Approximately(Vector3.Distance(m_OrderSelectWindow.transform.localPosition, pos), 0f) && m_OrderSelectWindow.IsOpen ){
					m_OrderSelectWindow.Close();
					return;
				}
				m_OrderSelectWindow.transform.localPosition = pos;
			}
			
			// The unit's current strategy is greyed out, so only a different one can be picked.
			m_OrderSelectWindow.DisableListItem(target.selectStrategyType);
			// The callback captures this row and unit. It replaces any earlier callback and is
			// cleared when the window closes. LockOn also makes the unit the selection and other
			// choices clear it, and the order mark stays on only when Nothing is chosen.
			m_OrderSelectWindow.onSelectDelegate = (Battle.StrategyType type) => {
				if(Battle.StrategyType.LockOn == type){
					BattleManager.selection = target;
				} else {
					BattleManager.selection = null;
				}
				BattleManager.focus = target;
				target.selectStrategyType = type;
				item.orderLabel = type;
				item.needOrderMark = (Battle.StrategyType.Nothing == type);
				
				BattleManager.Instance.PlayTutorial(BattleExtBase.EKeyTiming.Battle_first_operation_start2);
				BattleManager.Instance.PlayTutorial(BattleExtBase.EKeyTiming.Battle_second_operation_start2);
			};
			// If the window is already open for another row, it stays open at the new position
			// with the new callback.
			if(!m_OrderSelectWindow.IsOpen){
				m_OrderSelectWindow.Open();
			}
		}
	}
	
	/// キャラ画像押下時
	private void OnClickCharaButton(BattleAutoOrderListItem item, BattlePanzer target){
		if(null != m_OnClickCharaIcon){
			m_OnClickCharaIcon();
		}
	}
	
	/// 敵撃破リストボタン押下時
	public void OnClickEnemyList()
	{
		// 作戦入力ウィンドウを閉じる
		if(null != m_OrderSelectWindow && m_OrderSelectWindow.IsOpen){
			m_OrderSelectWindow.Close();
		}
	}

	/// マップボタン押下時
	private void OnNotifySelectMap(object sender, MEMapControl.ClickEventArgs args)
	{
		if(args.isDrag || args.isRelease){
			// 作戦撰択ウィンドウを閉じる
			if(null != m_OrderSelectWindow && m_OrderSelectWindow.IsOpen && !m_OrderSelectWindow.IsClosing){
				m_OrderSelectWindow.Close();
			}
		}
	}
	
	/// セリフふきだし表示の要求
	private void OnShowMessageBalloon(Transform parent, BattlePanzer target, string msg)
	{
		// スクロール表示領域外のキャラは無視
		if(!m_ScrollPanel.IsVisible(parent.parent.position)){
			return;
		}
		// すでに同時表示可能数を超えているなら無視
		if(messageBallonMax <= m_CurrentMessagePanzer.Count){
			return;
		}
		// すでに表示中のキャラなら無視
		if(!m_CurrentMessagePanzer.Add(target)){
			// HashSet.Add returns false for a unit that is already speaking, so each unit shows at
			// most one balloon; the cap check runs first, so a full set never grows.
			return;
		}
		
		// シーケンス実行
		var balloon = m_MessageBalloonPool.Get(this.transform);
		// Recorded so Disable can reclaim the balloon if the sequence is stopped.
		m_ShowingBalloons[target] = balloon;
		StartCoroutine(ShowMessageSequence(balloon, parent, target, msg));
	}
	
	/// セリフふきだし表示シーケンス
	private IEnumerator ShowMessageSequence(BattleMessageBalloonController balloon, Transform parent, BattlePanzer target, string msg){
		// The balloon is returned to the pool and the unit released only after Open has finished.
		// If this coroutine is stopped early by Disable, Disable releases both.
		yield return StartCoroutine(balloon.Open(msg, parent));
		
		// ふきだしプールに返して再利用可能にする
		m_MessageBalloonPool.Pool(balloon);
		// 表示リストから削除
		m_CurrentMessagePanzer.Remove(target);
		m_ShowingBalloons.Remove(target);
	}
	#endregion
}
