/*
 * Base marker: subclasses override Setup to read data and PositionSelf to place themselves.
 */
using UnityEngine;
using System.Collections;

public class HeatmapInfoBit : MonoBehaviour
{
	public enum HeatmapType
	{
		None,
		Heat,
		Point
	}

	public virtual void Setup(Hashtable p_data)
	{
		
	}

	public virtual void PositionSelf()
	{
		
	}
}
