// Stand-in for the jabber-net XMPP library: JabberClient, the client connection, speaking in-process to a chat server
// registered with jabber.server.ChatServers. Single-threaded: what the server sends is queued and raised by Poll().
using System;
using System.Collections.Generic;
using bedrock;
using jabber.connection;
using jabber.protocol.client;
using jabber.server;

namespace jabber.client
{
	/// <summary>
	/// A connection to a chat server. Connect() signs in at once and raises OnAuthenticate,
	/// OnAuthError (login refused) or OnError (no server at Server) before it returns. Everything
	/// the server sends afterwards (messages, presences, roster end, being dropped) waits in a
	/// queue until Poll() raises it, on the thread that calls Poll().
	/// </summary>
	public class JabberClient : IChatSession
	{
		private IChatServer m_server;
		private JID m_jid;
		private Queue<Action> m_incoming = new Queue<Action>();
		private Dictionary<string, Room> m_rooms = new Dictionary<string, Room>();

		#region Settings and state

		/// <summary>
		/// The user part of the JID to sign in as.
		/// </summary>
		public string User { get; set; }

		/// <summary>
		/// The chat server's address, as registered with ChatServers.
		/// </summary>
		public string Server { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// True from an accepted Connect() until Close(), or until Poll() raises the server's drop.
		/// </summary>
		public bool IsAuthenticated { get; private set; }

		#endregion

		#region Events

		public event ObjectHandler OnAuthenticate;

		/// <summary>
		/// The server refused the user or password.
		/// </summary>
		public event ObjectHandler OnAuthError;

		/// <summary>
		/// No chat server is registered at Server.
		/// </summary>
		public event ExceptionHandler OnError;

		public event ObjectHandler OnDisconnect;

		/// <summary>
		/// Chat messages; room messages go to the joined Room's OnRoomMessage instead.
		/// </summary>
		public event MessageHandler OnMessage;

		public event PresenceHandler OnPresence;

		/// <summary>
		/// The server has sent the roster (after each accepted login).
		/// </summary>
		public event ObjectHandler OnRosterEnd;

		#endregion

		#region Connection

		public void Connect()
		{
			m_server = ChatServers.Find(Server);
			if (m_server == null)
			{
				if (OnError != null)
				{
					OnError(this, new InvalidOperationException("No chat server at '" + Server + "'."));
				}
				return;
			}
			m_jid = new JID(User, Server, null);
			if (!m_server.Login(this, User, Password))
			{
				m_server = null;
				if (OnAuthError != null)
				{
					OnAuthError(this);
				}
				return;
			}
			IsAuthenticated = true;
			if (OnAuthenticate != null)
			{
				OnAuthenticate(this);
			}
			m_server.RequestRoster(this);
		}

		/// <summary>
		/// Signs out, drops what is still queued and raises OnDisconnect. Does nothing when not
		/// signed in.
		/// </summary>
		public void Close()
		{
			if (!IsAuthenticated)
			{
				return;
			}
			if (m_server != null)
			{
				m_server.Logout(this);
			}
			Disconnected();
		}

		/// <summary>
		/// Raises, in arrival order, the events for everything the server has sent since the last
		/// call.
		/// </summary>
		public void Poll()
		{
			while (m_incoming.Count > 0)
			{
				m_incoming.Dequeue()();
			}
		}

		#endregion

		#region Sending

		/// <summary>
		/// Sends a chat message to p_to ("user@server").
		/// </summary>
		public void Message(string p_to, string p_body)
		{
			if (m_server != null)
			{
				m_server.SendMessage(this, new JID(p_to), p_body);
			}
		}

		/// <summary>
		/// Sends the user's own presence with a status text.
		/// </summary>
		public void Presence(PresenceType p_type, string p_status)
		{
			if (m_server != null)
			{
				m_server.SendPresence(this, p_type, p_status);
			}
		}

		#endregion

		#region Rooms (used by Room)

		internal void JoinRoom(Room p_room)
		{
			if (m_server != null)
			{
				m_rooms[p_room.JID.Bare] = p_room;
				m_server.JoinRoom(this, p_room.JID);
			}
		}

		internal void LeaveRoom(Room p_room, string p_reason)
		{
			m_rooms.Remove(p_room.JID.Bare);
			if (m_server != null)
			{
				m_server.LeaveRoom(this, p_room.JID, p_reason);
			}
		}

		internal void SendRoomMessage(Room p_room, string p_body)
		{
			if (m_server != null)
			{
				m_server.SendRoomMessage(this, p_room.JID, p_body);
			}
		}

		#endregion

		#region Received from the server

		JID IChatSession.JID
		{
			get { return m_jid; }
		}

		void IChatSession.Deliver(Message p_message)
		{
			m_incoming.Enqueue(() => Received(p_message));
		}

		void IChatSession.Deliver(Presence p_presence)
		{
			m_incoming.Enqueue(() =>
			{
				if (OnPresence != null)
				{
					OnPresence(this, p_presence);
				}
			});
		}

		void IChatSession.DeliverRosterEnd()
		{
			m_incoming.Enqueue(() =>
			{
				if (OnRosterEnd != null)
				{
					OnRosterEnd(this);
				}
			});
		}

		void IChatSession.Drop()
		{
			m_server = null;
			m_incoming.Enqueue(Disconnected);
		}

		private void Received(Message p_message)
		{
			if (p_message.Type == MessageType.groupchat)
			{
				Room room;
				if (m_rooms.TryGetValue(p_message.From.Bare, out room))
				{
					room.Received(p_message);
				}
				return;
			}
			if (OnMessage != null)
			{
				OnMessage(this, p_message);
			}
		}

		private void Disconnected()
		{
			m_server = null;
			IsAuthenticated = false;
			m_incoming.Clear();
			m_rooms.Clear();
			if (OnDisconnect != null)
			{
				OnDisconnect(this);
			}
		}

		#endregion
	}
}
