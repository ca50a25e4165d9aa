/*
 * Turns the UTF-8 bytes of a map file or an initial-placement file into data objects through
 * LitJson, giving null rather than a half-filled object. Both readers share Read, which strips a
 * leading byte-order mark and turns any parse exception into null.
 */
using System.Text;
using LitJson;
using MEMap;

/// <summary>
/// マップファイルと初期配置ファイル(UTF-8 の JSON)を読む。
/// マップ: {"size":{"x":幅,"y":高さ},"textureName":"背景名","index":[タイルID...],
///          "hex":[index と同じ順のタイル情報(MEMapHex のフィールド)...],"Attrs":[行ごとに並べた各HEXのタイルID...]}
/// 初期配置: {"pos":[{"panzerId":番号,"pos":{"x":列,"y":行},"angle":角度}...]}(panzerId が 10000 以上は敵)
/// </summary>
public class MEMapReader
{
	public MEMapData ReadMap(byte[] bytes)
	{
		MEMapData data = Read<MEMapData>(bytes);
		// If the JSON leaves out any of these four parts, the whole map is null, so callers need
		// only one null check.
		if (null == data || null == data.size || null == data.hex || null == data.Attrs || null == data.index)
		{
			return null;
		}
		return data;
	}

	public MEMapFirstPositionData ReadFirstPosition(byte[] bytes)
	{
		MEMapFirstPositionData data = Read<MEMapFirstPositionData>(bytes);
		if (null == data || null == data.pos)
		{
			return null;
		}
		return data;
	}

	// JSON でなければ null
	private static T Read<T>(byte[] bytes) where T : class
	{
		try
		{
			// GetString keeps a leading U+FEFF in the text, so it is trimmed before parsing.
			return JsonMapper.ToObject<T>(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
		}
		catch (System.Exception)
		{
			return null;
		}
	}
}
