/*
 * Wraps a room eviction as a local kicked event that holds the eviction reason; it is always valid
 * and cannot be serialized.
 */
using Electrotank.Electroserver5.Api;

public partial class KickedEvent : INetworkEvent
{
	public  string             reason;

	#region constructors

	public KickedEvent( UserEvictedFromRoomEvent p_evictedFromRoomEvent)
	{
		reason = p_evictedFromRoomEvent.Reason;
	}
	#endregion


    public bool IsValid()
    {
        return true;
    }

    public EsObject ToEsObject()
    {
        throw new System.NotSupportedException();
    }
}
