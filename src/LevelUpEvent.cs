/// <summary>
/// Reads a new level from "l", defaulting to 1. When the event is valid, it stores the level on the
/// sending client and, for the local player, on the user profile. A level of 0 or below, or an
/// invalid base, leaves both untouched.
/// </summary>
public class LevelUpEvent : GameClientNetworkEvent
{
    #region internal

    private const string NEW_LEVEL = "l";

    int m_newLevel;

    #endregion

    public LevelUpEvent(Electrotank.Electroserver5.Api.EsObject p_data) : base (p_data)
    {
        m_newLevel = p_data.getInteger(NEW_LEVEL, 1);
        if (IsValid()) {
            Sender.level = m_newLevel;
            if (Sender.isMe)
            {
                com.branevia.platform.UserProfile.Instance.UserData.Level = m_newLevel;
            }
        }
    }

    #region Regular Properties

    public int NewLevel
    {
        get { return m_newLevel; }
    }

    #endregion

    #region interface implementation

    public override bool IsValid()
    {
        return base.IsValid() && m_newLevel > 0;
    }

    #endregion
}
