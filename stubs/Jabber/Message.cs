// Stand-in for the jabber-net XMPP library: the message stanza (jabber.protocol.client.Message) and its handler.
namespace jabber.protocol.client
{
	/// <summary>
	/// Kind of message: chat is one user to another, groupchat comes from a room.
	/// </summary>
	public enum MessageType
	{
		chat,
		groupchat
	}

	/// <summary>
	/// A received message. For a chat message From is the sender's JID; for a room message From is
	/// room@service/nick, the nick being the sender's name in the room.
	/// </summary>
	public class Message
	{
		public JID From { get; set; }

		public string Body { get; set; }

		public MessageType Type { get; set; }
	}

	public delegate void MessageHandler(object p_sender, Message p_message);
}
