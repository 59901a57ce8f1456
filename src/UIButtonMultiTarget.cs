using UnityEngine;

/// <summary>
/// A UIButtonColorMultiTarget that can be disabled: a disabled button shows disabledColor on its targets and
/// ignores hover, press and click.
/// </summary>
public class UIButtonMultiTarget : UIButtonColorMultiTarget
{
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	private bool m_isEnabled = true;

	/// <summary>Whether the button takes input; a disabled one shows disabledColor.</summary>
	public bool isEnabled
	{
		get { return m_isEnabled; }
		set
		{
			m_isEnabled = value;
			UpdateColor();
		}
	}

	/// <summary>Disables (true) or enables (false) the button.</summary>
	public void DisableButton(bool p_disable)
	{
		isEnabled = !p_disable;
	}

	protected override void OnHover(bool p_isOver)
	{
		if (m_isEnabled)
		{
			base.OnHover(p_isOver);
		}
	}

	public override void OnPress(bool p_isPressed)
	{
		if (m_isEnabled)
		{
			base.OnPress(p_isPressed);
		}
	}

	protected override void OnClick()
	{
		if (m_isEnabled)
		{
			base.OnClick();
		}
	}

	protected override Color StateColor(Color p_defaultColor)
	{
		return m_isEnabled ? base.StateColor(p_defaultColor) : disabledColor;
	}
}
