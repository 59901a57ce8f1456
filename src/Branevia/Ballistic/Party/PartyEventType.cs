/*
 * Byte-sized party event codes, numbered in declaration order from NONE = 0.
 */
namespace Branevia.Ballistic.Party
{
	public enum PartyEventType : byte
	{
		NONE,
		DISBAND,
		INVITE,
		ACCEPT,
		REJECT,
		LEAVE,
		READY,
		KICK,
		START,
		CREATE,
		UPDATE_INFO,
		NOT_READY,
		USER_LIST
	}
}
