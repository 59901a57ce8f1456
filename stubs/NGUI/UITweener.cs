// Stand-in for the NGUI UI toolkit: UITweener, the base of the tweens, run by the engine's frame loop.
using UnityEngine;

/// <summary>
/// Moves a value from its start to its end over duration seconds of real time, after delay seconds. Each
/// Update advances tweenFactor (0 = from, 1 = to) forward or backward as Play asked; once it passes the end
/// it is clamped, the last value applied, callWhenFinished sent to eventReceiver (with the tweener) and the
/// tween disabled. The factor is shaped by method, then mapped through animationCurve, before the subclass
/// applies it.
/// </summary>
public abstract class UITweener : IgnoreTimeScale
{
	/// <summary>How the factor is eased before the curve.</summary>
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut
	}

	public Method method = Method.Linear;
	/// <summary>Maps the eased factor (0 to 1) to the amount applied.</summary>
	public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	/// <summary>Seconds of real time to wait before the tween moves.</summary>
	public float delay = 0f;
	/// <summary>Seconds of real time from one end to the other.</summary>
	public float duration = 1f;
	/// <summary>A number tagging the tween, for code that drives some tweens of an object and not others.</summary>
	public int tweenGroup = 0;
	/// <summary>Gets callWhenFinished (with the tweener as argument) when the tween ends.</summary>
	public GameObject eventReceiver;
	public string callWhenFinished;

	private bool m_delayStarted;
	private float m_startTime;
	private float m_factor;
	/// <summary>1 playing forward, -1 backward.</summary>
	private float m_direction = 1f;

	#region Playing

	/// <summary>Where the tween is, 0 (from) to 1 (to).</summary>
	public float tweenFactor
	{
		get { return m_factor; }
		set { m_factor = Mathf.Clamp01(value); }
	}

	/// <summary>Plays towards to (forward) or towards from, from where the tween is, and enables it.</summary>
	public void Play(bool p_forward)
	{
		m_direction = p_forward ? 1f : -1f;
		enabled = true;
	}

	private void Update()
	{
		float l_delta = UpdateRealTimeDelta();
		float l_now = Time.realtimeSinceStartup;
		if (!m_delayStarted)
		{
			m_delayStarted = true;
			m_startTime = l_now + delay;
		}
		if (l_now < m_startTime)
		{
			return;
		}
		m_factor += (duration > 0f ? l_delta / duration : 1f) * m_direction;
		if (m_factor > 1f || m_factor < 0f || duration <= 0f)
		{
			m_factor = m_direction > 0f ? 1f : 0f;
			Sample(m_factor, true);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
			enabled = false;
		}
		else
		{
			Sample(m_factor, false);
		}
	}

	/// <summary>Applies the value at p_factor (0 to 1): eased by method, mapped through animationCurve.</summary>
	public void Sample(float p_factor, bool p_isFinished)
	{
		float l_value = Mathf.Clamp01(p_factor);
		if (method == Method.EaseIn)
		{
			l_value = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - l_value));
		}
		else if (method == Method.EaseOut)
		{
			l_value = Mathf.Sin(0.5f * Mathf.PI * l_value);
		}
		else if (method == Method.EaseInOut)
		{
			l_value = l_value - Mathf.Sin(2f * Mathf.PI * l_value) / (2f * Mathf.PI);
		}
		OnUpdate(animationCurve.Evaluate(l_value), p_isFinished);
	}

	/// <summary>Applies the amount (0 = from, 1 = to) to the tweened property.</summary>
	protected abstract void OnUpdate(float p_factor, bool p_isFinished);

	#endregion

	#region Starting

	/// <summary>
	/// The object's tween of type T (added when missing), set to play forward from its start over p_duration
	/// seconds, once, with no delay wait restarted, a linear curve and no finish notification; and enabled.
	/// </summary>
	public static T Begin<T>(GameObject p_go, float p_duration) where T : UITweener
	{
		T l_tween = p_go.GetComponent<T>();
		if (l_tween == null)
		{
			l_tween = p_go.AddComponent<T>();
		}
		l_tween.m_delayStarted = false;
		l_tween.duration = p_duration;
		l_tween.m_factor = 0f;
		l_tween.m_direction = 1f;
		l_tween.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		l_tween.eventReceiver = null;
		l_tween.callWhenFinished = null;
		l_tween.enabled = true;
		return l_tween;
	}

	#endregion
}
