using System;
using jabber;
using jabber.client;
using jabber.connection;
using jabber.protocol.client;

/// <summary>
/// The player's connection to the chat server (XMPP), for XmppController: signs in, shows the
/// player's presence, sends private messages and hands out the game and party chat rooms. What
/// the server sends is raised as onXmppEvent when Dispatch() is called (each frame while
/// connected); a refused or failed sign-in and a dropped connection are raised as Disconnect.
/// </summary>
public class XmppManager
{
	private const string CONFERENCE_SERVICE_PREFIX = "conference.";

	private JabberClient m_client;
	private ConferenceManager m_conferenceManager;
	private bool m_connecting;

	public event Action<XmppEvent> onXmppEvent;

	public XmppManager()
	{
		m_client = new JabberClient();
		m_client.OnAuthenticate += OnAuthenticate;
		m_client.OnAuthError += OnAuthError;
		m_client.OnError += OnError;
		m_client.OnDisconnect += OnDisconnect;
		m_client.OnRosterEnd += OnRosterEnd;
		m_client.OnPresence += OnPresence;
		m_client.OnMessage += OnMessage;
		m_conferenceManager = new ConferenceManager();
		m_conferenceManager.Stream = m_client;
	}

	#region Connection

	public bool Connected
	{
		get { return m_client.IsAuthenticated; }
	}

	/// <summary>
	/// True from Connect() until the sign-in is accepted, refused or fails, or Disconnect().
	/// </summary>
	public bool Connecting
	{
		get { return m_connecting; }
	}

	/// <summary>
	/// Signs in as p_user at the chat server p_server.
	/// </summary>
	public void Connect(string p_user, string p_password, string p_server)
	{
		m_connecting = true;
		m_client.User = p_user;
		m_client.Password = p_password;
		m_client.Server = p_server;
		m_client.Connect();
	}

	public void Disconnect()
	{
		m_connecting = false;
		m_client.Close();
	}

	/// <summary>
	/// Raises the events for everything the server has sent since the last call.
	/// </summary>
	public void Dispatch()
	{
		m_client.Poll();
	}

	#endregion

	#region Sending

	/// <summary>
	/// Shows p_presence to the player's friends. False when not signed in.
	/// </summary>
	public bool SetStatus(XmppCustomPresence p_presence)
	{
		if (!Connected)
		{
			return false;
		}
		m_client.Presence(PresenceType.available, p_presence.JSONString());
		return true;
	}

	/// <summary>
	/// Sends a private message to the user p_user. False when not signed in.
	/// </summary>
	public bool SendMessage(string p_user, string p_message)
	{
		if (!Connected)
		{
			return false;
		}
		m_client.Message(p_user + "@" + m_client.Server, p_message);
		return true;
	}

	#endregion

	#region Rooms

	/// <summary>
	/// The chat room of the game room the player is in (named after its zone and room ids), or
	/// null when he is in none. The room still has to be joined.
	/// </summary>
	public Room JoinGameRoomChat()
	{
		NetworkRoomController roomController = NetworkManager.networkManager.roomController;
		if (!roomController.IsConnectedToRoom)
		{
			return null;
		}
		return GetRoom("game" + roomController.ZoneId + "-" + roomController.RoomId);
	}

	/// <summary>
	/// The party's chat room p_partyRoomName. The room still has to be joined.
	/// </summary>
	public Room JoinPartyRoomChat(string p_partyRoomName)
	{
		return GetRoom(p_partyRoomName);
	}

	/// <summary>
	/// The player's nick in a room is his user name, which the room's messages carry as the
	/// sender.
	/// </summary>
	private Room GetRoom(string p_roomName)
	{
		return m_conferenceManager.GetRoom(new JID(p_roomName, CONFERENCE_SERVICE_PREFIX + m_client.Server, m_client.User));
	}

	#endregion

	#region Received

	private void OnAuthenticate(object p_sender)
	{
		m_connecting = false;
	}

	private void OnAuthError(object p_sender)
	{
		m_connecting = false;
		Raise(new XmppEvent(XmppEvent.Type.Disconnect));
	}

	private void OnError(object p_sender, Exception p_exception)
	{
		m_connecting = false;
		Raise(new XmppEvent(XmppEvent.Type.Disconnect));
	}

	private void OnDisconnect(object p_sender)
	{
		m_connecting = false;
		Raise(new XmppEvent(XmppEvent.Type.Disconnect));
	}

	/// <summary>
	/// The roster is in: the player shows himself available, with no status text yet (his own
	/// presence comes back and XmppController answers it with his full status).
	/// </summary>
	private void OnRosterEnd(object p_sender)
	{
		Raise(new XmppEvent(XmppEvent.Type.RosterEnd));
		m_client.Presence(PresenceType.available, null);
	}

	private void OnPresence(object p_sender, Presence p_presence)
	{
		Raise(new XmppEvent(XmppEvent.Type.Presence, p_presence.From.User, p_presence.Type == PresenceType.available, p_presence.Status ?? string.Empty));
	}

	private void OnMessage(object p_sender, Message p_message)
	{
		Raise(new XmppEvent(XmppEvent.Type.Message, p_message.From.User, p_message.Body));
	}

	private void Raise(XmppEvent p_event)
	{
		if (onXmppEvent != null)
		{
			onXmppEvent(p_event);
		}
	}

	#endregion
}
