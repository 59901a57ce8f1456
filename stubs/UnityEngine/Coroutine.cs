// Stand-in for the game engine's scripting API (UnityEngine): Coroutine, WaitForSeconds, WaitForEndOfFrame (what coroutines yield).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A running coroutine; yielding it waits until it finishes.</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal bool m_done;
		internal Runtime.WaitKind m_waitKind;
		internal int m_yieldFrame;
		internal int m_yieldTick;
		internal float m_resumeTime;
		internal AsyncOperation m_waitOperation;
		internal List<Coroutine> m_waiters;

		internal Coroutine()
		{
		}
	}

	/// <summary>Yielded by a coroutine: resumes it once the given game time has passed.</summary>
	public sealed class WaitForSeconds
	{
		internal float m_seconds;

		public WaitForSeconds(float p_seconds)
		{
			m_seconds = p_seconds;
		}
	}

	/// <summary>Yielded by a coroutine: resumes it at the end of the frame.</summary>
	public sealed class WaitForEndOfFrame
	{
	}
}
