/// <summary>
/// Byte codes for room actions, from CHAT = 0 to REQUEST_ROOM_PASSWORD = 5.
/// </summary>
public enum NetworkRoomAction : byte
{
	CHAT,
	GET_USER_LIST,
	ROOM_PASSWORD,
	JOINED_ROOM,
	JOIN_ROOM_FAILED,
	REQUEST_ROOM_PASSWORD
}
