// Stand-in for the jabber-net XMPP library: JID, an XMPP address (user@server/resource).
namespace jabber
{
	/// <summary>
	/// An XMPP address "user@server/resource"; user and resource may be missing (null).
	/// Two JIDs are equal when their full text is equal.
	/// </summary>
	public class JID
	{
		public JID(string p_jid)
		{
			string rest = p_jid;
			int slash = rest.IndexOf('/');
			if (slash >= 0)
			{
				Resource = rest.Substring(slash + 1);
				rest = rest.Substring(0, slash);
			}
			int at = rest.IndexOf('@');
			if (at >= 0)
			{
				User = rest.Substring(0, at);
				rest = rest.Substring(at + 1);
			}
			Server = rest;
		}

		public JID(string p_user, string p_server, string p_resource)
		{
			User = p_user;
			Server = p_server;
			Resource = p_resource;
		}

		public string User { get; private set; }

		public string Server { get; private set; }

		public string Resource { get; private set; }

		/// <summary>
		/// "user@server" (or "server" when there is no user), without the resource.
		/// </summary>
		public string Bare
		{
			get { return string.IsNullOrEmpty(User) ? Server : User + "@" + Server; }
		}

		public override string ToString()
		{
			return string.IsNullOrEmpty(Resource) ? Bare : Bare + "/" + Resource;
		}

		public override bool Equals(object p_other)
		{
			JID other = p_other as JID;
			return other != null && other.ToString() == ToString();
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}
	}
}
