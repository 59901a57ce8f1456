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
	/// in, runs the login plugin ("LoginPlugin"), the clock plugin ("NT"), the platform data syncs of the login,
	/// the node controller's game requests ("BNC") and the game rooms with their game plugin. Everything runs on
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
		#endregion

		/// <summary>One connected client: its connection, and once logged in its player and room.</summary>
		private class Session
		{
			public ClientConnection Connection;
			/// <summary>The login name: the player's platform id; null until logged in.</summary>
			public string UserName;
			public Room Room;
			/// <summary>The player's id in its room.</summary>
			public int GameClientId;
			public bool Team;
			public bool Ready;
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
		}

		/// <summary>Stops listening and closes every open connection (the clients get a ConnectionClosedEvent).</summary>
		public void Stop()
		{
			ServerRegistry.Unregister(Host, Port);
			m_policyListener.Stop();
			foreach (Session l_session in new List<Session>(m_sessions.Values))
			{
				LeaveRoom(l_session);
				l_session.Connection.Close();
			}
			m_sessions.Clear();
		}
		#endregion

		#region IServerStandIn
		public void OnConnect(ClientConnection p_connection)
		{
			m_sessions[p_connection] = new Session { Connection = p_connection };
		}

		public void OnDisconnect(ClientConnection p_connection)
		{
			Session l_session;
			if (m_sessions.TryGetValue(p_connection, out l_session))
			{
				LeaveRoom(l_session);
				m_sessions.Remove(p_connection);
			}
		}

		/// <summary>
		/// A login first; then plugin requests go to their plugin by name, and room requests to the rooms. Requests
		/// of a client not logged in are answered with nothing.
		/// </summary>
		public void OnRequest(ClientConnection p_connection, EsRequest p_request)
		{
			Session l_session = m_sessions[p_connection];
			if (p_request is LoginRequest)
			{
				Login(l_session, (LoginRequest)p_request);
				return;
			}
			if (l_session.UserName == null)
			{
				return;
			}

			if (p_request is LeaveRoomRequest)
			{
				LeaveRoom(l_session);
				return;
			}

			PluginRequest l_request = p_request as PluginRequest;
			if (l_request == null)
			{
				return;
			}
			m_pluginRequests.Add(l_request);
			switch (l_request.PluginName)
			{
				case LOGIN_PLUGIN:
					LoginPluginRequest(l_session, l_request.Parameters);
					break;
				case CLOCK_PLUGIN:
					ClockRequest(l_session, l_request.Parameters);
					break;
				case PLAYER_UPDATE_PLUGIN:
					PlatformRequest(l_session, l_request.Parameters);
					break;
				case NODE_CONTROLLER_PLUGIN:
					NodeControllerRequest(l_session, l_request.Parameters);
					break;
				default:
					if (l_session.Room != null && l_request.RoomId == l_session.Room.Id && l_request.PluginName == l_session.Room.PluginName)
					{
						GamePluginRequest(l_session, l_request.Parameters);
					}
					break;
			}
		}
		#endregion

		#region Clock plugin
		/// <summary>
		/// A time request (no parameters) is answered with the server time in milliseconds since 1970 under "k";
		/// a ping report ("2") is kept.
		/// </summary>
		private void ClockRequest(Session p_session, EsObject p_data)
		{
			if (p_data.variableExists("2"))
			{
				p_session.Ping = p_data.getFloat("2");
				return;
			}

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
