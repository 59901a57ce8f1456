// Stand-in for the NGUI UI toolkit: UITable, which lays its children out by the size of their widgets.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its active children out in a table whose cells fit the children's widget bounds: columns children per
/// row (0 = one row), each column as wide as its widest child, each row as tall as its tallest, rows going
/// down. A child is placed so its bounds' top-left corner sits at its cell's top-left corner; it keeps its z.
/// sorted orders the children by name (ordinal). It lays them out at Start and on the next Update after
/// repositionNow is set.
/// </summary>
public class UITable : MonoBehaviour
{
	/// <summary>Scene data: children per row (0 = all in one row).</summary>
	public int columns = 0;
	/// <summary>Scene data: orders the children by name (ordinal) instead of the hierarchy's order.</summary>
	public bool sorted = false;
	/// <summary>Set to lay the children out on the next Update.</summary>
	public bool repositionNow = false;

	private void Start()
	{
		Reposition();
	}

	private void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	private void Reposition()
	{
		List<Transform> l_children = new List<Transform>();
		foreach (Transform l_child in transform)
		{
			if (l_child.gameObject.activeSelf)
			{
				l_children.Add(l_child);
			}
		}
		if (sorted)
		{
			l_children.Sort((l_a, l_b) => string.CompareOrdinal(l_a.name, l_b.name));
		}
		int l_columnCount = columns > 0 ? columns : Mathf.Max(1, l_children.Count);
		int l_rowCount = (l_children.Count + l_columnCount - 1) / l_columnCount;
		float[] l_widths = new float[l_columnCount];
		float[] l_heights = new float[l_rowCount];
		Bounds[] l_bounds = new Bounds[l_children.Count];
		for (int i = 0; i < l_children.Count; i++)
		{
			// The child's widget bounds in its own space, scaled to the table's.
			Bounds l_own = NGUIMath.CalculateRelativeWidgetBounds(l_children[i]);
			Vector3 l_scale = l_children[i].localScale;
			Bounds l_scaled = new Bounds(Scaled(l_own.min, l_scale), Vector3.zero);
			l_scaled.Encapsulate(Scaled(l_own.max, l_scale));
			l_bounds[i] = l_scaled;
			l_widths[i % l_columnCount] = Mathf.Max(l_widths[i % l_columnCount], l_scaled.size.x);
			l_heights[i / l_columnCount] = Mathf.Max(l_heights[i / l_columnCount], l_scaled.size.y);
		}
		float l_top = 0f;
		for (int l_row = 0; l_row < l_rowCount; l_row++)
		{
			float l_left = 0f;
			for (int l_column = 0; l_column < l_columnCount; l_column++)
			{
				int i = l_row * l_columnCount + l_column;
				if (i >= l_children.Count)
				{
					break;
				}
				float l_z = l_children[i].localPosition.z;
				l_children[i].localPosition = new Vector3(l_left - l_bounds[i].min.x, -l_top - l_bounds[i].max.y, l_z);
				l_left += l_widths[l_column];
			}
			l_top += l_heights[l_row];
		}
	}

	private static Vector3 Scaled(Vector3 p_point, Vector3 p_scale)
	{
		return new Vector3(p_point.x * p_scale.x, p_point.y * p_scale.y, p_point.z * p_scale.z);
	}
}
