/*
 * A perk asset holding one data file per rank; PerkSystem.LoadPerk reads rank n at index n-1.
 */
using UnityEngine;

public class Perk : ScriptableObject
{
	public PerkDataFile[] Ranks;
}
