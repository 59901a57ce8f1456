// Stand-in for the game engine's scripting API (UnityEngine): Security, the socket policy prefetch.
using System;
using System.Net.Sockets;
using System.Text;

namespace UnityEngine
{
	/// <summary>Socket security: asks a server for its socket policy before the game connects to it.</summary>
	public static class Security
	{
		/// <summary>
		/// Opens a TCP connection to p_ip:p_atPort, sends "&lt;policy-file-request/&gt;\0" and returns true if any
		/// reply comes back within p_timeout milliseconds, false otherwise (no server, refused, silent).
		/// </summary>
		public static bool PrefetchSocketPolicy(string p_ip, int p_atPort, int p_timeout)
		{
			try
			{
				using (TcpClient l_client = new TcpClient())
				{
					DateTime l_deadline = DateTime.UtcNow.AddMilliseconds(p_timeout);
					if (!l_client.ConnectAsync(p_ip, p_atPort).Wait(p_timeout))
					{
						return false;
					}
					int l_left = (int)Math.Max(1.0, (l_deadline - DateTime.UtcNow).TotalMilliseconds);
					NetworkStream l_stream = l_client.GetStream();
					byte[] l_request = Encoding.ASCII.GetBytes("<policy-file-request/>\0");
					l_stream.Write(l_request, 0, l_request.Length);
					l_client.ReceiveTimeout = l_left;
					byte[] l_reply = new byte[1024];
					return l_stream.Read(l_reply, 0, l_reply.Length) > 0;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
