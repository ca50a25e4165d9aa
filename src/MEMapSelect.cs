/*
 * Marks hexes at offsets from a base hex, and gives each marked hex an icon under this object,
 * placed where the map draws that hex. The range string is read as x,y pairs. Each pair becomes an
 * absolute hex through BattleUtil.HexOffset, is clipped to the rectangle and has duplicates
 * dropped. GetSelectHex returns the list itself until ClearAll destroys the icons and empties it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HEXマップ上で基点からの範囲(攻撃範囲の文字列 "x,y,x,y...")を選択状態にして表示する。
/// マップ(MEMapControl)の原点に置く。
/// </summary>
public class MEMapSelect : MonoBehaviour
{
	public class SelectHexData
	{
		public Vector2i hex;
		public GameObject icon;
	}

	[SerializeField]
	[DisplayName("HEXアイコンプレハブ")]
	private GameObject m_IconPrefab = null;

	[SerializeField]
	[DisplayName("アイコンの色")]
	private HexIcon.EColor m_Color = HexIcon.EColor.eRed;

	private List<SelectHexData> m_SelectHex = new List<SelectHexData>();

	// 選択できるHEXの範囲(左下と幅・高さ)
	private int m_RectX = int.MinValue / 2;
	private int m_RectY = int.MinValue / 2;
	private float m_RectWidth = float.MaxValue;
	private float m_RectHeight = float.MaxValue;

	public void SetHexRect(int x, int y, float width, float height)
	{
		m_RectX = x;
		m_RectY = y;
		m_RectWidth = width;
		m_RectHeight = height;
	}

	/// <summary>
	/// 基点HEXから範囲の各オフセット(右向き基準)のHEXを選択する
	/// </summary>
	/// <param name="append">false なら前の選択を消してから選択する</param>
	public void SelectHex(Vector2i baseHex, string range, bool append)
	{
		if (!append)
		{
			ClearAll();
		}
		if (string.IsNullOrEmpty(range))
		{
			return;
		}
		MEMapControl map = NGUITools.FindInParents<MEMapControl>(gameObject);
		string[] values = range.Split(',');
		// Values are read in pairs, and a trailing odd value is ignored: "1,0,2" selects only
		// offset (1,0).
		for (int i = 0; i + 1 < values.Length; i += 2)
		{
			int x, y;
			if (!int.TryParse(values[i], out x) || !int.TryParse(values[i + 1], out y)) continue;
			Vector2i hex = BattleUtil.HexOffset(baseHex, new Vector2i(x, y));
			// The right and top edges are exclusive: with x=0 and width 5, columns 0 to 4 pass.
			if (hex.x < m_RectX || hex.y < m_RectY || hex.x >= m_RectX + m_RectWidth || hex.y >= m_RectY + m_RectHeight) continue;
			// Hexes already held, including ones from an earlier appending call, are skipped, so
			// each hex has at most one icon.
			if (null != m_SelectHex.Find(s => s.hex == hex)) continue;

			var data = new SelectHexData();
			data.hex = hex;
			// Without a prefab or a parent MEMapControl, the hex is still recorded but gets no
			// icon.
			if (null != m_IconPrefab && null != map)
			{
				data.icon = CMNUtil.InstantiatePrefub(m_IconPrefab, "Select" + hex, transform);
				data.icon.transform.localPosition = map.GetHex2Pos(hex);
				HexIcon icon = data.icon.GetComponent<HexIcon>();
				if (null != icon) icon.color = m_Color;
			}
			m_SelectHex.Add(data);
		}
	}

	public List<SelectHexData> GetSelectHex()
	{
		return m_SelectHex;
	}

	public void ClearAll()
	{
		foreach (var data in m_SelectHex)
		{
			if (null != data.icon) Destroy(data.icon);
		}
		m_SelectHex.Clear();
	}
}
