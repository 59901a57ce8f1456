/*
 * Event objects for connection outcomes: a connect result with a success flag and error text, a
 * connection failure and a network error with optional messages, and a disconnect with no data.
 * The EsObject constructors read nothing from the object, so message fields stay null unless the
 * string constructor is used. Every IsValid here returns true.
 */
using System;
using Electrotank.Electroserver5.Api;

public class ConnectToServerEvent
{
	public bool Successful;
	public string Error;
	
	public ConnectToServerEvent() {}
	
	/// <summary>
	/// Only Successful is set; Error stays null.
	/// </summary>
	public ConnectToServerEvent (bool succeed) : this()
	{
		Successful = succeed;	
	}
}

public class ConnectionFailedEvent : INetworkEvent
{
    public string message;

    public ConnectionFailedEvent() { }

    public ConnectionFailedEvent(EsObject data) : this()
    {
    }

    public ConnectionFailedEvent(string message) : this()
    {
        this.message = message;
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

public class DisconnectedFromServerEvent : INetworkEvent
{
    public DisconnectedFromServerEvent() { }

    public DisconnectedFromServerEvent(EsObject data) : this()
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

public class NetworkErrorEvent : INetworkEvent
{
    public string message;

    public NetworkErrorEvent() {}   

    public NetworkErrorEvent(EsObject data) : this()
    {
    }

    public NetworkErrorEvent(string message) : this()
    {
        this.message = message;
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
