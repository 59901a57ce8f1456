/*
 * Pairs a ping with a time-sync offset; comparing by ping lets a sort put the lowest-ping sample
 * first.
 */
using System;

public class NetworkDeltaTime : IComparable<NetworkDeltaTime>
{
	public float PingTime;
	public float TimeSyncDelta;

	public NetworkDeltaTime() {}
	
	public NetworkDeltaTime(float p_ping, float p_delta) : this() 
	{
		PingTime = p_ping;
		TimeSyncDelta = p_delta;
	}

	public int CompareTo (NetworkDeltaTime p_other)
	{
		return PingTime.CompareTo(p_other.PingTime);
	}
}
