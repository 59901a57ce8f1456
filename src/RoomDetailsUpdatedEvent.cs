/*
 * Wraps the updated room details, read from the nested object under key "r", in a RoomInfo.
 */
using System;
using Electrotank.Electroserver5.Api;

public class RoomDetailsUpdatedEvent : INetworkEvent
{
	/// <summary>
	/// Gets the room data key.
	/// </summary>
	public class ServerConstants
	{
		public const string ROOM_DATA = "r";
	}
	
	/// <summary>
    /// The updated room details.
    /// </summary>
    public RoomInfo roomInfo;
	
    public RoomDetailsUpdatedEvent(EsObject p_parameters)
    {
        // Without the key the event keeps a null roomInfo, and IsValid still returns true.
        if (!p_parameters.variableExists(ServerConstants.ROOM_DATA))
        {
            return;
        }

        roomInfo = new RoomInfo(p_parameters.getEsObject(ServerConstants.ROOM_DATA));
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
