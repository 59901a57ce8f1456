/*
 * Requests or reports the kick of a game client by id. Setting gameClientId also resolves the
 * client through the game controller, and IsValid depends on that lookup finding one. ToEsObject
 * sends only the id, under message type 20.
 */
using Electrotank.Electroserver5.Api;

public class KickPlayerEvent : INetworkEvent
{
    #region internal constants
    public const string USER_TO_KICK = "k";
    public const string SUCCESS      = "s";
    #endregion

    #region internal members

    int m_gameClientId;

    #endregion

    #region constructors

    public KickPlayerEvent()
    {

    }

    public KickPlayerEvent(EsObject p_parameters)
        : this ()
    {
        // A missing id becomes -1, and the client lookup still runs for it.
        gameClientId = p_parameters.getInteger(USER_TO_KICK, -1);
        // The success flag is only read from incoming data; ToEsObject does not write it.
        succeed = p_parameters.getBoolean(SUCCESS, false);
    }

    #endregion

    #region Regular Properties

    public int gameClientId
    {
        get { return m_gameClientId; }
        set
        {
            m_gameClientId = value;
            gameClient = NetworkManager.networkManager.gameController.GetClient( m_gameClientId );            
        }
    }

    public GameClient gameClient;
    public bool succeed;
    #endregion

    #region interface implementation

    public EsObject ToEsObject()
    {
        EsObject result = new EsObject();
        result.setByte("a", (byte)20 );
        result.setInteger(USER_TO_KICK, gameClientId);
        return result;
    }

    public bool IsValid()
    {
        return gameClient != null;
    }
    #endregion
}
