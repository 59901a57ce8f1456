// Stand-in for the ElectroServer 5 client API (Electrotank.Electroserver5.Core): Server and AvailableConnection, where the engine connects to.
using System.Collections.Generic;

namespace Electrotank.Electroserver5.Core
{
	/// <summary>A server the engine may connect to, with the addresses it can be reached at.</summary>
	public class Server
	{
		private readonly string m_id;
		private readonly List<AvailableConnection> m_availableConnections = new List<AvailableConnection>();

		public Server(string p_id)
		{
			m_id = p_id;
		}

		public void AddAvailableConnection(AvailableConnection p_connection)
		{
			m_availableConnections.Add(p_connection);
		}

		internal string Id
		{
			get { return m_id; }
		}

		internal List<AvailableConnection> AvailableConnections
		{
			get { return m_availableConnections; }
		}
	}

	/// <summary>One address of a server: host, port and transport.</summary>
	public class AvailableConnection
	{
		public enum TransportType
		{
			BinaryTCP,
		}

		private readonly string m_host;
		private readonly int m_port;

		/// <summary>p_transport is not kept: the stand-in has one transport, in-process.</summary>
		public AvailableConnection(string p_host, int p_port, TransportType p_transport)
		{
			m_host = p_host;
			m_port = p_port;
		}

		internal string Host
		{
			get { return m_host; }
		}

		internal int Port
		{
			get { return m_port; }
		}
	}
}
