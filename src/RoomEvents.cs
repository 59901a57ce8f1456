/*
 * Two room events. One reports a connection refused for ping: it adds the message type and the
 * clock's current ping to the base game-client fields. The other carries a new owner id, which the
 * caller sets because the EsObject constructor reads nothing.
 */
using System;
using com.branevia.fps.network;
using Electrotank.Electroserver5.Api;

public class ConnectionRefusedForPingData : GameClientNetworkEvent
{
	public const string PING = "p";
	
	public float UserPing;
    public ConnectionRefusedForPingData() 
    {
		UserPing = 0;
	}

    public ConnectionRefusedForPingData(EsObject data) : this()
    {
	}
    
    public override EsObject ToEsObject()
	{
		EsObject reqData = base.ToEsObject();
		reqData.setByte("a",(byte)NetworkMessageType.ConnectionRefusedPing);
		// Writes the clock's ping at the time of serialization; UserPing is not written.
		reqData.setFloat(PING,NetworkManager.networkManager.clock.Ping);
		return reqData;
	}
	
	public override bool IsValid()
    {
        return true;
    }
}

public class RoomOwnerChangedEvent : INetworkEvent
{
    public class ServerConstants
    {
        public const string RoomId = "m";
    }

	public int NewOwner;
    public RoomOwnerChangedEvent() { }

    public RoomOwnerChangedEvent(EsObject data) : this()
    {
	}

    public EsObject ToEsObject()
    {
        throw new NotImplementedException();
    }

    public bool IsValid()
    {
        return true;
    }
}
