// Stand-in for the NGUI UI toolkit: TweenScale, a tween of the local scale.
using UnityEngine;

/// <summary>Scales the object's localScale from from to to.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float p_factor, bool p_isFinished)
	{
		transform.localScale = from * (1f - p_factor) + to * p_factor;
	}
}
