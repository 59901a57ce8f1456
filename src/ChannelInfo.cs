/*
 * Holds one channel's name, id, lobby id and user counts, read from a server EsObject.
 */
using Electrotank.Electroserver5.Api;

public class ChannelInfo {
    
    public string ChannelName;
    public int ConnectedUsers;
    public int MaxUsers;
    public int ChannelId;
    public int LobbyId;

    public ChannelInfo(EsObject parameters)
    {
        // Missing integer keys fall back to -1, and a missing name falls back to "Channel Name".
        ChannelName = parameters.getString(ServerConstants.ChannelName, "Channel Name");
        ChannelId = parameters.getInteger(ServerConstants.ChannelId, -1);
        LobbyId = parameters.getInteger(ServerConstants.LobbyId, -1);
        MaxUsers = parameters.getInteger(ServerConstants.MaxUsers, -1);
        ConnectedUsers = parameters.getInteger(ServerConstants.ConnectedUsers, -1);
    }

    public override string ToString()
    {
        return "Channel["+ChannelId+"] Name: "+ChannelName+"\nUsers: "+ConnectedUsers+"/"+MaxUsers+"\nChannel's Lobby Id: "+LobbyId+"\n";
    }
    
    /// <summary>
    /// Keys under which the server object stores each channel field; the constructor reads them.
    /// </summary>
    public class ServerConstants
    {
        public const string ChannelName = "b";
        public const string ChannelId = "c";
        public const string LobbyId = "d";
        public const string MaxUsers = "e";
        public const string ConnectedUsers = "f";
    }
}
