/*
 * Describes a weapon template's stats, and which hero classes and bonuses it is open to, with both
 * held as bit masks indexed by integer identifiers. The hero queries walk
 * HeroClassUtils.HeroClassList and test each class, cast to int, against AvailableForHeroes, so
 * the order of that list decides which class GetHero returns. addHero and removeHero set and clear
 * the same bits that those queries read.
 */
using com.branevia.ballistic.model.item.game.hero;
using System;
using System.Collections.Generic;

namespace com.branevia.ballistic.model.item.game.weapon
{
    public class Weapon : GameItem
    {
        public WeaponCategory Category;
        public Branevia.Utils.BigBitMask AvailableForHeroes;
        public Branevia.Utils.BigBitMask AvailableBonus;
        public WeaponTier Tier;
        public float Range;
        public float Accuracy;
        public float ReloadSpeed;
        public float Mobility;
        public float Power;
        public float FireRate;
        public int MaxAmmo;
        public int ClipAmmo;
        public bool SingleHanded;
        public WeaponType Type;
        public List<WeaponAttachment> Attachments;
        public string SkinName;

        public float Level;

        public Weapon() { }

        public bool isAvailableForHero(int heroUniqueIdentifier)
        {
            return AvailableForHeroes.IsSet(heroUniqueIdentifier);
        }

		/// <summary>
		/// Reads AvailableBonus, which is a separate mask from the hero mask.
		/// </summary>
		public bool IsBonusAvailable(int bonusIdentifier){
			return AvailableBonus.IsSet(bonusIdentifier);
		}

        /// <summary>
        /// Returns the first listed class whose bit is set, or HeroClass.None when no bit is set.
        /// </summary>
        public HeroClass GetHero()
        {
            List<HeroClass> heroClasses = HeroClassUtils.HeroClassList;
            foreach (HeroClass cls in heroClasses)
            {
                if (isAvailableForHero((int)cls))
                    return cls;
            }
            return HeroClass.None;
        }

        /// <summary>
        /// The result keeps the order of HeroClassList.
        /// </summary>
        public List<HeroClass> GetHeroes()
        {
            List<HeroClass> heroes = new List<HeroClass>();
            List<HeroClass> heroClasses = HeroClassUtils.HeroClassList;
            foreach (HeroClass cls in heroClasses)
            {
                if (isAvailableForHero((int)cls))
                    heroes.Add(cls);
            }
            return heroes;
        }

        /// <summary>
        /// Checks every listed class without stopping early; an empty class list gives true.
        /// </summary>
        public bool IsAvailableForAllHeroes()
        {
            List<HeroClass> heroClasses = HeroClassUtils.HeroClassList;
			bool result = true;
            foreach (HeroClass cls in heroClasses) {
				if (!isAvailableForHero ((int)cls)) {
					result = false;
				}
			}
			return result;
        }

        public void addHero(int heroUniqueIdentifier)
        {
            AvailableForHeroes.Set(heroUniqueIdentifier);
        }

        public void removeHero(int heroUniqueIdentifier)
        {
            AvailableForHeroes.Clear(heroUniqueIdentifier);
        }
    }
}
