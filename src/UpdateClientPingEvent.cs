using UnityEngine;
using Electrotank.Electroserver5.Api;

/// <summary>
/// Sends and receives a user's network ping under key "p".
/// </summary>
public class UpdateClientPingEvent : GameClientNetworkEvent
{
	/// <summary>
	/// Gets the user ping key.
	/// </summary>
	public const string UserPing = "p";

	/// <summary>
	/// Network ping of user.
	/// </summary>
	public float ping;

	public UpdateClientPingEvent() : base()
	{

	}

	public UpdateClientPingEvent(EsObject data) : base(data)
	{
		// A missing ping reads as -1, which is also copied onto the sender.
		ping = data.getFloat(UpdateClientPingEvent.UserPing, -1.0f);
		if (Sender != null)
		{
			Sender.ping = ping;
		}
	}

	override public EsObject ToEsObject()
	{
		EsObject obj = new EsObject();
		// Action code 23 picks this event on the server; it builds a fresh object instead of the
		// base one.
		obj.setByte("a", 23);
		obj.setFloat(UpdateClientPingEvent.UserPing, ping);
		return obj;
	}
}
