// Stands in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	/// <summary>A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		private static readonly object s_nextFrame = new object();
		private object m_wait;
		private int m_waitFrame;
		private double m_resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			if (routine != null) m_stack.Push(routine); else m_done = true;
		}

		internal bool IsWaitingFor(Coroutine other) { return m_wait == (object)other; }

		private bool Ready()
		{
			if (m_wait == null) return true;
			if (m_wait is WaitForSeconds) return Time.s_time + 1e-6 >= m_resumeAt;
			if (m_wait is Coroutine c) return c.m_done;
			if (m_wait is WWW w) return w.isDone;
			if (m_wait is AsyncOperation op) return op.isDone;
			return Time.frameCount > m_waitFrame;
		}

		/// <summary>Runs the routine on until it waits for something not yet there, or ends.</summary>
		internal void Step()
		{
			while (!m_done)
			{
				if (!Ready()) return;
				m_wait = null;
				if (m_stack.Count == 0) { m_done = true; return; }
				IEnumerator top = m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					m_done = true;
					Debug.LogException(e);
					return;
				}
				if (!more) { m_stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator nested) { m_stack.Push(nested); continue; }
				m_wait = current ?? s_nextFrame;
				m_waitFrame = Time.frameCount;
				if (current is WaitForSeconds ws) m_resumeAt = Time.s_time + ws.m_seconds;
				if (current is Coroutine || current is WWW || current is AsyncOperation) continue;
				return;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_isDone;
		public bool isDone { get { return m_isDone; } }
		/// <summary>
		/// Progress here jumps from 0 to 1 when the load finishes; Unity reports values in between
		/// while a scene loads.
		/// </summary>
		public float progress { get { return m_isDone ? 1f : 0f; } }
	}
}
