using System;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.skill;

/// <summary>
/// Scene component holding the skill FSM prefabs a SkillController instantiates: one per hero skill, named
/// like its HeroSkill, and one per special gear, named like its HeroGear (the skill actions read their skill
/// from the instance's name, which keeps the prefab's). Also turns FSM event names into the PlayerEvent of
/// the same name.
/// </summary>
public class SkillMap : SingletonBehaviour<SkillMap>
{
	public List<GameObject> HeroSkills = new List<GameObject>();
	public List<GameObject> SpecialGear = new List<GameObject>();

	/// <summary>
	/// The prefab of the skill, or null (with a warning) when the map has none.
	/// </summary>
	public GameObject GetHeroSkill(HeroSkill p_skill)
	{
		return Find(HeroSkills, p_skill.ToString());
	}

	/// <summary>
	/// The prefab of the gear, or null (with a warning) when the map has none.
	/// </summary>
	public GameObject GetSpecialGear(HeroGear p_gear)
	{
		return Find(SpecialGear, p_gear.ToString());
	}

	/// <summary>
	/// Whether the FSM event name is a PlayerEvent name (spelled exactly alike).
	/// </summary>
	public bool ContainsEvent(string p_eventName)
	{
		return Enum.IsDefined(typeof(SkillEnums.PlayerEvent), p_eventName);
	}

	public SkillEnums.PlayerEvent GetEventEnum(string p_eventName)
	{
		return (SkillEnums.PlayerEvent)Enum.Parse(typeof(SkillEnums.PlayerEvent), p_eventName);
	}

	private static GameObject Find(List<GameObject> p_prefabs, string p_name)
	{
		foreach (GameObject l_prefab in p_prefabs)
		{
			if (l_prefab.name == p_name)
			{
				return l_prefab;
			}
		}

		Debug.LogWarning("[SkillMap] No prefab named " + p_name);
		return null;
	}
}
