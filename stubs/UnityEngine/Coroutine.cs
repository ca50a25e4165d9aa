// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, AsyncOperation and its requests.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always true here, unlike Unity, where it stays false until the operation finishes.
		/// </summary>
		public virtual bool isDone => true;
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset => m_Asset;
	}

	/// <summary>A running coroutine: a stack of iterators (a yielded IEnumerator runs to its end first) and what it waits on.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_MethodName;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		int m_WaitFrame;
		float m_WaitUntil;
		internal bool m_Done;
		Coroutine m_Waiter;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
		{
			m_Owner = owner; m_Root = root; m_MethodName = methodName;
			m_Stack.Push(root);
		}

		internal void Stop()
		{
			if (m_Done) return;
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
			Engine.RemoveCoroutine(this);
		}

		internal bool Ready()
		{
			switch (m_Wait)
			{
				case WaitForSeconds _: return Time.time >= m_WaitUntil;
				case Coroutine c: return c.m_Done;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				default: return Time.frameCount > m_WaitFrame;
			}
		}

		internal void Step()
		{
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (m_Done) return;
				if (!moved)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0)
					{
						// The coroutine waiting on this one goes on in the same frame.
						Stop();
						if (m_Waiter != null && !m_Waiter.m_Done && m_Waiter.m_Wait == this) m_Waiter.Step();
						return;
					}
					continue;
				}
				object v = top.Current;
				if (v is IEnumerator nested) { m_Stack.Push(nested); continue; }
				m_Wait = v;
				m_WaitFrame = Time.frameCount;
				if (v is WaitForSeconds ws) m_WaitUntil = Time.time + ws.m_Seconds;
				if (v is Coroutine waited) waited.m_Waiter = this;
				if (Ready() && (v is Coroutine || v is WWW || v is AsyncOperation)) continue;
				return;
			}
		}
	}
}
