// Stand-in for the platform web service ("rapi"): the HTTP server on a loopback port (the host's handle: Start, Stop,
// the address, and the telemetry events it was sent).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace Platform
{
	/// <summary>
	/// The platform web service, answering the client's "rapi" calls over HTTP on http://127.0.0.1:&lt;port&gt;/.
	/// Players, friendships and social network friends start from Data/platform.txt beside the stand-in's
	/// assembly and then live in memory, changed by the calls; noted events and logs are kept in memory too.
	/// Calls are answered one at a time on a thread of the server's own; a call the service fails on is answered 500.
	/// </summary>
	public class PlatformServer
	{
		private PlatformServices m_services;
		private HttpListener m_listener;
		private Thread m_thread;

		/// <summary>
		/// Reads the seed data (Platform/Data/platform.txt under the application's folder).
		/// </summary>
		public PlatformServer()
		{
			m_services = new PlatformServices(PlatformData.Load(Path.Combine(AppContext.BaseDirectory, "Platform", "Data", "platform.txt")));
		}

		/// <summary>
		/// The base address the client puts before its service paths (launch data platformUrl/telemetryUrl), e.g.
		/// http://127.0.0.1:8123; null while stopped.
		/// </summary>
		public string Url { get; private set; }

		/// <summary>
		/// The fields of every /rapiEvent/noteEvent call answered, oldest first.
		/// </summary>
		public List<Dictionary<string, string>> NotedEvents
		{
			get
			{
				lock (m_services)
				{
					return new List<Dictionary<string, string>>(m_services.NotedEvents);
				}
			}
		}

		/// <summary>
		/// The fields of every /rapiLog/noteLog call answered, oldest first.
		/// </summary>
		public List<Dictionary<string, string>> NotedLogs
		{
			get
			{
				lock (m_services)
				{
					return new List<Dictionary<string, string>>(m_services.NotedLogs);
				}
			}
		}

		/// <summary>
		/// Starts answering on http://127.0.0.1:p_port/. The state the calls changed is kept across Stop and Start.
		/// </summary>
		public void Start(int p_port)
		{
			m_listener = new HttpListener();
			m_listener.Prefixes.Add("http://127.0.0.1:" + p_port + "/");
			m_listener.Start();
			Url = "http://127.0.0.1:" + p_port;

			m_thread = new Thread(Serve);
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		/// <summary>
		/// Stops answering; calls made afterwards fail to connect.
		/// </summary>
		public void Stop()
		{
			m_listener.Close();
			m_thread.Join();
			Url = null;
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = m_listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				catch (InvalidOperationException)
				{
					return;
				}
				Answer(context);
			}
		}

		private void Answer(HttpListenerContext p_context)
		{
			HttpListenerRequest request = p_context.Request;
			PlatformReply reply;
			try
			{
				lock (m_services)
				{
					reply = m_services.Answer(request.HttpMethod, request.Url.AbsolutePath, ReadFields(request));
				}
			}
			catch (Exception ex)
			{
				reply = PlatformServices.Error(500, ex.Message);
			}

			byte[] body = reply.Image != null ? reply.Image : Encoding.UTF8.GetBytes(reply.Body.ToJsonString());
			HttpListenerResponse response = p_context.Response;
			response.StatusCode = reply.Status;
			response.ContentType = reply.Image != null ? "image/png" : "application/json; charset=utf-8";
			response.ContentLength64 = body.Length;
			try
			{
				response.OutputStream.Write(body, 0, body.Length);
				response.Close();
			}
			catch (HttpListenerException)
			{
				// The caller went away before the reply; nothing to answer.
			}
		}

		/// <summary>
		/// The query string's fields, then those of a form body (a body field wins over a query field of the
		/// same name).
		/// </summary>
		private static Dictionary<string, string> ReadFields(HttpListenerRequest p_request)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			AddFields(fields, HttpUtility.ParseQueryString(p_request.Url.Query));

			if (p_request.HasEntityBody && p_request.ContentType != null &&
			    p_request.ContentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
			{
				using (StreamReader reader = new StreamReader(p_request.InputStream, Encoding.UTF8))
				{
					AddFields(fields, HttpUtility.ParseQueryString(reader.ReadToEnd()));
				}
			}
			return fields;
		}

		private static void AddFields(Dictionary<string, string> p_fields, NameValueCollection p_values)
		{
			foreach (string name in p_values.AllKeys)
			{
				if (name != null)
				{
					p_fields[name] = p_values[name];
				}
			}
		}
	}
}
