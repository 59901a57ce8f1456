/*
 * Item adapter for weapons: the hero or heroes it belongs to, its category and type, stats such as
 * power, accuracy, fire rate, mobility, reload speed and range, clip and max ammo, skin,
 * attachments, XP and boost bonus checks, and the underlying Weapon.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;

namespace Branevia.Ballistic.Presentation.Adapter
{
	public interface IWeaponAdapter : IItemAdapter
	{
		HeroClass GetHero();

		List<HeroClass> GetHeroes();

		WeaponCategory GetWeaponCategory();

		WeaponType GetWeaponType();

		bool IsAvailableForAllHeroes();

		bool IsLockbox();

		float GetPower();

		float GetAccuracy();

		float GetFireRate();

		float GetMobility();

		float GetReloadSpeed();

		int GetClipAmmo();

		float GetRange();

		int GetMaxAmmo();

		string GetSkin();

		List<WeaponAttachment> GetAttachments();

		bool IsXPBonusAvailable();

		bool IsBonusAvailable(WeaponBoost.Type p_bonusType);

		Weapon GetWeapon();
	}
}
