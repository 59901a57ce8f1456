/*
 * Reads a private chat message from a server object: sender id under "i" and the text. Setting the
 * id looks up the sender's client through the game controller. IsValid requires both a found
 * client and non-empty text.
 */
using System;
using Electrotank.Electroserver5.Api;

public class PrivateChatReceivedEvent : INetworkEvent
{
	public class ServerConstants
    {
        public const string ChatMessage = "t";
        public const string SenderData = "d";
		public const string RecipientData = "rd";
    }

    int m_gameClientId;
	public GameClient gameClient = null;
	
	public string message;

    public int gameClientId
    {
        get { return m_gameClientId; }
        // Each assignment repeats the client lookup for the new id.
        set
        {
            m_gameClientId = value;
            gameClient = NetworkManager.networkManager.gameController.GetClient(m_gameClientId);
        }
    }
	
	public PrivateChatReceivedEvent()
	{
	}

	public PrivateChatReceivedEvent(EsObject data) : this()
    {
        gameClientId = data.getInteger("i");
        // Missing text becomes null, which IsValid rejects.
        message = data.getString(ServerConstants.ChatMessage, null);
    }
	
    public EsObject ToEsObject()
    {
        throw new NotImplementedException();
    }

    public bool IsValid()
	{
		return (gameClient != null) && !string.IsNullOrEmpty(message);
	}

	public override string ToString()
	{
		string str = string.Empty;	
		str += "PRIVATE CHAT MESSAGE:\n";
		str += "SENDER: "+ (gameClient != null ? "[" + gameClient.playerGukey + "] " + gameClient.nickname : " NO SENDER FOUND") + ".\n";
		str += "MESSAGE: "+ message+ "\n\n";
		return str;
	}
}
