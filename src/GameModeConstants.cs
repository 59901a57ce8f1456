/// <summary>
/// Holds shared constants: one server timing value and a set of one- or two-character string keys
/// grouped as parameters, with a sub-group for capture point info. The class has no behaviour.
/// </summary>
public class GameModeConstants
{
    #region Server Configuration

    /// <summary>
    /// Holds 2, the same value that BaseGameMode.Start writes as a literal into
    /// serverSchedulerTimer.
    /// </summary>
    public const float SERVER_THREAD_TIME = 2f;
    #endregion

    #region Parameters
    /// <summary>
    /// Each name maps to a short key string, so changing a value changes the key at every use
    /// compiled against it.
    /// </summary>
    public const string DEFENDER = "d";
    public const string END_GAME_TIME = "e";
    public const string FRIENDLY_FIRE_ENABLED = "f";
    public const string GAME_MODE_ACTION = "g";
    public const string MFA_DATA = "m";
    public const string NATURAL_CAPTURE_DECAY = "n";
    public const string SMOKES_DATA = "s";
    public const string START_TIME = "t";
    public const string GAME_MODE_WINNER = "w";
    public const string DRAW_WINNER = "dw";
    public const string GAME_MODE_DATA = "gd";
    public const string GAME_MODE_INFO = "gi";
    public const string GAME_MODE_TYPE = "gt";
    public const string MFA_CAPTURE_COST = "mc";
    public const string MFA_TICKET_DRAIN = "md";
    public const string MFA_CAPTURE_INCREMENT = "mi";
    public const string MFA_MAX_PLAYERS = "mp";
    public const string MATCH_REMAINING_TIME = "3";
    public const string MFA_START_TICKETS = "mt";
    public const string NATURAL_TICKET_DRAIN = "nd";

    //POINT INFO
    public const string POINT_AVAILABILITY = "pa";
    public const string POINT_STATE_CHECK = "pc";
    public const string POINTS_INFO = "pi";
    public const string POINT_NAME = "pn";
    public const string POINT_OWNER = "po";
    public const string POINT_STATES = "ps";
    public const string POINT_STATE_TYPE = "pt";
    public const string POINT_CHECK_VALUE = "pv";

    public const string SMOKES_CAPTURE_COST = "sc";
    public const string SPAWN_DELAY = "sd";
    public const string SMOKES_CAPTURE_INCREMENT = "si";
    public const string SMOKES_MAX_PLAYERS = "sp";
    public const string SMOKES_TICKET_DRAIN = "sr";
    public const string SMOKES_START_TICKETS = "st";
    public const string HERO_STATS = "pt";
    public const string PLAYER_STATS = "pst";
    public const string PLAYER_RATING = "pr";
    public const string MATCH_RESTART_TIME = "rt";

    #endregion
}
