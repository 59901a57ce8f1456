/*
 * Reads a chat message from a server object: team flag, sender id and text. Setting the sender id
 * looks up the sender's client through the game controller, and IsValid requires that client to be
 * found.
 */
using System;
using Electrotank.Electroserver5.Api;

public class ChatReceivedEvent : INetworkEvent
{
	public class ServerConstants
    {
        public const string ChatMessage = "t";
        public const string TeamOnlyMessage = "u";
        public const string SenderData = "d";
        public const string SenderGameClient = "g";
    }
	
	int m_gameClientId;
    public GameClient gameClient = null;
	public bool teamOnlyMessage;
	public string message;
	public bool isMine = false;
	
    public int gameClientId
    {
        get { return m_gameClientId; }
        // Each assignment repeats the lookup, so gameClient always matches the last id set.
        set
        {
            m_gameClientId = value;
            gameClient = NetworkManager.networkManager.gameController.GetClient(m_gameClientId);
        }
    }
	
    public ChatReceivedEvent(EsObject data)
    {
		teamOnlyMessage = data.getBoolean(ServerConstants.TeamOnlyMessage, false);
        // The sender id is read under the literal key "i"; if the key is missing, -1 is looked up.
        gameClientId = data.getInteger("i", -1);
        message = data.getString(ServerConstants.ChatMessage);
    }
	
    public EsObject ToEsObject()
    {
        throw new NotImplementedException();
    }

    public bool IsValid()
	{
		return (gameClient != null);
	}
	
	public override string ToString()
	{
		string str = string.Empty;	
		str += "PUBLIC CHAT MESSAGE:\n";
		// Prints a placeholder when the sender was not found.
		str += "SENDER: "+ (gameClient != null ? "[" + gameClient.playerGukey + "] " +gameClient.nickname : " NO SENDER FOUND") + ".\n";
		str += "MESSAGE: "+ message+ "\n\n";
		return str;
	}
}
