/*
 * Static entry point for sound effects that looks entries up as SE through SoundManager and hands
 * their clips to SoundPlayer, scaling the caller's volume by each entry's volume.
 */
using UnityEngine;

namespace DrariLia
{
/**
 * ＳＥ再生用クラス.
 */
public class SEPlayer : CMNBehaviour
{
	/// <summary>
	/// Plays through SoundPlayer's single shared one-shot source, so overlapping calls can't be
	/// stopped one by one.
	/// </summary>
	static public SoundObject PlayOneShot(AudioClip audioClip, float volume = 1.0f, float pitch = 1.0f)
	{
		return SoundPlayer.PlayOneShot(audioClip, volume, pitch);
	}

	static public SoundObject PlayOneShot(int key, float volume = 1.0f, float pitch = 1.0f)
	{
		SoundData Data = SoundManager.GetSoundData(key, SoundType.SE);
		if (Data != null) {
			volume *= Data.volume;
			return SoundPlayer.PlayOneShot(Data.clip, volume, 1.0f);
		}
		return null;
	}
	
	static public SoundObject PlayOneShot(string name, float volume = 1.0f, float pitch = 1.0f)
	{
		SoundData Data = SoundManager.GetSoundData(name, SoundType.SE);
		if (Data != null) {
			volume *= Data.volume;
			return SoundPlayer.PlayOneShot(Data.clip, volume, 1.0f);
		}
		CMNDebug.Log("missing sound " + name);
		return null;
	}

	/// <summary>
	/// Unlike PlayOneShot, this creates a separate SE object for each call, so the returned
	/// SoundObject can loop and be stopped on its own.
	/// </summary>
	static public SoundObject Play(string name, float volume = 1f, float pitch = 1f, bool loop = false)
	{
		SoundData Data = SoundManager.GetSoundData(name, SoundType.SE);
		if (Data != null) {
			volume *= Data.volume;
			return SoundPlayer.PlaySe(Data.clip, volume, loop);
		}
		CMNDebug.Log("missing sound " + name);
		return null;
	}

	/// <summary>
	/// Stops every non-BGM object under the player, which includes voice objects and the shared
	/// one-shot source.
	/// </summary>
	static public void StopAll()
	{
		SoundPlayer.StopSeAll();
	}
}
}
