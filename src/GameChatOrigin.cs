/// <summary>
/// Source of a game chat line: none, server, MFA, Smokes or error.
/// </summary>
public enum GameChatOrigin
{
	None,
	Server,
	MFA,
	Smokes,
	Error
}
