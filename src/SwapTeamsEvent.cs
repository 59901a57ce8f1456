/*
 * Signals a team swap with no payload. Incoming data is ignored, the outgoing message holds only
 * the type tag 19, and the event is always valid.
 */
using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.model.item.player;

public class SwapTeamsEvent : INetworkEvent 
{
	#region constructors

	public SwapTeamsEvent()
	{
	}

	public SwapTeamsEvent(EsObject p_paramenters)
		:this()
    {
    }
	#endregion

	#region INetworkEvent implementation
	public EsObject ToEsObject()
	{
		EsObject result = new EsObject();
		result.setByte("a", (byte)19 );
		return result;
	}

    public bool IsValid()
    {
        return true;
    }
	#endregion

}
