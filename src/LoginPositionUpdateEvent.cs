using System;
/// <summary>
/// Login queue position update; the position is set once and read-only afterwards.
/// </summary>
public class LoginPositionUpdateEvent : LoginEvent
{
	/// <summary>
	/// New position of the user in the login queue.
	/// </summary>
	private Int32 m_loginQueuePosition;
	
    public LoginPositionUpdateEvent(Int32 p_loginQueuePosition)
	{
		m_loginQueuePosition = p_loginQueuePosition;	
	}
	
	public Int32 LoginQueuePosition
	{
		get
		{
			return m_loginQueuePosition;
		}
	}
}
