/*
 * Server custom message that also holds an integer time, read from key "c" after the base reads
 * the type.
 */
using Electrotank.Electroserver5.Api;

public class TimedCustomMessage : ServerCustomMessage
{
    protected const string TIME = "c";

	private int m_time;

	public TimedCustomMessage(EsObject data) : base(data)
    {
		m_time = data.getInteger(TIME);
    }

	public int Time
	{
		get
		{
			return m_time;
		}
	}
}
