/*
 * Holds read-only matchmaking values tagged SettingType.Matchmaking: whether noob protection is on
 * and the XP ceiling for it, both set once in the constructor.
 */
using com.branevia.platform;
using com.branevia.ballistic.model.settings;

public class MatchmakingSettings : com.branevia.ballistic.model.settings.BaseSettings
{
    public MatchmakingSettings( bool p_noobProtectionEnabled, int p_maxXPForNoobProtection) : base( com.branevia.ballistic.model.settings.SettingType.Matchmaking )
    {
        NoobProtectionEnabled = p_noobProtectionEnabled;
        MaxXPForNoobProtection = p_maxXPForNoobProtection;
    }

    public bool NoobProtectionEnabled { get; private set; }

    public int MaxXPForNoobProtection { get; private set; }

    public override string ToString()
    {
        // Formats both values for logging.
        return string.Format("[MatchmakingSettings: NoobProtectionEnabled={0}, MaxXPForNoobProtection={1}]", NoobProtectionEnabled, MaxXPForNoobProtection);
    }
}
