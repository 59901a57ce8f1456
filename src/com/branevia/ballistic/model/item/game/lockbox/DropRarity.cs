
namespace com.branevia.ballistic.model.item.game.lockbox
{
    /// <summary>
    /// Poosible rare types concerning the degree of rarity of an item being dropped by a lockbox.
    /// </summary> 
    public enum DropRarity
    {
        /// <summary>
        /// Unused value that implies that this lockbox will not deliver any loot.
        /// </summary>
        None = 0,

        /// <summary>
        /// Normal chance when gaining prizes from a lockbox. The odds of getting this lockbox can alter over time,
        /// as a means of guaranteeing that the player will get at least 1 more lockbox.
        /// </summary>
        Normal = 1,

        /// <summary>
        /// Higher chance of getting a prize when opening the lockbox.
        /// </summary>
        Rare = 2,
    }
}
