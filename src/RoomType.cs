/// <summary>
/// Room categories: all, public, private, clan and event.
/// </summary>
public enum RoomType
{
	ALL,
	PUBLIC,
	PRIVATE,
	CLAN,
	EVENT
}
