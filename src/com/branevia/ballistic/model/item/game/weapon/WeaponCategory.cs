namespace com.branevia.ballistic.model.item.game.weapon
{
    /// <summary>
    /// The weapon categories used to differentiate between the different
    /// categories of available weapons in the game.
    /// </summary>
    public enum WeaponCategory
    {
        /// <summary>
        /// Weapon categories count up from 0 in declared order.
        /// </summary>
        AssaultRifle,
        Explosive,
        GrenadeLauncher,
        LightMachineGun,
        MachinePistol,
        Melee,
        Shotgun,
        Sidearm,
        SniperRifle,
        SubMachineGun,
        MeleeSpecial,

        // Used when a player inflict damage onto
        // themselves from explosives.
        Suicide = 200,
        /// <summary>
        /// These count on from 200: Fall is 201 and ToxicGas is 207.
        /// </summary>
        Fall,
        LastStand,
        OutOfBounds,
        DualWield,
        Kamikaze,
        Smashed,
        ToxicGas,
        /// <summary>
        /// No category (e.g. a camera shake not tied to a weapon). 255, the highest byte value,
        /// clear of the numbers the server sends.
        /// </summary>
        None = 255
    }
}
