/// <summary>
/// Immutable result holding whether a connection-manager operation succeeded.
/// </summary>
internal class ConnectionManagerEvent
{
    internal bool Success
    {
        get;
        private set;
    }

    internal ConnectionManagerEvent(bool p_success)
    {
        this.Success = p_success;
    }
}
