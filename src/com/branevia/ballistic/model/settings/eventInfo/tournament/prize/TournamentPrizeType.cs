namespace com.branevia.ballistic.model.settings.eventInfo.tournament.prize
{
    /// <summary>
    /// Enumeration that represents different tournament prize types.
    /// </summary>
    public enum TournamentPrizeType
    {
        /// <summary>
        /// Avoid using this value.
        /// </summary>
        NONE,
        /// <summary>
        /// The prize is in the form of an item.
        /// </summary>
        ITEM,
        /// <summary>
        /// The prize is in the form of ballistic points.
        /// </summary>
        BALLISTIC_POINTS,
        /// <summary>
        /// The prize is in the form of ballistic credits.
        /// </summary>
        BALLISTIC_CREDITS
    }
}
