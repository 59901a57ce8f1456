/*
 * Store view of a weapon: each weapon getter reads the Weapon given at construction, while prices,
 * availability and other sale data come from the base GameItemAdapter's PricedItem. Here
 * PricedItem is the weapon itself; LockboxWeaponAdapter overrides it and IsLockbox so the same
 * stats show for a weapon sold through a lockbox.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;

namespace Branevia.Ballistic.Presentation.Adapter
{
	/// <summary>The store view of a weapon: the common item data plus the weapon's heroes, category and stats.</summary>
	public class WeaponAdapter : GameItemAdapter, IWeaponAdapter
	{
		/// <summary>
		/// Same object as the base item, kept typed as Weapon so the stat getters need no cast.
		/// </summary>
		private readonly Weapon m_weapon;

		/// <summary>
		/// The type is fixed to Weapon, so a LockboxWeaponAdapter, which uses this constructor,
		/// also reports Weapon from GetItemType.
		/// </summary>
		public WeaponAdapter(Weapon p_weapon) : base(p_weapon, ItemType.Weapon)
		{
			m_weapon = p_weapon;
		}

		public HeroClass GetHero()
		{
			return m_weapon.GetHero();
		}

		public List<HeroClass> GetHeroes()
		{
			return m_weapon.GetHeroes();
		}

		public WeaponCategory GetWeaponCategory()
		{
			return m_weapon.Category;
		}

		public WeaponType GetWeaponType()
		{
			return m_weapon.Type;
		}

		public bool IsAvailableForAllHeroes()
		{
			return m_weapon.IsAvailableForAllHeroes();
		}

		/// <summary>Whether the weapon is sold inside a lockbox (false: it is sold itself).</summary>
		public virtual bool IsLockbox()
		{
			return false;
		}

		public float GetPower()
		{
			return m_weapon.Power;
		}

		public float GetAccuracy()
		{
			return m_weapon.Accuracy;
		}

		public float GetFireRate()
		{
			return m_weapon.FireRate;
		}

		public float GetMobility()
		{
			return m_weapon.Mobility;
		}

		public float GetReloadSpeed()
		{
			return m_weapon.ReloadSpeed;
		}

		public int GetClipAmmo()
		{
			return m_weapon.ClipAmmo;
		}

		public float GetRange()
		{
			return m_weapon.Range;
		}

		public int GetMaxAmmo()
		{
			return m_weapon.MaxAmmo;
		}

		public string GetSkin()
		{
			return m_weapon.SkinName;
		}

		public List<WeaponAttachment> GetAttachments()
		{
			return m_weapon.Attachments;
		}

		public bool IsXPBonusAvailable()
		{
			return IsBonusAvailable(WeaponBoost.Type.XPBonus);
		}

		public bool IsBonusAvailable(WeaponBoost.Type p_bonusType)
		{
			// The bonus type goes to the weapon as its int value, and Weapon decides whether the
			// bonus applies.
			return m_weapon.IsBonusAvailable((int)p_bonusType);
		}

		public Weapon GetWeapon()
		{
			return m_weapon;
		}
	}
}
