/// <summary>
/// Routing codes of game mode messages: PlayerController goes under "a" and names the game plugin's
/// mode handler (the GAME_MODE_ACTION code), the others go under "g" and name the GameModeAction
/// the message carries.
/// </summary>
public enum NetworkCodes : byte
{
	RequestGameModeInfo = (byte)GameModeAction.RequestGameModeInfo,
	OnEnterCapture = (byte)GameModeAction.StartPointCapture,
	OnExitCapture = (byte)GameModeAction.EndPointCapture,
	OnObjectiveCaptured = (byte)GameModeAction.CompletePointCapture,
	PlayerController = (byte)NetworkGameAction.GAME_MODE_ACTION
}
