namespace com.branevia.ballistic.model.item.game
{
    /// <summary>
    /// Enumeration <c>ItemQuality</c> the quality of the item.
    /// </summary>
    public enum ItemQuality
    {
        /// <summary>
        /// Ordered from lowest to highest quality, with Starter at 0.
        /// </summary>
        Starter,
        Standard,
        Core,
        Advanced,
        Elite,
        Legendary,
    }
}
