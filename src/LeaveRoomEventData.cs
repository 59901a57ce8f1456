/*
 * Result of leaving a room: success, error text, and whether the player was kicked. KickedFromRoom
 * starts false, and the EsObject constructor reads nothing.
 */
using System;
using Electrotank.Electroserver5.Api;

public class LeaveRoomEventData : INetworkEvent
{
    public bool Successful;
    public string Error;
    public bool KickedFromRoom;

    public LeaveRoomEventData()
    {
        KickedFromRoom = false;
    }

    public LeaveRoomEventData(EsObject data) : this()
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
