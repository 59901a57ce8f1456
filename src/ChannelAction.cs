/// <summary>
/// Byte codes for chat channel actions, from RequestChannels = 0 to UpdateRoomFailed = 13.
/// </summary>
public enum ChannelAction : byte
{
	RequestChannels,
	CreateRoom,
	ListRooms,
	CreateRoomResponse,
	GlobalChat,
	PrivateChat,
	ListUsers,
	UserEnter,
	UserExit,
	ChangeUserState,
	UpdateRoomDetails,
	RoomCreated,
	RoomDestroyed,
	UpdateRoomFailed
}
