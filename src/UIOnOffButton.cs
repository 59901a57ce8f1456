using UnityEngine;

/// <summary>
/// The on/off switch look of an option button. It starts on; each click flips it, playing the tweens of
/// tweenTarget forward (to off) or back (to on). Code that sets the option shows its state with PlayFromOutside.
/// </summary>
public class UIOnOffButton : MonoBehaviour
{
	/// <summary>Scene data: the object whose tweens show the switch (this object when unset).</summary>
	public GameObject tweenTarget;

	private bool m_isOff;

	private void OnClick()
	{
		Play(!m_isOff);
	}

	/// <summary>Shows the switch off (true) or on (false), as a click would.</summary>
	public void PlayFromOutside(bool p_off)
	{
		Play(p_off);
	}

	private void Play(bool p_off)
	{
		m_isOff = p_off;
		foreach (UITweener l_tween in (tweenTarget != null ? tweenTarget : gameObject).GetComponents<UITweener>())
		{
			l_tween.Play(p_off);
		}
	}
}
