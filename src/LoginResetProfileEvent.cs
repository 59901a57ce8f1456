/*
 * Login event that marks a profile reset and holds no data of its own.
 */
using com.branevia.platform;

public class LoginResetProfileEvent : LoginEvent
{
    public LoginResetProfileEvent()
		: base()
	{

	}
}
