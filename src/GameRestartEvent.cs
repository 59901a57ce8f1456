/*
 * Signals a game restart with no payload. Incoming data is ignored, and the outgoing message holds
 * only the type tag 14.
 */
using Electrotank.Electroserver5.Api;

public class GameRestartEvent : INetworkEvent
{

    public GameRestartEvent(EsObject data)
    {
    }

    #region INetworkEvent implementation
    public EsObject ToEsObject()
    {
        EsObject result = new EsObject();
        result.setByte("a", (byte)14 );
        return result;
	}

    public bool IsValid()
    {
        // Always valid, since there is nothing to check.
        return true;
    }
    #endregion
    #region interface implementation
    public override string ToString()
    {
        return string.Format("[GameRestartEvent]");
    }
    #endregion

}
