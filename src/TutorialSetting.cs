/*
 * Holds tutorial sequences set in the inspector as an array of named command lists. After each
 * deserialization it rebuilds them into a dictionary keyed by name so GetCommandData can look one
 * up. Each command is a type number plus string values whose meaning is left to the code that
 * reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

[ElementGuide("3002_Tutorial_設定データ", "チュートリアル動作定義")]
public class TutorialSetting : CMNScriptableObject<TutorialSetting>, ISerializationCallbackReceiver
{
    [System.Serializable]
    public class TutorialCommand
    {
        public int type = 0;
        public string[] values = new string[0];
    }

    [System.Serializable]
    public class SerializableTutorialData
    {
		// 管理名
		[DisplayName("データ管理名")]
		public string name = string.Empty;

		// 構成するコマンド一覧
		[DisplayName("コマンド一覧")]
		public TutorialCommand[] commands = new TutorialCommand[0];
    }

	//===============================================================================
	//===============================================================================

	/// <summary>登録データ</summary>
	[SerializeField]
	private SerializableTutorialData[] m_SerializeData = null;

	// 扱いやすい形に再構成したデータ
	private Dictionary<string, TutorialSetting.TutorialCommand[]> m_TutorialData = null;

    //================================================================
    //================================================================
    //================================================================

    /// <summary>
    /// 管理IDに結び付いた一連の動作情報を取得する
    /// </summary>
    public TutorialSetting.TutorialCommand[] GetCommandData(string name)
	{
		// An unknown name returns null rather than throwing.
		if (m_TutorialData.ContainsKey(name))
		{
			return m_TutorialData[name];
		}
		return null;
	}

	/// <summary>
	/// シリアライズ前の処理
	/// </summary>
	public void OnBeforeSerialize()
	{
		// 今は何もしない
	}

	/// <summary>
	/// インスペクタの設定をまとめる
	/// </summary>
	public void OnAfterDeserialize()
	{
		// 常に整形
		if (m_SerializeData != null)
		{
			if (m_TutorialData == null)
			{
				m_TutorialData = new Dictionary<string, TutorialCommand[]>();
			}
			// Cleared and refilled on every deserialization, so the lookup always reflects the
			// current array. Dictionary.Add throws on a duplicate or null name, so every entry
			// needs its own non-null name.
			m_TutorialData.Clear();
			foreach (var data in m_SerializeData)
			{
				m_TutorialData.Add(data.name, data.commands);
			}
		}
	}
}
