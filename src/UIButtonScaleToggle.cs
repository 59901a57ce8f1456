using UnityEngine;

/// <summary>
/// Scales tweenTarget (this object when unset) by the hover factors while the mouse is over the button and by the
/// pressed factors while it is pressed or while its toggle is on (ActiveToggle), tweened over duration seconds.
/// Turning one on turns off the others of its toggleGroup (those under the group's transform with the same group).
/// </summary>
public class UIButtonScaleToggle : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
	/// <summary>Scene data: the group of toggles of which one at most is on (none when unset).</summary>
	public Transform toggleGroup;

	private Vector3 m_scale;
	private bool m_started;
	private bool m_isToggleActive;
	private bool m_isPressed;
	private bool m_isHovered;

	private void OnHover(bool p_isOver)
	{
		m_isHovered = p_isOver;
		UpdateScale();
	}

	private void OnPress(bool p_isPressed)
	{
		m_isPressed = p_isPressed;
		UpdateScale();
	}

	/// <summary>Turns the toggle on (and the others of its group off).</summary>
	public void ActiveToggle()
	{
		m_isToggleActive = true;
		if (toggleGroup != null)
		{
			foreach (UIButtonScaleToggle l_other in toggleGroup.GetComponentsInChildren<UIButtonScaleToggle>(true))
			{
				if (l_other != this && l_other.toggleGroup == toggleGroup && l_other.m_isToggleActive)
				{
					l_other.m_isToggleActive = false;
					l_other.UpdateScale();
				}
			}
		}
		UpdateScale();
	}

	private void UpdateScale()
	{
		Transform l_target = tweenTarget != null ? tweenTarget : transform;
		if (!m_started)
		{
			m_started = true;
			m_scale = l_target.localScale;
		}
		Vector3 l_factor = m_isPressed || m_isToggleActive ? pressed : (m_isHovered ? hover : Vector3.one);
		TweenScale l_tween = UITweener.Begin<TweenScale>(l_target.gameObject, duration);
		l_tween.from = l_target.localScale;
		l_tween.to = new Vector3(m_scale.x * l_factor.x, m_scale.y * l_factor.y, m_scale.z * l_factor.z);
	}
}
