namespace com.branevia.ballistic.model.item.player
{
    /// <summary>
    /// Each instance of this enumeration corresponds to a kind of 
    /// <see cref="Interfaces.game.item.IPlayerItem{TGameItem}"/>
    /// implementation.
    /// All instances of a player weapon in each user inventory share the same
    /// given ID.
    /// </summary>
    public enum PlayerItemType : byte
    {
        /// <summary>
        /// Stored in a byte; PlayerItem is 0 and the other kinds follow in order.
        /// </summary>
        PlayerItem = 0, 
        PlayerHero,
        PlayerHeroSkin,
        PlayerLoadout,
        PlayerWeapon,
        PlayerBoost,
        PlayerLockbox,
        PlayerUnlockableLevelGate,
        PlayerVanityItem,
        /// <summary>
        /// Each kind's number comes from its position, so new kinds go at the end.
        /// </summary>
        PlayerSeasonEventConfigItem
    }
}
