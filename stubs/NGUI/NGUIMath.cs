// Stand-in for the NGUI UI toolkit: NGUIMath, the bounds of the widgets in a hierarchy.
using UnityEngine;

/// <summary>Bounds of widgets, from their transforms (localScale as pixel size), relativeSize and pivot.</summary>
public static class NGUIMath
{
	/// <summary>
	/// The box holding the enabled widgets on p_root and its active descendants, in p_root's own space
	/// (an empty box at 0 when there are none).
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform p_root)
	{
		UIWidget[] l_widgets = p_root.GetComponentsInChildren<UIWidget>();
		bool l_any = false;
		Bounds l_bounds = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget l_widget in l_widgets)
		{
			if (!l_widget.enabled)
			{
				continue;
			}
			foreach (Vector3 l_corner in WorldCorners(l_widget))
			{
				Vector3 l_local = p_root.InverseTransformPoint(l_corner);
				if (l_any)
				{
					l_bounds.Encapsulate(l_local);
				}
				else
				{
					l_bounds = new Bounds(l_local, Vector3.zero);
					l_any = true;
				}
			}
		}
		return l_bounds;
	}

	/// <summary>
	/// The box holding the enabled widgets on p_root and its active descendants, in world space (an empty box
	/// at p_root's position when there are none).
	/// </summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform p_root)
	{
		UIWidget[] l_widgets = p_root.GetComponentsInChildren<UIWidget>();
		bool l_any = false;
		Bounds l_bounds = new Bounds(p_root.position, Vector3.zero);
		foreach (UIWidget l_widget in l_widgets)
		{
			if (!l_widget.enabled)
			{
				continue;
			}
			foreach (Vector3 l_corner in WorldCorners(l_widget))
			{
				if (l_any)
				{
					l_bounds.Encapsulate(l_corner);
				}
				else
				{
					l_bounds = new Bounds(l_corner, Vector3.zero);
					l_any = true;
				}
			}
		}
		return l_bounds;
	}

	/// <summary>The four corners of a widget's rectangle in world space.</summary>
	private static Vector3[] WorldCorners(UIWidget p_widget)
	{
		Vector2 l_size = p_widget.relativeSize;
		Vector2 l_offset = p_widget.pivotOffset;
		float l_left = l_offset.x * l_size.x;
		float l_right = (l_offset.x + 1f) * l_size.x;
		float l_top = l_offset.y * l_size.y;
		float l_bottom = (l_offset.y - 1f) * l_size.y;
		Transform l_transform = p_widget.cachedTransform;
		return new Vector3[]
		{
			l_transform.TransformPoint(new Vector3(l_left, l_top, 0f)),
			l_transform.TransformPoint(new Vector3(l_right, l_top, 0f)),
			l_transform.TransformPoint(new Vector3(l_left, l_bottom, 0f)),
			l_transform.TransformPoint(new Vector3(l_right, l_bottom, 0f))
		};
	}
}
