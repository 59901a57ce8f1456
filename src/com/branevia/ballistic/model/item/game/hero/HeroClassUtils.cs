/*
 * Builds a static list of playable hero classes once from the HeroClass enum, filtered by
 * IsValidHero, and caches it.
 */
namespace com.branevia.ballistic.model.item.game.hero
{
	using System;
	using System.Collections.Generic;

	public class HeroClassUtils
	{
		private static List<HeroClass> m_heroClassList;

		public HeroClassUtils()
		{
		}

		public static List<HeroClass> HeroClassList
		{
			get
			{
				// Built only on first access. Every caller gets the same list instance, so any
				// change a caller makes is seen by all later callers.
				if (HeroClassUtils.m_heroClassList == null)
				{
					HeroClassUtils.m_heroClassList = new List<HeroClass>();
					foreach (object obj in Enum.GetValues(typeof(HeroClass)))
					{
						HeroClass heroClass = (HeroClass)obj;
						// The Contains check keeps each class at most once, even if the enum
						// yields the same value more than once.
						if (HeroClassUtils.IsValidHero(heroClass) && !HeroClassUtils.m_heroClassList.Contains(heroClass))
						{
							HeroClassUtils.m_heroClassList.Add(heroClass);
						}
					}
				}
				return HeroClassUtils.m_heroClassList;
			}
		}

		public static bool IsValidHero(HeroClass p_hero)
		{
			// None, SandboxDude, Engineer and Medic are excluded; every other HeroClass member
			// counts as valid.
			return p_hero != HeroClass.None && p_hero != HeroClass.SandboxDude && p_hero != HeroClass.Engineer && p_hero != HeroClass.Medic;
		}
	}
}
