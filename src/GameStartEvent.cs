/*
 * Holds the data for a game-start network message: a spawn invincibility time read from the
 * message's "it" integer, plus a server start time and room info that callers set. ToEsObject
 * builds the outgoing message with type byte 4.
 */
using UnityEngine;
using Electrotank.Electroserver5.Api;

public class GameStartEvent : INetworkEvent
{
    private long m_serverStartTime;
    private RoomInfo m_currentRoomInfo;

    /// <summary>
    /// Held in milliseconds, and stays zero when the parameterless constructor is used.
    /// </summary>
    private int m_spawnInvincibleTime;

    public GameStartEvent()
    {

    }

    public GameStartEvent(EsObject data)
    {
        // Falls back to 1000 when "it" is absent.
        m_spawnInvincibleTime = data.getInteger("it", 1000);
    }

    public long ServerStartTime
    {
        get
        {
            return m_serverStartTime;
        }
        set
        {
            m_serverStartTime = value;
        }
    }

    public RoomInfo CurrentRoomInfo
    {
        get
        {
            return m_currentRoomInfo;
        }
        set
        {
            m_currentRoomInfo = value;
        }
    }

    public float SpawnInvincibleTime
    {
       get
       {
           // Converts milliseconds to seconds, so 1500 becomes 1.5f.
           return m_spawnInvincibleTime * 0.001f;
       }
    }

    public EsObject ToEsObject()
    {
        EsObject result = new EsObject();
        result.setByte("a", (byte)4);
        // Writes the constant 1000, not the stored field.
        result.setInteger("it", 1000);
        return result;
    }

    public bool IsValid()
    {
        return true;
    }

    public override string ToString()
    {
        return string.Format("[GameStartEvent: ServerStartTime={0}, CurrentRoomInfo={1}]", ServerStartTime, CurrentRoomInfo);
    }
}
