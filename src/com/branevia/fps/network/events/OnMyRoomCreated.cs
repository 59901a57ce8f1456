namespace com.branevia.fps.network.events
{
    /// <summary>
    /// Delegate for the event fired when the player creates the room it will occupy
    /// </summary>
    public delegate void OnMyRoomCreated (OnMyRoomCreatedEvent ev);
}
