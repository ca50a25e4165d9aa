using UnityEngine;

namespace LantaTec.GachaMovie
{
	/// <summary>
	/// One part of the gacha show, played in turn by GachaMovieScene on its placeholder art. It runs
	/// m_Length seconds: at m_ActionTime it plays its action and, with m_WaitAtAction, pauses there
	/// until a touch resumes it. A touch while it plays skips to the next part, except during the
	/// first m_LockTime seconds. With isAutoSkip the scene goes on by itself when it ends.
	/// </summary>
	public abstract class GachaMovie : MonoBehaviour
	{
		[SerializeField] protected float m_Length = 1f;
		[SerializeField] protected float m_ActionTime = 0.5f;
		[SerializeField] protected bool m_WaitAtAction = false;
		[SerializeField] protected float m_LockTime = 0f;
		[SerializeField] protected bool m_AutoSkip = false;

		private float m_Time = 0f;
		private bool m_Playing = false;
		private bool m_Pausing = false;
		private bool m_Acted = false;

		public bool IsPlaying { get { return m_Playing; } }
		public bool isAutoSkip { get { return m_AutoSkip; } }
		public bool isPausing { get { return m_Pausing; } }
		public bool isLocking { get { return m_Playing && m_Time < m_LockTime; } }

		/// <summary>Takes the data of its own kind (a *MovieData) and puts it on the art.</summary>
		public abstract void SetData(GachaMovieData data);

		/// <summary>The movie's highlight: what it reveals or says.</summary>
		public virtual void PlayAction()
		{
		}

		public void Play()
		{
			gameObject.SetActive(true);
			m_Time = 0f;
			m_Playing = true;
			m_Pausing = false;
			m_Acted = false;
			OnPlay();
		}

		/// <summary>Puts on the art what needs the movie shown (its parts wake when it is first shown).</summary>
		protected virtual void OnPlay()
		{
		}

		public void Stop()
		{
			m_Playing = false;
			m_Pausing = false;
			gameObject.SetActive(false);
		}

		public void Pause()
		{
			m_Pausing = m_Playing;
		}

		public void Resume()
		{
			m_Pausing = false;
		}

		void Update()
		{
			if (!m_Playing || m_Pausing)
			{
				return;
			}
			m_Time += Time.deltaTime;
			if (!m_Acted && m_Time >= m_ActionTime)
			{
				m_Acted = true;
				PlayAction();
				if (m_WaitAtAction)
				{
					Pause();
					return;
				}
			}
			if (m_Time >= m_Length)
			{
				m_Playing = false;
			}
		}
	}
}
