using com.branevia.platform.rapi;

/// <summary>
/// One private chat message in a conversation with a friend. Sender is the friend the
/// conversation is with, also for the player's own messages (IsMine).
/// </summary>
public class XmppMessage
{
	public XmppMessage(RumAccount p_sender, XmppCustomMessage p_message, bool p_isMine)
	{
		Sender = p_sender;
		Message = p_message;
		IsMine = p_isMine;
	}

	public RumAccount Sender { get; private set; }

	public XmppCustomMessage Message { get; private set; }

	public bool IsMine { get; private set; }

	/// <summary>
	/// False until MarkRead; unread messages count in the unread badges.
	/// </summary>
	public bool Read { get; private set; }

	public void MarkRead()
	{
		Read = true;
	}
}
