/*
 * Shows hex icons on the battle map by reference count, keyed by the pair of hex type and hex
 * position. Each SelectHex of a pair adds one to its count and creates the icon only on the first
 * call. Each DeleteHex takes one away and destroys the icon at zero, so overlapping selections
 * share one icon. The static methods do nothing while no instance exists.
 */
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>
/// バトルマップ上のHEXアイコン(移動経路・移動範囲・攻撃範囲)の表示。
/// マップの原点に置き、種類(Battle.HexType)とHEXごとに選択数を数えてアイコンを出し入れする。
/// </summary>
public class HexIconController : CMNBehaviour<HexIconController>
{
	[SerializeField]
	[DisplayName("HEXアイコンプレハブ")]
	private GameObject m_IconPrefab = null;

	// 種類ごとのアイコンの色
	private static readonly Dictionary<int, HexIcon.EColor> s_Color = new Dictionary<int, HexIcon.EColor>
	{
		{ Battle.HexType.MovePath, HexIcon.EColor.eYellow },
		{ Battle.HexType.MoveArea, HexIcon.EColor.eSkyBlue },
		{ Battle.HexType.AttackArea, HexIcon.EColor.eRed },
		{ Battle.HexType.AttackAreaDisable, HexIcon.EColor.eGray },
	};

	private class IconData
	{
		public int count;
		public GameObject icon;
	}
	/// <summary>
	/// Example: selecting MoveArea at one hex twice, then deleting it once, leaves count 1 and the
	/// icon stays; a second delete removes it.
	/// </summary>
	private Dictionary<KeyValuePair<int, Vector2i>, IconData> m_Icons = new Dictionary<KeyValuePair<int, Vector2i>, IconData>();

	public static void SelectHex(int type, List<Vector2i> hexList)
	{
		if (null == hexList) return;
		foreach (var hex in hexList) SelectHex(type, hex);
	}

	public static void SelectHex(int type, Vector2i hex)
	{
		if (null == instance || null == hex) return;
		var key = new KeyValuePair<int, Vector2i>(type, hex);
		IconData data;
		if (!instance.m_Icons.TryGetValue(key, out data))
		{
			data = new IconData();
			// A null icon (no prefab or no map) is still counted, so the pair stays in the
			// dictionary until deleted.
			data.icon = instance.CreateIcon(type, hex);
			instance.m_Icons[key] = data;
		}
		++data.count;
	}

	public static void DeleteHex(int type, List<Vector2i> hexList)
	{
		if (null == instance || null == hexList) return;
		foreach (var hex in hexList)
		{
			var key = new KeyValuePair<int, Vector2i>(type, hex);
			IconData data;
			if (null == hex || !instance.m_Icons.TryGetValue(key, out data)) continue;
			// A pair that was never selected, or was already removed, is skipped.
			if (0 < --data.count) continue;
			if (null != data.icon) Destroy(data.icon);
			instance.m_Icons.Remove(key);
		}
	}

	private GameObject CreateIcon(int type, Vector2i hex)
	{
		if (null == m_IconPrefab || null == BattleManager.mapControl) return null;
		GameObject go = CMNUtil.InstantiatePrefub(m_IconPrefab, "Hex" + type + hex, transform);
		go.transform.localPosition = BattleManager.mapControl.GetHex2Pos(hex);
		HexIcon icon = go.GetComponent<HexIcon>();
		// Types with no entry in s_Color keep the prefab's own color.
		if (null != icon && s_Color.ContainsKey(type)) icon.color = s_Color[type];
		return go;
	}
}
