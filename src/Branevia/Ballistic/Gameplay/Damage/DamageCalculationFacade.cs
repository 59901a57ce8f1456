using UnityEngine;

namespace Branevia.Ballistic.Gameplay.Damage
{
	/// <summary>
	/// Computes the damage of a gun hit, in life points (a full life is 100 points per unit of
	/// maximum energy).
	/// </summary>
	public static class DamageCalculationFacade
	{
		/// <summary>
		/// Life points a full unit of damage takes.
		/// </summary>
		private const float LIFE_POINTS = 100f;

		/// <summary>
		/// The weapon's damage at the hit's distance; on the head, times the weapon's headshot
		/// multiplier at that distance (unless the weapon has no special headshot damage); times
		/// DamageData's multiplier of the body part and overall multiplier. With the shooter's
		/// skills: times the hero's weapon damage, the skills' damage at that distance, their
		/// headshot damage on the head and their damage from behind on hits from behind. With the
		/// victim's state: times the victim's damage reduction, the frontal one on frontal hits and
		/// the head or chest one on those parts.
		/// </summary>
		public static float CalculateGunDamage(HitData p_hit)
		{
			ShootData l_shootData = p_hit.WeaponShootData;
			float l_damage = l_shootData.damageCurve.Evaluate(p_hit.Distance);

			if (p_hit.BodyPart == BodyElement.HEAD && l_shootData.headShotUseMaxDamage)
			{
				l_damage *= l_shootData.headshotMultiplierCurve.Evaluate(p_hit.Distance);
			}

			DamageData l_table = DamageData.Instance;
			if (l_table != null)
			{
				float l_bodyMultiplier;
				if (l_table.damageTable != null && l_table.damageTable.TryGetValue(p_hit.BodyPart, out l_bodyMultiplier))
				{
					l_damage *= l_bodyMultiplier;
				}
				l_damage *= l_table.OverallDamageMultiplier;
			}

			IPropertyController l_shooter = p_hit.ShooterSkills;
			if (l_shooter != null)
			{
				l_damage *= l_shooter.GetWeaponDamageMultiplier(p_hit.WeaponTier) * l_shooter.GetDamage(p_hit.Distance);
				if (p_hit.BodyPart == BodyElement.HEAD)
				{
					l_damage *= l_shooter.GetHeadshotDamageMultiplier();
				}
				if (p_hit.Direction == HitDirection.Behind)
				{
					l_damage *= l_shooter.GetDamageFromBehind();
				}
			}

			if (p_hit.VictimState != null)
			{
				PlayerState.SkillValues l_victim = p_hit.VictimState.Skills;
				l_damage *= l_victim.DamageReduction;
				if (p_hit.Direction == HitDirection.Frontal)
				{
					l_damage *= l_victim.FrontalDamageReduction;
				}
				if (p_hit.BodyPart == BodyElement.HEAD)
				{
					l_damage *= l_victim.HeadDamageReduction;
				}
				else if (p_hit.BodyPart == BodyElement.CHEST)
				{
					l_damage *= l_victim.ChestDamageReduction;
				}
			}

			return Mathf.Max(l_damage, 0f) * LIFE_POINTS;
		}
	}
}
