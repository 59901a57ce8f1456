// Stand-in for the NGUI UI toolkit: UIPanel, the holder of the widgets below it (its state; nothing is drawn).
using UnityEngine;

/// <summary>Groups the widgets below it: an alpha applied to all of them and an optional clipping rectangle.</summary>
public class UIPanel : MonoBehaviour
{
	[SerializeField]
	private float m_alpha = 1f;
	[SerializeField]
	private UIDrawCall.Clipping m_clipping = UIDrawCall.Clipping.None;
	[SerializeField]
	private Vector4 m_clipRange;
	[SerializeField]
	private bool m_widgetsAreStatic;

	/// <summary>The alpha all the panel's widgets are shown with, 0 to 1.</summary>
	public float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return m_clipping; }
		set { m_clipping = value; }
	}

	/// <summary>The clipping rectangle: center x, y and size z (width), w (height), in the panel's space.</summary>
	public Vector4 clipRange
	{
		get { return m_clipRange; }
		set { m_clipRange = value; }
	}

	/// <summary>Whether the widgets are promised not to move (a drawing optimisation; kept as state).</summary>
	public bool widgetsAreStatic
	{
		get { return m_widgetsAreStatic; }
		set { m_widgetsAreStatic = value; }
	}
}
