// Stand-in for the NGUI UI toolkit: IgnoreTimeScale, a behaviour that measures real time between its updates.
using UnityEngine;

/// <summary>
/// Base for behaviours that run on real time (Time.realtimeSinceStartup) rather than game time:
/// UpdateRealTimeDelta gives the real seconds since the previous call (or since OnEnable).
/// </summary>
public class IgnoreTimeScale : MonoBehaviour
{
	private float m_timeStart;
	private bool m_timeStarted;

	/// <summary>Starts measuring from now: the next UpdateRealTimeDelta counts from this moment.</summary>
	protected virtual void OnEnable()
	{
		m_timeStarted = true;
		m_timeStart = Time.realtimeSinceStartup;
	}

	/// <summary>The real seconds since the previous call (or since OnEnable; 0 on the first call otherwise).</summary>
	protected float UpdateRealTimeDelta()
	{
		float l_now = Time.realtimeSinceStartup;
		float l_delta = m_timeStarted ? Mathf.Max(0f, l_now - m_timeStart) : 0f;
		m_timeStarted = true;
		m_timeStart = l_now;
		return l_delta;
	}
}
