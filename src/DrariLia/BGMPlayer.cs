/*
 * Static entry point for background music. Each Play overload resolves a clip, either directly, by
 * key or name through SoundManager, or from a given SoundData, and hands it to
 * SoundPlayer.PlayBGM. All music therefore shares SoundPlayer's single BGM object. The overloads
 * that use a data entry multiply the caller's volume by that entry's own volume.
 */
using UnityEngine;

namespace DrariLia
{
/**
 * ＢＧＭ再生用クラス.
 */
public class BGMPlayer : CMNBehaviour
{
	static public bool IsPlaying {
		get { return SoundPlayer.IsPlayingBGM; }
	}
	
	static public SoundObject Play(AudioClip audioClip, bool loop = false, float volume = 1.0f, float pitch = 1.0f) {
		return SoundPlayer.PlayBGM(audioClip, loop, volume, pitch);
	}

	static public SoundObject Play(int key, bool loop = false, float volume = 1.0f, float pitch = 1.0f) {
		SoundData Data = SoundManager.GetSoundData(key, SoundType.BGM);
		// An unknown key returns null without logging anything, unlike the SoundData overload.
		if(Data != null) {
			volume *= Data.volume;
			return SoundPlayer.PlayBGM(Data.clip, loop, volume, pitch);
		}
		return null;
	}
	
	static public SoundObject Play(string name, bool loop = false, float volume = 1.0f, float pitch = 1.0f) {
		SoundData Data = SoundManager.GetSoundData(name, SoundType.BGM);
		if(Data != null) {
			volume *= Data.volume;
			return SoundPlayer.PlayBGM(Data.clip, loop, volume, pitch);
		}
		return null;
	}
	
	static public SoundObject Play(SoundData data, bool loop = false, float volume = 1.0f, float pitch = 1.0f) {
		if(data != null) {
			volume *= data.volume;
			return SoundPlayer.PlayBGM(data.clip, loop, volume, pitch);
		}
		CMNDebug.Log("missin sound data");
		return null;
	}

	static public bool IsPlayingName(string name)
	{
		if(IsPlaying) {
			SoundObject Sound = SoundPlayer.BgmObject;
			if(Sound != null && Sound.Audio.clip != null) {
				// Tracks are matched by clip asset name, so two different clips with the same name
				// count as the same track.
				return Sound.Audio.clip.name == name;
			}
		}
		return false;
	}
}
}
