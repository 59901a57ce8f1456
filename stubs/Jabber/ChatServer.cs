// Stand-in for the jabber-net XMPP library: the in-process link to a chat server (the stand-in's own API, not the library's):
// the registry of chat servers by address, the interface a chat server implements, and the server's handle on a signed-in client.
using System.Collections.Generic;
using jabber.protocol.client;

namespace jabber.server
{
	/// <summary>
	/// The chat servers of this process, by the address a client names as its Server
	/// ("host" or "host:port", compared as given). A JabberClient connects to the server
	/// registered under its Server.
	/// </summary>
	public static class ChatServers
	{
		private static Dictionary<string, IChatServer> m_servers = new Dictionary<string, IChatServer>();

		/// <summary>
		/// Registers p_server under p_address, replacing any server there.
		/// </summary>
		public static void Register(string p_address, IChatServer p_server)
		{
			m_servers[p_address] = p_server;
		}

		/// <summary>
		/// Clients connected already keep their server; new connects to p_address fail.
		/// </summary>
		public static void Unregister(string p_address)
		{
			m_servers.Remove(p_address);
		}

		/// <summary>
		/// The server at p_address, or null.
		/// </summary>
		internal static IChatServer Find(string p_address)
		{
			IChatServer server;
			if (p_address == null || !m_servers.TryGetValue(p_address, out server))
			{
				return null;
			}
			return server;
		}
	}

	/// <summary>
	/// What a chat server does for its clients. Clients call it on the caller's thread; the server
	/// answers by delivering to the sessions (IChatSession.Deliver...), which queue what they get
	/// until their client polls. Room JIDs are room@service/nick, the nick being the user's name in
	/// the room.
	/// </summary>
	public interface IChatServer
	{
		/// <summary>
		/// Signs p_session in as p_user (p_session.JID is p_user@server); false refuses the login.
		/// </summary>
		bool Login(IChatSession p_session, string p_user, string p_password);

		/// <summary>
		/// The client closed its connection: it leaves its rooms and goes offline.
		/// </summary>
		void Logout(IChatSession p_session);

		/// <summary>
		/// Asked by the client right after an accepted login. The server answers with
		/// p_session.DeliverRosterEnd(), and delivers the presences the user should see.
		/// </summary>
		void RequestRoster(IChatSession p_session);

		/// <summary>
		/// A chat message to p_to: deliver a Message (Type chat, From the sender's JID, Body) to
		/// the session signed in as p_to's user.
		/// </summary>
		void SendMessage(IChatSession p_from, JID p_to, string p_body);

		/// <summary>
		/// The sender's own presence: deliver a Presence (From the sender's JID, Type, Status) to
		/// those who see the user, and to the sender itself, as XMPP servers do.
		/// </summary>
		void SendPresence(IChatSession p_from, PresenceType p_type, string p_status);

		/// <summary>
		/// Enters the room p_roomAndNick (room@service) under the nick p_roomAndNick.Resource.
		/// </summary>
		void JoinRoom(IChatSession p_from, JID p_roomAndNick);

		void LeaveRoom(IChatSession p_from, JID p_roomAndNick, string p_reason);

		/// <summary>
		/// A message to the room: deliver a Message (Type groupchat, From room@service/nick of the
		/// sender, Body) to every occupant, the sender included (its Room does not raise its own).
		/// </summary>
		void SendRoomMessage(IChatSession p_from, JID p_roomAndNick, string p_body);
	}

	/// <summary>
	/// The server's handle on one signed-in client. Deliveries are queued and raised as the
	/// client's events when the client polls.
	/// </summary>
	public interface IChatSession
	{
		/// <summary>
		/// user@server of the signed-in user.
		/// </summary>
		JID JID { get; }

		/// <summary>
		/// A chat message (raised as JabberClient.OnMessage) or a room message (raised as the
		/// joined Room's OnRoomMessage; dropped when the client is not in that room).
		/// </summary>
		void Deliver(Message p_message);

		/// <summary>
		/// Raised as JabberClient.OnPresence.
		/// </summary>
		void Deliver(Presence p_presence);

		/// <summary>
		/// Raised as JabberClient.OnRosterEnd.
		/// </summary>
		void DeliverRosterEnd();

		/// <summary>
		/// The server closes the connection: nothing the client sends reaches the server any more,
		/// and the client's OnDisconnect is raised when it polls.
		/// </summary>
		void Drop();
	}
}
