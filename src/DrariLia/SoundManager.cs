/*
 * Persistent scene object that owns the SoundPlayer and resolves SoundData entries. A lookup
 * copies an entry from SoundSetting and, when the copy has no clip, loads one from the resource
 * folder for its SoundType. Init must run before any playback, because it creates the SoundPlayer
 * child whose Awake sets the static instance the players use. Only the coroutine path caches
 * resolved entries by name in m_DataList. The synchronous GetSoundData overloads build a new copy,
 * and load again if needed, on every call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DrariLia
{
/**
 * サウンドマネージャ.
 * シーンの頭に置いておく事。
 */
public class SoundManager : CMNBehaviour<SoundManager>
{
	// 再生プレイヤー
	SoundPlayer m_SoundPlayer;
	// サウンドデータ
	Hashtable m_DataList = new Hashtable();

	/// <summary>
	/// Keyed by name, so a later entry with the same name replaces the earlier one.
	/// </summary>
	public void AddData(SoundData data) {
		m_DataList[data.name] = data;
	}

	public SoundData GetData(string name) {
		// An unknown name yields null, because a Hashtable indexer returns null for a missing key.
		return m_DataList[name] as SoundData;
	}

	protected override void Awake()
	{
		base.Awake();

		// Kept across scene loads so the player and the sound objects under it survive.
		DontDestroyOnLoad(gameObject);
	}

	public bool Init() {
		// Repeat calls do nothing once the player exists; the method always returns true.
		if(m_SoundPlayer == null) {
			GameObject go = new GameObject("SoundPlayer");
			go.transform.parent = transform;
			m_SoundPlayer = go.AddComponent<SoundPlayer>();
			// Priority 0 is the highest AudioSource priority, so music and one-shots are the last
			// to be culled.
			m_SoundPlayer.Init(0, 0);

			// オーディオリスナーはひとつ
			AudioListener listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
			// A listener is added only when none is found, so a scene that already has one does
			// not get a second.
			if(listener == null) {
				gameObject.AddComponent<AudioListener>();
			}
		}

		return true;
	}

	// サウンドデータを新規に作成して返す。
	// デフォルトは通常再生
	static public SoundData GetSoundData(int key, SoundType type) {
		SoundData Data = null;
		SoundData SearchData = SoundSetting.SearchData(key, type);
		if(SearchData != null) {
			Data = new SoundData(SearchData);
			// cliopが入ってなかったらロードしに行く
			if(Data.clip == null) {
				Data.clip = Load(Data.name, type);
			}
		}
		return Data;
	}

	static public SoundData GetSoundData(string name, SoundType type) {
		SoundData Data = null;
		SoundData SearchData = SoundSetting.SearchData(name, type);
		if(SearchData != null) {
			Data = new SoundData(SearchData);
			// cliopが入ってなかったらロードしに行く
			if(Data.clip == null) {
				Data.clip = Load(Data.name, type);
			}
		}
		return Data;
	}

	/// <summary>
	/// Any other type falls back to the BGM folder, e.g. OneShot loads from PATH_BGM.
	/// </summary>
	static public AudioClip Load(string name, SoundType type) {
		AudioClip Clip = null;
		switch(type)
		{
		  case SoundType.BGM: Clip = CMNResources.Load(SoundSetting.PATH_BGM + name, typeof(AudioClip)) as AudioClip; break;
		  case SoundType.SE: Clip =  CMNResources.Load(SoundSetting.PATH_SE + name, typeof(AudioClip)) as AudioClip; break;
		  case SoundType.VOICE: Clip = CMNResources.Load(SoundSetting.PATH_VOICE + name, typeof(AudioClip)) as AudioClip; break;
		  default: Clip = CMNResources.Load(SoundSetting.PATH_BGM + name, typeof(AudioClip)) as AudioClip; break;
		}
		return Clip;
	}

	/// <summary>
	/// Checks the cache first, then SoundSetting, and passes null to func when both miss. When no
	/// instance exists, the coroutine ends without calling func.
	/// </summary>
	static public IEnumerator yieldGetSoundData(string name, SoundType type, Action<SoundData> func) {
		if(Instance != null) {
			SoundData Data = Instance.GetData(name);
			if(Data == null) {
				SoundData SearchData = SoundSetting.SearchData(name, type);
				if(SearchData != null) {
					Data = new SoundData(SearchData);
					// cliopが入ってなかったらロードしに行く
					if(Data.clip == null) {
						// Waits for the asynchronous load before caching, so the cached entry
						// holds whatever clip the callback delivered.
						yield return Instance.StartCoroutine(Instance.yieldLoadAudio(name, type, (AudioClip _audio) => {
							Data.clip = _audio;
						}));
					}
					Instance.AddData(Data);
				}
			}
			if(func != null) {
				func(Data);
			}
		}
	}

	IEnumerator yieldLoadAudio(string name, SoundType type, Action<AudioClip> _callback) {
		string path = string.Empty;
		switch(type)
		{
		  case SoundType.BGM: path = SoundSetting.PATH_BGM + name; break;
		  case SoundType.SE: path =  SoundSetting.PATH_SE + name; break;
		  case SoundType.VOICE: path = SoundSetting.PATH_VOICE + name; break;
		  default: path = SoundSetting.PATH_BGM + name; break;
		}
		CMNDebug.Log("path " + path);
		yield return StartCoroutine(CMNResources.yieldLoad<AudioClip>(this, path, _callback, false));
	}
}
}
