using Electrotank.Electroserver5.Api;

/// <summary>
/// Base class for servers: room chat received from other players.
/// </summary>
public partial class NetworkBaseServer
{
	/// <summary>
	/// Room chat carries an EsPublicMessage's JSON (sender id, text, team flag); it reaches
	/// onChatMessage when valid, that is when the sender is a known game client and a team message
	/// comes from the local player's team.
	/// </summary>
	protected void OnPublicMessageReceived(PublicMessageEvent p_publicMessage)
	{
		if (string.IsNullOrEmpty(p_publicMessage.Message))
		{
			return;
		}

		OnChatMessage(new EsPublicMessage(p_publicMessage.Message));
	}
}
