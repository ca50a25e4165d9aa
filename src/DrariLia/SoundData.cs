/*
 * Serializable description of one sound: its clip, lookup name and key, and a volume marked with a
 * 0–1 FloatClamp attribute.
 */
using UnityEngine;
using System;

namespace DrariLia
{
/**
 * サウンドデータ.
 */
[Serializable]
public class SoundData
{
	public AudioClip clip;
	public string name = string.Empty;
	[FloatClamp(0f, 1f, true)]
	public float volume = 1.0f;
	public int key = -1;

	/// <summary>
	/// SoundManager copies entries through this constructor, so loading a clip fills the copy and
	/// leaves the SoundSetting entry unchanged; data must not be null.
	/// </summary>
	public SoundData(SoundData data) {
		clip = data.clip;
		name = data.name;
		volume = data.volume;
		key = data.key;
	}
}
}
