/*
 * Opening and closing are tracked by the m_Opening, m_IsOpen and m_Closing flags. Only one
 * coroutine slot holds the wait for the open or close clip, or the per-frame top update. Open and
 * Close both stop that coroutine first, so a later call cancels a pending OpenEnd or CloseEnd.
 * Windows with a background, or with m_PopupEnable set, join a static list in opening order, and
 * each is pushed forward in z by its place in that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// ウィンドウ基底クラス
	/// Open でアクティブにして開くアニメーションを再生し、終わったら OpenFunction を呼ぶ。
	/// Close で閉じるアニメーションを再生し、終わったら非アクティブ（deleteEnable なら破棄）にして CloseFunction を呼ぶ。
	/// アニメーションが無い時はその場で終わる。
	/// </summary>
	public class WindowBase : MonoBehaviour
	{
		/// <summary>
		/// ポップアップの重なり用（z-fighting対策）。開く間だけ呼び出し側が増減する。
		/// </summary>
		public static int g_PopupZCount = 0;

		/// <summary>
		/// ポップアップ1枚ごとに手前へずらす量
		/// </summary>
		const float POPUP_Z_OFFSET = -10f;

		/// <summary>
		/// 開いているポップアップ（背景付きのウィンドウ）。最後が一番手前。
		/// </summary>
		static List<WindowBase> s_PopupList = new List<WindowBase>();

		/// <summary>
		/// These clips are played by name and added to the Animation component first if it lacks
		/// them.
		/// </summary>
		[SerializeField, DisplayName("開くアニメーション")]
		protected AnimationClip m_OpenAnimation;

		[SerializeField, DisplayName("閉じるアニメーション")]
		protected AnimationClip m_CloseAnimation;

		/// <summary>
		/// Filled by Awake, or later by the Animation property.
		/// </summary>
		protected Animation myAnimation;

		protected bool m_Opening = false;
		protected bool m_Closing = false;
		/// <summary>
		/// True from Open until Close, including while the open clip plays. Close clears it before
		/// the close clip starts.
		/// </summary>
		bool m_IsOpen = false;

		/// <summary>
		/// 背景が無くてもポップアップとして扱う
		/// </summary>
		protected bool m_PopupEnable = false;

		protected GameObject m_BackGround;

		protected Action m_OpenFunction;
		protected Action m_CloseFunction;
		/// <summary>
		/// 開いている間、毎フレーム呼ばれる
		/// </summary>
		protected Action m_TopUpdateFunction;

		/// <summary>
		/// The open wait, the close wait and the top-update loop share this slot, so only one of
		/// them runs at a time.
		/// </summary>
		Coroutine m_WindowCoroutine;
		/// <summary>
		/// Set by Close and read by CloseEnd after the close clip finishes.
		/// </summary>
		bool m_DeleteEnable = false;

		/// <summary>
		/// 一番手前のポップアップ
		/// </summary>
		protected static WindowBase topPopup
		{
			// The last entry is the most recently opened popup.
			get { return s_PopupList.Count > 0 ? s_PopupList[s_PopupList.Count - 1] : null; }
		}

		public bool IsOpen
		{
			get { return m_IsOpen; }
		}

		public bool IsOpening
		{
			get { return m_Opening; }
		}

		public bool IsClosing
		{
			get { return m_Closing; }
		}

		public Animation Animation
		{
			get
			{
				if (myAnimation == null)
				{
					myAnimation = GetComponent<Animation>();
				}
				return myAnimation;
			}
		}

		/// <summary>
		/// 背景。親の無い背景はウィンドウと同じ親の下に置く。
		/// </summary>
		public GameObject BackGround
		{
			get { return m_BackGround; }
			set
			{
				m_BackGround = value;
				// Only a background with no parent is moved, and only when the window has a
				// parent. Its local scale is then reset to one.
				if (m_BackGround != null && m_BackGround.transform.parent == null && transform.parent != null)
				{
					m_BackGround.transform.parent = transform.parent;
					m_BackGround.transform.localScale = Vector3.one;
				}
			}
		}

		/// <summary>
		/// 開き終わった時に呼ぶ
		/// </summary>
		public Action OpenFunction
		{
			get { return m_OpenFunction; }
			set { m_OpenFunction = value; }
		}

		/// <summary>
		/// 閉じ終わった時に呼ぶ（呼んだ後も残る）
		/// </summary>
		public Action CloseFunction
		{
			get { return m_CloseFunction; }
			set { m_CloseFunction = value; }
		}

		public virtual void Awake()
		{
			// Adds an Animation component when there is none, so PlayAnimation always has a
			// component to play clips on.
			if (myAnimation == null)
			{
				myAnimation = GetComponent<Animation>();
			}
			if (myAnimation == null)
			{
				myAnimation = gameObject.AddComponent<Animation>();
			}
		}

		public virtual void Start()
		{
		}

		/// <summary>
		/// 開く
		/// </summary>
		public virtual void Open()
		{
			// Stopping a pending close wait keeps its CloseEnd from hiding the window that is
			// being opened again.
			StopWindowCoroutine();

			gameObject.SetActive(true);
			if (m_BackGround != null)
			{
				m_BackGround.SetActive(true);
			}

			m_IsOpen = true;
			m_Closing = false;
			m_Opening = true;

			if (m_BackGround != null || m_PopupEnable)
			{
				// Removing and then adding moves an already listed window to the top without a
				// duplicate entry.
				s_PopupList.Remove(this);
				s_PopupList.Add(this);
				Vector3 pos = transform.localPosition;
				// For example, the second popup with g_PopupZCount at 1 gets z = -10 × (2 + 1) =
				// -30.
				transform.localPosition = new Vector3(pos.x, pos.y, POPUP_Z_OFFSET * (s_PopupList.Count + g_PopupZCount));
			}

			// With no clip, or when the object is inactive, OpenEnd runs at once, so OpenFunction
			// is called before Open returns.
			if (PlayAnimation(m_OpenAnimation))
			{
				m_WindowCoroutine = StartCoroutine(yieldWaitAnimation(m_OpenAnimation, OpenEnd));
			}
			else
			{
				OpenEnd();
			}
		}

		/// <summary>
		/// 閉じる（Action として渡せる形）
		/// </summary>
		public void Close()
		{
			// A parameterless overload, so it can be passed where an Action is expected.
			Close(false);
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public virtual void Close(bool deleteEnable = false)
		{
			StopWindowCoroutine();

			// 表示されていないウィンドウは隠す（破棄する）だけで CloseFunction は呼ばない
			// (SetActive で表示したウィンドウも閉じる: BattleStartMenuController は Enable で表示し Close で次へ進む)
			if (!m_IsOpen && !m_Opening && !m_Closing && !gameObject.activeSelf)
			{
				gameObject.SetActive(false);
				if (deleteEnable)
				{
					Destroy(gameObject);
				}
				return;
			}

			// Saved here because the destroy decision is made later, in CloseEnd.
			m_DeleteEnable = deleteEnable;
			m_IsOpen = false;
			m_Opening = false;
			m_Closing = true;

			// As with opening, without a playable clip CloseEnd runs before Close returns.
			if (PlayAnimation(m_CloseAnimation))
			{
				m_WindowCoroutine = StartCoroutine(yieldWaitAnimation(m_CloseAnimation, CloseEnd));
			}
			else
			{
				CloseEnd();
			}
		}

		/// <summary>
		/// 開閉のアニメーション中か
		/// </summary>
		public bool CheckAnimation()
		{
			return m_Opening || m_Closing;
		}

		/// <summary>
		/// 閉じるアニメーション中か
		/// </summary>
		public bool CheckCloseAnimation()
		{
			return m_Closing;
		}

		/// <summary>
		/// ポップアップ管理をリセット（シーン切り替え時）
		/// </summary>
		public static void ResetPopup(bool resetZCount)
		{
			// Only clears the bookkeeping. Windows that are still open are neither closed nor
			// moved.
			s_PopupList.Clear();
			if (resetZCount)
			{
				g_PopupZCount = 0;
			}
		}

		void OpenEnd()
		{
			// The slot is cleared first because the coroutine that called this is finishing.
			m_WindowCoroutine = null;
			m_Opening = false;

			if (m_OpenFunction != null)
			{
				m_OpenFunction();
			}

			// OpenFunction may have closed or hidden the window, and StartCoroutine needs an
			// active object, so both conditions are checked again here.
			if (m_TopUpdateFunction != null && m_IsOpen && gameObject.activeInHierarchy)
			{
				m_WindowCoroutine = StartCoroutine(yieldTopUpdate());
			}
		}

		void CloseEnd()
		{
			m_WindowCoroutine = null;
			m_Closing = false;

			// Leaving the popup list happens here, at the end of the close, not when Close is
			// called.
			s_PopupList.Remove(this);
			if (m_BackGround != null)
			{
				m_BackGround.SetActive(false);
			}
			gameObject.SetActive(false);

			if (m_DeleteEnable)
			{
				if (m_BackGround != null)
				{
					Destroy(m_BackGround);
					m_BackGround = null;
				}
				// Destroy is deferred to the end of the frame, so CloseFunction still runs on the
				// live object.
				Destroy(gameObject);
			}

			if (m_CloseFunction != null)
			{
				m_CloseFunction();
			}
		}

		/// <summary>
		/// アニメーションを再生できた時 true
		/// </summary>
		bool PlayAnimation(AnimationClip clip)
		{
			Animation anim = this.Animation;
			// Clips and coroutines cannot run on an inactive object, so the caller finishes the
			// step at once instead.
			if (anim == null || clip == null || !gameObject.activeInHierarchy)
			{
				return false;
			}
			if (anim[clip.name] == null)
			{
				anim.AddClip(clip, clip.name);
			}
			anim.Play(clip.name);
			return true;
		}

		IEnumerator yieldWaitAnimation(AnimationClip clip, Action onEnd)
		{
			// The first IsPlaying check is made one frame after Play.
			yield return null;
			// If the Animation component is gone, the wait ends and onEnd runs.
			while (myAnimation != null && myAnimation.IsPlaying(clip.name))
			{
				yield return null;
			}
			onEnd();
		}

		IEnumerator yieldTopUpdate()
		{
			// The loop ends once Close clears m_IsOpen or the function is removed. Close and Open
			// also stop it through StopWindowCoroutine.
			while (m_IsOpen && m_TopUpdateFunction != null)
			{
				m_TopUpdateFunction();
				yield return null;
			}
			m_WindowCoroutine = null;
		}

		void StopWindowCoroutine()
		{
			if (m_WindowCoroutine != null)
			{
				StopCoroutine(m_WindowCoroutine);
				m_WindowCoroutine = null;
			}
		}
	}
}
