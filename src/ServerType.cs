/// <summary>
/// Server kinds: all, regular, clan, event, tutorial and chat.
/// </summary>
public enum ServerType
{
	AllServers,
	RegularServer,
	ClanServer,
	EventServer,
	TutorialServer,
	ChatServer
}
