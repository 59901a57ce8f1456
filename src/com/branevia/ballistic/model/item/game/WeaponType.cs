namespace com.branevia.ballistic.model.item.game
{
    /// <summary>
    /// Enumeration <c>Weapon</c> weapon models available in the game.
    /// </summary>
    public enum WeaponType
    {
        /// <summary>
        /// Values run from 0 in declared order.
        /// </summary>
        PrimaryWeapon,
        SecondaryWeapon,
        MeleeWeapon,
        Explosive,
    }
}
