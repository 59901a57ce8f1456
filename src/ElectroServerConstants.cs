/*
 * Holds plugin names used for server requests and picks the game-controller plugin name for the
 * current game mode. GameControllerPluginName is null until SetGameMode has been called once.
 */
using System;
public class ElectroServerConstants
{
    private const string AnnihilationPluginName = "T";
    private const string FreeForAllPluginName = "F";
    private const string ArenaPluginName = "A";
	private const string ConquestPluginName = "C";
	private const string PowerStrugglePluginName = "P";
	
	public const string BallisticNodeControllerPluginName = "BNC";

    /// <summary>
    /// Static, so every reader sees the value from the most recent SetGameMode call.
    /// </summary>
    public static string GameControllerPluginName;

    public const string ConnectionManagerPluginName = "Z";
    public const string Action = "a";
    public const string TimePluginName = "NT";
    
    public const string PlayerUpdatePluginName = "U";

    public const string SPAWN_INVINCIBLE_TIME = "it";

	public const string Console = "CON";

    // Party Request Type Constants
    public const string PartyController = "PTC";
    public const string PartyManager = "PTY";

    public static void SetGameMode(GameModeType gameMode)
    {
        // Example: SetGameMode(GameModeType.KingOfTheHill) stores PowerStrugglePluginName, "P", as
        // the game-controller plugin name.
        switch (gameMode)
        {
            case GameModeType.TeamDeathMatch:
                GameControllerPluginName = AnnihilationPluginName;
                break;
            case GameModeType.FreeForAll:
                GameControllerPluginName = FreeForAllPluginName;
                break;
            case GameModeType.Arena:
                GameControllerPluginName = ArenaPluginName;
                break;
			case GameModeType.Conquest:
                GameControllerPluginName = ConquestPluginName;
                break;
			case GameModeType.KingOfTheHill:
                GameControllerPluginName = PowerStrugglePluginName;
                break;
            default:
                // An unmapped mode throws and leaves the previous plugin name in place.
                throw new NotImplementedException("Game mode not implemented yet or not properly configured.");
        }
    }
}
