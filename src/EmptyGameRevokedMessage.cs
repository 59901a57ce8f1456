/*
 * Empty game revocation notice, holding only the message type byte.
 */
using Electrotank.Electroserver5.Api;

public class EmptyGameRevokedMessage : ServerCustomMessage
{
    public EmptyGameRevokedMessage(EsObject data) : base(data)
    {
    }
}
