/*
 * Static entry point for voice clips. It works like the SE entry point but looks entries up as
 * VOICE, and its Play creates a VOICE object through SoundPlayer.PlayVoice.
 */
using UnityEngine;

namespace DrariLia
{
/**
 * ＶＯＩＣＥ再生用クラス.
 */
public class VOICEPlayer : CMNBehaviour
{
	/// <summary>
	/// Goes through the shared one-shot source, so the clip is scaled by the SE master volume.
	/// </summary>
	static public SoundObject PlayOneShot(AudioClip audioClip, float volume = 1.0f, float pitch = 1.0f)
	{
		return SoundPlayer.PlayOneShot(audioClip, volume, pitch);
	}

	static public SoundObject PlayOneShot(int key, float volume = 1.0f, float pitch = 1.0f)
	{
		SoundData Data = SoundManager.GetSoundData(key, SoundType.VOICE);
		if (Data != null) {
			volume *= Data.volume;
			return SoundPlayer.PlayOneShot(Data.clip, volume, 1.0f);
		}
		return null;
	}
	
	static public SoundObject PlayOneShot(string name, float volume = 1.0f, float pitch = 1.0f)
	{
		SoundData Data = SoundManager.GetSoundData(name, SoundType.VOICE);
		if (Data != null) {
			volume *= Data.volume;
			return SoundPlayer.PlayOneShot(Data.clip, volume, 1.0f);
		}
		CMNDebug.Log("missing sound " + name);
		return null;
	}

	/// <summary>
	/// Each call creates its own VOICE object, which can loop and can be stopped by StopAll.
	/// </summary>
	static public SoundObject Play(string name, float volume = 1f, float pitch = 1f, bool loop = false)
	{
		SoundData Data = SoundManager.GetSoundData(name, SoundType.VOICE);
		if (Data != null) {
			volume *= Data.volume;
			return SoundPlayer.PlayVoice(Data.clip, volume, loop);
		}
		CMNDebug.Log("missing sound " + name);
		return null;
	}

	/// <summary>
	/// Stops only VOICE objects; clips already sent through the shared one-shot source keep
	/// playing.
	/// </summary>
	static public void StopAll()
	{
		SoundPlayer.StopVoiceAll();
	}
}
}
