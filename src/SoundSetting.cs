/*
 * Holds the sound lists of the settings asset and finds a sound by name or by key in the list
 * chosen by its type. Both searches return the first match, or null when the asset is missing or
 * nothing matches.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// サウンドの設定（種類ごとのデータ一覧と読み込み先）
/// </summary>
public class SoundSetting : CMNScriptableObject<SoundSetting>
{
	public const string PATH_BGM = "Sounds/BGM/";
	public const string PATH_SE = "Sounds/SE/";
	public const string PATH_VOICE = "Sounds/VOICE/";

	[SerializeField] SoundData[] m_BGMList = null;
	[SerializeField] SoundData[] m_SEList = null;
	[SerializeField] SoundData[] m_VOICEList = null;

	/// <summary>
	/// 名前で検索（無い時は null）
	/// </summary>
	public static SoundData SearchData(string name, SoundType type)
	{
		SoundData[] list = GetList(type);
		if (list != null)
		{
			foreach (SoundData data in list)
			{
				if (data != null && data.name == name)
				{
					return data;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// キーで検索（無い時は null）
	/// </summary>
	public static SoundData SearchData(int key, SoundType type)
	{
		SoundData[] list = GetList(type);
		if (list != null)
		{
			foreach (SoundData data in list)
			{
				if (data != null && data.key == key)
				{
					return data;
				}
			}
		}
		return null;
	}

	static SoundData[] GetList(SoundType type)
	{
		SoundSetting setting = Instance;
		if (setting == null)
		{
			return null;
		}
		switch (type)
		{
		case SoundType.SE:
		// OneShot sounds share the SE list. Any type not named here, BGM included, falls to the
		// BGM list.
		case SoundType.OneShot:
			return setting.m_SEList;
		case SoundType.VOICE:
			return setting.m_VOICEList;
		default:
			return setting.m_BGMList;
		}
	}
}
