/*
 * Turns the server's room list array under "rl" into RoomInfo objects, one per element, kept in
 * order in RoomList.
 */
using Electrotank.Electroserver5.Api;
using System;
using System.Collections.Generic;

public class RoomListReceivedEvent : INetworkEvent
{
	/// <summary>
	/// Gets the room list key.
	/// </summary>
	public class ServerConstants
	{
		public static string ROOM_LIST = "rl";
	}
	
    /// <summary>
    /// The list of rooms.
    /// </summary>
    public List<RoomInfo> RoomList;

    /// <summary>
    /// Leaves RoomList null; only the data constructor creates it.
    /// </summary>
    public RoomListReceivedEvent()
		: base()
	{
	}

    public RoomListReceivedEvent(EsObject data)
		: this()
    {
        // An empty array gives an empty list, not null.
        RoomList = new List<RoomInfo>();
        foreach (EsObject roomData in data.getEsObjectArray(ServerConstants.ROOM_LIST))
        {
            RoomInfo roomInfo = new RoomInfo(roomData);
            RoomList.Add(roomInfo);
        }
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
