using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Smooths a value over time: the average of the samples added during the last window seconds.
/// </summary>
public class TimeBasedFilter
{
	private readonly float m_window;
	private readonly bool m_useRealTime;
	private readonly Queue<KeyValuePair<float, float>> m_samples = new Queue<KeyValuePair<float, float>>();
	private float m_sum;

	/// <summary>
	/// p_window is in seconds; p_useRealTime measures it on the real clock instead of game time.
	/// </summary>
	public TimeBasedFilter(float p_window, bool p_useRealTime)
	{
		m_window = p_window;
		m_useRealTime = p_useRealTime;
	}

	public void Add(float p_value)
	{
		float l_now = Now;
		m_samples.Enqueue(new KeyValuePair<float, float>(l_now, p_value));
		m_sum += p_value;
		Prune(l_now);
	}

	/// <summary>
	/// The average of the samples of the last window; 0 when there are none.
	/// </summary>
	public float Get()
	{
		Prune(Now);
		return m_samples.Count > 0 ? m_sum / m_samples.Count : 0f;
	}

	private void Prune(float p_now)
	{
		// The newest sample is always kept, so a window shorter than a frame still gives a value.
		while (m_samples.Count > 1 && p_now - m_samples.Peek().Key > m_window)
		{
			m_sum -= m_samples.Dequeue().Value;
		}
	}

	private float Now
	{
		get { return m_useRealTime ? Time.realtimeSinceStartup : Time.time; }
	}
}
