using UnityEngine;

/// <summary>
/// A button (NGUI sends it OnHover, OnPress and OnClick) that tints several widgets at once and raises
/// OnClickEvent on each click. Its targets tween, over duration seconds, to the hover color while the mouse is
/// over it, to the pressed color while pressed or while its toggle is on, and back to their own colors.
/// A toggle button (isToggle) flips its toggle on each click, before OnClickEvent; one whose toggle is on and that
/// belongs to a toggleGroup ignores clicks, and turning one on turns off the others of its group (all the buttons
/// under the group's transform with the same toggleGroup). Code sets the toggle with ActiveToggle/DeactiveToggle.
/// </summary>
public class UIButtonColorMultiTarget : MonoBehaviour
{
	#region Fields

	public delegate void EventHandler(UIButtonColorMultiTarget p_button);

	/// <summary>Raised with the button on each click it takes.</summary>
	public event EventHandler OnClickEvent;

	/// <summary>Scene data: the widgets tinted (this object's widget when empty).</summary>
	public UIWidget[] tweenTargets;
	public Color hover = new Color(0.85f, 0.85f, 0.85f, 1f);
	public Color pressed = new Color(0.6f, 0.6f, 0.6f, 1f);
	/// <summary>Seconds a color change takes.</summary>
	public float duration = 0.2f;
	/// <summary>Scene data: clicks flip the toggle.</summary>
	public bool isToggle;
	/// <summary>Scene data: the group of toggles of which one at most is on (none when unset).</summary>
	public Transform toggleGroup;

	private UIWidget[] m_targets;
	private Color[] m_defaultColors;
	private bool m_isToggleActive;
	private bool m_isPressed;
	private bool m_isHovered;

	#endregion

	#region Toggle

	/// <summary>Whether the toggle is on.</summary>
	public bool IsToggleActive
	{
		get { return m_isToggleActive; }
	}

	/// <summary>Turns the toggle on (and the others of its group off).</summary>
	public void ActiveToggle()
	{
		m_isToggleActive = true;
		if (toggleGroup != null)
		{
			foreach (UIButtonColorMultiTarget l_other in toggleGroup.GetComponentsInChildren<UIButtonColorMultiTarget>(true))
			{
				if (l_other != this && l_other.toggleGroup == toggleGroup && l_other.m_isToggleActive)
				{
					l_other.DeactiveToggle();
				}
			}
		}
		UpdateColor();
	}

	/// <summary>Turns the toggle off.</summary>
	public void DeactiveToggle()
	{
		m_isToggleActive = false;
		UpdateColor();
	}

	#endregion

	#region Input

	protected virtual void OnHover(bool p_isOver)
	{
		m_isHovered = p_isOver;
		UpdateColor();
	}

	/// <summary>Shows the button pressed (true) or released (false).</summary>
	public virtual void OnPress(bool p_isPressed)
	{
		m_isPressed = p_isPressed;
		UpdateColor();
	}

	protected virtual void OnClick()
	{
		if (isToggle)
		{
			if (m_isToggleActive && toggleGroup != null)
			{
				return;
			}
			if (m_isToggleActive)
			{
				DeactiveToggle();
			}
			else
			{
				ActiveToggle();
			}
		}
		if (OnClickEvent != null)
		{
			OnClickEvent(this);
		}
	}

	#endregion

	#region Colors

	/// <summary>The color the targets show now, from a target's own color.</summary>
	protected virtual Color StateColor(Color p_defaultColor)
	{
		if (m_isPressed || m_isToggleActive)
		{
			return pressed;
		}
		return m_isHovered ? hover : p_defaultColor;
	}

	/// <summary>Tweens the targets to the color of the button's state.</summary>
	protected void UpdateColor()
	{
		if (m_targets == null)
		{
			m_targets = tweenTargets != null && tweenTargets.Length > 0 ? tweenTargets : GetComponents<UIWidget>();
			m_defaultColors = new Color[m_targets.Length];
			for (int i = 0; i < m_targets.Length; i++)
			{
				m_defaultColors[i] = m_targets[i].color;
			}
		}
		for (int i = 0; i < m_targets.Length; i++)
		{
			TweenColor l_tween = UITweener.Begin<TweenColor>(m_targets[i].gameObject, duration);
			l_tween.from = m_targets[i].color;
			l_tween.to = StateColor(m_defaultColors[i]);
		}
	}

	#endregion
}
