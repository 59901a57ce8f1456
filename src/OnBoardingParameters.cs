using com.branevia.ballistic.model.item.game.hero.skill;
using System.Collections.Generic;
using UnityEngine;


public class OnBoardingParameters : MonoBehaviour
{
	[System.Serializable]
	public class FreeWeaponForSkill
	{
		public HeroSkill Skill;
		public string WeaponName;
	}

	public List<FreeWeaponForSkill> FreeWeaponsOnSkillPurchase;
	public static OnBoardingParameters Instance { get; private set; }

	/// <summary>
	/// The first instance to start is kept. A later one removes only this component, not its
	/// GameObject.
	/// </summary>
	void Start()
	{
		// First we check if there are any other instances conflicting
		if (Instance != null && Instance != this)
		{
			// If that is the case, we destroy this duplicate component
			Destroy(this);
			return;
		}

		// Here we save our singleton instance
		Instance = this;
	}
}
