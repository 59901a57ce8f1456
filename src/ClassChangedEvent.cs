/// <summary>
/// Carries a player's class change. Built from server data, it reads the new class id and an
/// optional loadout and pushes that loadout onto the sending client; ToEsObject writes the class id
/// under message type 16.
/// </summary>
public class ClassChangedEvent : GameClientNetworkEvent
{
    #region internal constants
    public const string NEW_CLASS = "n";
    public const string LOADOUT = "l";
    #endregion
    #region internal members

    int    m_newClass;
    GameLoadout m_newLoadout;

    #endregion

    #region constructors

    public ClassChangedEvent()
    {

    }

    public ClassChangedEvent(Electrotank.Electroserver5.Api.EsObject data)
        : base(data)
    {
        // A missing class id falls back to -1.
        newClass = data.getInteger(NEW_CLASS, -1);
        if (data.variableExists(LOADOUT))
        {
            newLoadout = new GameLoadout(data.getEsObject(LOADOUT));
        }

        // The sender's loadout is replaced even when no loadout arrived, which leaves it null.
        if (Sender != null)
        {
            Sender.currentLoadout = newLoadout;
        }
    }

    #endregion

    #region Regular Properties
    public int    newClass
    {
        get { return m_newClass; }
        set { m_newClass = value; }
    }

    public GameLoadout newLoadout
    {
        get { return m_newLoadout; }
        set { m_newLoadout = value; }
    }

    #endregion

	#region INetworkEvent implementation
    public override Electrotank.Electroserver5.Api.EsObject ToEsObject()
	{
		Electrotank.Electroserver5.Api.EsObject result = base.ToEsObject();
        result.setByte( "a", (byte)16 );
        // Only the class id is written; the loadout is not part of the outgoing message.
        result.setInteger(NEW_CLASS, newClass );

		return result;
	}


    public override bool IsValid()
    {
        // A loadout is required, so an event from the parameterless constructor stays invalid
        // until newLoadout is set.
        return base.IsValid() && newLoadout != null;
    }

    #endregion
    #region public interface default implementation

    public override string ToString()
    {
        return string.Format("[ClassChangedEvent: newClass={0}, newLoadout={1}, Base={2}]", 
                             newClass, 
                             newLoadout, 
                             base.ToString());
    }
    #endregion
}
