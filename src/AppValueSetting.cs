/*
 * Holds named configuration values of four types (int, float, string, bool) that are edited as
 * serialized arrays of name/key/value entries. After Unity deserializes the asset,
 * OnAfterDeserialize rebuilds one key-to-value dictionary per type from those arrays. The
 * Get*Value methods read only those dictionaries, so values are available only once
 * deserialization has run. Each getter returns a typed default and logs a warning when a key
 * cannot be resolved. The arrays are the stored form, and the dictionaries are derived from them
 * and never written back.
 */
using System.Collections.Generic;

public class AppValueSetting : CMNScriptableObject<AppValueSetting>, UnityEngine.ISerializationCallbackReceiver
{
	/**
	 * 値の型
	 */
	public enum AppValueType
	{
		INT,
		FLOAT,
		STRING,
		BOOL
	}

	/**
	 * 値を格納するデータクラス
	 */
	[System.Serializable]
	public class IntData
	{
		/// <summary>
		/// The lookup uses only key; name is not read anywhere in this class, so two entries with
		/// different names but the same key still collide.
		/// </summary>
		[DisplayName("管理名")] public string name;
		[DisplayName("キー")] public string key;
		[DisplayName("値")] public int value;
		
		public IntData( string _name, string _key, int _value )
		{
			name = _name;
			key = _key;
			value = _value;
		}
	}
	[System.Serializable]
	public class FloatData
	{
		[DisplayName("管理名")] public string name;
		[DisplayName("キー")] public string key;
		[DisplayName("値")] public float value;
		
		public FloatData( string _name, string _key, float _value )
		{
			name = _name;
			key = _key;
			value = _value;
		}
	}
	[System.Serializable]
	public class StringData
	{
		[DisplayName("管理名")] public string name;
		[DisplayName("キー")] public string key;
		[DisplayName("値")] public string value;
		
		public StringData( string _name, string _key, string _value )
		{
			name = _name;
			key = _key;
			value = _value;
		}
	}
	[System.Serializable]
	public class BoolData
	{
		[DisplayName("管理名")] public string name;
		[DisplayName("キー")] public string key;
		[DisplayName("値")] public bool value;
		
		public BoolData( string _name, string _key, bool _value )
		{
			name = _name;
			key = _key;
			value = _value;
		}
	}

	
	/**
	 * シリアライズ対象のデータ
	 */
	public IntData[] m_IntDataArray;
	/// <summary>
	/// These arrays are what gets serialized; editing them at runtime has no effect on lookups
	/// until OnAfterDeserialize runs again.
	/// </summary>
	public FloatData[] m_FloatDataArray;
	public StringData[] m_StringDataArray;
	public BoolData[] m_BoolDataArray;
	
	
	
	/**
	 * デシリアライズしたデータ
	 */
	private Dictionary<string,int>		m_DictIntData = null;
	/// <summary>
	/// These stay null until the first OnAfterDeserialize call, so any getter called before it
	/// takes the undefined-key path.
	/// </summary>
	private Dictionary<string,float>	m_DictFloatData = null;
	private Dictionary<string,string>	m_DictStringData = null;
	private Dictionary<string,bool>		m_DictBoolData = null;
	
	
	/**
	 * Integer値
	 */
	public int GetIntValue( string _key )
	{
		// A null or empty key, a table not yet built, and a missing key all log a warning and
		// return 0. A key stored with the value 0 returns the same 0, so callers cannot tell the
		// two cases apart by the result alone.
		if( string.IsNullOrEmpty(_key) == true ||
			m_DictIntData == null ||
			m_DictIntData.ContainsKey( _key ) == false )
		{
			CMNDebug.LogWarning("[AppValueSetting]Undefined Int Key : " + _key );
			return 0;
		}
		
		return m_DictIntData[_key];
	}
	
	
	
	/**
	 * Float値
	 */
	public float GetFloatValue( string _key )
	{
		// Same guard as GetIntValue; the fallback literal 0 is returned as 0f.
		if( string.IsNullOrEmpty(_key) == true ||
			m_DictFloatData == null ||
			m_DictFloatData.ContainsKey( _key ) == false )
		{
			CMNDebug.LogWarning("[AppValueSetting]Undefined Float Key : " + _key );
			return 0;
		}
		
		return m_DictFloatData[_key];
	}
	
	
	
	/**
	 * String値
	 */
	public string GetStringValue( string _key )
	{
		if( string.IsNullOrEmpty(_key) == true ||
			m_DictStringData == null ||
			m_DictStringData.ContainsKey( _key ) == false )
		{
			CMNDebug.LogWarning("[AppValueSetting]Undefined String Key : " + _key );
			// The fallback is an empty string rather than null, so callers can use the result
			// without a null check.
			return string.Empty;
		}
		
		return m_DictStringData[_key];
	}
	
	
	
	/**
	 * Bool値
	 */
	public bool GetBoolValue( string _key )
	{
		if( string.IsNullOrEmpty(_key) == true ||
			m_DictBoolData == null ||
			m_DictBoolData.ContainsKey( _key ) == false )
		{
			CMNDebug.LogWarning("[AppValueSetting]Undefined Bool Key : " + _key );
			return false;
		}
		
		return m_DictBoolData[_key];
	}


	//! シリアライズ時コールバック
	public void OnBeforeSerialize()
	{

	}
	//! デシリアライズ後コールバック
	public void OnAfterDeserialize()
	{
		// The existing dictionary is reused and cleared, so a repeated deserialization rebuilds
		// the table from the array instead of keeping stale keys.
		if( m_DictIntData == null )
		{
			m_DictIntData = new Dictionary<string, int>();
		}
		m_DictIntData.Clear();
		if( m_IntDataArray != null && m_IntDataArray.Length > 0 )
		{
			foreach( var serializeData in m_IntDataArray )
			{
				// Null slots in the array are skipped rather than stored.
				if( serializeData == null )
				{
					continue;
				}
				
				// For a duplicate key the first entry in array order wins and later ones are
				// dropped without notice; for example, entries (a,1) and then (a,2) yield a→1.
				if( m_DictIntData.ContainsKey( serializeData.key ) == false )
				{
					m_DictIntData.Add( serializeData.key, serializeData.value );
				}
				else
				{
					// キーの重複
				}
			}
		}
		
		
		// The float, string and bool tables follow the same clear-then-fill rule independently, so
		// the same key text may appear in several types with unrelated values.
		if( m_DictFloatData == null )
		{
			m_DictFloatData = new Dictionary<string, float>();
		}
		m_DictFloatData.Clear();
		if( m_FloatDataArray != null && m_FloatDataArray.Length > 0 )
		{
			foreach( var serializeData in m_FloatDataArray )
			{
				if( serializeData == null )
				{
					continue;
				}
				
				if( m_DictFloatData.ContainsKey( serializeData.key ) == false )
				{
					m_DictFloatData.Add( serializeData.key, serializeData.value );
				}
				else
				{
					// キーの重複
				}
			}
		}
		
		
		if( m_DictStringData == null )
		{
			m_DictStringData = new Dictionary<string, string>();
		}
		m_DictStringData.Clear();
		if( m_StringDataArray != null && m_StringDataArray.Length > 0 )
		{
			foreach( var serializeData in m_StringDataArray )
			{
				if( serializeData == null )
				{
					continue;
				}
				
				if( m_DictStringData.ContainsKey( serializeData.key ) == false )
				{
					m_DictStringData.Add( serializeData.key, serializeData.value );
				}
				else
				{
					// キーの重複
				}
			}
		}


		if( m_DictBoolData == null )
		{
			m_DictBoolData = new Dictionary<string, bool>();
		}
		m_DictBoolData.Clear();
		if( m_BoolDataArray != null && m_BoolDataArray.Length > 0 )
		{
			foreach( var serializeData in m_BoolDataArray )
			{
				if( serializeData == null )
				{
					continue;
				}
				
				if( m_DictBoolData.ContainsKey( serializeData.key ) == false )
				{
					m_DictBoolData.Add( serializeData.key, serializeData.value );
				}
				else
				{
					// キーの重複
				}
			}
		}

	}
	
}
