// Stand-in for the NGUI UI toolkit: TweenAlpha, a tween of a panel's or widget's alpha.
using UnityEngine;

/// <summary>Moves the alpha of the object's UIPanel (else of its UIWidget) from from to to.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	/// <summary>The alpha of the object's panel, else of its widget (1 when it has neither).</summary>
	private float alpha
	{
		get
		{
			UIPanel l_panel = GetComponent<UIPanel>();
			if (l_panel != null)
			{
				return l_panel.alpha;
			}
			UIWidget l_widget = GetComponent<UIWidget>();
			return l_widget != null ? l_widget.alpha : 1f;
		}
		set
		{
			UIPanel l_panel = GetComponent<UIPanel>();
			if (l_panel != null)
			{
				l_panel.alpha = value;
				return;
			}
			UIWidget l_widget = GetComponent<UIWidget>();
			if (l_widget != null)
			{
				l_widget.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float p_factor, bool p_isFinished)
	{
		alpha = Mathf.Lerp(from, to, p_factor);
	}

	/// <summary>Fades the object from its alpha to p_alpha over p_duration seconds (at once when 0 or less).</summary>
	public static TweenAlpha Begin(GameObject p_go, float p_duration, float p_alpha)
	{
		TweenAlpha l_tween = Begin<TweenAlpha>(p_go, p_duration);
		l_tween.from = l_tween.alpha;
		l_tween.to = p_alpha;
		if (p_duration <= 0f)
		{
			l_tween.Sample(1f, true);
			l_tween.enabled = false;
		}
		return l_tween;
	}
}
