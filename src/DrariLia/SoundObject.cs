/*
 * Wraps one AudioSource on its own GameObject under SoundPlayer's root, keeping a play state
 * alongside the source. Update watches a playing source and calls Stop once the clip ends by
 * itself, which fires OnStopped. The effective volume is the object's own volume times
 * SoundPlayer's BGM or SE master volume, recomputed by UpdateVolume. FadeOut starts a named
 * coroutine that lowers the source volume, then runs a callback and calls Stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace DrariLia
{

/*************************************/
/*  SoundPlayer's Soundobject
 * *************************************/
public class SoundObject : MonoBehaviour
{
	public enum PlayState
	{
		Stop = 0, Play, Pause
	}
	private bool dontDestroy = false;
	PlayState playState = PlayState.Stop;
	SoundType soundType = SoundType.Unknown;
	float volume = 1.0f;
	
	float duration = 1.0f;
	bool applicationPause = false;
	Action callback = null;
	public Action OnStopped;

	protected AudioSource myAudio;
	public AudioSource Audio { get { return myAudio; } }
	public bool IsPlaying { get { return myAudio.isPlaying; } }
	
	void Awake()
	{
		if(myAudio == null) {
			myAudio = GetComponent<AudioSource>();
		}
	}

	/// <summary>
	/// Objects with dontdestroy set are plain GameObjects under the root; the others are built
	/// through ObjectManager.Create.
	/// </summary>
	public static SoundObject Create(SoundType type, bool dontdestroy, int priority = 128)
	{
		string name = string.Empty;
		switch(type)
		{
		  case SoundType.BGM: name = "BGM"; break;
		  case SoundType.SE: name = "SE"; break;
		  case SoundType.VOICE: name = "VOICE"; break;
		  case SoundType.OneShot: name = "ONESHOT"; break;
		}
		
		GameObject Object = null;
		if(dontdestroy) {
			Object = new GameObject(name);
			Object.transform.parent = SoundPlayer.Root;
			Object.transform.localPosition = Vector3.zero;
		} else {
			Object = ObjectManager.Create(name, SoundPlayer.Root);
		}
		
		AudioSource audio = Object.AddComponent<AudioSource>();
		audio.playOnAwake = false;
		// Keeps the priority within 0–256, e.g. 300 becomes 256.
		audio.priority = Mathf.Clamp(priority, 0, 256);

		SoundObject Player = Object.AddComponent<SoundObject>();
		Player.soundType = type;
		Player.volume = 1.0f;
		Player.dontDestroy = dontdestroy;
		Player.playState = PlayState.Stop;
		Player.OnStopped = null;
		Player.UpdateVolume();

		return Player;
	}

	/// <summary>
	/// On resume, a source that still reports playing is restarted and moved back to its saved
	/// time, e.g. at 12.5 s it stops, plays, and jumps to 12.5.
	/// </summary>
	void OnApplicationPause(bool pause) {
		applicationPause = pause;
		if(!pause) {
			if(myAudio.isPlaying) {
				float time = myAudio.time;
				myAudio.Stop();
				myAudio.Play();
				myAudio.time = time;
			}
		}
	}

	void Update() {
		if(applicationPause) {
			return;
		}
		
		// Only objects in Play are watched, so a paused source, which reports not playing, is not
		// treated as finished.
		if(playState != PlayState.Play) {
			return;
		}
		// やられたか。。停止する。
		if(myAudio == null || myAudio.clip == null) {
			return;
		}
		// The clip ended by itself; Stop updates the state and fires OnStopped.
		if(myAudio.isPlaying == false) {
			Stop();
		}
	}

	public void Play()
	{
		UpdateVolume();
		playState = PlayState.Play;
		myAudio.Play();
	}
	
	public void Pause()
	{
		playState = PlayState.Pause;
		myAudio.Pause();
	}
	
	public void Continue()
	{
		// Only a paused object resumes; calling Continue on a stopped one does nothing.
		if(playState == PlayState.Pause) {
			Play();
		}
	}

	/// <summary>
	/// The fade coroutine is cancelled before OnStopped runs, so a handler may start a new fade.
	/// </summary>
	public void Stop() {
		playState = PlayState.Stop;
		myAudio.Stop();
		// コルーチンを強制停止
		StopCoroutine("FadeOutController");
		if(OnStopped != null) {
			OnStopped();
		}
	}

	public void FadeOut(float duration) {
		FadeOut(duration, null);
	}

	public void FadeOut(float duration, Action callback) {
		// These are stored in fields because the coroutine is started by name with no arguments,
		// so a second FadeOut overwrites them.
		this.duration = duration;
		this.callback = callback;
		StartCoroutine("FadeOutController");
	}

	IEnumerator FadeOutController() {
		float elapsedTime = 0.0f;
      	float firstVolume = myAudio.volume;
		// Time advances only while the source plays, so a paused fade waits. The fall is linear:
		// firstVolume 0.8 over duration 2 gives 0.4 after 1 s.
		while (duration > elapsedTime) {
			if(myAudio.isPlaying) {
				elapsedTime += SoundPlayer.RealDeltaTime;
				myAudio.volume = Mathf.Clamp01(firstVolume * (duration - elapsedTime) / duration);
			}
			yield return 0;
		}

		// The callback runs before Stop, so it fires before OnStopped.
		if(callback != null) {
			callback();
		}
		Stop();
	}

	public bool IsType(SoundType type) {
		return type == soundType;
	}

	public float BasicVolume {
		get { return volume; }
	}

	public void SetVolume(float volume) {
		this.volume = volume;
		UpdateVolume();
	}

	/// <summary>
	/// Every non-BGM type, VOICE and OneShot included, uses the SE master volume, e.g. volume 0.5
	/// with SeVolume 0.8 gives 0.4.
	/// </summary>
	public void UpdateVolume() {
		if(soundType == SoundType.BGM) {
			myAudio.volume = volume * SoundPlayer.BgmVolume;
		} else {
			myAudio.volume = volume * SoundPlayer.SeVolume;
		}
	}
}
}
