/*
 * Defines the list row for one battle unit and the portrait widget it contains. When the adapter
 * shows a row, OnItemShow detaches handlers from the previous unit, picks the left or right widget
 * group by the unit's side, fills in the name, HP gauge, strategy label and marks, and subscribes
 * to the unit's move, damage, focus and speech events. Those events update the row and are passed
 * on through the delegates carried in Data, so the owning controller handles the select window and
 * speech balloons. The portrait switches to grey rendering and loses its collider once the unit is
 * dead.
 */
using UnityEngine;
using DrariLia;
using Battle;
using LantaTec;

/// 戦場組キャラアイコン
public class BattleAutoOrderListCharaIcon : CMNBehaviour
{
	/// キャラアイコンの状態を設定
	public bool grayScale{
		// Write-only. True swaps in the wrecked material and shader and disables the collider so
		// the portrait cannot be tapped; false restores the defaults and the collider.
		set {
			if(value){
				m_CharaTexture.material = m_CharaTextureGrayMaterial;
				m_CharaTextureBG.shader = m_CharaTextureBGGrayShader;
			} else {
				m_CharaTexture.material = m_CharaTextureDefaultMaterial;
				m_CharaTextureBG.shader = m_CharaTextureBGDefaultShader;
			}
			m_CharaTextureCollider.enabled = !value;
		}
	}
	///  キャラ情報補填
	public void SetData(BattleCrewData data)
	{
		// Always loads the large cut-in texture type for the crew's resource.
		ECharaTextureType ect = ECharaTextureType.eCutInL;
		AppUtil.ChangeCharaTexture(m_CharaTexture, data.resource, ect, data.resource_type);
	}

	// インスペクタ設定
	[DisplayName("UITexture")]
	[BeginGroup("キャラテクスチャ")]
	[SerializeField]
	private UITexture m_CharaTexture = null;
	[DisplayName("通常時マテリアル")]
	[SerializeField]
	private Material m_CharaTextureDefaultMaterial = null;
	[SerializeField]
	[DisplayName("大破時マテリアル")]
	private Material m_CharaTextureGrayMaterial = null;
	[EndGroup]
	[SerializeField][DisplayName("当たり判定")]
	private BoxCollider m_CharaTextureCollider = null;
	
	[SerializeField]
	[BeginGroup("キャラテクスチャ背景")]
	[DisplayName("UITexture")]
	private UITexture m_CharaTextureBG = null;
	[SerializeField]
	[DisplayName("通常時シェーダー")]
	private Shader m_CharaTextureBGDefaultShader;
	[SerializeField]
	[DisplayName("大破時シェーダー")]
	[EndGroup]
	private Shader m_CharaTextureBGGrayShader;
}

/// 戦術メニューリストアイテム
public class BattleAutoOrderListItem : ListItemGeneric<BattleAutoOrderListItem.Data>
{
	// インスペクタ設定
	[SerializeField][DisplayName("左軍用")]
	private ObjGroup m_ObjGroupLeft = null;
	[SerializeField][DisplayName("右軍用")]
	private ObjGroup m_ObjGroupRight = null;
	[SerializeField][DisplayName("名前ラベル")]
	private UILabel m_NameLabel = null;
	[DisplayName("HPゲージ")]
	[SerializeField]
	private UISlider m_HpGauge = null;
	[DisplayName("作戦ボタンオブジェクト")]
	[SerializeField]
	private GameObject m_OrderButtonObj = null;
	[DisplayName("作戦ボタンラベル")]
	[SerializeField]
	private UILabel m_OrderButtonLabel = null;
	[SerializeField][DisplayName("スクロール用オブジェクト")]
	private GameObject m_ScrollObj = null;
	[DisplayName("Labels")]
	[SerializeField]
	private LabelData m_Labels;
	
	/// 編成データ
	private BattlePanzer m_CurrentPanzer = null;
	/// 左右軍用のオブジェクトをまとめたクラス
	private ObjGroup m_CurrentObj = null;
	/// 作戦ボタン押下時
	private ClickOrderSelectButtonDelegate m_OnClickButtonOrderSelect;
	// キャラ押下 
	private ClickCharaIconButtonDelegate m_OnClickButtonCharaIcon;
	// セリフ表示要求
	private ShowMessageBalloonDelegate m_OnShowMessageBalloon;
	
	// キャラアイコンオブジェクトアクセサ
	public GameObject charaIconObj
	{
		get{ return m_CurrentObj.charaIcon.gameObject; }
	}
	
	// 作戦選択ウィンドウ表示基準位置アクセサ
	public Transform orderSelectWindowPosition{
		get{ return m_CurrentObj.listPosition; }
	}
	
	// 次に行う作戦アクセサ
	public Battle.StrategyType orderLabel{
		set{
			// The text ID is 50200 plus the strategy's integer value, so a value of 2 reads ID
			// 50202; the select window's options use the same formula.
			m_OrderButtonLabel.SafeText(DrariLia.TextData.GetText("Battle", (DrariLia.TextData.ETextType)(50200 + (int)value)));
		}
	}

	/// 作戦マーク表示アクセサ
	public bool needOrderMark{
		// Acts only while the order button is active. The mark then shows the given value only for
		// a unit that can take orders and is not auto-targeting, and is forced off otherwise.
		// While the button is inactive, the mark keeps its current state.
		set{
			// 作戦ボタンが無効なら無視
			if(null != m_OrderButtonObj && m_OrderButtonObj.activeSelf) {
				// 作戦ボタンが無効なら無視
				if(null != m_CurrentPanzer && (m_CurrentPanzer.operationEnabled && !m_CurrentPanzer.isAutoTarget)) {
					m_CurrentObj.needOrderObject.SafeActive(value);
				} else {
					m_CurrentObj.needOrderObject.SafeActive(false);
				}
			}
		}
	}
	
	/// 作戦マーク表示アクセサ
	public bool orderedMark{
		// Same rules as needOrderMark, applied to the ordered mark.
		set{
			// 作戦ボタンが無効なら無視
			if(null != m_OrderButtonObj && m_OrderButtonObj.activeSelf) {
				// 作戦ボタンが無効なら無視
				if(null != m_CurrentPanzer && (m_CurrentPanzer.operationEnabled && !m_CurrentPanzer.isAutoTarget)) {
					m_CurrentObj.orderedObject.SafeActive(value);
				} else {
					m_CurrentObj.orderedObject.SafeActive(false);
				}
			}
		}
	}

	private void InitLabel()
	{
		 // All four labels, shadows included, get the same text entry.
		 m_Labels.OrderMarkLeft.SafeText(DrariLia.TextData.GetText("Zalvanor", (DrariLia.TextData.ETextType)900106));
		 m_Labels.OrderMarkLeftShadow.SafeText(DrariLia.TextData.GetText("Zalvanor", (DrariLia.TextData.ETextType)900106));
		 m_Labels.OrderMarkRight.SafeText(DrariLia.TextData.GetText("Zalvanor", (DrariLia.TextData.ETextType)900106));
		 m_Labels.OrderMarkRightShadow.SafeText(DrariLia.TextData.GetText("Zalvanor", (DrariLia.TextData.ETextType)900106));
	}
	
	private void Awake()
	{
		InitLabel();
	}
	
	/// 初期化
	protected override void OnItemShow(int index, Data item)
	{
		// ハンドラの解除
		if(null != m_CurrentPanzer){
			// Rows are reused for other units, so the old unit's events must be detached first;
			// otherwise it would keep updating this row.
			m_CurrentPanzer.onDecideMove -= NotifyPanzerDecideMove;
			m_CurrentPanzer.onDamageEvent -= NotifyPanzerDamaged;
			m_CurrentPanzer.onFocusedEvent -= NotifyPanzerFocused;
			m_CurrentPanzer.onShowMessageEvent -= NotifyShowMessage;
		}
		// ハンドラの再設定
		m_CurrentPanzer = item.panzer;
		m_OnClickButtonOrderSelect = item.clickOrderSelectDelegate;
		m_OnClickButtonCharaIcon = item.clickCharaIconDelegate;
		m_OnShowMessageBalloon = item.showMessageDelegate;
		
		// Only one side's group stays active, and m_CurrentObj points at it, so every later
		// accessor and handler uses that group; the name aligns toward that side.
		if(Group.Left == m_CurrentPanzer.group){
			m_ObjGroupLeft.enabled = true;
			m_ObjGroupRight.enabled = false;
			m_CurrentObj = m_ObjGroupLeft;
			m_NameLabel.pivot = UIWidget.Pivot.Left;
		} else {
			m_ObjGroupLeft.enabled = false;
			m_ObjGroupRight.enabled = true;
			m_CurrentObj = m_ObjGroupRight;
			m_NameLabel.pivot = UIWidget.Pivot.Right;
		}
		m_CurrentObj.charaIcon.SetData(m_CurrentPanzer.leaderChara);
		m_NameLabel.SafeText(m_CurrentPanzer.data.short_name_model);
		m_CurrentPanzer.onDamageEvent += NotifyPanzerDamaged;
		// Called directly with no attacker, so the gauge and dead state are correct before any
		// damage arrives.
		NotifyPanzerDamaged(m_CurrentPanzer, null);
		
		// All marks start hidden; the selected mark waits for the next focus event.
		m_CurrentObj.needOrderObject.SafeActive(false);
		m_CurrentObj.orderedObject.SafeActive(false);
		m_CurrentObj.selectedObject.SafeActive(false);
		orderLabel = m_CurrentPanzer.selectStrategyType;
		m_CurrentPanzer.onDecideMove += NotifyPanzerDecideMove;
		// The flag appears only for a flag unit under the Flag rule.
		m_CurrentObj.flagObject.SafeActive(m_CurrentPanzer.isFlag && BattleRule.Flag == BattleData.currentRule);
		m_CurrentPanzer.onFocusedEvent += NotifyPanzerFocused;
		m_CurrentPanzer.onShowMessageEvent += NotifyShowMessage;
		
		if(m_CurrentPanzer.isDead){
			m_CurrentObj.charaIcon.grayScale = true;
			m_OrderButtonObj.SafeActive(false);
			m_ScrollObj.SafeActive(true);
		} else {
			m_CurrentObj.charaIcon.grayScale = false;
			// A living unit shows the order button only when it belongs to the local user's group.
			m_OrderButtonObj.SafeActive(BattleData.GetGroup(LantaTec.RuntimeData.UserId) == m_CurrentPanzer.group);
			m_ScrollObj.SafeActive(false);
		}
	}
	
	/// 後処理
	protected override void OnItemHide(int index, Data item)
	{
	}
	
	/// 解放
	protected override void OnItemRelease(int index, Data item)
	{
	}

	// キャラ押下
	public void OnClickCharaButton()
	{
		// 開始前なら無視
		if(BattleData.isTutorial && !BattleManager.isOperationPhase){
			return;
		}
		
		if(null != m_CurrentPanzer){
			// 死んでいたら何もしない
			if(!m_CurrentPanzer.isDead){
				// 作戦ボタンが無効なら無視
				if(m_CurrentPanzer.operationEnabled){
					// Same selection rule as the controller's select callback: only a LockOn unit
					// that can take orders becomes the selection.
					if(Battle.StrategyType.LockOn == m_CurrentPanzer.selectStrategyType){
						BattleManager.selection = m_CurrentPanzer;
					} else {
						BattleManager.selection = null;
					}
				} else {
					BattleManager.selection = null;
				}
				// Focus is set for any living unit, including one that cannot take orders.
				BattleManager.focus = m_CurrentPanzer;
				// キャラ押下のコールバック
				if(null != m_OnClickButtonCharaIcon){
					m_OnClickButtonCharaIcon(this, m_CurrentPanzer);
				}
			}
		}
	}
	
	/// 機体が移動した
	private void NotifyPanzerDecideMove(BattlePanzer target)
	{
		needOrderMark = false;
	}

	/// 機体がダメージを受けた
	private void NotifyPanzerDamaged(BattlePanzer target, BattlePanzer attacker)
	{
		if(null != m_HpGauge){
			// The float casts make this a fractional division; 450 of 600 life gives a gauge value
			// of 0.75.
			m_HpGauge.value = (float)target.parameter.currentLife / (float)target.parameter.maxLife;
		}
		
		// Mirrors OnItemShow's dead branch and also hides the selected and order-needed marks.
		if(target.isDead){
			// キャラアイコン
			m_CurrentObj.charaIcon.grayScale = true;
			m_ScrollObj.SafeActive(true);
			m_OrderButtonObj.SafeActive(false);
			m_CurrentObj.selectedObject.SafeActive(false);
			m_CurrentObj.needOrderObject.SafeActive(false);
		}
	}
	
	/// 補足状態が変化した
	private void NotifyPanzerFocused(BattlePanzer target, bool focus)
	{
		// 選択中マークを表示
		m_CurrentObj.selectedObject.SafeActive(focus);
		
		// フォーカスされたら作戦撰択ウィンドウを開く
		if(focus && m_CurrentPanzer.operationEnabled){
			if(null != m_OnClickButtonOrderSelect){
				m_OnClickButtonOrderSelect(this, m_CurrentPanzer);
			}
		}
	}
	
	/// セリフ表示要求
	private void NotifyShowMessage(BattlePanzer target, string msg)
	{
		if(null != m_OnShowMessageBalloon){
			// Passes this side's message anchor; the controller checks that anchor's parent
			// against the scroll panel before showing a balloon.
			m_OnShowMessageBalloon(m_CurrentObj.messagePosition, target, msg);
		}
	}
	
	// リスト表示内容
	public struct Data
	{
		/// <summary>
		/// SetData in the controller fills one per unit; OnItemShow copies the three delegates into
		/// the row.
		/// </summary>
		public BattlePanzer panzer;
		public ClickOrderSelectButtonDelegate clickOrderSelectDelegate;
		public ClickCharaIconButtonDelegate clickCharaIconDelegate;
		public ShowMessageBalloonDelegate showMessageDelegate;
	}
	
	// 作戦ボタン押下時
	public delegate void ClickOrderSelectButtonDelegate(BattleAutoOrderListItem item, BattlePanzer target);
	public delegate void ClickCharaIconButtonDelegate(BattleAutoOrderListItem item, BattlePanzer target);
	public delegate void ShowMessageBalloonDelegate(Transform parent, BattlePanzer target, string msg);
	
	[System.Serializable]
	private class ObjGroup
	{
		/// <summary>
		/// Shows or hides every object in the group; a null portrait is skipped, and the other
		/// objects go through SafeActive.
		/// </summary>
		public bool enabled{
			set{
				if(null != charaIcon){
					charaIcon.gameObject.SetActive(value);
				}
				flagObject.SafeActive(value);
				needOrderObject.SafeActive(value);
				orderedObject.SafeActive(value);
				selectedObject.SafeActive(value);
			}
		}
		
		/// キャラアイコン
		[DisplayName("キャラアイコン")]
		public BattleAutoOrderListCharaIcon charaIcon = null;
		/// リスト表示基準位置
		[DisplayName("リスト表示基準位置")]
		public Transform listPosition = null;
		/// フラッグアイコン
		[DisplayName("フラッグアイコンオブジェクト")]
		public GameObject flagObject = null;
		/// 作戦入力が必要な時に表示するマーク
		[DisplayName("操作未設定マーク")]
		public GameObject needOrderObject = null;
		/// 操作(作戦指示orガード)済みの時に表示するマーク
		[DisplayName("操作済みマーク")]
		public GameObject orderedObject = null;
		/// 選択中なら表示するマーク
		[DisplayName("選択中マーク")]
		public GameObject selectedObject = null;
		/// セリフ表示基準位置
		[DisplayName("セリフ表示基準位置")]
		public Transform messagePosition;
	}
	
	[System.Serializable]
	public struct LabelData
	{
		[DisplayName("OrderMarkLeftLabel")]
		public UILabel OrderMarkLeft;
		public UILabel OrderMarkLeftShadow;
		[DisplayName("OrderMarkRightLabel")]
		public UILabel OrderMarkRight;
		public UILabel OrderMarkRightShadow;
	}
}
