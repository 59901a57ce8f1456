/*
 * Describes a playable hero item: its HeroClass identifier, allowed weapon categories, health and
 * armor lists, skill tree, and default weapon, explosive and skin ids. Weapon categories can be
 * replaced as a whole list or changed one at a time. Adding a category creates the list when it is
 * missing, while removing one from a missing list does nothing. ToString reports the identifier,
 * categories, skill tree and default ids.
 */
namespace com.branevia.ballistic.model.item.game.hero
{
	using System.Collections.Generic;

	using com.branevia.ballistic.model.item.game.hero.skill;
	using com.branevia.ballistic.model.item.game.weapon;

	public class Hero : GameItem
	{
		/// <summary>
		/// HeroSkin and Loadout point at a hero through the same HeroClass value, so this value
		/// links those items to this hero.
		/// </summary>
		private HeroClass m_uniqueIdentifier;

		private List<WeaponCategory> m_availableWeaponCategories;

		private List<int> m_health;

		private List<int> m_armor;

		private HeroSkillTree m_skillTree;

		/// <summary>
		/// Default equipment is stored as item id strings rather than item references, so resolving
		/// them requires a lookup elsewhere.
		/// </summary>
		private string m_defaultPrimaryWeaponId;

		private string m_defaultSecondaryWeaponId;

		private string m_defaultMeleeWeaponId;

		private string m_defaultExplosiveId;

		private string m_defaultSkinId;

		public Hero()
		{
		}

		public HeroClass UniqueIdentifier
		{
			get
			{
				return this.m_uniqueIdentifier;
			}
			set
			{
				this.m_uniqueIdentifier = value;
			}
		}

		public List<WeaponCategory> AvailableWeaponCategories
		{
			get
			{
				return this.m_availableWeaponCategories;
			}
			set
			{
				this.m_availableWeaponCategories = value;
			}
		}

		public List<int> Health
		{
			get
			{
				return this.m_health;
			}
			set
			{
				this.m_health = value;
			}
		}

		public List<int> Armor
		{
			get
			{
				return this.m_armor;
			}
			set
			{
				this.m_armor = value;
			}
		}

		public HeroSkillTree SkillTree
		{
			get
			{
				return this.m_skillTree;
			}
			set
			{
				this.m_skillTree = value;
			}
		}

		public string DefaultExplosiveId
		{
			get
			{
				return this.m_defaultExplosiveId;
			}
			set
			{
				this.m_defaultExplosiveId = value;
			}
		}

		public string DefaultMeleeWeaponId
		{
			get
			{
				return this.m_defaultMeleeWeaponId;
			}
			set
			{
				this.m_defaultMeleeWeaponId = value;
			}
		}

		public string DefaultPrimaryWeaponId
		{
			get
			{
				return this.m_defaultPrimaryWeaponId;
			}
			set
			{
				this.m_defaultPrimaryWeaponId = value;
			}
		}

		public string DefaultSecondaryWeaponId
		{
			get
			{
				return this.m_defaultSecondaryWeaponId;
			}
			set
			{
				this.m_defaultSecondaryWeaponId = value;
			}
		}

		public string DefaultSkinId
		{
			get
			{
				return this.m_defaultSkinId;
			}
			set
			{
				this.m_defaultSkinId = value;
			}
		}

		/// <summary>
		/// Creates the list on the first add, so a hero loaded without categories can still receive
		/// one. Duplicates are not checked, so adding a category twice stores it twice.
		/// </summary>
		public void addAvailableWeaponCategory(WeaponCategory weaponCategory)
		{
			List<WeaponCategory> list = this.m_availableWeaponCategories;
			if (list == null)
			{
				list = new List<WeaponCategory>();
			}
			this.m_availableWeaponCategories = list;
			this.m_availableWeaponCategories.Add(weaponCategory);
		}

		/// <summary>
		/// Returns quietly when there is no list; otherwise List.Remove drops only the first
		/// matching category.
		/// </summary>
		public void removeAvailableWeaponCategory(WeaponCategory weaponCategory)
		{
			List<WeaponCategory> availableWeaponCategories = this.m_availableWeaponCategories;
			if (availableWeaponCategories == null)
			{
				return;
			}
			availableWeaponCategories.Remove(weaponCategory);
		}

		public override string ToString()
		{
			// The category list and the skill tree print as type names, because neither List<T>
			// nor HeroSkillTree overrides ToString.
			return string.Format(
				"[Hero: UniqueIdentifier={0}, AvailableWeaponCategories={1}, ArmorType={2}, AmmoType={3}, Gear={4}, SkillTree={5}, DefaultExplosiveId={6}, DefaultMeleeWeaponId={7}, DefaultPrimaryWeaponId={8}, DefaultSecondaryWeaponId={9}, DefaultSkinId={10}]", 
				this.UniqueIdentifier, 
				this.AvailableWeaponCategories, 
				"removed from hero", 
				"removed from hero", 
				"removed from hero", 
				this.SkillTree, 
				this.DefaultExplosiveId, 
				this.DefaultMeleeWeaponId, 
				this.DefaultPrimaryWeaponId, 
				this.DefaultSecondaryWeaponId, 
				this.DefaultSkinId);
		}
	}
}
