/*
 * Server message: raw content, type Server, and always valid.
 */
using System;

public class EsServerMessage : EsCustomMessage
{
	public EsServerMessage(string p_content) : base (p_content)
	{
		m_messageType = Type.Server;
	}
	
	public override bool IsValid()
	{
		return true;
	}
}
