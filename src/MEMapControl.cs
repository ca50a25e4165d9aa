/*
 * Shows the hex map and turns mouse or single-touch input into map actions. The view is this
 * object's transform, moved and scaled so that the map point from GetPosition sits at the parent's
 * origin. Dragging shifts that point, the wheel rescales around it, and SetMoving eases it toward
 * a target each frame. GetHex2Pos and GetPos2Hex convert between hex indexes and map dots, and
 * every press, drag and release is reported to m_ClickEvent listeners as the hex under the
 * pointer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MEMap;

/// <summary>
/// HEXマップの表示と操作。
/// マップ座標は左下が原点、HEX(0,0)の中心が(HexSize/2, HEXの高さ/2)。横一列に HexSize 間隔で並び、
/// 奇数行は半HEX右にずれる(隣接HEXの中心間距離はすべて HexSize)。
/// マップのTransformを動かして、見ている位置(GetPosition)を親の原点(画面中央)に表示する。
/// </summary>
public class MEMapControl : MonoBehaviour
{
	/// <summary>
	/// Each event sets exactly one of isPress, isDrag and isRelease; isDoubleClick is only ever set
	/// together with isPress.
	/// </summary>
	public class ClickEventArgs : EventArgs
	{
		public Vector2i hex;
		public bool isPress;
		public bool isDrag;
		public bool isRelease;
		public bool isDoubleClick;
	}

	public class ScaleEventArgs : EventArgs
	{
		public float scale;
	}

	public delegate void ClickEventHandler(object sender, ClickEventArgs e);
	public delegate void ScaleEventHandler(object sender, ScaleEventArgs e);

	public event ClickEventHandler m_ClickEvent;
	public event ScaleEventHandler m_ScaleEvent;

	[SerializeField]
	[DisplayName("HEXの横幅")]
	private float m_HexSize = 64.0f;

	[SerializeField]
	[DisplayName("背景テクスチャ")]
	private UITexture m_BGTexture = null;

	[SerializeField]
	[DisplayName("戦車の親")]
	private Transform m_PanzerRoot = null;

	[SerializeField]
	[DisplayName("ゴースト戦車の親")]
	private Transform m_GhostPanzerRoot = null;

	[SerializeField]
	[DisplayName("ボイスの親")]
	private Transform m_VoiceRoot = null;

	[SerializeField]
	[DisplayName("拡大率の範囲")]
	private Vector2 m_ScaleRange = new Vector2(0.5f, 2.0f);

	// ドラッグとみなす移動量(ドット)とダブルクリックの間隔(秒)
	private const float DRAG_THRESHOLD = 10.0f;
	private const float DOUBLE_CLICK_SEC = 0.3f;

	private static readonly float SQRT3 = Mathf.Sqrt(3.0f);

	private MEMapData m_MapData = null;
	private MEMapFirstPositionData m_PositionData = null;

	private bool m_ScrollEnable = false;
	private bool m_PinchEnable = false;

	// カメラ移動
	private bool m_Moving = false;
	private Vector2 m_MoveTarget;
	private float m_MoveSpeed;
	private Action m_MoveCallback;

	// タッチ操作
	private bool m_Pressing = false;
	private bool m_Dragging = false;
	private Vector3 m_PressPosition;
	private Vector3 m_LastPosition;
	/// <summary>
	/// Starts at -1 so the first press can never count as a double click.
	/// </summary>
	private float m_LastPressTime = -1.0f;

	public float HexSize { get { return m_HexSize; } }
	public Transform panzerRootTransform { get { return m_PanzerRoot; } }
	public Transform ghostPanzerRootTransform { get { return m_GhostPanzerRoot; } }
	public Transform voiceRootTransform { get { return m_VoiceRoot; } }

	// HEXの高さと行の間隔
	private float hexHeight { get { return m_HexSize * 2.0f / SQRT3; } }
	/// <summary>
	/// Rows interlock, so the pitch is three quarters of the hex height; at width 64 these are
	/// about 73.90 and 55.43.
	/// </summary>
	private float rowHeight { get { return m_HexSize * SQRT3 / 2.0f; } }

	public void SetData(MEMapData mapData, MEMapFirstPositionData positionData)
	{
		m_MapData = mapData;
		m_PositionData = positionData;
	}

	public MEMapData GetMapData()
	{
		return m_MapData;
	}

	public MEMapHex GetHexInfo(Vector2i hex)
	{
		return (null != m_MapData && null != hex) ? m_MapData.GetHexInfo(hex) : null;
	}

	// HEX数
	public Vector2i GetHexNum()
	{
		return (null != m_MapData) ? m_MapData.size : new Vector2i(0, 0);
	}

	// マップの大きさ(ドット)
	public Vector2i GetMapSize()
	{
		Vector2i num = GetHexNum();
		if (0 >= num.x || 0 >= num.y) return new Vector2i(0, 0);
		// The extra half hex is the shift of odd rows, and the top row adds a full height: 10 by 8
		// hexes at width 64 give 672 wide and 7 * 55.43 + 73.90 ≈ 461.9 high.
		return new Vector2i(num.x * m_HexSize + m_HexSize / 2.0f, (num.y - 1) * rowHeight + hexHeight);
	}

	public Vector3 GetHex2Pos(Vector2i hex)
	{
		// Example: odd-row hex (0,1) at width 64 has its centre at x = 64 * (0 + 0.5 + 0.5) = 64,
		// y ≈ 36.95 + 55.43 = 92.38.
		return new Vector3(m_HexSize * (hex.x + 0.5f + 0.5f * (hex.y & 1)), hexHeight / 2.0f + hex.y * rowHeight, 0.0f);
	}

	public Vector2i GetPos2Hex(Vector2 pos)
	{
		// 軸座標に直してキューブ座標で丸める
		float radius = m_HexSize / SQRT3;
		float px = pos.x - m_HexSize / 2.0f;
		float py = pos.y - hexHeight / 2.0f;
		float q = (SQRT3 / 3.0f * px - py / 3.0f) / radius;
		float r = (2.0f / 3.0f * py) / radius;
		float s = -q - r;

		int rq = Mathf.RoundToInt(q);
		int rr = Mathf.RoundToInt(r);
		int rs = Mathf.RoundToInt(s);
		float dq = Mathf.Abs(rq - q);
		float dr = Mathf.Abs(rr - r);
		float ds = Mathf.Abs(rs - s);
		// The coordinate that moved most in rounding is rebuilt from the other two, keeping q + r
		// + s at 0.
		if (dq > dr && dq > ds) rq = -rr - rs;
		else if (dr > ds) rr = -rq - rs;

		// Axial to offset with odd rows shifted right; the & keeps the halving floored for
		// negative rows. The centre of (0,1) gives q ≈ 0 and r = 1, and so (0,1) again. Nothing
		// bounds the result, so a click off the map gives a hex outside it.
		return new Vector2i(rq + ((rr - (rr & 1)) / 2), rr);
	}

	public List<MEMapPosData> GetPlayerPosData()
	{
		return GetPosData(false);
	}

	public List<MEMapPosData> GetEnemyPosData()
	{
		return GetPosData(true);
	}

	// panzerId が ENEMY_ID 以上なら敵の位置。番号順に並べる
	private List<MEMapPosData> GetPosData(bool enemy)
	{
		var list = new List<MEMapPosData>();
		if (null != m_PositionData && null != m_PositionData.pos)
		{
			foreach (var pos in m_PositionData.pos)
			{
				if (null != pos && enemy == (MEMapPosData.ENEMY_ID <= pos.panzerId)) list.Add(pos);
			}
		}
		list.Sort((a, b) => a.panzerId - b.panzerId);
		return list;
	}

	public void ChangeBG(Texture2D tex, Vector2i size)
	{
		if (null == m_BGTexture) return;
		Vector2i mapSize = GetMapSize();
		// The texture is stretched to the map size in dots and placed at the centre of the map
		// rectangle.
		m_BGTexture.mainTexture = tex;
		m_BGTexture.width = mapSize.x;
		m_BGTexture.height = mapSize.y;
		m_BGTexture.transform.localPosition = new Vector3(mapSize.x / 2.0f, mapSize.y / 2.0f, 0.0f);
	}

	public Vector3 GetScale()
	{
		return transform.localScale;
	}

	// 画面中央に表示しているマップ上の位置
	public Vector2 GetPosition()
	{
		float scale = transform.localScale.x;
		Vector3 pos = transform.localPosition;
		// A map point p shows at localPosition + p * scale in the parent, so the point at the
		// origin is -localPosition / scale: scale 2 and (-200, -100) give (100, 50).
		return new Vector2(-pos.x / scale, -pos.y / scale);
	}

	private void SetPosition(Vector2 pos)
	{
		float scale = transform.localScale.x;
		transform.localPosition = new Vector3(-pos.x * scale, -pos.y * scale, transform.localPosition.z);
	}

	/// <summary>
	/// 指定位置が画面中央に来るようにマップを動かす
	/// </summary>
	/// <param name="speed">1秒あたりに残り距離を詰める割合</param>
	/// <param name="isForce">false ならドラッグ中は動かさない</param>
	/// <param name="isClamp">目標をマップの範囲内に収める</param>
	public void SetMoving(Vector3 pos, float speed = 8.0f, Action callback = null, bool isForce = false, bool isClamp = true)
	{
		// During a drag the call is ignored entirely unless forced, and its callback is then never
		// run.
		if (!isForce && m_Dragging)
		{
			return;
		}
		Vector2 target = pos;
		if (isClamp)
		{
			Vector2i size = GetMapSize();
			if (0 < size.x && 0 < size.y)
			{
				target.x = Mathf.Clamp(target.x, 0.0f, size.x);
				target.y = Mathf.Clamp(target.y, 0.0f, size.y);
			}
		}
		m_MoveTarget = target;
		m_MoveSpeed = speed;
		m_MoveCallback = callback;
		m_Moving = true;
	}

	public void SetScrollEnable(bool enable)
	{
		m_ScrollEnable = enable;
	}

	public void SetPinchEnable(bool enable)
	{
		m_PinchEnable = enable;
	}

	private void Update()
	{
		UpdateTouch();
		UpdatePinch();

		if (m_Moving)
		{
			Vector2 pos = GetPosition();
			if (Vector2.Distance(m_MoveTarget, pos) < 1.0f)
			{
				SetPosition(m_MoveTarget);
				m_Moving = false;
				Action callback = m_MoveCallback;
				// Cleared before the call, so the callback may itself start a new SetMoving with
				// its own callback.
				m_MoveCallback = null;
				if (null != callback) callback();
			}
			else
			{
				// Each frame covers speed * deltaTime of the remaining distance: speed 8 at 60 fps
				// covers about 13%.
				float t = Mathf.Clamp01(m_MoveSpeed * Time.deltaTime);
				SetPosition(new Vector2(Mathf.Lerp(pos.x, m_MoveTarget.x, t), Mathf.Lerp(pos.y, m_MoveTarget.y, t)));
			}
		}
	}

	// マウス(1本指タッチ)でのタップ・ドラッグ
	private void UpdateTouch()
	{
		Vector3 screen = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			m_Pressing = true;
			m_Dragging = false;
			m_PressPosition = screen;
			m_LastPosition = screen;
			bool isDouble = 0.0f <= m_LastPressTime && Time.time - m_LastPressTime <= DOUBLE_CLICK_SEC;
			m_LastPressTime = Time.time;
			NotifyClick(screen, true, false, false, isDouble);
		}
		else if (m_Pressing && Input.GetMouseButton(0))
		{
			// The threshold is in screen pixels from the press point, so a press that moves only
			// slightly stays a tap.
			if (!m_Dragging && Vector3.Distance(screen, m_PressPosition) >= DRAG_THRESHOLD)
			{
				m_Dragging = true;
			}
			if (m_Dragging && 0.0f < Vector3.Distance(screen, m_LastPosition))
			{
				if (m_ScrollEnable)
				{
					m_Moving = false;
					float scale = transform.localScale.x;
					Vector2 pos = GetPosition();
					// Dividing by scale makes the map follow the pointer: 20 pixels right at scale
					// 2 moves the view point 10 dots left. A move cancelled this way never runs
					// its callback.
					SetPosition(new Vector2(pos.x - (screen.x - m_LastPosition.x) / scale, pos.y - (screen.y - m_LastPosition.y) / scale));
				}
				// Sent even with scrolling disabled, but only on frames where the pointer moved.
				NotifyClick(screen, false, true, false, false);
			}
			m_LastPosition = screen;
		}
		else if (m_Pressing && Input.GetMouseButtonUp(0))
		{
			m_Pressing = false;
			NotifyClick(screen, false, false, true, false);
			// Cleared only after the release event, so after a drag a SetMoving call from that
			// handler without isForce is ignored.
			m_Dragging = false;
		}
	}

	// ホイールでの拡大縮小
	private void UpdatePinch()
	{
		float wheel = Input.GetAxis("Mouse ScrollWheel");
		if (!m_PinchEnable || 0.0f == wheel)
		{
			return;
		}
		Vector2 center = GetPosition();
		// Example: scale 1 and a wheel value of 0.1 give 1.1, held within m_ScaleRange; the centre
		// is then restored.
		float scale = Mathf.Clamp(transform.localScale.x * (1.0f + wheel), m_ScaleRange.x, m_ScaleRange.y);
		transform.localScale = new Vector3(scale, scale, 1.0f);
		SetPosition(center);

		if (null != m_ScaleEvent)
		{
			m_ScaleEvent(this, new ScaleEventArgs { scale = scale });
		}
	}

	private void NotifyClick(Vector3 screen, bool isPress, bool isDrag, bool isRelease, bool isDoubleClick)
	{
		if (null == m_ClickEvent)
		{
			return;
		}
		// 親の原点を画面中央とした画面座標からマップ座標へ
		float scale = transform.localScale.x;
		Vector3 local = transform.localPosition;
		// The click is measured from the screen centre, taken as the parent's origin in pixels,
		// and then unscaled as in GetPosition, so a click at the centre gives GetPosition's point.
		Vector2 pos = new Vector2(
			(screen.x - Screen.width / 2.0f - local.x) / scale,
			(screen.y - Screen.height / 2.0f - local.y) / scale);

		var args = new ClickEventArgs();
		args.hex = GetPos2Hex(pos);
		args.isPress = isPress;
		args.isDrag = isDrag;
		args.isRelease = isRelease;
		args.isDoubleClick = isDoubleClick;
		m_ClickEvent(this, args);
	}
}
