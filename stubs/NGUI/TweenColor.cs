// Stand-in for the NGUI UI toolkit: TweenColor, a tween of a widget's color.
using UnityEngine;

/// <summary>Moves the color of the object's widget from from to to.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float p_factor, bool p_isFinished)
	{
		UIWidget l_widget = GetComponent<UIWidget>();
		if (l_widget != null)
		{
			l_widget.color = Color.Lerp(from, to, p_factor);
		}
	}
}
