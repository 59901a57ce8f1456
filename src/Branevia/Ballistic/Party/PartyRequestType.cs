/*
 * Byte-sized party request codes; the order differs from PartyEventType, so CREATE is 1 here but 9
 * there.
 */
namespace Branevia.Ballistic.Party
{
	public enum PartyRequestType : byte
	{
		NONE,
		CREATE,
		DISBAND,
		INVITE,
		ACCEPT,
		REJECT,
		LEAVE,
		READY,
		KICK,
		START,
		UPDATE_INFO,
		NOT_READY
	}
}
