/*
 * Base login event whose IsValid returns true for every instance.
 */
using System;
using Electrotank.Electroserver5.Api;

public class LoginEvent : INetworkEvent
{
	public LoginEvent() { }

	public EsObject ToEsObject()
	{
		throw new NotImplementedException();
	}

	public bool IsValid()
	{
		return true;
	}
}
