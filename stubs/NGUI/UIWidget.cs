// Stand-in for the NGUI UI toolkit: UIWidget, the base of the drawable elements (their state; nothing is drawn).
using UnityEngine;

/// <summary>
/// Base of the UI elements: a color, a pivot and a size. As in NGUI 2.x, the transform's localScale is the
/// widget's size in pixels and relativeSize the part of it the content covers (1 x 1 unless a widget says
/// otherwise). The widget's rectangle, in its own space, spans pivotOffset.x .. pivotOffset.x + 1 across and
/// pivotOffset.y - 1 .. pivotOffset.y down, times relativeSize.
/// </summary>
public class UIWidget : MonoBehaviour
{
	/// <summary>The point of the widget its position stands for.</summary>
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	[SerializeField]
	private Color m_color = Color.white;
	[SerializeField]
	private Pivot m_pivot = Pivot.Center;
	private Transform m_cachedTransform;

	#region State

	public Color color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	/// <summary>The color's alpha.</summary>
	public float alpha
	{
		get { return m_color.a; }
		set { m_color.a = value; }
	}

	/// <summary>Scene data: which point of the widget sits at its position (sets pivotOffset).</summary>
	public Pivot pivot
	{
		get { return m_pivot; }
		set { m_pivot = value; }
	}

	/// <summary>
	/// Where the rectangle's top-left corner lies from the position, in units of the size: x is 0 (left),
	/// -0.5 (middle) or -1 (right); y is 0 (top), 0.5 (middle) or 1 (bottom).
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			Vector2 l_offset = Vector2.zero;
			if (m_pivot == Pivot.Top || m_pivot == Pivot.Center || m_pivot == Pivot.Bottom)
			{
				l_offset.x = -0.5f;
			}
			else if (m_pivot == Pivot.TopRight || m_pivot == Pivot.Right || m_pivot == Pivot.BottomRight)
			{
				l_offset.x = -1f;
			}
			if (m_pivot == Pivot.Left || m_pivot == Pivot.Center || m_pivot == Pivot.Right)
			{
				l_offset.y = 0.5f;
			}
			else if (m_pivot == Pivot.BottomLeft || m_pivot == Pivot.Bottom || m_pivot == Pivot.BottomRight)
			{
				l_offset.y = 1f;
			}
			return l_offset;
		}
	}

	/// <summary>The content's size as a part of localScale (1 x 1 here; a label gives its printed size).</summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	public Transform cachedTransform
	{
		get
		{
			if (m_cachedTransform == null)
			{
				m_cachedTransform = transform;
			}
			return m_cachedTransform;
		}
	}

	/// <summary>The UIPanel this widget belongs to: the nearest one on it or above it (null when none).</summary>
	public UIPanel panel
	{
		get { return NGUITools.FindInParents<UIPanel>(gameObject); }
	}

	#endregion

	#region Geometry

	/// <summary>Asks for the widget to be rebuilt: nothing is drawn, and the state is read as it is, so there is nothing to rebuild.</summary>
	public void MarkAsChanged()
	{
	}

	/// <summary>Snaps the widget to whole pixels: its size (localScale x, y; z becomes 1) and its position.</summary>
	public virtual void MakePixelPerfect()
	{
		Transform l_transform = cachedTransform;
		Vector3 l_scale = l_transform.localScale;
		l_transform.localScale = new Vector3(Mathf.Round(l_scale.x), Mathf.Round(l_scale.y), 1f);
		Vector3 l_position = l_transform.localPosition;
		l_transform.localPosition = new Vector3(Mathf.Round(l_position.x), Mathf.Round(l_position.y), Mathf.Round(l_position.z));
	}

	#endregion
}
