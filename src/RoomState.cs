/// <summary>
/// Room status: waiting or playing.
/// </summary>
public enum RoomState
{
	WAITING,
	PLAYING
}
