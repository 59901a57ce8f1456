// Stand-in for the game server (ElectroServer 5 with the game's plugins): the socket policy listener, the TCP port the
// web player asks for its cross-domain policy before it connects.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Answers "&lt;policy-file-request/&gt;\0" with a policy that lets clients of any domain connect to this port,
	/// then closes the connection. Runs on a thread of its own.
	/// </summary>
	internal class PolicyListener
	{
		private const string REQUEST = "<policy-file-request/>";

		private readonly TcpListener m_listener;
		private readonly Thread m_thread;

		/// <summary>Listens on p_host:p_port (port 0 picks a free one); "localhost" means the loopback address.</summary>
		public PolicyListener(string p_host, int p_port)
		{
			IPAddress l_address;
			if (!IPAddress.TryParse(p_host, out l_address))
			{
				l_address = IPAddress.Loopback;
			}
			m_listener = new TcpListener(l_address, p_port);
			// The port is taken again by the next server even while connections it closed still wait out their time.
			m_listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;

			m_thread = new Thread(Run);
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		public int Port { get; private set; }

		public void Stop()
		{
			m_listener.Stop();
			m_thread.Join();
		}

		private void Run()
		{
			while (true)
			{
				TcpClient l_client;
				try
				{
					l_client = m_listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					// Stopped: the listener no longer accepts.
					return;
				}

				using (l_client)
				{
					try
					{
						Answer(l_client.GetStream());
					}
					catch (Exception)
					{
						// A client that went away before the answer needs none.
					}
				}
			}
		}

		/// <summary>Reads up to the terminating zero byte; answers only a policy request.</summary>
		private void Answer(NetworkStream p_stream)
		{
			p_stream.ReadTimeout = 5000;
			StringBuilder l_request = new StringBuilder();
			int l_byte;
			while ((l_byte = p_stream.ReadByte()) > 0)
			{
				l_request.Append((char)l_byte);
			}
			if (l_request.ToString() != REQUEST)
			{
				return;
			}

			string l_policy = "<?xml version=\"1.0\"?><cross-domain-policy><allow-access-from domain=\"*\" to-ports=\"" + Port + "\"/></cross-domain-policy>\0";
			byte[] l_bytes = Encoding.ASCII.GetBytes(l_policy);
			p_stream.Write(l_bytes, 0, l_bytes.Length);
		}
	}
}
