// Stand-in for the game engine's scripting API (UnityEngine): MonoBehaviour, the base of every script component.
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Base class of script components. Its messages (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate,
	/// OnDisable, OnDestroy, OnLevelWasLoaded) are found by name, with any access, and called by the frame loop.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		#region Life cycle state (kept by Runtime)

		internal bool m_awoken;
		internal bool m_started;
		/// <summary>OnEnable was sent and OnDisable not yet.</summary>
		internal bool m_live;

		#endregion

		#region Coroutines

		/// <summary>Runs the routine at once up to its first yield, then resumes it from the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator p_routine)
		{
			return Runtime.StartCoroutine(this, p_routine);
		}

		/// <summary>Stops the coroutine running this very enumerator.</summary>
		public void StopCoroutine(IEnumerator p_routine)
		{
			Runtime.StopCoroutines(this, p_routine);
		}

		public void StopAllCoroutines()
		{
			Runtime.StopCoroutines(this, null);
		}

		#endregion

		#region Invoke

		/// <summary>Calls the method of that name (any access) after p_time seconds of game time.</summary>
		public void Invoke(string p_methodName, float p_time)
		{
			Runtime.Invoke(this, p_methodName, p_time);
		}

		public void CancelInvoke(string p_methodName)
		{
			Runtime.CancelInvoke(this, p_methodName);
		}

		public bool IsInvoking(string p_methodName)
		{
			return Runtime.IsInvoking(this, p_methodName);
		}

		#endregion
	}
}
