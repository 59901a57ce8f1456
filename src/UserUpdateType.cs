/// <summary>
/// Room membership change: a user joined or left the room.
/// </summary>
public enum UserUpdateType
{
	UserJoinedRoom,
	UserLeftRoom
}
