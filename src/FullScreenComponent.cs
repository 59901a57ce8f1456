/*
 * Holds a string-keyed map of Resolution values, empty at construction; the setter replaces the
 * whole dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class FullScreenComponent
{
	private Dictionary<string, Resolution> map;
	
	public FullScreenComponent()
	{
		map = new Dictionary< string, Resolution >();
	}
	
	public Dictionary< string, Resolution > Map
	{
		get{ return map; }
		set { map = value; }
	}
}
