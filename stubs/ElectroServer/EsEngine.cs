// Stand-in for the ElectroServer 5 client API (Electrotank.Electroserver5.Core): EsEngine, the connection, the outgoing requests and the incoming message queue.
using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.StandIn;

namespace Electrotank.Electroserver5.Core
{
	/// <summary>
	/// Connects to the first address of the first added server through the stand-in transport
	/// (ServerRegistry), sends requests to that server (handled at once, inside Send) and delivers the
	/// server's messages to the C# events: with Queueing External they wait until Dispatch(), otherwise
	/// they are delivered as they arrive. Single-threaded.
	/// </summary>
	public class EsEngine
	{
		public enum QueueDispatchType
		{
			/// <summary>Messages are delivered as they arrive.</summary>
			Internal,
			/// <summary>Messages wait in the queue until Dispatch() is called.</summary>
			External,
		}

		private readonly List<Server> m_servers = new List<Server>();
		private readonly Queue<EsMessage> m_queue = new Queue<EsMessage>();
		private ClientConnection m_connection;

		#region Events
		public event Action<ConnectionAttemptResponse> ConnectionAttemptResponse;
		public event Action<ConnectionResponse> ConnectionResponse;
		public event Action<LoginResponse> LoginResponse;
		public event Action<ConnectionClosedEvent> ConnectionClosedEvent;
		public event Action<GenericErrorResponse> GenericErrorResponse;
		public event Action<PluginMessageEvent> PluginMessageEvent;
		public event Action<PublicMessageEvent> PublicMessageEvent;
		public event Action<PrivateMessageEvent> PrivateMessageEvent;
		public event Action<UserVariableUpdateEvent> UserVariableUpdateEvent;
		public event Action<JoinRoomEvent> JoinRoomEvent;
		public event Action<LeaveRoomEvent> LeaveRoomEvent;
		public event Action<UserEvictedFromRoomEvent> UserEvictedFromRoomEvent;
		#endregion

		#region Servers and connection
		public QueueDispatchType Queueing { get; set; }

		public List<Server> Servers
		{
			get { return m_servers; }
		}

		public void AddServer(Server p_server)
		{
			m_servers.Add(p_server);
		}

		public void RemoveServer(Server p_server)
		{
			m_servers.Remove(p_server);
		}

		/// <summary>
		/// Connects to the first address of the first added server. If a server stand-in is registered
		/// there: ConnectionAttemptResponse (successful, id 0) and ConnectionResponse (successful) are
		/// queued and the server is told of the connection; otherwise a failed ConnectionAttemptResponse
		/// is queued.
		/// </summary>
		public void Connect()
		{
			Server l_server = m_servers[0];
			AvailableConnection l_address = l_server.AvailableConnections[0];
			IServerStandIn l_standIn = ServerRegistry.Find(l_address.Host, l_address.Port);
			if (l_standIn == null)
			{
				Receive(new ConnectionAttemptResponse
				{
					Successful = false,
					ConnectionId = 0,
					Error = "Server \"" + l_server.Id + "\": nothing listens at " + l_address.Host + ":" + l_address.Port + "."
				});
				return;
			}

			m_connection = new ClientConnection(this, l_standIn);
			Receive(new ConnectionAttemptResponse { Successful = true, ConnectionId = 0 });
			Receive(new ConnectionResponse { Successful = true });
			l_standIn.OnConnect(m_connection);
		}

		/// <summary>Closes the connection: the server is told, and messages not yet delivered are dropped.</summary>
		public void Close()
		{
			ClientConnection l_connection = m_connection;
			m_connection = null;
			m_queue.Clear();
			if (l_connection != null && l_connection.IsOpen)
			{
				l_connection.MarkClosed();
				l_connection.Server.OnDisconnect(l_connection);
			}
		}

		/// <summary>Hands a copy of the request to the server, which handles it at once. Dropped when not connected.</summary>
		public void Send(EsRequest p_request)
		{
			if (m_connection == null || !m_connection.IsOpen)
			{
				return;
			}
			m_connection.Server.OnRequest(m_connection, (EsRequest)p_request.Copy());
		}
		#endregion

		#region Delivery
		/// <summary>
		/// Lets the server run its timers first, then delivers the messages queued before this call, in order (messages
		/// queued meanwhile wait for the next call).
		/// </summary>
		public void Dispatch()
		{
			if (m_connection != null && m_connection.IsOpen)
			{
				m_connection.Server.OnDispatch(m_connection);
			}
			int l_count = m_queue.Count;
			for (int i = 0; i < l_count && m_queue.Count > 0; i++)
			{
				Deliver(m_queue.Dequeue());
			}
		}

		/// <summary>Takes a message from the connection: queued, or with Internal queueing delivered at once.</summary>
		internal void Receive(EsMessage p_message)
		{
			if (Queueing == QueueDispatchType.External)
			{
				m_queue.Enqueue(p_message);
			}
			else
			{
				Deliver(p_message);
			}
		}

		/// <summary>The server closed the connection: the client gets a ConnectionClosedEvent.</summary>
		internal void ServerClosed(ClientConnection p_connection)
		{
			if (m_connection == p_connection)
			{
				m_connection = null;
			}
			Receive(new Api.ConnectionClosedEvent { ConnectionId = 0 });
		}

		private void Deliver(EsMessage p_message)
		{
			switch (p_message)
			{
				case Api.ConnectionAttemptResponse l_message: ConnectionAttemptResponse?.Invoke(l_message); break;
				case Api.ConnectionResponse l_message: ConnectionResponse?.Invoke(l_message); break;
				case Api.LoginResponse l_message: LoginResponse?.Invoke(l_message); break;
				case Api.ConnectionClosedEvent l_message: ConnectionClosedEvent?.Invoke(l_message); break;
				case Api.GenericErrorResponse l_message: GenericErrorResponse?.Invoke(l_message); break;
				case Api.PluginMessageEvent l_message: PluginMessageEvent?.Invoke(l_message); break;
				case Api.PublicMessageEvent l_message: PublicMessageEvent?.Invoke(l_message); break;
				case Api.PrivateMessageEvent l_message: PrivateMessageEvent?.Invoke(l_message); break;
				case Api.UserVariableUpdateEvent l_message: UserVariableUpdateEvent?.Invoke(l_message); break;
				case Api.JoinRoomEvent l_message: JoinRoomEvent?.Invoke(l_message); break;
				case Api.LeaveRoomEvent l_message: LeaveRoomEvent?.Invoke(l_message); break;
				case Api.UserEvictedFromRoomEvent l_message: UserEvictedFromRoomEvent?.Invoke(l_message); break;
				default: throw new ArgumentException("The client receives no " + p_message.GetType().Name + ".");
			}
		}
		#endregion
	}
}
