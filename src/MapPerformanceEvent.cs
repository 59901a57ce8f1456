/*
 * Sends the client's map performance to the server, nested under "m" with message type 24, and
 * ignores incoming data. Only the performance constructor gives ToEsObject an object to nest.
 */
using Electrotank.Electroserver5.Api;

public class MapPerformanceEvent : INetworkEvent
{
    com.branevia.platform.MapPerformance m_clientMapPerformance;
    public MapPerformanceEvent()
    {
    }

    public MapPerformanceEvent( com.branevia.platform.MapPerformance p_mapPerformance)
    {
        m_clientMapPerformance = p_mapPerformance;
    }

    public MapPerformanceEvent(EsObject data)
        : this ()
    {

    }

    #region INetworkEvent implementation
    public EsObject ToEsObject()
    {
		EsObject result = new EsObject();
        result.setByte( "a", (byte)24 );
        result.setEsObject("m", m_clientMapPerformance.ToEsObject());
		return result;
	}

	public bool IsValid()
    {
        return true;
    }
    #endregion
}
