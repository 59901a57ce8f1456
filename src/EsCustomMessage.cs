/*
 * Base for chat messages: holds a raw content string and a message type, and builds public or
 * private message requests from the content. Each protected constructor sets only one of the two,
 * so type stays None or content stays null until a subclass fills the other.
 */
using System;
using Electrotank.Electroserver5.Api;
using LitJson;


public class EsCustomMessage
{
	public enum Type
	{
		None,
		Server,
		Public,
		TeamOnly,
		Private,
		Party
	}

	protected string m_content;
	public EsCustomMessage.Type m_messageType;
	
	protected EsCustomMessage(string p_content)
	{
		m_content = p_content;	
	}
	
	protected EsCustomMessage(Type p_type)
	{
		m_messageType = p_type;	
	}
	
	protected string Content
	{
		get
		{
			return m_content;
		}
	}
	
	public Type MessageType
	{
		get
		{
			return m_messageType;
		}
	}
	
	/// <summary>
	/// Subclasses override this to return text taken from the content.
	/// </summary>
	public virtual string GetMessage()
	{
		return Content;	
	}
	
	public virtual PublicMessageRequest CreatePublicMessageRequest()
	{	
		return new PublicMessageRequest()
		{
			Message = Content
		};	
	}
	
	public PrivateMessageRequest CreatePrivateMessageRequest()
	{
		return new PrivateMessageRequest()
		{
			Message = Content	
		};
	}
	
	public virtual bool IsValid()
	{
		if(string.IsNullOrEmpty(Content))
			return false;
		
		
		return false;
	}
	
	public override string ToString()
	{
		return string.Format("[Message: Message={0}, MessageType={1}]", Content, MessageType);
	}
}
