/*
 * Carries a server time in milliseconds; the EsObject constructor reads nothing, so the field
 * stays 0 until set.
 */
using System;
using Electrotank.Electroserver5.Api;

public class ServerTimeReceivedEvent : INetworkEvent
{
	public long ServerTimeInMiliseconds;

    public ServerTimeReceivedEvent() { }

    public ServerTimeReceivedEvent(EsObject data) : this()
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
