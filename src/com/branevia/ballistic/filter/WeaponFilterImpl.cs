/*
 * Narrows a list of weapons step by step: each filter copies the working list, drops entries that
 * fail its test, and replaces the working list with the copy. Calls therefore chain, and each one
 * sees only what earlier calls kept. The ordering methods re-sort the surviving weapons, and the
 * result methods wrap them as game items or presentation adapters without changing the list.
 * Ownership checks read the shared player item container. The default-weapon set is built from all
 * heroes on first use and then reused.
 */
#region
using System.Collections.Generic;
using System.Linq;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using Branevia.Ballistic.Presentation.Adapter;
#endregion

namespace com.branevia.ballistic.filter
{
	public class WeaponFilterImpl : WeaponFilter
	{
		/// <summary>
		/// Null until the first FilterDefaultWeapons call fills it.
		/// </summary>
		private HashSet<string> m_defaultWeapons;

		public WeaponFilterImpl(List<Weapon> p_list) : base(p_list)
		{ }

		public override void FilterByCategory(WeaponCategory p_category) 
		{
			// The loop walks the original list while removing from the copy, so the list being
			// iterated never changes; each Remove takes out the first equal entry.
			List<Weapon> filtered = new List<Weapon>(m_list);
			for (int i = 0; i < m_list.Count; i++)
			{
				if (p_category != m_list[i].Category)
				{
					filtered.Remove(m_list[i]);
				}
			}
			m_list = filtered;
		}
		
		public override void FilterByQuality(ItemQuality p_quality) 
		{
			List<Weapon> filtered = new List<Weapon>(m_list);
			foreach (Weapon weapon in m_list) 
			{
				if (p_quality != weapon.Quality) 
				{
					filtered.Remove(weapon);
				}
			}
			m_list = filtered;
		}

		public override void FilterByTier(WeaponTier p_tier) 
		{
			List<Weapon> filtered = new List<Weapon>(m_list);
			foreach (Weapon weapon in m_list) 
			{
				if (p_tier != weapon.Tier) 
				{
					filtered.Remove(weapon);
				}
			}
			m_list = filtered;
		}
		
		public override void FilterByState(UIState p_state)
		{
			List<Weapon> filtered = new List<Weapon>(m_list);
			foreach (Weapon weapon in m_list)
			{
                if (!weapon.IsUIStateSet(p_state))
				{
					filtered.Remove(weapon);
				}
			}
			m_list = filtered;
		}
		
		public override void FilterByType(WeaponType p_type)
		{
			List<Weapon> filtered = new List<Weapon>(m_list);
			foreach (Weapon weapon in m_list) 
			{
				if (p_type != weapon.Type)
				{
					filtered.Remove(weapon);
				}
			}
			
			// Among secondary weapons, only the first weapon of each ItemModel and SkinName pair
			// survives. Two entries with the same model and skin leave just the earlier one, while
			// a different skin of that model stays.
			if (p_type.Equals(WeaponType.SecondaryWeapon))
			{
				Dictionary<string, HashSet<string>> typeSkin = new Dictionary<string, HashSet<string>>();
				List<Weapon> alreadyFiltered = new List<Weapon>(filtered);
				foreach (Weapon weapon in filtered)
				{
					string typeKey = weapon.ItemModel;
					if (!typeSkin.ContainsKey(typeKey))
					{
						typeSkin.Add(typeKey, new HashSet<string>());
					}
					string skinKey = weapon.SkinName;
					if (!typeSkin[typeKey].Contains(skinKey))
					{
						typeSkin[typeKey].Add(skinKey);
					}
					else
					{
						alreadyFiltered.Remove(weapon);
					}
				}
				filtered = alreadyFiltered;
			}
			
			m_list = filtered;
		}
		
		public override void FilterAvailableWeaponsByValue(bool p_isAvailable) 
		{
			List<Weapon> filtered = new List<Weapon>(m_list);
			foreach (Weapon weapon in m_list) 
			{
				if (p_isAvailable != weapon.Available) 
				{
					filtered.Remove(weapon);
				}
			}
			m_list = filtered;
		}
		
		public override void FilterOwnedWeaponsByValue(bool p_isOwned) 
		{
			List<Weapon> filtered = new List<Weapon>(m_list);
			foreach (Weapon weapon in m_list) 
			{
				// Ownership is judged from the first player record for this item id only; no
				// record counts as not owned.
				List<PlayerWeapon> playerWeapons = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerWeapon>(weapon.ItemId);
				bool isOwned = playerWeapons != null && playerWeapons.Count > 0 && PlayerItemUtils.IsItemOwned(playerWeapons[0]);
				if (p_isOwned != isOwned) 
				{
					filtered.Remove(weapon);
				}
			}
			m_list = filtered;
		}

		public override void FilterOwnedOrRentedWeaponsByValue(bool p_isOwned) 
		{
			List<Weapon> filtered = new List<Weapon>(m_list);
			foreach (Weapon weapon in m_list) 
			{
				List<PlayerWeapon> playerWeapons = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerWeapon>(weapon.ItemId);
				// Works like FilterOwnedWeaponsByValue, except that a rented weapon also counts as
				// owned.
				bool isOwned = playerWeapons != null && playerWeapons.Count > 0 && PlayerItemUtils.IsItemOwnedOrRented(playerWeapons[0]);
				if (p_isOwned != isOwned) 
				{
					filtered.Remove(weapon);
				}
			}
			m_list = filtered;
		}
        
        public override List<GameItem> GetResultAsGameItem() 
        {
            List<GameItem> retVal = new List<GameItem>();
            for (int i = 0; i < m_list.Count; i++) 
            {
                retVal.Add(m_list[i] as GameItem);
            }
            return retVal;
        }
		
		public override void FilterByClass(HeroClass p_class) 
		{
			List<Weapon> filtered = new List<Weapon>(m_list);
			foreach (Weapon weapon in m_list)
			{
				if (!weapon.GetHeroes().Contains(p_class))
				{
					filtered.Remove(weapon);
				}
			}
			m_list = filtered;
		}

		public override void FilterByClasses(List<HeroClass> p_classes) 
		{
			List<Weapon> filtered = new List<Weapon>(m_list);
			foreach (Weapon weapon in m_list)
			{
				// A weapon stays when it shares at least one class with p_classes, so an empty
				// p_classes removes every weapon.
				List<HeroClass> intersection = p_classes.Intersect(weapon.GetHeroes()).ToList();
				if (intersection == null || intersection.Count <= 0)
				{
					filtered.Remove(weapon);
				}
			}
			m_list = filtered;
		}

		public override void FilterByCheapestPrice(InGameCurrency p_currency, int p_price)
		{
			List<Weapon> filtered = new List<Weapon>(m_list);
			foreach (Weapon weapon in m_list)
			{
				// Keeps weapons whose cheapest option in p_currency is at least p_price; with
				// p_price 100, a price of 99 is dropped and 100 stays.
				if (GameItemUtils.GetPriceModel(weapon).GetCheapestPurchaseOption(p_currency) < p_price)
				{
					filtered.Remove(weapon);
				}
			}
			m_list = filtered;
		}

		/// <summary>
		/// With p_value true, hero default weapons are removed; with false, only default weapons
		/// remain.
		/// </summary>
		public override void FilterDefaultWeapons(bool p_value) 
		{
			// The set is built once, so heroes added to the game container afterwards are not
			// reflected.
			if (m_defaultWeapons == null) 
			{
				m_defaultWeapons = new HashSet<string>();
				List<Hero> heroes = GameItemContainer.Instance.GetItemsOfType<Hero>();
				for (int i = 0; i < heroes.Count; i++) 
				{
					m_defaultWeapons.Add(heroes[i].DefaultPrimaryWeaponId);
					m_defaultWeapons.Add(heroes[i].DefaultSecondaryWeaponId);
					m_defaultWeapons.Add(heroes[i].DefaultMeleeWeaponId);
					m_defaultWeapons.Add(heroes[i].DefaultExplosiveId);
				}
			}
			List<Weapon> filtered = new List<Weapon>(m_list);
			foreach (Weapon weapon in m_list) 
			{
                if (m_defaultWeapons.Contains(weapon.ItemId) == p_value) 
				{
                    filtered.Remove(weapon);
                }
            }
			m_list = filtered;
		}

		public override void FilterShadowWeapons(WeaponType p_type) 
		{
			// Restricts to Shadow weapons first. The primary case also keeps MeleeSpecial weapons
			// of any type, and the melee case excludes them, so a MeleeSpecial melee weapon lists
			// under primary rather than melee.
			FilterByClass(HeroClass.Shadow);
			List<Weapon> filtered = new List<Weapon>(m_list);
			if (p_type.Equals(WeaponType.PrimaryWeapon))
			{
				foreach (Weapon weapon in m_list)
				{
					if (!weapon.Type.Equals(WeaponType.PrimaryWeapon) &&
					    !weapon.Category.Equals(WeaponCategory.MeleeSpecial))
					{
						filtered.Remove(weapon);
					}
				}
			}
			else if (p_type.Equals(WeaponType.MeleeWeapon))
			{
				foreach (Weapon weapon in m_list)
				{
					if (!weapon.Type.Equals(WeaponType.MeleeWeapon) || 
					    weapon.Category.Equals(WeaponCategory.MeleeSpecial))
					{
						filtered.Remove(weapon);
					}
				}
			}
			else
			{
				// Other types are handed to FilterByType, which replaces m_list itself, hence the
				// early return.
				FilterByType(p_type);
				return;
			}
			m_list = filtered;
		}

		public override void OrderByShopStandards() 
		{
			// Higher SortPriority comes first, with ties broken by type and then by item id, both
			// ascending.
			m_list = m_list.OrderByDescending(a => a.SortPriority).ThenBy(a => a.Type).ThenBy(a => a.ItemId).ToList();
		}

		public override void OrderByArsenalStandards() 
		{
			// Highest quality comes first, then category, then model, then skin name in descending
			// order, then item id.
			m_list = m_list.OrderByDescending(a => a.Quality).ThenBy(a => a.Category).ThenBy(a => a.ItemModel).ThenByDescending(a => a.SkinName).ThenBy(a => a.ItemId).ToList();
		}

		public override List<IWeaponAdapter> GetResultAsWeaponAdapter() 
		{
			List<IWeaponAdapter> retVal = new List<IWeaponAdapter>();
			for (int i = 0; i < m_list.Count; i++) 
			{
				// The `as` cast adds null for any adapter that is not an IWeaponAdapter.
				retVal.Add(ItemAdapterFactory.Get(m_list[i]) as IWeaponAdapter);
			}
			return retVal;
		}

		public override List<IItemAdapter> GetResultAsItemAdapter() 
		{
			List<IItemAdapter> retVal = new List<IItemAdapter>();
			for (int i = 0; i < m_list.Count; i++) 
			{
				retVal.Add(ItemAdapterFactory.Get(m_list[i]));
			}
			return retVal;
		}
	}
}
