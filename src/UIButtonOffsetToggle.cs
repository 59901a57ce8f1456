using UnityEngine;

/// <summary>
/// Moves tweenTarget (this object when unset) by the hover offset while the mouse is over the button and by the
/// pressed offset while it is pressed or while its toggle is on (ActiveToggle), tweened over duration seconds.
/// Turning one on turns off the others of its toggleGroup (those under the group's transform with the same group).
/// </summary>
public class UIButtonOffsetToggle : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(0f, 2f, 0f);
	public Vector3 pressed = new Vector3(0f, -2f, 0f);
	public float duration = 0.2f;
	/// <summary>Scene data: the group of toggles of which one at most is on (none when unset).</summary>
	public Transform toggleGroup;

	private Vector3 m_position;
	private bool m_started;
	private bool m_isToggleActive;
	private bool m_isPressed;
	private bool m_isHovered;

	private void OnHover(bool p_isOver)
	{
		m_isHovered = p_isOver;
		UpdateOffset();
	}

	private void OnPress(bool p_isPressed)
	{
		m_isPressed = p_isPressed;
		UpdateOffset();
	}

	/// <summary>Turns the toggle on (and the others of its group off).</summary>
	public void ActiveToggle()
	{
		m_isToggleActive = true;
		if (toggleGroup != null)
		{
			foreach (UIButtonOffsetToggle l_other in toggleGroup.GetComponentsInChildren<UIButtonOffsetToggle>(true))
			{
				if (l_other != this && l_other.toggleGroup == toggleGroup && l_other.m_isToggleActive)
				{
					l_other.m_isToggleActive = false;
					l_other.UpdateOffset();
				}
			}
		}
		UpdateOffset();
	}

	private void UpdateOffset()
	{
		Transform l_target = tweenTarget != null ? tweenTarget : transform;
		if (!m_started)
		{
			m_started = true;
			m_position = l_target.localPosition;
		}
		Vector3 l_offset = m_isPressed || m_isToggleActive ? pressed : (m_isHovered ? hover : Vector3.zero);
		TweenPosition.Begin(l_target.gameObject, duration, m_position + l_offset);
	}
}
