/// <summary>
/// Byte codes for game mode messages, numbered 0 to 11 in order, with Invalid fixed at 255.
/// </summary>
public enum GameModeAction : byte
{
	RequestGameModeInfo,
	GameModeStart,
	GameModeEnd,
	GameModeRestart,
	InvalidSpawn,
	InvalidHit,
	InvalidKill,
	StartPointCapture,
	EndPointCapture,
	CompletePointCapture,
	UpdateGameMode,
	GameModeEmptyGame,
	Invalid = 255
}
