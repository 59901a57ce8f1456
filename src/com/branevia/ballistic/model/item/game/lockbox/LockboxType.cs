namespace com.branevia.ballistic.model.item.game.lockbox
{
    /// <summary>
    /// Enumeration reflecting the existing lockbox types in the game.
    /// </summary>
    public enum LockboxType
    {
        /// <summary>
        /// Event lockboxes with events that have multiple sets simultaniously.
        /// </summary>
        EventSecondary = -1,

        /// <summary>
        /// EventSecondary is -1, below None, for events that run several sets at once.
        /// </summary>
        None = 0,
        Advanced = 1,
        Elite = 2,
        Legendary = 3,
        Daily = 4,
        Event = 5
    }
}
