namespace com.branevia.ballistic.model.settings.eventInfo
{
    /// <summary>
    /// Enumeration of event types.
    /// <para>See <see cref="Event"/> for a description of its value.</para>
    /// </summary>
    public enum EventInfoType
    {
        /// <summary>
        /// Unspecified event.
        /// </summary>
        None,
        /// <summary>
        /// Indicates a Tournament event.
        /// </summary>
        Tournament
    }
}
