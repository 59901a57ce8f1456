using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero.skill;

namespace com.branevia.ballistic.model.item.game.hero.modifiers
{
	/// <summary>
	/// Scene component listing the skills every hero of a class has, whatever its loadout
	/// (HeroPropertyController.InstantiateClassSkills loads them at spawn).
	/// </summary>
	public class HeroPreset : SingletonBehaviour<HeroPreset>
	{
		/// <summary>
		/// The preset skills of one class.
		/// </summary>
		[Serializable]
		public class ClassSkills
		{
			public HeroClass HeroClass;
			public List<HeroSkill> Skills = new List<HeroSkill>();
		}

		public List<ClassSkills> Presets = new List<ClassSkills>();

		/// <summary>
		/// The preset skills of the class, in list order; an empty list for a class without presets.
		/// </summary>
		public List<HeroSkill> GetHeroClassSkills(HeroClass p_class)
		{
			foreach (ClassSkills l_preset in Presets)
			{
				if (l_preset.HeroClass == p_class)
				{
					return l_preset.Skills;
				}
			}
			return new List<HeroSkill>();
		}
	}
}
