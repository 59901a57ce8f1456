/*
 * Indexes the Perks assets by asset name on Start, then serves per-rank data files and merges a
 * list of them into one PerkData through reflection.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

public class PerkSystem : SingletonBehaviour<PerkSystem>
{
	public Perk[] Perks;
	private Dictionary<string, Perk> m_AvailablePerks;

	private void Start ()
	{
		m_AvailablePerks = new Dictionary<string, Perk>();
		foreach(Perk p in Perks)
		{
			// Dictionary.Add throws when a second perk has the same name, so perk names must be
			// unique.
			m_AvailablePerks.Add(p.name, p);
		}
		Perks = null;
	}

	public PerkDataFile LoadPerk(string p_perkName, int p_rank)
	{
		if(m_AvailablePerks.ContainsKey(p_perkName)){
            // Ranks are 1-based: rank 1 reads Ranks[0], so p_rank must lie between 1 and
            // Ranks.Length.
            return m_AvailablePerks[p_perkName].Ranks[p_rank-1];
        }
		return null;
	}

	public PerkData CombinePerks(List<PerkDataFile> p_data)
	{
		PerkData pData = ScriptableObject.CreateInstance<PerkData>();
		foreach(PerkDataFile perk in p_data)
		{
			foreach(PerkModifier mod in perk.Modifiers)
			{
				// When two files name the same field the later value overwrites the earlier one
				// rather than adding to it, and the name must match a public PerkData field
				// exactly.
				typeof(PerkData).GetField(mod.ModifierName).SetValue(pData, mod.Value);
			}

		}
		return pData;
	}

}
