// Stand-in for the game engine's scripting API (UnityEngine): WWWForm, form fields for a POST made by WWW.
using System.Net;
using System.Text;

namespace UnityEngine
{
	/// <summary>Form fields to POST with WWW, sent as application/x-www-form-urlencoded.</summary>
	public class WWWForm
	{
		private StringBuilder m_body = new StringBuilder();

		/// <summary>Adds a field (name and value URL-encoded, UTF-8).</summary>
		public void AddField(string p_fieldName, string p_value)
		{
			if (m_body.Length > 0)
			{
				m_body.Append('&');
			}
			m_body.Append(WebUtility.UrlEncode(p_fieldName)).Append('=').Append(WebUtility.UrlEncode(p_value ?? ""));
		}

		/// <summary>The encoded body.</summary>
		internal byte[] Data
		{
			get { return Encoding.UTF8.GetBytes(m_body.ToString()); }
		}

		internal const string ContentType = "application/x-www-form-urlencoded";
	}
}
