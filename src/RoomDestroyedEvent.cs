using System;
using Electrotank.Electroserver5.Api;

/// <summary>
/// Room destroyed notice; roomInfo stays null when key "r" is absent.
/// </summary>
public class RoomDestroyedEvent : INetworkEvent
{
	/// <summary>
	/// Gets the room data key.
	/// </summary>
	public class ServerConstants
	{
		public const string ROOM_DATA = "r";
	}
	
	/// <summary>
    /// The details of the destroyed room
    /// </summary>
    public RoomInfo roomInfo;

    /// <summary>
    /// Missing data leaves roomInfo null, yet the event still counts as valid.
    /// </summary>
    public RoomDestroyedEvent(EsObject p_parameters)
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
