// Stand-in for the NGUI UI toolkit: TweenRotation, a tween of the local rotation.
using UnityEngine;

/// <summary>Turns the object's localRotation from the Euler angles from to to (the shortest way).</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float p_factor, bool p_isFinished)
	{
		transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), p_factor);
	}

	/// <summary>Turns the object from its rotation to p_rotation over p_duration seconds (at once when 0 or less).</summary>
	public static TweenRotation Begin(GameObject p_go, float p_duration, Quaternion p_rotation)
	{
		TweenRotation l_tween = Begin<TweenRotation>(p_go, p_duration);
		l_tween.from = p_go.transform.localRotation.eulerAngles;
		l_tween.to = p_rotation.eulerAngles;
		if (p_duration <= 0f)
		{
			l_tween.Sample(1f, true);
			l_tween.enabled = false;
		}
		return l_tween;
	}
}
