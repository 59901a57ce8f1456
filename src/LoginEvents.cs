/*
 * Login progress events: one at the start with the step count, one per step with its name and a
 * started or completed status, and one with the final result. None can change after construction.
 */
using Electrotank.Electroserver5.Api;

public class LoginResultEvent : LoginEvent
{
	private bool m_status;
	
	public LoginResultEvent (bool p_status)
	{
		m_status = p_status;	
	}
	
	public bool Status
	{
		get
		{
			return m_status;
		}
	}
}

public class LoginStartedEvent : LoginEvent
{
	private byte m_loginStepCount;
	
	public LoginStartedEvent (byte p_loginStepCount)
	{
		m_loginStepCount = p_loginStepCount;	
	}
	
	public byte LoginStepCount
	{
		get
		{
			return m_loginStepCount;	
		}
	}
}

public class LoginStepEvent : LoginEvent
{
	/// <summary>
	/// Stored as bytes 0 and 1.
	/// </summary>
	public enum LoginStepStatus : byte
	{
		Started = 0,
		Completed = 1
	}
	
	private string m_stepName;
	private LoginStepStatus m_stepStatus;
	
	public LoginStepEvent (LoginStepStatus p_stepStatus, string p_stepName)
	{
		m_stepStatus = p_stepStatus;	
		m_stepName = p_stepName;	
	}
	
	public string StepName
	{
		get
		{
			return m_stepName;	
		}
	}
	
	public LoginStepStatus StepStatus
	{
		get
		{
			return m_stepStatus;	
		}
	}
}
