namespace com.branevia.ballistic.model.item.game.lockbox
{
    /// <summary>
    /// The possible types of prize to be acquired when opening a lockbox.
    /// </summary>
    public enum LockboxPrizeType
    {
        /// <summary>
        /// Numbers are fixed by hand, with None at 0.
        /// </summary>
        None = 0,
        Item = 1,
        Credit = 2,
        BP = 3,
        WeaponSet = 4,
        HeroSet = 5
    }
}
