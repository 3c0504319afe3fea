// Stand-in for UnityEngine.WaitForSeconds, written from this game's calls: a coroutine that
// yields one waits that many seconds of scaled time. Also the coroutine runner the engine
// stand-in uses for receivers and lifecycle methods that return IEnumerator: `yield return
// null` (or anything else) waits for the next frame, a yielded IEnumerator runs nested.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	internal sealed class CoroutineRunner
	{
		readonly MonoBehaviour m_owner;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		float m_resumeTime = float.MinValue;
		internal bool m_done;
		internal int m_startFrame;

		internal CoroutineRunner(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_stack.Push(routine);
		}

		internal MonoBehaviour owner { get { return m_owner; } }

		// Runs until the next yield; false once finished.
		internal bool Step()
		{
			if (m_done) return false;
			if (Time.time < m_resumeTime) return true;
			while (m_stack.Count > 0)
			{
				IEnumerator top = m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					m_done = true;
					return false;
				}
				if (!more)
				{
					m_stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					m_stack.Push((IEnumerator)current);
					continue;
				}
				WaitForSeconds wait = current as WaitForSeconds;
				m_resumeTime = wait != null ? Time.time + wait.m_seconds : float.MinValue;
				return true;
			}
			m_done = true;
			return false;
		}
	}
}
