/*
 * Sender id, text and team flag of a chat message, either parsed from JSON or built from type,
 * sender and text.
 */
using System;
using LitJson;

public class EsPublicMessageData 
{
	// Buildable
	private int m_senderId;
	private string m_message;
	private bool m_teamMessage;

	public EsPublicMessageData(string p_jsonString)
	{
		JsonData parsingData = LitJson.JsonMapper.ToObject(p_jsonString);
		
		// All three keys are read; int.Parse and bool.Parse throw on text that is not a number or
		// true/false.
		m_senderId = int.Parse(parsingData["SenderId"].ToString());
		m_message = parsingData["Message"].ToString();
		m_teamMessage = bool.Parse(parsingData["TeamMessage"].ToString());
	}
	
	public EsPublicMessageData(EsCustomMessage.Type p_type, GameClient p_sender, string p_message)
	{
		m_message = p_message;
		m_teamMessage = p_type == EsCustomMessage.Type.TeamOnly;
		
		// A null sender leaves the id at 0.
		if(p_sender != null)
			m_senderId = p_sender.gameClientId;
	}
	
	public int SenderId
	{
		get
		{
			return m_senderId;	
		}
	}
	
	public string Message
	{
		get
		{
			return m_message;	
		}
	}
	
	public bool TeamMessage
	{
		get
		{
			return m_teamMessage;	
		}
	}
}
