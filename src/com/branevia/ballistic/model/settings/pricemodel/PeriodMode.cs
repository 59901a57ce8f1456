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
        Year
    }
}
