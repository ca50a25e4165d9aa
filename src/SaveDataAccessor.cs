/*
 * Keeps one cached save object per type in a static dictionary and moves it between memory,
 * LitJson text and a file under FileAccessor.StoragePath, following the per-type rules in
 * SaveDataSetting. Save copies the previous file to a backup when backups are on, then writes
 * JSON, encrypted only when a password is set and the type enables encryption. Load tries the main
 * file, then the backup, and copies a good backup back over the main file; if both fail it builds
 * a fresh instance with Initialize. Restoration runs on every object Load produces. The generic
 * class passes typeof(T) to these static methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

/// <summary>
/// データ
/// </summary>
public class SaveDataAccessor
{
	/// <summary>
	/// 保存データ
	/// </summary>
	private static Dictionary<Type, SaveDataBase> savedata = new Dictionary<Type, SaveDataBase>();
	
	/// <summary>
	/// 指定クラスのデータを取得
	/// </summary>
	public static SaveDataBase GetData(Type type)
	{
		if (savedata.ContainsKey(type))
		{
			return savedata[type];
		}
		return null;
	}
	
	/// <summary>
	/// 指定クラスのJSONを取得
	/// </summary>
	public static string GetJson(Type type)
	{
		if (savedata.ContainsKey(type))
		{
			// Serializes the cached object at call time, so Save writes whatever state it holds
			// then.
			return JsonMapper.ToJson(savedata[type]);
		}
		return null;
	}
	
	/// <summary>
	/// 指定クラスのデータを設定
	/// </summary>
	public static bool SetData(Type type, SaveDataBase data)
	{
		if(data != null)
		{
			// A null object is rejected, so an existing entry is never replaced by null here.
			savedata[type] = data;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 指定クラスのデータを設定
	/// </summary>
	public static bool SetData(Type type, string json)
	{
		if(json != null)
		{
			// Parse errors are not caught here; Load catches them and falls back to the backup.
			savedata[type] = (SaveDataBase)JsonMapper.ToObject(json, type);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 保存フォルダ
	/// </summary>
	public static string GetDirectory()
	{
		if (!string.IsNullOrEmpty(SaveDataSetting.Directory))
		{
			return Path.Combine(FileAccessor.StoragePath, SaveDataSetting.Directory);
		}
		return FileAccessor.StoragePath;
	}
	
	/// <summary>
	/// バックアップフォルダ
	/// </summary>
	public static string GetBuckupDirectory()
	{
		if (!string.IsNullOrEmpty(SaveDataSetting.Directory))
		{
			// With Directory "save", this yields StoragePath/save/.backup/, a sibling of the save
			// files.
			return Path.Combine(FileAccessor.StoragePath, SaveDataSetting.Directory + "/.backup/");
		}
		return FileAccessor.StoragePath + "/.backup/";
	}
	
	/// <summary>
	/// 指定クラスのデータ保存先パス
	/// </summary>
	public static string GetFilename(Type type)
	{
		return Path.Combine(GetDirectory(), SaveDataSetting.GetFilename(type.Name));
	}

	/// <summary>
	/// 指定クラスのデータ保存先パス
	/// </summary>
	public static string GetBuckupFilename(Type type)
	{
		return Path.Combine(GetBuckupDirectory(), SaveDataSetting.GetFilename(type.Name));
	}

	/// <summary>
	/// 指定クラスのデータが保存されているか
	/// </summary>
	public static bool Exists(Type type)
	{
		return File.Exists(GetFilename(type));
	}
	
	/// <summary>
	/// 指定クラスのデータを削除
	/// </summary>
	public static bool Delete(Type type)
	{
		// Types not registered in SaveDataSetting are ignored and report false.
		if (!SaveDataSetting.Exist(type.Name))
		{
			return false;
		}

		try
		{
			// The cache entry is removed only after the file delete returns without throwing; any
			// exception leaves the entry and returns false.
			FileAccessor.Delete(GetFilename(type));
			if (savedata.ContainsKey(type))
			{
				savedata.Remove(type);
			}
		}
		catch
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// 指定クラスのデータを保存
	/// </summary>
	public static void Save(Type type)
	{
		if (!SaveDataSetting.Exist(type.Name))
		{
			return;
		}

		// バックアップを作成
		if (SaveDataSetting.Backup(type.Name) && Exists(type))
		{
			// The copy runs before the new write, so the backup holds the previous save, not the
			// one being written.
			CMNDebug.Log("CreateBackup : " + type.Name);
			if (!Directory.Exists(GetBuckupDirectory()))
			{
				Directory.CreateDirectory(GetBuckupDirectory());
			}
			File.Copy(GetFilename(type), GetBuckupFilename(type), true);
		}
		
		// 暗号化有効なら暗号化して保存
		if (string.IsNullOrEmpty(SaveDataSetting.Password))
		{
			// With no password the JSON is written as plain text, even for types that enable
			// encryption.
			FileAccessor.SaveString(GetFilename(type), GetJson(type));
		}
		else if (SaveDataSetting.Encryption(type.Name))
		{
			FileAccessor.SaveString(GetFilename(type), Crypt.Encrypt(GetJson(type), SaveDataSetting.Password));
		}
		else
		{
			FileAccessor.SaveString(GetFilename(type), GetJson(type));
		}
	}
	
	/// <summary>
	/// 指定クラスのデータを読み込み
	/// </summary>
	public static bool Load(Type type)
	{
		if (!SaveDataSetting.Exist(type.Name))
		{
			return false;
		}

		// Set by either the main file or the backup; it decides whether defaults are built below.
		bool loadSuccess = false;

		// ファイルからを読み込み
		try
		{
			// Read, decrypt and parse failures all fall into the empty catch, so the backup is
			// tried next.
			string text = FileAccessor.LoadString(GetFilename(type));
			if (text != null)
			{
				// 暗号化有効なら復号して読み込み
				if (!string.IsNullOrEmpty(SaveDataSetting.Password) && SaveDataSetting.Encryption(type.Name))
				{
					text = Crypt.Decrypt(text, SaveDataSetting.Password);
				}
				
				if (SetData(type, text))
				{
					loadSuccess = true;
				}
			}
		}
		catch
		{
		}
		
		// 読み込めない時はバックアップから読み込みを試みる
		if(SaveDataSetting.Backup(type.Name) && !loadSuccess && File.Exists(GetBuckupFilename(type)))
		{
			try
			{
				string text = FileAccessor.LoadString(GetBuckupFilename(type));
				if (text != null)
				{
					// 暗号化有効なら復号して読み込み
					if (!string.IsNullOrEmpty(SaveDataSetting.Password) && SaveDataSetting.Encryption(type.Name))
					{
						text = Crypt.Decrypt(text, SaveDataSetting.Password);
					}

					if (SetData(type, text))
					{
						CMNDebug.Log("LoadFromBackup : " + type.Name);
						loadSuccess = true;
					}
				}
			}
			catch
			{
			}
			
			// 読み込めた時はバックアップから読み込んだ情報を優先
			// ファイルに保存し直すことによりファイルが壊れている場合の修復を試みる
			if (loadSuccess)
			{
				// Overwrites the main file with the backup so the next load reads intact data.
				File.Copy(GetBuckupFilename(type), GetFilename(type), true);
			}
		}

		// データがないなら初期化
		if (!loadSuccess || savedata[type] == null)
		{
			// The || stops the dictionary lookup when loading failed, so the missing key is never
			// read; a load that stored null is also replaced here.
			savedata[type] = (SaveDataBase)Activator.CreateInstance(type);
			savedata[type].Initialize();
		}
		
		// 復元関数
		savedata[type].Restoration();
		// Returns false when defaults were created, even though the cache now holds an object.
		return loadSuccess;
	}
	
	/// <summary>
	/// 設定されている全データを初期化して削除
	/// </summary>
	public static void Clear()
	{
		Type[] types = SaveDataSetting.GetDataType();
		foreach(Type type in types)
		{
			// Only types cached before the delete get a fresh instance; others stay absent from
			// memory.
			bool load = savedata.ContainsKey(type);
			Delete(type);
			if(load)
			{
				// The reset runs even if Delete failed, so memory and file can then disagree.
				savedata[type] = (SaveDataBase)Activator.CreateInstance(type);
				savedata[type].Initialize();
				savedata[type].Restoration();
			}
		}
	}

	/// <summary>
	/// 設定されている全クラスのデータを保存
	/// </summary>
	public static void SaveAll()
	{
		Type[] types = SaveDataSetting.GetDataType();
		foreach(Type type in types)
		{
			Save(type);
		}
	}
	
	/// <summary>
	/// 設定されている全クラスのデータを読み込み
	/// </summary>
	public static void LoadAll()
	{
		Type[] types = SaveDataSetting.GetDataType();
		foreach(Type type in types)
		{
			// Return values are ignored; failed types end up with default data.
			Load(type);
		}
	}
	
	/// <summary>
	/// 設定されている全クラスのデータを削除
	/// </summary>
	public static void DeleteAll()
	{
		Type[] types = SaveDataSetting.GetDataType();
		foreach(Type type in types)
		{
			Delete(type);
		}
	}
}

/// <summary>
/// データ
/// </summary>
public class SaveDataAccessor<T> where T : SaveDataBase, new()
{
	/// <summary>
	/// データを保持しているか
	/// </summary>
	public static bool IsLoaded
	{
		get
		{
			// A registered type stays loaded after any Load, since Load always stores an object.
			return SaveDataAccessor.GetData(typeof(T)) != null;
		}
	}
	
	/// <summary>
	/// 保存データ
	/// </summary>
	public static T Data
	{
		get
		{
			// Returns null until data has been loaded or set for T.
			return (T)SaveDataAccessor.GetData(typeof(T));
		}
		set
		{
			// Setting null is silently ignored because SetData rejects it.
			SaveDataAccessor.SetData(typeof(T), value);
		}
	}
	
	/// <summary>
	/// JSONで保存データにアクセス
	/// </summary>
	public static string DataJson
	{
		get
		{
			return SaveDataAccessor.GetJson(typeof(T));
		}
		set
		{
			// A null string is ignored; invalid JSON throws from the mapper.
			SaveDataAccessor.SetData(typeof(T), value);
		}
	}
	
	/// <summary>
	/// 保存データを削除
	/// </summary>
	public static bool Delete()
	{
		return SaveDataAccessor.Delete(typeof(T));
	}
	
	/// <summary>
	/// 指定クラスのデータを保存
	/// </summary>
	public static void Save()
	{
		SaveDataAccessor.Save(typeof(T));
	}
	
	/// <summary>
	/// 指定クラスのデータを読み込み
	/// </summary>
	public static bool Load()
	{
		return SaveDataAccessor.Load(typeof(T));
	}
}
