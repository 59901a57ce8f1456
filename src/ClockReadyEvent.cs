/*
 * Network event with a CurrentTime field; the EsObject constructor reads nothing, so CurrentTime
 * stays 0 unless set.
 */
using System;
using Electrotank.Electroserver5.Api;

public class ClockReadyEvent : INetworkEvent
{
	public long CurrentTime;

    public ClockReadyEvent() { }

    public ClockReadyEvent(EsObject data) : this()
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
