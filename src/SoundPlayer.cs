/*
 * Singleton that owns the persistent BGM and one-shot sources plus the short-lived SE, voice and
 * jingle objects. All of them sit under its transform, which lets volume changes, pause and
 * stop-all find them with GetComponentsInChildren. Awake sets the static instance and Init must
 * follow before any static call, because almost every member dereferences instance and its
 * objects. LateUpdate measures the real time between frames, which the fades use, and applies a
 * pending PauseAll request once. Jingles duck the BGM volume, play, and raise it again when they
 * stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

public class SoundPlayer : MonoBehaviour
{
	// 全体ポーズ
	public class PauseData
	{
		/// <summary>
		/// A pending request from PauseAll; seOnly leaves BGM running.
		/// </summary>
		public bool pause;
		public bool seOnly;
		public PauseData(bool pause, bool seOnly) {
			this.pause = pause;
			this.seOnly = seOnly;
		}
	}

	public class OneshotData
	{
		public int count;
		public float time;
		public float length;
	}

	// シングルトン
	static SoundPlayer instance = null;
	// ＢＧＭ再生用
	DrariLia.SoundObject bgmObject;
	// ｏｎｅ　ｓｈｏｔ再生用
	DrariLia.SoundObject oneshotObject;
	// ジングル再生用
	DrariLia.SoundObject jingleObject;
	// 全体のオーディオリソースを止める
	PauseData allPause = null;
	// 毎フレームの再生数を数えておく
	Dictionary<int, OneshotData> oneshotList = null;

	/// <summary>
	/// The real time at the previous LateUpdate, from which realDeltaTime is computed each frame.
	/// </summary>
	float oldRealTime;
	// 実時間の差分
	float realDeltaTime;
	// ＳＥ音量
	float seVolume = 1.0f;
	// ＢＧＭ音量
	float bgmVolume = 1.0f;
	// ボイス音量
	float voiceVolume = 1.0f;


	private void Awake()
	{
		instance = this;
	}

	// bgm
	public void Init(int bgmPriority, int oneshotPriority) {
		// Both are created with dontdestroy set, so they are plain GameObjects that live as long
		// as the player.
		bgmObject = DrariLia.SoundObject.Create(SoundType.BGM, true, bgmPriority);
		oneshotObject = DrariLia.SoundObject.Create(SoundType.OneShot, true, oneshotPriority);
		jingleObject = null;
		oneshotList = new Dictionary<int, OneshotData>();
		oldRealTime = Time.realtimeSinceStartup;
	}

	void LateUpdate() {
		// Uses realtimeSinceStartup, so fades keep moving when Time.timeScale is 0.
		realDeltaTime = Time.realtimeSinceStartup - oldRealTime;
		oldRealTime = Time.realtimeSinceStartup;
		
		if(oneshotList != null && oneshotList.Values != null && oneshotList.Values.Count > 0) {
			foreach(OneshotData Data in oneshotList.Values) {
				// Time counts down in real time and stops at zero, and count becomes the number of
				// length-sized slices left, rounded up: time 0.25 with length 0.1 gives 3.
				if(Data.count > 0) {
					Data.time -= realDeltaTime;
					if(Data.time <= 0.0f) {
						Data.time = 0.0f;
					}
					if(Data.length == 0.0f) {
						Data.count = 0;
					} else {
						Data.count = Mathf.CeilToInt(Data.time / Data.length);
					}
				}
			}
		}
		
		// 一時停止の制御
		if(allPause != null) {
			// The request is applied once and then cleared. OneShot objects never match, so
			// PauseAll handles them separately.
			SoundObject[] sounds = instance.GetComponentsInChildren<SoundObject>();
			foreach(SoundObject sound in sounds) {
				if((allPause.seOnly == false && sound.IsType(SoundType.BGM)) || sound.IsType(SoundType.SE) || sound.IsType(SoundType.VOICE)) {
					if(allPause.pause) {
						sound.Pause();
					} else {
						sound.Continue();
					}
				}
			}
			allPause = null;
		}
	}
	
	static public Transform Root { get { return instance.transform; } }
	static public SoundObject BgmObject { get { return instance.bgmObject; } }
	static public SoundObject OneShotObject { get { return instance.oneshotObject; } }
	static public float RealDeltaTime { get { return instance.realDeltaTime; } }

	// ＳＥの音量
	static public float SeVolume {
		get { return instance.seVolume; }
		set {
			instance.seVolume = value;
			// Also sets NGUI's UI sound volume, then refreshes SE and OneShot objects.
			NGUITools.soundVolume = value;
			SoundObject[] sounds = instance.GetComponentsInChildren<SoundObject>();
			foreach(SoundObject sound in sounds) {
				if(sound.IsType(SoundType.SE) || sound.IsType(SoundType.OneShot)) {
					sound.UpdateVolume();
				}
			}
		}
	}

	// ＢＧＭの音量
	static public float BgmVolume {
		get { return instance.bgmVolume; }
		set {
			instance.bgmVolume = value;
			SoundObject[] sounds = instance.GetComponentsInChildren<SoundObject>();
			foreach(SoundObject sound in sounds) {
				if(sound.IsType(SoundType.BGM)) {
					sound.UpdateVolume();
				}
			}
		}
	}

	// ＶＯＩＣＥの音量
	static public float VoiceVolume {
		get { return instance.voiceVolume; }
		set {
			instance.voiceVolume = value;
			// Refreshes VOICE and OneShot objects, which recompute their volume in UpdateVolume.
			NGUITools.soundVolume = value;
			SoundObject[] sounds = instance.GetComponentsInChildren<SoundObject>();
			foreach(SoundObject sound in sounds) {
				if(sound.IsType(SoundType.VOICE) || sound.IsType(SoundType.OneShot)) {
					sound.UpdateVolume();
				}
			}
		}
	}

	static public void LoadVolume() {
	}
	
	/*************/
	/*　ＢＧＭ再生
	 * ***********/
	static public SoundObject PlayBGM(AudioClip clip, bool loop = false, float volume = 1.0f, float pitch = 1.0f) {
		if(clip == null) {
			return null;
		}
		// 同じ曲がかかってたら再生し直さない。
		if(IsPlayingBGM && instance.bgmObject.Audio.clip != null && clip.name == instance.bgmObject.Audio.clip.name) {
			if(instance.bgmObject.Audio.isPlaying == false) {
				instance.bgmObject.Audio.Play();
			}
			instance.bgmObject.SetVolume(volume);
			return instance.bgmObject;
		}
		
		// A zero-fade stop halts at once and clears the clip, so the new clip starts from the
		// beginning.
		StopBgm();
		
		instance.bgmObject.Audio.loop = loop;
		instance.bgmObject.Audio.clip = clip;
		instance.bgmObject.SetVolume(volume);
		instance.bgmObject.Play();
		return instance.bgmObject;
	}
	
	static public void PauseBgm()
	{
		instance.bgmObject.Pause();
	}

	static public void StopBgm()
	{
		StopBgm(0.0f);
	}
	
	static public void StopBgm(float fade)
	{
		if(IsPlayingBGM == false) {
			return;
		}
		
		// With a nonzero fade, the fade's callback is the zero-fade StopBgm, which stops and
		// clears the clip once the volume reaches zero; a later Play restores the volume through
		// UpdateVolume.
		if(!Mathf.Approximately(fade, 0.0f)) {
			instance.bgmObject.FadeOut(fade, SoundPlayer.StopBgm);
		} else {
			instance.bgmObject.Stop();
            instance.bgmObject.Audio.clip = null;
		}
	}
	
	/*************/
	/*　ＳＥ再生
	 * ***********/
	static public SoundObject PlaySe(AudioClip clip, bool loop = false, int priority = 128)
	{
		return PlaySe(clip, 1.0f, loop, priority);
	}

	static public SoundObject PlaySe(AudioClip clip, float volume, bool loop = false, int priority = 128)
	{
		if(clip == null) {
			return null;
		}

		// Each call creates a new SE object instead of reusing an existing one.
		SoundObject player = DrariLia.SoundObject.Create(SoundType.SE, false, priority);
		player.Audio.clip = clip;
		player.Audio.loop = loop;
		player.SetVolume(volume);
		player.Play();
		return player;
	}

	/*************/
	/*　ＶＯＩＣＥ再生
	 * ***********/
	static public SoundObject PlayVoice(AudioClip clip, bool loop = false, int priority = 128)
	{
		return PlayVoice(clip, 1.0f, loop, priority);
	}
	
	static public SoundObject PlayVoice(AudioClip clip, float volume, bool loop = false, int priority = 128)
	{
		if(clip == null) {
			return null;
		}

		SoundObject player = DrariLia.SoundObject.Create(SoundType.VOICE, false, priority);
		player.Audio.clip = clip;
		player.Audio.loop = loop;
		player.SetVolume(volume);
		player.Play();
		return player;
	}

	static public SoundObject PlayJingle(AudioClip clip, bool hideBgm) {
		return PlayJingle(clip, 1.0f, hideBgm);
	}

	static public SoundObject PlayJingle(AudioClip clip, float volume, bool hideBgm) {
		if(clip == null) {
			return null;
		}

		// Cancels any duck or restore in progress. An existing jingle has its OnStopped cleared
		// before it stops, so stopping it does not start a restore fade.
		instance.StopCoroutine("JingleFadeInCoroutine");
		instance.StopCoroutine("JingleFadeOutCoroutine");
		if(instance.jingleObject != null) {
			instance.jingleObject.OnStopped = null;
			instance.jingleObject.Stop();
		} else {
			// Created as an SE type, so SE pause and StopSeAll also affect it.
			instance.jingleObject = DrariLia.SoundObject.Create(SoundType.SE, false);
		}
		instance.jingleObject.Audio.clip = clip;
		instance.jingleObject.Audio.loop = false;
		instance.jingleObject.SetVolume(volume);
		// The BGM volume to hold while the jingle plays: 0 when hiding BGM, otherwise its current
		// volume, which means no change.
		float changeVolume = hideBgm ? 0.0f : instance.bgmObject.BasicVolume;
		instance.StartCoroutine("JingleFadeInCoroutine", changeVolume);

		// 再生終了時にフェードアウト
		instance.jingleObject.OnStopped = () => {
			instance.StartCoroutine("JingleFadeOutCoroutine", changeVolume);
		};
		return instance.jingleObject;
	}
	
	/// <summary>
	/// Moves the BGM volume toward the target at 1 unit per real second and then starts the jingle,
	/// e.g. going from 1.0 to 0 takes about one second.
	/// </summary>
	IEnumerator JingleFadeInCoroutine(float volume) {
		float v = bgmObject.BasicVolume;
		float t = 1.0f;
		while(v != volume) {
			v = Mathf.MoveTowards(v, volume, t * realDeltaTime);
			bgmObject.SetVolume(v);
			yield return 0;
		}
		jingleObject.Play();
	}
	
	/// <summary>
	/// Raises the BGM volume to 1.0 at 1 unit per real second, then clears jingleObject so the next
	/// jingle creates a new object.
	/// </summary>
	IEnumerator JingleFadeOutCoroutine(float volume) {
		float v = bgmObject.BasicVolume;
		float t = 1.0f;
		while(v != 1.0f) {
			v = Mathf.MoveTowards(v, 1.0f, t * realDeltaTime);
			bgmObject.SetVolume(v);
			yield return 0;
		}
		jingleObject = null;
	}

	static public void StopSeAll() {
		if(instance == null) {
			return;
		}
		SoundObject[] sounds = instance.GetComponentsInChildren<SoundObject>();
		foreach(SoundObject sound in sounds) {
			if(!sound.IsType(SoundType.BGM)) {
				sound.Stop();
			}
		}
	}

	static public void StopVoiceAll() {
		SoundObject[] sounds = instance.GetComponentsInChildren<SoundObject>();
		foreach(SoundObject sound in sounds) {
			if(sound.IsType(SoundType.VOICE)) {
				sound.Stop();
			}
		}
	}
	
	// ＳＥを再生する。デフォルト機能で。
	static public SoundObject PlayOneShot(AudioClip clip, float volume = 1.0f, float pitch = 1.0f) {
		if(clip == null) {
			return null;
		}
		// Scaled by the SE master volume; a result of zero plays nothing and returns null.
		volume *= SeVolume;
		if(volume == 0.0f) {
			return null;
		}
		
		if(instance != null) {
			if(instance.oneshotObject != null) {
				// Every one-shot shares this single source, so they overlap and can only be
				// stopped all together.
				instance.oneshotObject.Audio.PlayOneShot(clip, volume);
			}

			return instance.oneshotObject;
		}
		return null;
	}

	static public bool IsPlayingBGM { get { return instance.bgmObject.IsPlaying; } }
	
	// 全ての機能を一時停止。ポーズ機能などで。
	static public void PauseAll(bool pause, bool seOnly = false) {
		// Stopping the one-shot source on pause cuts every overlapping one-shot at once; the rest
		// of the pause waits for the next LateUpdate.
		if(pause) {
			// 有名どころを止める
			instance.oneshotObject.Audio.Stop();
		}
		instance.allPause = new SoundPlayer.PauseData(pause, seOnly);
	}
    
	void ChangedSeVolume() {
	}

	void ChangedBgmVolume() {
	}
}
