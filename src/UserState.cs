/// <summary>
/// User status: idle, in a room, or playing.
/// </summary>
public enum UserState
{
	Idle,
	InRoom,
	Playing
}
