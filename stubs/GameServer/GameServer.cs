// Stand-in for the game server (ElectroServer 5 with the game's plugins): the server, its address and sessions, and
// the routing of the client's requests to the plugins (the host's handle: Start, Stop, the data it serves).
using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.StandIn;

namespace GameServer
{
	/// <summary>
	/// The game server as the client's ElectroServer engine reaches it: registered in the stand-in transport at a
	/// loopback host:port, with the socket policy answered on a TCP listener at the same address. It logs players
	/// in, runs the login plugin ("LoginPlugin", with its login queue), the clock plugin ("NT"), the platform actions ("U"), the
	/// connection manager ("Z"), the node controller's matchmaking ("BNC"), the game rooms ("MMM") with the game
	/// plugin of their mode (T, F, A, C, P) and room chat, and the party plugins ("PTY", "PTC"). Everything runs on
	/// the client's thread, inside the engine's calls; the answers wait in the client's queue until it dispatches.
	/// </summary>
	public partial class EsGameServer : IServerStandIn
	{
		#region Plugin names
		private const string LOGIN_PLUGIN = "LoginPlugin";
		private const string CLOCK_PLUGIN = "NT";
		private const string PLAYER_UPDATE_PLUGIN = "U";
		private const string NODE_CONTROLLER_PLUGIN = "BNC";
		private const string ROOM_PLUGIN = "MMM";
		private const string CONNECTION_MANAGER_PLUGIN = "Z";
		private const string PARTY_MANAGER_PLUGIN = "PTY";
		private const string PARTY_CONTROLLER_PLUGIN = "PTC";
		#endregion

		/// <summary>
		/// One connected client: its connection, and once logged in its player (its room and match state: Rooms.cs
		/// and GamePlugin.cs, its party: Party.cs).
		/// </summary>
		private partial class Session
		{
			public ClientConnection Connection;
			/// <summary>The login name: the player's platform id; null until logged in.</summary>
			public string UserName;
			public float Ping;
		}

		private readonly Dictionary<ClientConnection, Session> m_sessions = new Dictionary<ClientConnection, Session>();
		private readonly List<PluginRequest> m_pluginRequests = new List<PluginRequest>();
		private PolicyListener m_policyListener;

		#region Host API
		public string Host { get; private set; }

		/// <summary>The port it listens on (the one picked when Start was given 0).</summary>
		public int Port { get; private set; }

		/// <summary>
		/// The settings the settings sync sends: EsObjects in the shape the client's settings mapper reads ("a" the
		/// setting type). The first ServerMapInfo setting's map list also says which maps and modes games have.
		/// </summary>
		public List<EsObject> Settings { get; } = new List<EsObject>();

		/// <summary>The game items (catalog) the game item sync sends.</summary>
		public List<EsObject> GameItems { get; } = new List<EsObject>();

		/// <summary>The config items the config item sync sends.</summary>
		public List<EsObject> ConfigItems { get; } = new List<EsObject>();

		/// <summary>Every plugin request received, in order (copies, as they arrived).</summary>
		public IList<PluginRequest> PluginRequests
		{
			get { return m_pluginRequests; }
		}

		/// <summary>Sends a player logged in here a notice of the server: a private message with no sender.</summary>
		public void SendServerMessage(string p_player, string p_message)
		{
			foreach (Session l_session in m_sessions.Values)
			{
				if (l_session.UserName == p_player)
				{
					l_session.Connection.Push(new PrivateMessageEvent { UserName = string.Empty, Message = p_message });
				}
			}
		}

		/// <summary>
		/// Listens on p_host:p_port (a loopback address; port 0 picks a free one): answers socket policy requests
		/// there and makes the address reachable for the client's engine.
		/// </summary>
		public void Start(string p_host, int p_port)
		{
			m_policyListener = new PolicyListener(p_host, p_port);
			Host = p_host;
			Port = m_policyListener.Port;
			ServerRegistry.Register(Host, Port, this);
			m_cluster.Add(this);
		}

		/// <summary>Stops listening and closes every open connection (the clients get a ConnectionClosedEvent).</summary>
		public void Stop()
		{
			ServerRegistry.Unregister(Host, Port);
			m_cluster.Remove(this);
			m_policyListener.Stop();
			List<Session> l_sessions = new List<Session>(m_sessions.Values);
			m_sessions.Clear();
			foreach (Session l_session in l_sessions)
			{
				SessionGone(l_session);
				l_session.Connection.Close();
			}
		}
		#endregion

		#region IServerStandIn
		public void OnConnect(ClientConnection p_connection)
		{
			m_sessions[p_connection] = new Session { Connection = p_connection };
		}

		/// <summary>A client gone: it leaves its room, its party, the matchmaking queue and the login queue.</summary>
		public void OnDisconnect(ClientConnection p_connection)
		{
			Session l_session;
			if (m_sessions.TryGetValue(p_connection, out l_session))
			{
				m_sessions.Remove(p_connection);
				SessionGone(l_session);
				LoginQueueMoves(l_session);
			}
		}

		/// <summary>
		/// A login first; then plugin requests go to their plugin by name, and room requests (leave, chat) to the
		/// rooms. Requests of a client not logged in are answered with nothing. After each request (and on each dispatch
		/// of a client) the rooms' timed rules run (match time, captures, empty games, vote kicks), on the server's clock.
		/// </summary>
		public void OnRequest(ClientConnection p_connection, EsRequest p_request)
		{
			Session l_session = m_sessions[p_connection];
			if (p_request is LoginRequest)
			{
				bool l_wasLoggedIn = l_session.UserName != null;
				Login(l_session, (LoginRequest)p_request);
				if (!l_wasLoggedIn && l_session.UserName != null)
				{
					SendKeepAlive();
				}
				return;
			}
			if (l_session.UserName == null)
			{
				return;
			}

			if (p_request is LeaveRoomRequest)
			{
				LeaveRoomRequest l_leave = (LeaveRoomRequest)p_request;
				if (l_session.Room != null && l_leave.RoomId == l_session.Room.Id)
				{
					LeaveRoom(l_session);
				}
			}
			else if (p_request is PublicMessageRequest)
			{
				PublicMessage(l_session, (PublicMessageRequest)p_request);
			}
			else if (p_request is PluginRequest)
			{
				RoutePluginRequest(l_session, (PluginRequest)p_request);
			}
			UpdateRooms();
		}

		/// <summary>A client polls its messages: the rooms' timed rules run, as the server's time goes on between requests.</summary>
		public void OnDispatch(ClientConnection p_connection)
		{
			UpdateRooms();
		}
		#endregion

		#region Routing
		/// <summary>A plugin request goes to its plugin by name; a room-level plugin's only from a member of the room.</summary>
		private void RoutePluginRequest(Session p_session, PluginRequest p_request)
		{
			m_pluginRequests.Add(p_request);
			switch (p_request.PluginName)
			{
				case LOGIN_PLUGIN:
					LoginPluginRequest(p_session, p_request.Parameters);
					break;
				case CLOCK_PLUGIN:
					ClockRequest(p_session, p_request.Parameters);
					break;
				case PLAYER_UPDATE_PLUGIN:
					PlatformRequest(p_session, p_request.Parameters);
					break;
				case NODE_CONTROLLER_PLUGIN:
					NodeControllerRequest(p_session, p_request.Parameters);
					break;
				case CONNECTION_MANAGER_PLUGIN:
					ConnectionManagerRequest(p_session, p_request.Parameters);
					break;
				case PARTY_MANAGER_PLUGIN:
					PartyManagerRequest(p_session, p_request.Parameters);
					break;
				case PARTY_CONTROLLER_PLUGIN:
					if (p_session.Party != null && p_request.RoomId == p_session.Party.RoomId)
					{
						PartyControllerRequest(p_session, p_request.Parameters);
					}
					break;
				default:
					if (p_session.Room != null && p_request.RoomId == p_session.Room.Id && p_request.PluginName == p_session.Room.PluginName)
					{
						GamePluginRequest(p_session, p_request.Parameters);
					}
					break;
			}
		}
		#endregion

		#region Clock plugin
		/// <summary>
		/// Milliseconds the clock plugin takes to answer a time request, as a server far away would (0: at once). The
		/// client measures its ping on its own clock around the request, so its ping is then at least this. It is 1 ms
		/// at first, as no server answers at once: the client drops a round trip of 0 ms, and frames that come faster
		/// than the engine's would otherwise leave its clock without samples.
		/// </summary>
		public int ClockLatency { get; set; } = 1;

		/// <summary>
		/// A time request (no parameters) is answered, after ClockLatency, with the server time in milliseconds since
		/// 1970 under "k"; a ping report ("2") is kept.
		/// </summary>
		private void ClockRequest(Session p_session, EsObject p_data)
		{
			if (p_data.variableExists("2"))
			{
				p_session.Ping = p_data.getFloat("2");
				return;
			}

			System.Threading.Thread.Sleep(ClockLatency);
			EsObject l_answer = new EsObject();
			l_answer.setLong("k", ServerTime);
			Send(p_session, CLOCK_PLUGIN, l_answer);
		}

		private static long ServerTime
		{
			get { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds; }
		}
		#endregion

		private static void Send(Session p_session, string p_pluginName, EsObject p_data)
		{
			p_session.Connection.Push(new PluginMessageEvent { PluginName = p_pluginName, Parameters = p_data });
		}
	}
}
