/*
 * Base component that keeps a list of voice groups on one AudioSource and plays one clip at a
 * time. Subclasses register groups in Awake through Add, whose returned index is what Play takes,
 * so registration order defines the indices. Play picks a clip by number, weighted random or clip
 * name, stops the current clip, starts the new one with PlayOneShot and launches a coroutine that
 * clears the playing flag after the clip's length. Update then fires the stored end callback once
 * the flag is false, and Stop drops that callback before stopping.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[RequireComponent(typeof(AudioSource))]
public class CmnVoiceList : MonoBehaviour
{
	[Serializable]
	public class VoiceData
	{
		public AudioClip m_Clip;
		public float m_Volume = 1.0f;
		public float m_ProbabilityPar = 100.0f;	//ランダム再生時の確率(パーセント)、リストの並びで構わない
	}

	[Serializable]
	public class VoiceInfo
	{
		public VoiceData[] m_VoiceList;
		/// <summary>
		/// While a clip plays and priority is enabled, a group with a lower m_Priority than the
		/// current one is refused.
		/// </summary>
		public int m_Priority;
	}

	private List<VoiceInfo> m_List = new List<VoiceInfo>();
	/// <summary>
	/// -1 before any play, then the priority of the last group played; it only matters while
	/// m_isPlaying is true.
	/// </summary>
	private int m_Priority	= -1;
	private AudioSource m_MyAudio;
	private System.Action m_VoiceEndFunc;
	/// <summary>
	/// Set true when a clip starts; cleared by yieldCheckPlaying after the clip length, by Stop, or
	/// when another clip replaces it.
	/// </summary>
	private bool m_isPlaying;
	private IEnumerator m_CheckPlaying;

	public virtual void Awake()
	{
		m_MyAudio	= GetComponent<AudioSource>();
	}

	protected int Add(VoiceInfo data)
	{
		m_List.Add(data);
		return m_List.Count-1;
	}

	protected void Remove(VoiceInfo data)
	{
		m_List.Remove(data);
	}

	protected void RemoveAt(int index)
	{
		m_List.RemoveAt(index);
	}

	public bool isPlaying
	{
		get { return m_isPlaying; }
	}

	/// <summary>
	/// Returns the clip number played, or -1 when the audio source is missing, the index or number
	/// is out of range, priority refuses it, or the random roll finds no clip.
	/// </summary>
	protected int Play(int index, int no = -1, bool enable_priority = true, float volume = 1.0f, System.Action func = null)
	{
		if (m_MyAudio == null)
		{
			return -1;
		}
		if (m_MyAudio != null)
		{
			// spatialBlend 0 makes playback fully 2D.
			m_MyAudio.spatialBlend = 0.0f;
		}
		if (index < 0 || m_List.Count <= index)
		{
			CMNDebug.Log("m_List index error!!! = " + index);
			return -1;
		}
		VoiceInfo info	= m_List[index];
		if (m_isPlaying && enable_priority && m_Priority > info.m_Priority)
		{
			return -1;
		}
		// The running end-check coroutine is stopped with the sound, so it cannot clear
		// m_isPlaying early for the new clip.
		if (m_MyAudio.clip != null)
		{
			m_isPlaying	= false;
			if (m_CheckPlaying != null)
			{
				StopCoroutine(m_CheckPlaying);
			}
			m_MyAudio.Stop();
		}
		if (no < 0)
		{
			no	= GetRandNo(info.m_VoiceList);
			if (no < 0)
			{
				return -1;
			}
		}
		if (info.m_VoiceList.Length <= no)
		{
			CMNDebug.Log("voiceList No error!!! = " + no);
			return -1;
		}
		// A null clip is still accepted: nothing plays and m_isPlaying stays false, but the
		// priority and callback are stored, so Update runs the callback on the next frame.
		m_MyAudio.clip	= info.m_VoiceList[no].m_Clip;
		if (m_MyAudio.clip != null)
		{
			m_isPlaying	= true;
			m_CheckPlaying = yieldCheckPlaying(m_MyAudio.clip.length);
			StartCoroutine(m_CheckPlaying);
			// Volume is scaled by SoundPlayer.VoiceVolume; for example, 0.5 times 0.8 gives 0.4.
			m_MyAudio.PlayOneShot(m_MyAudio.clip, volume * SoundPlayer.VoiceVolume);
		}
		m_Priority		= info.m_Priority;
		m_VoiceEndFunc	= func;
		return no;
	}

	protected int Play(int index, string nm, bool enable_priority = true, float volume = 1.0f, System.Action func = null)
	{
		if (m_MyAudio != null)
		{
			m_MyAudio.spatialBlend = 0.0f;
		}
		if (index < 0 || m_List.Count <= index)
		{
			CMNDebug.Log("m_List index error!!! = " + index);
			return -1;
		}
		VoiceInfo info	= m_List[index];
		if (m_isPlaying && enable_priority && m_Priority > info.m_Priority)
		{
			return -1;
		}
		if (m_MyAudio.clip != null)
		{
			m_isPlaying	= false;
			if (m_CheckPlaying != null)
			{
				StopCoroutine(m_CheckPlaying);
				m_CheckPlaying	= null;
			}
			m_MyAudio.Stop();
		}
		// Takes the first entry whose clip name matches.
		int no		= GetNameNo(info.m_VoiceList, nm);
		if (no < 0)
		{
			CMNDebug.Log("voiceList Name error!!! = " + nm);
			return -1;
		}
		m_MyAudio.clip	= info.m_VoiceList[no].m_Clip;
		if (m_MyAudio.clip != null)
		{
			m_isPlaying	= true;
			m_CheckPlaying = yieldCheckPlaying(m_MyAudio.clip.length);
			StartCoroutine(m_CheckPlaying);
			m_MyAudio.PlayOneShot(m_MyAudio.clip, volume * SoundPlayer.VoiceVolume);
		}
		m_Priority		= info.m_Priority;
		m_VoiceEndFunc	= func;
		return no;
	}

	public virtual void Stop()
	{
		if (m_MyAudio.clip != null)
		{
			m_VoiceEndFunc	= null;
			m_isPlaying	= false;
			if (m_CheckPlaying != null)
			{
				StopCoroutine(m_CheckPlaying);
				m_CheckPlaying	= null;
			}
			m_MyAudio.Stop();
		}
	}

	private int GetRandNo(VoiceData[] list)
	{
		// Weighted pick: a roll from 0 to 100 is compared against running sums of
		// m_ProbabilityPar. With weights 30 and 70, a roll of 45 passes 30, then meets 100 at
		// index 1. If the weights sum to less than 100, a roll above the total gives -1.
		float val	= UnityEngine.Random.Range(0.0f, 100.0f);
		float offset= 0.0f;
		for (int i = 0; i < list.Length; ++i)
		{
			offset	+= list[i].m_ProbabilityPar;
			if (val <= offset)
			{
				return i;
			}
		}
		return -1;
	}

	private int GetNameNo(VoiceData[] list, string nm)
	{
		for (int i = 0; i < list.Length; ++i)
		{
			if (list[i].m_Clip != null)
			{
				if (list[i].m_Clip.name == nm)
				{
					return i;
				}
			}
		}
		return -1;
	}

	private void Update()
	{
		// Runs the callback once, on the first frame after playback ends, then drops it.
		if (m_VoiceEndFunc != null && !m_isPlaying)
		{
			m_VoiceEndFunc();
			m_VoiceEndFunc	= null;
		}
	}

	private IEnumerator yieldCheckPlaying(float _sec)
	{
		yield return new WaitForSeconds(_sec);
		m_isPlaying		= false;
		m_CheckPlaying	= null;
	}
}
