// Stand-in for the jabber-net XMPP library: the presence stanza (jabber.protocol.client.Presence) and its handler.
namespace jabber.protocol.client
{
	public enum PresenceType
	{
		available,
		unavailable
	}

	/// <summary>
	/// A received presence: who (From), whether they are there (Type) and their status text.
	/// </summary>
	public class Presence
	{
		public JID From { get; set; }

		public PresenceType Type { get; set; }

		public string Status { get; set; }
	}

	public delegate void PresenceHandler(object p_sender, Presence p_presence);
}
