namespace com.branevia.ballistic.game.resupply
{
    /// <summary>
    /// Resupply Actions a player may have
    /// </summary>
    public enum ResupplyAction : int
    {
        /// <summary>
        /// Values are single bits so actions can be OR-ed, as in HEALTH | AMMO = 3.
        /// </summary>
        HEALTH = 0x01,
        AMMO = 0x02,
        ARMOR = 0x04
    }
}
