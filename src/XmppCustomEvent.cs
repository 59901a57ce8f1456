/*
 * Wraps a typed payload for custom chat messages and rebuilds one from JSON. The action string
 * names the payload class, which is resolved by reflection and built through its JsonData
 * constructor. Each payload reads its fields by keys that match its public property names. The
 * action property returns the payload's runtime type name, the same form that GetCustomEventObject
 * resolves. Any parsing or construction failure yields null instead of an exception.
 */
using System;
using LitJson;

public class XmppCustomMessage
{
    private XmppCustomMessageData m_data;

    public XmppCustomMessage(XmppCustomMessageData p_data)
    {
        m_data = p_data;
    }

    public string action
    {
        get
        {
            // Only the short type Name is used, so a payload class must be resolvable by
            // Type.GetType from that bare name, as these top-level classes are.
            return this.data.GetType().Name;
        }
    }

    public XmppCustomMessageData data
    {
        get
        {
            return this.m_data;
        }
    }

    public string DisplayMessage()
    {
        return this.data.DisplayMessage();
    }


    public bool IsReadable()
    {
        return this.data.IsReadable();
    }

    public static XmppCustomMessage GetCustomEventObject(string p_message)
    {
        try
        {
            JsonData jsonData = JsonMapper.ToObject(p_message);
            string strAction = jsonData["action"].ToString();
            JsonData jsonAction = jsonData["data"];
            // Type.GetType returns null for an unknown name. The checks then reject abstract types
            // and anything not derived from XmppCustomMessageData, so only payload subclasses get
            // built.
            Type dataType = Type.GetType(strAction);
            if (dataType == null || dataType.IsAbstract || !typeof(XmppCustomMessageData).IsAssignableFrom(dataType))
            {
                return null;
            }
            // Requires a public constructor that takes a JsonData. A payload class without one
            // throws here, and the catch turns that into null.
            return new XmppCustomMessage((XmppCustomMessageData)Activator.CreateInstance(dataType, new object[]
            {
                jsonAction
            }));
        }
        catch
        {
            return null;
        }
    }

    public string JSONString()
    {
        return JsonMapper.ToJson(this);
    }
}

public abstract class XmppCustomMessageData
{
    public abstract bool IsReadable();
    public abstract string DisplayMessage();
}

public class XmppCustomChatMessage : XmppCustomMessageData
{
    private string m_message;

    public XmppCustomChatMessage(JsonData jsonData) : this(jsonData["message"].ToString()){}

    public XmppCustomChatMessage(string p_message)
    {
        this.m_message = p_message;
    }

    public string message
    {
        get { return this.m_message; }
    }

    public override string DisplayMessage()
    {
        return m_message;
    }

    public override bool IsReadable()
    {
        return true;
    }
}
public class XmppCustomEventData : XmppCustomMessageData
{
    private byte m_type;

	/// <summary>
	/// Reads Type as an int and narrows it to a byte, so in an unchecked context 300 becomes 44. A
	/// non-numeric value throws, and GetCustomEventObject then returns null.
	/// </summary>
	public XmppCustomEventData(JsonData jsonData) : this((byte)(int)jsonData["Type"]){}

    public XmppCustomEventData(byte p_type)
    {
        this.m_type = p_type;
    }

    public byte Type
    {
        get
        {
            return this.m_type;
        }
    }

    public override string DisplayMessage()
    {
        return "invited you to a game";
    }

    public override bool IsReadable()
    {
        return true;
    }
}
public class XmppCustomGameInvite : XmppCustomMessageData
{
    private string m_gameServer;
    private string m_gameId;

    public XmppCustomGameInvite(JsonData jsonData) : this(jsonData["GameServer"].ToString(), jsonData["GameId"].ToString()){}

    public XmppCustomGameInvite(string p_gameServer, string p_gameId)
    {
        this.m_gameServer = p_gameServer;
        this.m_gameId = p_gameId;
    }

    public string GameServer
    {
        get
        {
            return this.m_gameServer;
        }
    }

    public string GameId
    {
        get
        {
            return this.m_gameId;
        }
    }

    public override string DisplayMessage()
    {
        return "invited you to a game";
    }

    public override bool IsReadable()
    {
        return true;
    }
}
