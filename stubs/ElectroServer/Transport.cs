// Stand-in for the network between the ElectroServer 5 client (Electrotank.Electroserver5.*) and a game server: an in-process
// registry of server stand-ins by host:port. Not ES5 API; namespace Electrotank.Electroserver5.StandIn is the stand-in's own.
using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.Core;

namespace Electrotank.Electroserver5.StandIn
{
	/// <summary>
	/// A server stand-in, as seen by the client engine. All calls come synchronously on the client's
	/// thread: OnConnect inside EsEngine.Connect, OnRequest inside EsEngine.Send (with a copy of the
	/// request), OnDisconnect inside EsEngine.Close (only when the client closes; not after
	/// ClientConnection.Close), OnDispatch inside EsEngine.Dispatch (the server's own timers run
	/// there, as a server's time goes on whether its clients send anything or not).
	/// </summary>
	public interface IServerStandIn
	{
		void OnConnect(ClientConnection p_connection);
		void OnRequest(ClientConnection p_connection, EsRequest p_request);
		void OnDisconnect(ClientConnection p_connection);
		void OnDispatch(ClientConnection p_connection);
	}

	/// <summary>Server stand-ins by "host:port" (host compared without case). EsEngine.Connect looks them up here.</summary>
	public static class ServerRegistry
	{
		private static readonly Dictionary<string, IServerStandIn> m_servers = new Dictionary<string, IServerStandIn>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Makes p_server reachable at p_host:p_port (replacing what was there).</summary>
		public static void Register(string p_host, int p_port, IServerStandIn p_server)
		{
			m_servers[p_host + ":" + p_port] = p_server;
		}

		/// <summary>Later connections to p_host:p_port fail; open connections stay as they are.</summary>
		public static void Unregister(string p_host, int p_port)
		{
			m_servers.Remove(p_host + ":" + p_port);
		}

		/// <summary>Unregisters every server (tests call it first).</summary>
		public static void Clear()
		{
			m_servers.Clear();
		}

		internal static IServerStandIn Find(string p_host, int p_port)
		{
			IServerStandIn l_server;
			m_servers.TryGetValue(p_host + ":" + p_port, out l_server);
			return l_server;
		}
	}

	/// <summary>One client's connection, as the server stand-in holds it.</summary>
	public class ClientConnection
	{
		private readonly EsEngine m_engine;
		private readonly IServerStandIn m_server;
		private bool m_isOpen = true;

		internal ClientConnection(EsEngine p_engine, IServerStandIn p_server)
		{
			m_engine = p_engine;
			m_server = p_server;
		}

		/// <summary>False once either side closed the connection.</summary>
		public bool IsOpen
		{
			get { return m_isOpen; }
		}

		/// <summary>
		/// Puts a copy of a response or event into the client's queue (delivered on the client's next
		/// EsEngine.Dispatch). Dropped when the connection is closed.
		/// </summary>
		public void Push(EsMessage p_message)
		{
			if (m_isOpen)
			{
				m_engine.Receive(p_message.Copy());
			}
		}

		/// <summary>Closes the connection from the server side: the client gets a ConnectionClosedEvent (id 0).</summary>
		public void Close()
		{
			if (m_isOpen)
			{
				m_isOpen = false;
				m_engine.ServerClosed(this);
			}
		}

		internal IServerStandIn Server
		{
			get { return m_server; }
		}

		internal void MarkClosed()
		{
			m_isOpen = false;
		}
	}
}
