namespace com.branevia.ballistic.model.settings.pricemodel
{
    /// <summary>
    /// The different types of expire cost modes.
    /// </summary>
    public enum PeriodMode : byte
    {
        /// <summary>
        /// Invalid is 0, so an unset byte never reads as a real period.
        /// </summary>
        Invalid = 0,
        Permanent,
        Match,
        Hour,
        Day,
        Month,
        Year,
        /// <summary>
        /// Not permanent, with no length given: lockbox drops that are not permanent and the key
        /// of early lockbox unlocks. Only the client sets it.
        /// </summary>
        Limited
    }
}
