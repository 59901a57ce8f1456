// Stand-in for the NGUI UI toolkit: TweenPosition, a tween of the local position.
using UnityEngine;

/// <summary>Moves the object's localPosition from from to to.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float p_factor, bool p_isFinished)
	{
		transform.localPosition = from * (1f - p_factor) + to * p_factor;
	}

	/// <summary>Tweens the object from where it is to p_position over p_duration seconds (at once when 0 or less).</summary>
	public static TweenPosition Begin(GameObject p_go, float p_duration, Vector3 p_position)
	{
		TweenPosition l_tween = Begin<TweenPosition>(p_go, p_duration);
		l_tween.from = p_go.transform.localPosition;
		l_tween.to = p_position;
		if (p_duration <= 0f)
		{
			l_tween.Sample(1f, true);
			l_tween.enabled = false;
		}
		return l_tween;
	}
}
