/*
 * Collects every FormationCharaVoiceList under this object in Start, keyed by its GameObject name,
 * and returns one by name, or null for an empty or unknown name.
 */
using UnityEngine;
using System.Collections.Generic;
using DrariLia;

public class FormationVoice : CMNBehaviour
{
	private Dictionary<string, FormationCharaVoiceList> m_Dict = new Dictionary<string, FormationCharaVoiceList>();

	public void Start()
	{
		foreach (FormationCharaVoiceList root in gameObject.GetComponentsInChildren<FormationCharaVoiceList>()) {
			// Dictionary.Add throws if two children share a name.
			m_Dict.Add(root.gameObject.name, root);
		}
	}

	public FormationCharaVoiceList GetVoiceList(string _res)
	{
		if (string.IsNullOrEmpty(_res) || !m_Dict.ContainsKey(_res)) {
			return null;
		}
		return m_Dict[_res];
	}
}
