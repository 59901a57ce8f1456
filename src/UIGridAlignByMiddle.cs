using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A one-row grid centred on its own position: its active children are placed cellWidth apart along x, the row's
/// middle at x = 0 (keeping their y and z). It lays them out at Start and on the next Update after repositionNow is
/// set.
/// </summary>
public class UIGridAlignByMiddle : MonoBehaviour
{
	public float cellWidth = 200f;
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
		float l_first = -0.5f * cellWidth * (l_children.Count - 1);
		for (int i = 0; i < l_children.Count; i++)
		{
			Vector3 l_position = l_children[i].localPosition;
			l_children[i].localPosition = new Vector3(l_first + cellWidth * i, l_position.y, l_position.z);
		}
	}
}
