/*
 * Plays short voice lines on this object's AudioSource, grouped into five categories of
 * inspector-filled VoiceData arrays. Play stops any current sound, picks either the given index or
 * a weighted random one from the chosen category's array, and plays it at the clip's volume times
 * the caller's. It returns the index it used, or -1 when that index is out of range.
 */
using UnityEngine;
using DrariLia;

[RequireComponent (typeof(AudioSource))]
[ComponentOrder (typeof(AudioSource))]
public class AppVoiceList : CMNBehaviour {
	[DisplayName("マイページ")]
	public VoiceData[] m_MypageArray;

	[DisplayName("訓練")]
	public VoiceData[] m_QuestArray;

	[DisplayName("編成")]
	public VoiceData[] m_FormationArray;
	
	[DisplayName("ガチャ")]
	public VoiceData[] m_GachaArray;

	[DisplayName("試合")]
	public VoiceData[] m_BattleArray;

	AudioSource m_MyAudio;

	public enum EVoiceType {
		eMyPage,
		eQuest,
		eFormation,
		eGacha,
		eBattle,
	}
	
	/// <summary>
	/// m_ProbabilityPar is a weight on a 0 to 100 scale used by GetRandNo. m_TouchMotionNo is not
	/// read in this class.
	/// </summary>
	[System.Serializable]
	public class VoiceData {
		public AudioClip m_Clip;
		public float m_TouchMotionNo = 0;
		public float m_Volume = 1;
		public float m_ProbabilityPar = 100;
	};

	public void Awake() {
		m_MyAudio = GetComponent<AudioSource>();
	}
	
	/// <summary>
	/// A negative no asks for a weighted random pick. An index at or past the end of the array logs
	/// and returns -1 before any clip is set.
	/// </summary>
	public int Play( EVoiceType type, int no = -1, float volume = 1 ) {

		if( m_MyAudio.isPlaying )
		{
			m_MyAudio.Stop();
		}

		float tempVolume = 1;
		switch( type ) {
		case EVoiceType.eMyPage:
			if( no < 0 ) {
				no = GetRandNo( m_MypageArray );
			}
			
			if( m_MypageArray.Length <= no ) {
				DrariLia.CMNDebug.Log("m_MypageArray No error!!!");
				return -1;
			}
			
			m_MyAudio.clip = m_MypageArray[no].m_Clip;
			tempVolume = m_MypageArray[no].m_Volume;
			break;

		case EVoiceType.eQuest:
			if( no < 0 ) {
				no = GetRandNo( m_QuestArray );
			}
			
			if( m_QuestArray.Length <= no ) {
				DrariLia.CMNDebug.Log("m_QuestArray No error!!!");
				return -1;
			}
			
			m_MyAudio.clip = m_QuestArray[no].m_Clip;
			tempVolume = m_QuestArray[no].m_Volume;
			break;

		case EVoiceType.eFormation:
			if( no < 0 ) {
				no = GetRandNo( m_FormationArray );
			}

			if( m_FormationArray.Length <= no ) {
				DrariLia.CMNDebug.Log("m_FormationArray No error!!!");
				return -1;
			}
			
			m_MyAudio.clip = m_FormationArray[no].m_Clip;
			tempVolume = m_FormationArray[no].m_Volume;
			break;

		case EVoiceType.eGacha:
			if( no < 0 ) {
				no = GetRandNo( m_GachaArray );
			}

			if( m_GachaArray.Length <= no ) {
				DrariLia.CMNDebug.Log("m_GachaArray No error!!!");
				return -1;
			}
			
			m_MyAudio.clip = m_GachaArray[no].m_Clip;
			tempVolume = m_GachaArray[no].m_Volume;
			break;

		case EVoiceType.eBattle:
			if( no < 0 ) {
				no = GetRandNo( m_BattleArray );
			}

			if( m_BattleArray.Length <= no ) {
				DrariLia.CMNDebug.Log("m_BattleArray No error!!!");
				return -1;
			}
			
			m_MyAudio.clip = m_BattleArray[no].m_Clip;
			tempVolume = m_BattleArray[no].m_Volume;
			break;
		}
		
		// The clip is played with PlayOneShot at its own volume times the argument, so 0.5 and 0.8
		// give 0.4.
		if( m_MyAudio.clip != null ) {
			m_MyAudio.PlayOneShot( m_MyAudio.clip, tempVolume * volume );
		}
		
		return no;
	}

	/// <summary>
	/// Example: with weights 50, 30, 20 and a roll of 65, the running total reaches 50 (too low)
	/// and then 80, so index 1 is returned. When the weights add up to less than the roll, or the
	/// array is empty, the result is 0, and Play then rejects 0 for an empty array.
	/// </summary>
	private int GetRandNo( VoiceData[] list ) {
		float rand = Random.Range(0f, 100f);
		float total = 0f;
		for( int i = 0; i < list.Length; i++ ) {
			total += list[i].m_ProbabilityPar;
			if( rand <= total ) {
				return i;
			}
		}
		return 0;
	}
}
