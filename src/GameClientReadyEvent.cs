/*
 * Carries a player's ready flag and an event flag. The two-flag constructor builds an outgoing
 * message of type 22. The data constructor reads "r" and "e", defaulting both to false, and copies
 * the ready flag onto the sending client.
 */
using Electrotank.Electroserver5.Api;

public class GameClientReadyEvent : GameClientNetworkEvent 
{
    #region internal constants
    public const string USER_READY = "r";
    public const string IS_EVENT   = "e";
    #endregion
    #region internal members

    bool m_isReady;
    bool m_isEvent;

    #endregion

    #region constructors

    GameClientReadyEvent()
    {

    }

    /// <summary>
    /// Leaves the base in its default state; only the two flags are set before ToEsObject sends
    /// them.
    /// </summary>
    public GameClientReadyEvent(bool p_ready, bool p_isEvent)
    {
        this.isReady = p_ready;
        m_isEvent = p_isEvent;
    }

    public GameClientReadyEvent(EsObject data)
        : base(data)
    {
        isReady = data.getBoolean(USER_READY, false);
        m_isEvent = data.getBoolean(IS_EVENT, false);
        // Without a resolved sender the flags are still kept, but no client's ready state changes.
        if (Sender == null)
        {
            return;
        }

        Sender.ready = isReady; 
    }

    #endregion

    #region Regular Properties
    public bool isReady
    {
        get { return m_isReady; }
        set { m_isReady = value; }
    }

    public bool isEvent
    {
        get { return m_isEvent; }
        set { m_isEvent = value; }
    }
    #endregion

	#region INetworkEvent implementation
    public override EsObject ToEsObject()
	{
		EsObject result = base.ToEsObject();
        result.setByte( "a", (byte)22 );
        result.setBoolean(USER_READY, isReady );
        result.setBoolean(IS_EVENT, m_isEvent);
        return result;
	}
    #endregion
    #region public interface default implementation

    public override string ToString()
    {
        return string.Format("[GameClientReadyEvent: isReady={0}, m_isEvent={1}, Base={2}]",
                             isReady,
                             m_isEvent,
                             base.ToString());
    }
    #endregion
}
