// Stand-in for the NGUI UI toolkit: UIGrid, which lays its children out in fixed-size cells.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its active children out in cells of cellWidth x cellHeight: along a row (Horizontal) or a column
/// (Vertical), starting a new line after maxPerLine children (0 = one line), x growing right and y growing
/// down (negative). Children keep their z. sorted orders them by name; otherwise they keep the hierarchy's order.
/// It lays them out at Start, on Reposition(), and on the next Update after repositionNow is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
	/// <summary>Scene data: the direction a line of cells runs.</summary>
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	/// <summary>Scene data: the direction a line of cells runs.</summary>
	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Scene data: cells per line before the next line starts (0 = one line).</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Set to lay the children out on the next Update.</summary>
	public bool repositionNow = false;
	/// <summary>Orders the children by name (ordinal) instead of the hierarchy's order.</summary>
	public bool sorted = false;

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

	/// <summary>Lays the active children out now.</summary>
	public void Reposition()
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
		int l_along = 0;
		int l_line = 0;
		foreach (Transform l_child in l_children)
		{
			float l_z = l_child.localPosition.z;
			l_child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * l_along, -cellHeight * l_line, l_z)
				: new Vector3(cellWidth * l_line, -cellHeight * l_along, l_z);
			l_along++;
			if (maxPerLine > 0 && l_along >= maxPerLine)
			{
				l_along = 0;
				l_line++;
			}
		}
	}
}
