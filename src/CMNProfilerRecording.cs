/*
 * Accumulates real elapsed seconds and a call count for one named timer over paired Start and Stop
 * calls.
 */
using UnityEngine;

internal class CMNProfilerRecording
{
    public string m_id;
    int m_count;
    float m_startTime;
    float m_accumulatedTime;
    bool m_started;

    public CMNProfilerRecording(string id)
    {
        m_id = id;
    }

    /// <summary>
    /// An unbalanced Start only logs an error: it still counts and restarts the clock, dropping the
    /// open interval.
    /// </summary>
    public void Start()
    {
        if (m_started)
            BalanceError();
        ++m_count;
        m_started = true;
        m_startTime = Time.realtimeSinceStartup;
    }

    public void Stop()
    {
        float now = Time.realtimeSinceStartup;

        if (!m_started)
            BalanceError();

        m_started = false;

        float time = now - m_startTime;
        m_accumulatedTime += time;
    }

    public void Reset()
    {
        m_accumulatedTime = 0;
        m_count = 0;
        m_started = false;
    }

    void BalanceError()
    {
        Debug.LogError("CMNProfilerRecording start/stops not balanced for '" + m_id + "'");
    }

    public float Seconds
    {
        get
        {
            return m_accumulatedTime;
        }
    }

    public int Count
    {
        get
        {
            return m_count;
        }
    }
}
