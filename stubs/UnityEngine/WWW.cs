// Stand-in for the game engine's scripting API (UnityEngine): WWW, a download made at once (http(s):// over HttpClient, file:// from disk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
	/// <summary>
	/// Downloads a URL. The request is made synchronously in the constructor, so a WWW is done as soon as it
	/// exists: http:// and https:// by an HTTP GET (a POST with a WWWForm), file:// by reading the file. error is set (and the WWW
	/// holds what the server sent, or nothing) for a non-2xx status, an unreachable host or a missing file.
	/// </summary>
	public class WWW : IDisposable
	{
		private static readonly HttpClient s_client = new HttpClient();

		private string m_url;
		private byte[] m_bytes = new byte[0];
		private string m_error;
		private Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
		private AssetBundle m_assetBundle;

		/// <summary>GET (or read, for file://) the URL.</summary>
		public WWW(string p_url)
		{
			m_url = p_url;
			Fetch(null);
		}

		/// <summary>POST the form's fields to the URL (a file:// URL is just read).</summary>
		public WWW(string p_url, WWWForm p_form)
		{
			m_url = p_url;
			Fetch(p_form);
		}

		/// <summary>
		/// Gives the URL's content from the versioned cache when this version was fetched before, else downloads it
		/// and records it in Caching under the version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string p_url, int p_version)
		{
			byte[] l_cached;
			if (Caching.TryGet(p_url, p_version, out l_cached))
			{
				return new WWW(p_url, l_cached);
			}
			WWW l_www = new WWW(p_url);
			if (l_www.m_error == null)
			{
				Caching.Store(p_url, p_version, l_www.m_bytes);
			}
			return l_www;
		}

		private WWW(string p_url, byte[] p_cachedBytes)
		{
			m_url = p_url;
			m_bytes = p_cachedBytes;
		}

		#region Results

		/// <summary>Always true: the request is made in the constructor.</summary>
		public bool isDone
		{
			get { return true; }
		}

		/// <summary>Always 1: the request is made in the constructor.</summary>
		public float progress
		{
			get { return 1f; }
		}

		/// <summary>Null on success, else what went wrong (e.g. "404 Not Found").</summary>
		public string error
		{
			get { return m_error; }
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		/// <summary>The bytes as UTF-8 text.</summary>
		public string text
		{
			get { return TextAsset.DecodeText(m_bytes); }
		}

		/// <summary>The HTTP response headers, names in upper case, plus "STATUS" (the status line); empty for file://.</summary>
		public Dictionary<string, string> responseHeaders
		{
			get { return m_responseHeaders; }
		}

		/// <summary>A new blank texture of the downloaded image's size (2x2 when the size cannot be told).</summary>
		public Texture2D texture
		{
			get { return Texture2D.FromImageBytes(m_bytes); }
		}

		/// <summary>A bundle over the downloaded file, null when the download failed.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (m_error != null)
				{
					return null;
				}
				if (m_assetBundle == null)
				{
					m_assetBundle = new AssetBundle(Path.GetFileNameWithoutExtension(UrlPath(m_url)), m_bytes);
				}
				return m_assetBundle;
			}
		}

		/// <summary>Frees the downloaded data.</summary>
		public void Dispose()
		{
			m_bytes = new byte[0];
			m_responseHeaders = new Dictionary<string, string>();
		}

		#endregion

		#region Fetching

		private void Fetch(WWWForm p_form)
		{
			if (m_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				FetchHttp(p_form);
			}
			else if (m_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				FetchFile();
			}
			else
			{
				m_error = "Unsupported URL: " + m_url;
			}
		}

		private void FetchHttp(WWWForm p_form)
		{
			try
			{
				using (HttpRequestMessage l_request = new HttpRequestMessage(p_form == null ? HttpMethod.Get : HttpMethod.Post, m_url))
				{
					if (p_form != null)
					{
						l_request.Content = new ByteArrayContent(p_form.Data);
						l_request.Content.Headers.ContentType = new MediaTypeHeaderValue(WWWForm.ContentType);
					}
					Send(l_request);
				}
			}
			catch (Exception l_exception)
			{
				m_error = l_exception.Message;
				m_bytes = new byte[0];
			}
		}

		private void Send(HttpRequestMessage p_request)
		{
			using (HttpResponseMessage l_response = s_client.Send(p_request))
			{
				m_responseHeaders["STATUS"] = "HTTP/" + l_response.Version + " " + (int)l_response.StatusCode + " " + l_response.ReasonPhrase;
				foreach (KeyValuePair<string, IEnumerable<string>> l_header in l_response.Headers)
				{
					m_responseHeaders[l_header.Key.ToUpperInvariant()] = string.Join(", ", l_header.Value);
				}
				foreach (KeyValuePair<string, IEnumerable<string>> l_header in l_response.Content.Headers)
				{
					m_responseHeaders[l_header.Key.ToUpperInvariant()] = string.Join(", ", l_header.Value);
				}
				using (MemoryStream l_buffer = new MemoryStream())
				{
					l_response.Content.ReadAsStream().CopyTo(l_buffer);
					m_bytes = l_buffer.ToArray();
				}
				if (!l_response.IsSuccessStatusCode)
				{
					m_error = (int)l_response.StatusCode + " " + l_response.ReasonPhrase;
				}
			}
		}

		private void FetchFile()
		{
			string l_path = UrlPath(m_url);
			try
			{
				m_bytes = File.ReadAllBytes(l_path);
			}
			catch (Exception)
			{
				m_error = "Couldn't open file " + l_path;
			}
		}

		/// <summary>The path part of a URL (for file:// the local file path, unescaped).</summary>
		private static string UrlPath(string p_url)
		{
			string l_path = p_url;
			int l_query = l_path.IndexOf('?');
			if (l_query >= 0)
			{
				l_path = l_path.Substring(0, l_query);
			}
			if (l_path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				l_path = l_path.Substring("file://".Length);
				if (l_path.StartsWith("localhost/", StringComparison.OrdinalIgnoreCase))
				{
					l_path = l_path.Substring("localhost".Length);
				}
				// file:///C:/dir -> C:/dir on Windows.
				if (l_path.Length > 2 && l_path[0] == '/' && l_path[2] == ':')
				{
					l_path = l_path.Substring(1);
				}
			}
			return Uri.UnescapeDataString(l_path);
		}

		#endregion
	}
}
