/*
 * Inspector data describe a kill icon for each weapon category and medals with per-level XP,
 * credits, descriptions and icons. On Start, the manager publishes itself as the static instance
 * and copies the medal, perk and kill-icon arrays into dictionaries keyed by type. Lookup methods
 * return null for keys that were never registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.specialization;

[Serializable]
public class KillIcon
{
	public WeaponCategory WeaponUsed;
	public Texture2D Icon;
}

[Serializable]
public class MedalInformation
{
	public enum MedalType
	{
		AssaultRifleEfficiency,
		SubmachinegunEfficiency,
		MachinegunEfficiency,
		SniperRifleEfficiency,
		ShotgunEfficiency,
		MachinePistolEfficiency,
		GrenadeLauncherEfficiency,
		HandgunEfficiency,
		MeleeEfficiency,
		ExplosiveEfficiency,
		KillAssistPin,
		SaviorPin,
		AvengerPin,
		NemesisPin,
		PaybackPin,
		MarksmanPin,
		AcePin,
		CapturePointWinner,
		DeathMatchWinner,
		EscortWinner,
		SabotageWinner,
		MatchEndReward,
		CapturePin,
		MercenaryPayment
	}

	public string Name;
	public MedalType Type;
	public int[] XP;
	public int[] Credits;
	public string[] Description;
	public Texture2D[] Icon;

	/// <summary>
	/// Levels are zero-based here: the index is clamped, so -3 gives the first description and any
	/// level past the end gives the last.
	/// </summary>
	public string GetDescriptionForLevel(int p_level)
	{
		if(Description == null || Description.Length <= 0)
		{
			return null;
		}

		p_level = Mathf.Clamp(p_level, 0, Description.Length - 1);

		return Description[p_level];
	}

	public int GetXPForLevel(int p_level)
	{
		if(XP == null || XP.Length <= 0)
		{
			return 0;
		}

		// Level is one-based here and the result is cumulative: with XP {10, 20, 30}, level 2
		// clamps to index 1 and returns 10 + 20 = 30, level 0 or 1 gives 10, and any level above 3
		// gives 60.
		p_level = Mathf.Clamp(p_level - 1, 0, XP.Length - 1);
		
		int val = 0;
		for (int i = 0; i <= p_level && i< XP.Length; ++i) {
			val += XP [i];
		}

		return val;
	}

	public int GetCreditsForLevel(int p_level)
	{
		if(Credits == null || Credits.Length <= 0)
		{
			return 0;
		}

		// Same one-based cumulative sum as the XP lookup, taken over the Credits array.
		p_level = Mathf.Clamp(p_level - 1, 0, Credits.Length - 1);

		int val = 0;
		for (int i = 0; i <= p_level && i< Credits.Length; ++i) {
			val += Credits [i];
		}

		return val;
	}

	public Texture2D GetIconForLevel(int p_level)
	{
		if(Icon == null || Icon.Length <= 0)
		{
			return null;
		}

		// One-based like the XP and credit lookups, but returns a single entry rather than a sum.
		p_level = Mathf.Clamp(p_level - 1, 0, Icon.Length - 1);

		return Icon[p_level];
	}
}

public class PlayerStatsManager : MonoBehaviour
{
	public static PlayerStatsManager Instance;

	public List<int> XPRequirementPerLevel;

	public MedalInformation[] Medal;

	public Specialization.PerkInformation[] Perks;
	public KillIcon[] KillIcons;

	private Dictionary<MedalInformation.MedalType, MedalInformation> m_medal;
	private Dictionary<Specialization.Type, Specialization.PerkInformation> m_perks;
	private Dictionary<WeaponCategory, KillIcon> m_killIcons;

	private void Start()
	{
		Instance = this;

		InitializeMedals();
		InitializePerks();
		InitializeKillIcons();
	}

	private void InitializeKillIcons()
	{
		m_killIcons = new Dictionary<WeaponCategory, KillIcon>();
		
		foreach (KillIcon p_icon in KillIcons) 
		{
			// Null entries and repeated categories are skipped, so the first icon listed for a
			// category wins.
			if(p_icon == null || m_killIcons.ContainsKey(p_icon.WeaponUsed) == true ){
				continue;
			}
			m_killIcons.Add (p_icon.WeaponUsed, p_icon);
		}
	}

	private void InitializeMedals()
	{
		m_medal = new Dictionary<MedalInformation.MedalType, MedalInformation>();

		if(Medal == null || Medal.Length <= 0)
		{
			return;
		}

		for(int i = 0; i < Medal.Length; ++i)
		{
			// Only the first medal listed for each type is kept.
			if(m_medal.ContainsKey(Medal[i].Type))
			{
				continue;
			}

			m_medal.Add(Medal[i].Type, Medal[i]);
		}
	}

	private void InitializePerks()
	{
		m_perks = new Dictionary<Specialization.Type, Specialization.PerkInformation>();

		for(int i = 0; i < Perks.Length; ++i)
		{
			// Null perks and repeated specialization types are skipped; the first entry for a type
			// wins.
			if(Perks[i] == null || m_perks.ContainsKey(Perks[i].SpecializationType))
			{
				continue;
			}

			m_perks.Add(Perks[i].SpecializationType, Perks[i]);
		}
	}

	public Texture2D GetKillIcon(WeaponCategory p_weaponUsed)
	{
		// Also returns null when called before Start has built the table.
		if(m_killIcons == null || m_killIcons.ContainsKey(p_weaponUsed) == false)
		{
			return null;
		}

		return m_killIcons[p_weaponUsed].Icon;
	}

	public MedalInformation GetMedalForType(MedalInformation.MedalType p_type)
	{
		if(!m_medal.ContainsKey(p_type))
		{
			return null;
		}

		return m_medal[p_type];
	}

	public Specialization.PerkInformation GetPerkInformation(Specialization.Type p_type)
	{
		if(m_perks == null || m_perks.ContainsKey(p_type) == false)
		{
			return null;
		}

		return m_perks[p_type];
	}
}
