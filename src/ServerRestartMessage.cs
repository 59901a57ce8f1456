/*
 * Server restart notice that inherits the type byte and the integer time.
 */
using Electrotank.Electroserver5.Api;

public class ServerRestartMessage : TimedCustomMessage
{
    public ServerRestartMessage(EsObject data) : base(data)
    {
    }
}
