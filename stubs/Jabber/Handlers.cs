// Stand-in for the jabber-net XMPP library: the bedrock event handler delegates its events use.
using System;

namespace bedrock
{
	/// <summary>
	/// Handler for events that carry only their sender.
	/// </summary>
	public delegate void ObjectHandler(object p_sender);

	/// <summary>
	/// Handler for error events.
	/// </summary>
	public delegate void ExceptionHandler(object p_sender, Exception p_exception);
}
