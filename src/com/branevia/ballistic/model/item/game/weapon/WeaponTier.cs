
namespace com.branevia.ballistic.model.item.game.weapon
{
    /// <summary>
    /// Enumeration <c>WeaponTier</c> the level of the weapon, related to level-gating.
    /// </summary>
    /// <seealso cref="IWeaponMasteryTable"/>
    public enum WeaponTier
    {
        /// <summary>
        /// Tier1 is 0, so the number is one less than the tier shown.
        /// </summary>
        Tier1,
        Tier2,
        Tier3,
        Tier4
    }
}
