namespace com.branevia.ballistic.model.item.game.hero
{
    /// <summary>
    /// Enumeration <c>HeroClass</c> defines the hero classes available in the game.
    /// </summary>
    public enum HeroClass
    {
        /// <summary>
        /// None is -1, so Berserker takes 0 and the others count up from there.
        /// </summary>
        None = -1,
        Berserker,
        Grenadier,
        Marksman,
        Shadow,
        Tank,
        Vanguard,
        Wraith,

        // new classes
        Medic,
        Engineer,

        //----New classes above this line----
        SandboxDude = 254,
    }

    /// <summary>
    /// Enumeration <c>HeroGear</c> defines the available hero gears in the game.
    /// </summary>
    public enum HeroGear
    {
        /// <summary>
        /// Values are fixed by hand because stored data refers to them.
        /// </summary>
        NoGear = 0,
        GrenadePouch = 1,       // Old and Useless, cannot be deleted because its stored into the database and might be destroying players' save data...
        AimSmartLink = 2,
        HEGrenade = 3,          // Old HEGrenade used to put it on the gear slot.
    }
}
