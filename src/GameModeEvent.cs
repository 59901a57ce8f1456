/*
 * Wraps a game-mode message as its raw parameter object plus an action decoded from the "g" byte.
 * ToEsObject copies the parameters back out and tags them as message type 21. IsValid rejects only
 * the Invalid action.
 */
using Electrotank.Electroserver5.Api;

public class GameModeEvent : INetworkEvent 
{

    #region internal members

    GameModeAction m_action;
    EsObject m_parameters;

    #endregion

    #region constructors

    public GameModeEvent( EsObject p_parameters )
    {
        this.parameters = p_parameters;
        // The incoming type tag is stripped from the stored parameters, so they hold only the mode
        // payload.
        if( this.parameters.variableExists( "a" ) )
            this.parameters.removeVariable( "a" );

        if( this.parameters.variableExists( "g" ) )
        {
            action = (GameModeAction)this.parameters.getByte("g");
        }
        else
        {
            // Without a "g" byte the action is Invalid, and the event fails IsValid.
            action = GameModeAction.Invalid;
        }
    }

    #endregion

    #region Regular Properties

    public GameModeAction action
    {
        get { return m_action; }
        set
        { 
            m_action = value; 
            
        }
    }

    public EsObject parameters
    {
        get { return m_parameters; }
        set { m_parameters = value; }
    }
    #endregion

    #region interface implementation

    public EsObject ToEsObject()
    {
        EsObject result = new EsObject();
        if ( parameters != null ) result.addAll( parameters );
        // Set after addAll so the type tag wins over any "a" the parameters may hold.
        result.setByte( "a", (byte)21 );
		return result;
	}

   public bool IsValid()
    {
        return action != GameModeAction.Invalid;
    }
    #endregion


    #region interface implementation

    public override string ToString()
    {
        return string.Format("[GameModeEvent: action={0}, parameters={1}, Base={2}]"
                             , action
                             , parameters.tostring("   ")
                             , base.ToString());
    }
    #endregion
}
