/*
 * Loads a JSON text asset from Resources into the shared singleton instance and answers lookups
 * against it. Character records sit under keys made of "Album" plus the character id, and a "head"
 * object holds the record count. ConvertData reads one record field by field into an
 * AlbumCharaData. Load has to run before any getter, because every getter reads Instance.data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LantaTec;
using LitJson;

public class AlbumDummyData : DrariLia.CMNBehaviour<AlbumDummyData> {
	protected JsonData		data;
	protected string		m_Path		= string.Empty;
	protected string		m_FileName	= string.Empty;
	/// <summary>
	/// True once a JSON asset has been parsed; stays false when Resources.Load found no text asset
	/// at the given path.
	/// </summary>
	public bool IsLoad
	{
		get {return (data != null);}
	}

	public void Load()
	{
        Load("Text/", "AlbumDummyText");
	}

    public void Load(string path, string fileName)
    {
        m_Path      = path;
        m_FileName  = fileName;
        // Parsing happens only once: a later call with another path or file name still overwrites
        // m_Path and m_FileName but keeps the data already parsed.
        if (data == null)
        {
            TextAsset txt = Resources.Load(path + fileName, typeof(TextAsset)) as TextAsset;
            if (txt != null)
            {
                Instance.data = JsonMapper.ToObject(txt.text);
            }
        }
    }
	
	public static JsonData GetData()
	{
		return Instance.data;
	}

	/// <summary>
	/// Example: charaId 3 and param "name" read data["Album3"]["name"]. The result is null when
	/// nothing is loaded or when that record has no such key.
	/// </summary>
	public static JsonData GetData(int charaId, string param)
	{
		JsonData data = null;
		if (Instance.data != null)
		{
			string key = "Album" + charaId;
			if (((IDictionary)Instance.data[key]).Contains(param))
				data = Instance.data[key][param];
		}
		return data;
	}
	
	public static int GetCount()
	{
		JsonData data = null;
		if (Instance.data != null)
		{
			if (((IDictionary)Instance.data["head"]).Contains("count"))
				data = Instance.data["head"]["count"];
		}
		return data.GetInt();
	}
	
	public static AlbumCharaData ConvertData(int id)
	{
		return new AlbumCharaData()
		{
			character_id	= GetData(id, "character_id").GetInt(),
			rarity			= GetData(id, "rarity").GetInt(),
			name			= GetData(id, "name").GetString(),
			short_name		= GetData(id, "short_name").GetString(),
			resource		= GetData(id, "resource").GetString(),
			school_name		= GetData(id, "school").GetString(),
			blood_type		= GetData(id, "blood_type").GetString(),
			home_city		= GetData(id, "country").GetString(),
			favorite_tank	= GetData(id, "favorite_tank").GetString(),
			registered		= GetData(id, "registered").GetBoolean(),
		};
	}
}
