/*
 * Base class and factory for server custom messages. The type byte under "b" chooses which
 * subclass GetServerCustomMessage builds, and each subclass constructor reads that byte again
 * through this base.
 */
using System;
using Electrotank.Electroserver5.Api;

public class ServerCustomMessage : INetworkEvent
{
	protected const string MESSAGE_TYPE = "b";

	/// <summary>
	/// Values count up from None = 0, so a server byte of 4 means ServerRestart and builds a
	/// ServerRestartMessage.
	/// </summary>
	public enum CustomMessageType { None = 0, EmptyGameDetected, EmptyGameRenew, EmptyGameRevoked, ServerRestart, VoteKick }

	private CustomMessageType m_messageType;

	/// <summary>
	/// Protected, so only subclasses construct it.
	/// </summary>
	protected ServerCustomMessage(EsObject data)
	{
		m_messageType = (CustomMessageType)data.getByte(MESSAGE_TYPE);
	}

	public static ServerCustomMessage GetServerCustomMessage(EsObject data)
	{
		ServerCustomMessage serverCustomMessageInstance = null;
		CustomMessageType customMessageType = (CustomMessageType)data.getByte(MESSAGE_TYPE); ;

		// None or any byte not listed leaves the result null, so callers must handle a null
		// return.
		switch(customMessageType)
		{
		    case CustomMessageType.EmptyGameDetected:
		        serverCustomMessageInstance = new EmptyGameDetectedMessage(data);
		        break;
			case CustomMessageType.EmptyGameRenew:
				serverCustomMessageInstance = new EmptyGameRenewMessage(data);
				break;
			case CustomMessageType.EmptyGameRevoked:
				serverCustomMessageInstance = new EmptyGameRevokedMessage(data);
				break;
		    case CustomMessageType.ServerRestart:
		        serverCustomMessageInstance = new ServerRestartMessage(data);
		        break;
		    case CustomMessageType.VoteKick:
		        serverCustomMessageInstance = new VoteKickMessage(data);
		        break;
		}
		return serverCustomMessageInstance;
	}

    public CustomMessageType MessageType
    {
        get
        {
            return m_messageType;
        }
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
