/*
 * Carries the outcome of joining a room: success flag, join error and room info. The EsObject
 * constructor reads nothing, so the caller sets all fields.
 */
using System;
using Electrotank.Electroserver5.Api;

public class EnterRoomEvent : INetworkEvent
{
	public bool Successful;
    public NetworkRoomController.JoinRoomError Error;
	public RoomInfo RoomInfo;
    public EnterRoomEvent() { }

    public EnterRoomEvent(EsObject data) : this()
    {
	}

    public EsObject ToEsObject()
    {
        throw new NotImplementedException();
    }

    public bool IsValid()
    {
        return true;
    }
}
