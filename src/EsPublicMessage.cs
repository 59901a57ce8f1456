/*
 * Public or team chat message whose content is the JSON form of EsPublicMessageData. A received
 * message is built from the JSON string: the data is parsed, the type is chosen from the team flag
 * and the sender is looked up by id. An outgoing message is built from type, sender and text, then
 * serialized to JSON as its content. IsValid requires a sender, and a team message also requires
 * the sender to be on the local player's team.
 */
using System;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;

public class EsPublicMessage : EsCustomMessage
{
	// General
	private EsPublicMessageData m_data;
	
	// Buildable
	private GameClient m_sender;
	
	public EsPublicMessage(string p_content) : base (p_content)
	{
		m_data = new EsPublicMessageData(p_content);
		
		// Set here because the string base constructor leaves the type at None.
		if(Data.TeamMessage)
			m_messageType = Type.TeamOnly;
		else
			m_messageType = Type.Public;
		
		m_sender = NetworkManager.networkManager.gameController.GetClient(Data.SenderId);
	}

	private EsPublicMessage(GameClient p_sender, string p_message) : this(Type.Public, p_sender, p_message)
	{
	}
	
	/// <summary>
	/// Builds the message with UserProfile.LocalGameClient as the sender.
	/// </summary>
	public EsPublicMessage(bool p_teamOnly, GameClient p_sender, string p_message) : this(p_teamOnly ? Type.TeamOnly : Type.Public, UserProfile.LocalGameClient, p_message)
	{
	}
	
	/// <summary>
	/// The type base constructor leaves content null until InfoToContent fills it.
	/// </summary>
	public EsPublicMessage(EsCustomMessage.Type p_type, GameClient p_sender, string p_message) : base(p_type)
	{
		m_data = new EsPublicMessageData(p_type, p_sender, p_message);
		m_sender = p_sender;
		
		InfoToContent();
	}
	
	public EsPublicMessageData Data
	{
		get
		{
			return m_data;	
		}
	}
	
	public GameClient Sender
	{
		get
		{
			return m_sender;	
		}
	}
	
	private void InfoToContent()
	{
		// The parsing constructor of EsPublicMessageData reads the keys SenderId, Message and
		// TeamMessage from this JSON.
		m_content = LitJson.JsonMapper.ToJson(Data);	
	}
	
	public override string GetMessage()
	{
		return Data.Message;	
	}
	
	public override PublicMessageRequest CreatePublicMessageRequest()
	{	
		return new PublicMessageRequest()
		{
			Message = Content
		};	
	}
	
	public override bool IsValid()
	{
		if(string.IsNullOrEmpty(Content))
			return false;
		
		switch(MessageType)
		{	
			case Type.Public:
				return (Sender != null);
			case Type.TeamOnly:
				// Both sides must have a client, and their teams must match.
				return Sender != null && UserProfile.LocalGameClient != null && Sender.team == UserProfile.LocalGameClient.team;
			default:
				return false;
		}
	}
}
