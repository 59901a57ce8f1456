namespace com.branevia.platform.telemetry
{
    /// <summary>
    /// Interface that defines the methods that telemetry events need to inherit
    /// </summary>
    public interface ITelemetryEvent
    {
        /// <summary>
        /// Returns the id naming this event.
        /// </summary>
        string GetId();
    }
}
