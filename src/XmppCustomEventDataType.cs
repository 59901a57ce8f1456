/// <summary>
/// Byte tag for custom XMPP event data: None or InviteToParty.
/// </summary>
public enum XmppCustomEventDataType : byte
{
	None,
	InviteToParty
}
