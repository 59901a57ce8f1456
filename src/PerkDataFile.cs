/*
 * One rank's modifiers: each names a PerkData field and the value that CombinePerks writes into
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PerkModifier
{
	public string ModifierName;
	public float Value;
	public int index;
}

public class PerkDataFile : ScriptableObject
{
	public List<PerkModifier> Modifiers;
}
