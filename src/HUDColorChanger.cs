/*
 * At Start, finds the first GameModeChangerTable whose GameMode is FreeForAll, the mode fixed in
 * the code. In every TweenColor under each TargetHierarchies entry, inactive ones included, it
 * replaces any from or to colour exactly equal to a pair's Original with that pair's Replacement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HUDColorChanger : MonoBehaviour 
{
	[Serializable]
	public class ColorChangerTablePair
	{
		public Color Original = Color.black;
		public Color Replacement = Color.black;
	}
	
	[Serializable]
	public class GameModeChangerTable
	{
		public GameModeType GameMode;
		public List<ColorChangerTablePair> Replacements;
	}
	
	public List<Transform> TargetHierarchies;
	
	public List<GameModeChangerTable> GameModeChangerTables;
	
	// Use this for initialization
	void Start () 
	{
		GameModeType mode = GameModeType.FreeForAll;
		foreach(GameModeChangerTable changer in GameModeChangerTables)
		{
			if(changer.GameMode == mode)
			{
				foreach(Transform target in TargetHierarchies)
				{
					if(target == null)
						continue;
					foreach(var tween in target.GetComponentsInChildren<TweenColor>(true))
					{
						// Pairs apply in list order. If one pair's Replacement equals a later
						// pair's Original, that colour is replaced a second time.
						foreach(ColorChangerTablePair pair in changer.Replacements)
						{
							if(tween.from == pair.Original)
								tween.from = pair.Replacement;
							if(tween.to == pair.Original)
								tween.to = pair.Replacement;
						}
					}
				}
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
