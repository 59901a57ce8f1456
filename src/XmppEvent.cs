/// <summary>
/// One thing the chat connection reports to XmppController, with its values in order:
/// Presence: user (string), available (bool), status text (string); Message: sender (string),
/// body (string); RosterEnd and Disconnect carry none.
/// </summary>
public class XmppEvent
{
	public enum Type
	{
		RosterEnd,
		Presence,
		Message,
		Disconnect
	}

	private object[] m_values;

	public XmppEvent(Type p_type, params object[] p_values)
	{
		EventType = p_type;
		m_values = p_values;
	}

	public Type EventType { get; private set; }

	public object this[int p_index]
	{
		get { return m_values[p_index]; }
	}

	/// <summary>
	/// How many values the event carries.
	/// </summary>
	public int Length
	{
		get { return m_values.Length; }
	}
}
