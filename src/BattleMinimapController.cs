/*
 * Draws a minimap: a background sprite whose size stands for the whole map, a rectangle marking
 * the camera's view, and unit icons. Initialize stores the map, camera and zoom sizes and
 * subscribes to the map's zoom event, and must run before positions are set, since every
 * conversion divides by the stored map size. Icons report moves and destruction through their
 * events, which this controller handles by placing or destroying them.
 */
using UnityEngine;

public class BattleMinimapController : WindowBase, IWindowController
{
	/// <summary>
	/// 表示エリアスプライト。
	/// </summary>
	[SerializeField][DisplayName("表示エリアスプライト")]
	private UISprite m_ViewAreaSprite = null;
	/// <summary>
	/// 背景のスプライト。
	/// </summary>
	[SerializeField][DisplayName("BGスプライト")][Tooltip("このスプライトサイズをミニマップサイズとする")]
	private UISprite m_BGSprite = null;
	/// <summary>
	/// アイコンを配置する親Transform。
	/// </summary>
	[SerializeField][DisplayName("アイコンの親Transform")]
	private Transform m_IconParent = null;
	/// <summary>
	/// 味方、敵アイコンのプレハブ。
	/// </summary>
	[SerializeField][DisplayName("アイコンプレハブ")][DisallowNullOrEmpty]
	private GameObject m_IconPrefab = null;
	/// <summary>
	/// マップサイズ幅。
	/// </summary>
	private float m_MapWidth;    
	/// <summary>
	/// マップサイズ高さ。
	/// </summary>
	private float m_MapHeight;
	/// <summary>
	/// カメラ表示サイズ幅。
	/// </summary>
	private float m_CameraWidth;
	/// <summary>
	/// カメラ表示サイズ高さ。
	/// </summary>
	private float m_CameraHeight;
	/// <summary>
	/// マップズーム倍率。
	/// </summary>
	private float m_MapScale;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Initialize(float mapWidth, float mapHeight, float cameraWidth, float cameraHeight, float mapScale) {
		m_MapWidth		= mapWidth;
		m_MapHeight		= mapHeight;
		m_CameraWidth	= cameraWidth;
		m_CameraHeight	= cameraHeight;
		m_MapScale		= mapScale;
		SetViewAreaSize();

		// マップズーム変更イベント
		BattleManager.mapControl.m_ScaleEvent += OnChangeMapScale;
	}

	/// <summary>
	/// 表示フラグのOn
	/// </summary>
	public void Enable() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 表示フラグのOff
	/// </summary>
	public void Disable() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 表示エリアの位置設定
	/// </summary>
	/// <param name="mapPos">マップ上の位置.</param>
	public void SetViewAreaPosition(Vector2 mapPos) {
		var percentageX		= mapPos.x / m_MapWidth;
		var percentageY		= mapPos.y / m_MapHeight;
		// Map coordinates become a fraction of the map, then a point on the background divided by
		// zoom; with a map 2000 wide, x 500, a background 200 wide and zoom 2, the view lands at
		// 25.
		mapPos.x			= m_BGSprite.width  * percentageX / m_MapScale;
		mapPos.y			= m_BGSprite.height * percentageY / m_MapScale;
		m_ViewAreaSprite.transform.localPosition = mapPos;
	}

	/// <summary>
	/// アイコン作成
	/// </summary>
	/// <param name="group">所属グループ</param>
	/// <returns>生成したアイコン</returns>
	public BattleMinimapIcon CreateIcon(Battle.Group group) {
		// アイコン生成
		var iconObj				= CMNUtil.InstantiatePrefub(m_IconPrefab, m_IconPrefab.name);
		iconObj.transform.parent		= m_IconParent;
		// Setting the parent keeps the world position, so the prefab's local position and scale
		// are copied back afterwards.
		iconObj.transform.localPosition	= m_IconPrefab.transform.localPosition;
		iconObj.transform.localScale	= m_IconPrefab.transform.localScale;
		// コントローラ取得
		var iconCtrl = iconObj.GetComponent<BattleMinimapIcon>();
		iconCtrl.group = group;
		// These subscriptions let the icon place and destroy itself through this controller;
		// OnNotifyDestroyIcon removes both before destroying it.
		iconCtrl.notifyChangePosition += OnNotifySetIconPosition;
		iconCtrl.notifyDestroy += OnNotifyDestroyIcon;

		return iconCtrl;
	}

	//======================================================================
	// 非公開メソッド.

	/// <summary>
	/// 表示エリアのサイズを設定
	/// </summary>
	private void SetViewAreaSize() {
		// スケールに応じて表示範囲を計算
		var percentageX		= m_CameraWidth / m_MapWidth;
		var percentageY		= m_CameraHeight / m_MapHeight;
		// Camera size over map size gives the visible share; a 1000-wide camera on a 2000-wide
		// map, with a 200-wide background and zoom 2, yields 200 × 0.5 / 2 = 50, truncated to an
		// int.
		m_ViewAreaSprite.width = (int)(m_BGSprite.width * percentageX / m_MapScale);
		m_ViewAreaSprite.height = (int)(m_BGSprite.height * percentageY / m_MapScale);
	}

	/// <summary>
	/// アイコンの位置を設定
	/// </summary>
	/// <param name="target">アイコンのコントローラ.</param>
	/// <param name="originalPos">マップ上の位置.</param>
	private void OnNotifySetIconPosition(BattleMinimapIcon target, Vector3 originalPos) {
		var percentageX		= originalPos.x / m_MapWidth;
		var percentageY		= originalPos.y / m_MapHeight;
		// Unlike the view rectangle, icon positions are not divided by the zoom.
		originalPos.x		= m_BGSprite.width * percentageX;
		originalPos.y		= m_BGSprite.height * percentageY;
		target.transform.localPosition = originalPos;
	}

	private void OnNotifyDestroyIcon(BattleMinimapIcon target) {
		target.notifyChangePosition -= OnNotifySetIconPosition;
		target.notifyDestroy -= OnNotifyDestroyIcon;
		Destroy(target.gameObject);
	}

	/// <summary>
	/// マップスケールのイベント
	/// </summary>
	private void OnChangeMapScale(object sender, MEMapControl.ScaleEventArgs e) {
		m_MapScale = e.scale;
		// 表示エリアのサイズを変更
		SetViewAreaSize();
	}
}
