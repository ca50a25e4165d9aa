/*
 * Holds the save-data settings asset and answers lookups by class name: the folder, the password,
 * and for each class its file name and whether it is encrypted or backed up. When the asset or its
 * list is absent, every accessor falls back to a default: an empty string, false, an empty array,
 * or the name itself.
 */
using System;
using UnityEngine;

/// <summary>
/// セーブデータの設定（保存先・暗号化パスワード・クラスごとのファイル名、暗号化とバックアップの有無）
/// </summary>
public class SaveDataSetting : CMNScriptableObject<SaveDataSetting>
{
	[Serializable]
	public class DataSetting
	{
		/// <summary>SaveDataBase を継承したクラス名</summary>
		public string name = string.Empty;
		/// <summary>ファイル名（空ならクラス名）</summary>
		public string filename = string.Empty;
		public bool encryption = false;
		public bool backup = false;
	}

	[SerializeField] string m_Directory = string.Empty;
	[SerializeField] string m_Password = string.Empty;
	[SerializeField] DataSetting[] m_DataList = null;

	/// <summary>保存フォルダ（StoragePath からの相対）</summary>
	public static string Directory
	{
		get { return Instance != null ? Instance.m_Directory : string.Empty; }
	}

	/// <summary>暗号化パスワード（空なら暗号化しない）</summary>
	public static string Password
	{
		get { return Instance != null ? Instance.m_Password : string.Empty; }
	}

	/// <summary>
	/// 登録されている全クラス
	/// </summary>
	public static Type[] GetDataType()
	{
		if (Instance == null || Instance.m_DataList == null)
		{
			return new Type[0];
		}
		var types = new System.Collections.Generic.List<Type>();
		foreach (DataSetting data in Instance.m_DataList)
		{
			// Names are resolved only in the assembly that holds SaveDataSetting. Entries that
			// resolve to no type there are dropped from the result.
			Type type = (data != null) ? typeof(SaveDataSetting).Assembly.GetType(data.name) : null;
			if (type != null)
			{
				types.Add(type);
			}
		}
		return types.ToArray();
	}

	public static bool Exist(string name)
	{
		return Find(name) != null;
	}

	public static bool Encryption(string name)
	{
		DataSetting data = Find(name);
		return data != null && data.encryption;
	}

	public static bool Backup(string name)
	{
		DataSetting data = Find(name);
		return data != null && data.backup;
	}

	public static string GetFilename(string name)
	{
		DataSetting data = Find(name);
		// An empty filename, or no entry at all, falls back to the class name: name "UserData"
		// with filename "" gives "UserData".
		return (data != null && !string.IsNullOrEmpty(data.filename)) ? data.filename : name;
	}

	static DataSetting Find(string name)
	{
		if (Instance == null || Instance.m_DataList == null)
		{
			return null;
		}
		foreach (DataSetting data in Instance.m_DataList)
		{
			// The first entry with a matching name wins, so a later duplicate is never used.
			if (data != null && data.name == name)
			{
				return data;
			}
		}
		return null;
	}
}
