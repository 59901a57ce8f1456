/*
 * Builds localization keys from item names, hero classes and key codes, and returns the string
 * that NGUILocalization.Localize gives back for each key.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;

namespace Branevia.Ballistic.Utils.Localization
{
    public class LocalizationFacade
    {
        public static string GetLocalizedGameItemName(GameItem p_gameItem)
        {
            // An ItemName of "rifle" becomes the key "item_rifle_name".
            return NGUILocalization.Localize(string.Format("item_{0}_name",                 p_gameItem.ItemName));
        }

        public static string GetLocalizedGameItemDescription(GameItem p_gameItem)
        {
            return NGUILocalization.Localize(string.Format("item_{0}_description",                 p_gameItem.ItemName));
        }

		/// <summary>
		/// Returns an empty string for a null weapon. Otherwise it returns the weapon's hero names
		/// joined by ", ". In simplified mode it instead returns the single "all classes" string
		/// when the weapon lists at least as many heroes as the full class list holds.
		/// </summary>
		public static string GetLocalizedHeroListForWeapon(Weapon weapon, bool p_simplified = false)
		{
			string t_returnValue = string.Empty;
			if (weapon != null)
			{
				List<HeroClass> heroList = weapon.GetHeroes();

				if(p_simplified && HeroClassUtils.HeroClassList.Count <= heroList.Count)
				{
					return NGUILocalization.Localize("all_classes_simple");
				}

				for (int i = 0; i < heroList.Count; i++)
				{

					if (i > 0) t_returnValue += ", ";

					// The enum name is lowercased, so a value named Abc is looked up as
					// "item_abc_name".
					t_returnValue += NGUILocalization.Localize("item_" + heroList[i].ToString().ToLower() + "_name");
				}					
			}

			return t_returnValue;
		}
		
		public static string GetLocalizedKeyNameByKeyCode(KeyCode p_keyCode)
		{
			// KeyCode.Space is looked up as "key_space".
			return NGUILocalization.Localize("key_" + p_keyCode.ToString().ToLower());
		}
    }
}
