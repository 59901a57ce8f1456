using Electrotank.Electroserver5.Api;

/// <summary>
/// This NetworkEvent requires one of the GameClients sending it. 
/// If your NetworkEvent doesn't need a user, it can be implemented as a LightNetworkEvent for convenience.
/// </summary>
public class GameClientNetworkEvent : INetworkEvent
  {
  /// <summary>
  /// ESObject key for the UserId field
  /// </summary>
  public const string USER_ID = "i";

  /// <summary>
  /// ID of the Client that sent this event
  /// </summary>
  int m_senderId;

  /// <summary>
  /// GameClient of who sent the event
  /// </summary>
  GameClient m_sender;
	

  public GameClientNetworkEvent()
    {
    }

  /// <summary>
  /// Constructor used when receiving this event.
  /// </summary>
  /// <param name="data">ES data from the event.</param>
  public GameClientNetworkEvent(EsObject data) : this()
    {
    // A missing id reads as -1 and is still passed through the sender lookup.
    SenderId = data.getInteger(USER_ID, -1);
    }

  /// <summary>
  /// ID of the Client that sent this event.
  /// </summary>
  /// <value></value>
  public int SenderId
    {
    get
      {
      return m_senderId;
      }
	        
    // Setting the id also resolves and caches the sender. A client that appears later is only
    // picked up if SenderId is set again.
    set
      {
      m_senderId = value;
      m_sender = NetworkManager.networkManager.gameController.GetClient(m_senderId);
      }
    }	

    /// <summary>
    /// GameClient of who sent the event
    /// </summary>
    /// <value></value>
    public GameClient Sender 
    {
      get
      {
        return m_sender;
      }

    }

  /// <summary>
  /// Converts this object into an ES data format so it can be sent to the server.
  /// Override and extend when deriving from this class.
  /// </summary>
  /// <returns></returns>
  public virtual EsObject ToEsObject()
    {
    // The base adds no fields, not even the sender id; derived events add their own.
    EsObject data = new EsObject();

    return data;
    }

    /// <summary>
    /// Determines whether the NetworkEvent is valid.
    /// </summary>
    /// <returns>
    /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool IsValid()
      {
      // Valid only when the id resolved to a client at the moment SenderId was set.
      return m_sender != null;
      }

  public override string ToString ()
    {
    return string.Format ("[GameClientNetworkEvent: SenderId={0}, Sender={1}]", SenderId, Sender);
    }
  }
