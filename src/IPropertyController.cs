using com.branevia.ballistic.model.item.game.weapon;

/// <summary>
/// What the damage calculation reads of a character's hero properties (HitData.ShooterSkills/VictimSkills);
/// HeroPropertyController implements it.
/// </summary>
public interface IPropertyController
{
	float GetWeaponDamageMultiplier(WeaponTier p_weaponTier);

	/// <summary>
	/// The skills' damage multiplier at the target's distance.
	/// </summary>
	float GetDamage(float p_distance);

	float GetHeadshotDamageMultiplier();

	float GetDamageFromBehind();
}
