// Stand-in for the NGUI UI toolkit: UIScrollBar, a scroll bar's value and size (nothing is drawn or dragged).
using UnityEngine;

/// <summary>A scroll bar: where it is scrolled to and how much of the track its bar covers, both 0 to 1.</summary>
public class UIScrollBar : MonoBehaviour
{
	[SerializeField]
	private float m_scrollValue;
	[SerializeField]
	private float m_barSize = 1f;

	/// <summary>Where the bar is, 0 (start) to 1 (end).</summary>
	public float scrollValue
	{
		get { return m_scrollValue; }
		set { m_scrollValue = Mathf.Clamp01(value); }
	}

	/// <summary>The part of the track the bar covers, 0 to 1.</summary>
	public float barSize
	{
		get { return m_barSize; }
		set { m_barSize = Mathf.Clamp01(value); }
	}
}
