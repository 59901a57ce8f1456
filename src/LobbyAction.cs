/// <summary>
/// Byte-backed; RequestRooms is 0 and RequestUsers is 1.
/// </summary>
public enum LobbyAction : byte
{
	RequestRooms,
	RequestUsers
}
