using System;
using Electrotank.Electroserver5.Api;

/// <summary>
/// Room created notice; roomInfo stays null when key "r" is absent.
/// </summary>
public class RoomCreatedEvent : INetworkEvent
{
	/// <summary>
	/// Gets the room data key.
	/// </summary>
	public class ServerConstants
	{
		public const string ROOM_DATA = "r";
	}
	
	/// <summary>
    /// The details of the newly created room
    /// </summary>
    public RoomInfo roomInfo;

    /// <summary>
    /// Missing room data leaves roomInfo null, yet IsValid still returns true.
    /// </summary>
    public RoomCreatedEvent(EsObject p_parameters)
    {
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
