/*
 * Reports a user joining or leaving the room, read from one server object: the enter flag, a
 * reason byte, and the game client built from that same object.
 */
using System;
using Electrotank.Electroserver5.Api;

public class UserListChangedEvent : INetworkEvent
{
    private class ServerConstants
    {
        public const string IS_USER_ENTER = "ue";
        /// <summary>
        /// Not "r": the game client read from the same object keeps its ready flag there.
        /// </summary>
        public const string REASON = "ur";
    }
	
	public enum Reason
    {
        NONE = 0,
        VOTE_KICK = 1,
    }
	
	public UserUpdateType updateType;
	public GameClient gameClient;
	public Reason reason;

    public UserListChangedEvent(EsObject data)
    {
        // A missing enter flag counts as the user leaving.
        updateType = data.getBoolean(ServerConstants.IS_USER_ENTER, false) ? UserUpdateType.UserJoinedRoom : UserUpdateType.UserLeftRoom;
        // Byte 0 maps to NONE and 1 to VOTE_KICK; any other byte becomes an unnamed Reason value.
        reason =  (UserListChangedEvent.Reason)data.getByte(ServerConstants.REASON);
        gameClient = new GameClient(data);
    }

    public EsObject ToEsObject()
    {
    	throw new NotImplementedException();
    }

    public bool IsValid()
    {
        return true;
    }
	
	public override string ToString()
	{
		return "UserListChangedEvent: gameClient="+gameClient+"; reason="+reason+"; updateType="+updateType;
	}
}
