/// <summary>
/// Byte game mode IDs 0 to 8, plus Any = 254 and Invalid = 255.
/// </summary>
public enum GameModeType : byte
{
	TeamDeathMatch,
	Conquest,
	KingOfTheHill,
	Arena,
	FreeForAll,
	TugOfWar,
	AttackDefend,
	Escort,
	Sabotage,
	Any = 254,
	Invalid = 255
}
