public class BattleTime : DrariLia.CMNBehaviour<BattleTime>
{
	/// <summary>
	/// Length of one battle frame in seconds; frame counts and millisecond conversions all divide
	/// or multiply by this, so it must stay above zero.
	/// </summary>
	[UnityEngine.SerializeField]
	[DisplayName("更新間隔(秒)")]
	private float m_UpdateTime = 0.03f;

	//-------------------------------
	//! @brief  시간 갱신 간격을 취득
    //-------------------------------
	public static float updateTime { get { return instance.m_UpdateTime; } }

	private float m_TimeScale = 1;
	/// <summary>
	/// Scale changes are only requested here and applied in Update, so a change takes effect at a
	/// frame boundary instead of mid-computation.
	/// </summary>
	private float m_RequestTimeScale = 1;
	private float m_StartTime = 0;

	private float m_CurrentBattleTimeMSec = 0;	//! 현재 배틀 시간
	private float m_ElapsedBattleTimeMSec = 0;	//! 이전 TimeScale 에서의 진행 시간

	private int m_FrameCounter = 0; //! 현재 프레임
	private int m_ElapsedFrame = 0; //! 이전 TimeScale 에서의 진행 프레임

	/// <summary>
	/// Derived from m_FrameOffset by the frameOffset setter; both getters add it only while the
	/// frame offset is non-zero.
	/// </summary>
	private float m_TimeMSecOffset = 0;	//! 배틀 시간 계산을 위한 오프셋 값
	private int m_FrameOffset = 0;		//! 배틀 프레임 계산을 위한 오프셋 값

	private bool m_Pause = false;
	private float m_PauseStartTime = 0;
	private float m_PauseTime = 0;

	//-------------------------------
	//! @brief	시간의 진행 속도 배율을 설정
    //-------------------------------
	public static float timeScale
	{
		get
		{
			return instance.m_RequestTimeScale;
		}
		set 
		{
			instance.m_RequestTimeScale = value;
		}
	}

	//-------------------------------
	//! @brief	현재 배틀 시간
    //-------------------------------
	public static float currentBattleTimeMSec
	{
		get
		{
			if (instance.m_FrameOffset == 0)
			{
				return instance.m_CurrentBattleTimeMSec;
			} 
			else 
			{
				return instance.m_CurrentBattleTimeMSec + instance.m_TimeMSecOffset;
			}	
		}
	}

	//-------------------------------
	//! @brief	현재 배틀 프레임
    //-------------------------------
	public static int currentBattleFrame
	{
		get
		{
			if (instance.m_FrameOffset == 0)
			{
				return instance.m_FrameCounter;
			} 
			else 
			{
				return instance.m_FrameCounter + instance.m_FrameOffset;
			}	
		}
	}

	//-------------------------------
	//! @brief	배틀 프레임 보정치 설정
    //-------------------------------
	public static int frameOffset
	{
		get
		{
			return instance.m_FrameOffset;
		}
		set
		{
			instance.m_FrameOffset = value;
			// Converts the frame offset to milliseconds, e.g. 10 frames * 0.03 s * 1000 = 300 ms.
			// Battle milliseconds per frame do not depend on the scale, so no recompute is needed.
			instance.m_TimeMSecOffset = value * instance.m_UpdateTime * 1000;
		}
	}

	//-------------------------------
	//! @brief	배틀 정지 상태의 설정과 취득
    //-------------------------------
	public static bool pause
	{
		get
		{
			return instance.m_Pause;
		}
		set 
		{
			// Pause start is only recorded on an actual transition, so setting pause twice does
			// not restart the pause interval or add it twice.
			if (instance.m_Pause != value) 
			{
				if (value)
				{
					instance.m_PauseStartTime = UnityEngine.Time.realtimeSinceStartup;
				} 
				else 
				{
					// Accumulated pause time is subtracted from wall time in Update, so the battle
					// clock does not advance while paused.
					instance.m_PauseTime += UnityEngine.Time.realtimeSinceStartup - instance.m_PauseStartTime;
				}
			}

			instance.m_Pause = value;
		}
	}

	//-------------------------------
	//! @brief	배틀 시간이 정지되었는지 확인
    //-------------------------------
	public static bool isStop { get { return instance.m_Pause; } }


	protected void Start() 
    {
		ResetTime(UnityEngine.Time.realtimeSinceStartup);
	}

	void Update()
	{
		if (!m_Pause) 
		{
			float time = UnityEngine.Time.realtimeSinceStartup;

			// Wall time since the last scale change, minus time spent paused since then.
			float diffTime = time - m_StartTime - m_PauseTime;
			// Frames are counted from the last scale change and added to frames already elapsed.
			// E.g. 0.3 s at scale 2 with 0.03 s steps gives 20 new frames.
			m_FrameCounter = (int)(diffTime / m_UpdateTime * m_TimeScale) + m_ElapsedFrame;
			// Battle milliseconds are counted per frame, so at scale 2 battle time runs twice as
			// fast as wall time.
			m_CurrentBattleTimeMSec = (m_FrameCounter - m_ElapsedFrame) * m_UpdateTime * 1000 + m_ElapsedBattleTimeMSec;

			// On a scale change, the current totals become the new base and the reference time
			// restarts. Earlier progress keeps the old scale, and only later time uses the new
			// one.
			if (m_TimeScale != m_RequestTimeScale ) 
			{
				m_TimeScale = m_RequestTimeScale;
				m_ElapsedFrame = m_FrameCounter;
				m_ElapsedBattleTimeMSec = m_CurrentBattleTimeMSec;
				m_StartTime = time;
				// Pauses before this point are already folded into the base values, so they must
				// not be subtracted again.
				m_PauseTime = 0;
			}
		}
	}
    


	//-------------------------------
	//! @brief	배틀 시간을 리셋
	//! @param startTime	시간의 기준점
    //-------------------------------
	public void ResetTime(float startTime)
	{
		// A negative start time means "now".
		if (0 > startTime) 
		{
			startTime = UnityEngine.Time.realtimeSinceStartup;
		}

		m_TimeScale = 1;
		m_RequestTimeScale = 1;
		m_StartTime = startTime;
		m_CurrentBattleTimeMSec = 0;
		m_ElapsedBattleTimeMSec = 0;
		m_FrameCounter = 0;
		m_ElapsedFrame = 0;
		m_TimeMSecOffset = 0;
		m_FrameOffset = 0;
		m_Pause = false;
		m_PauseStartTime = 0;
		m_PauseTime = 0;
		
	}
}
