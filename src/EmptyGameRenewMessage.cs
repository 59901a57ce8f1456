/*
 * Empty game renewal notice, holding the type byte and an integer time.
 */
using Electrotank.Electroserver5.Api;

public class EmptyGameRenewMessage : TimedCustomMessage
{
	public EmptyGameRenewMessage(EsObject data) : base(data)
	{
	}
}
