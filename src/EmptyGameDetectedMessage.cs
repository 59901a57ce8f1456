/*
 * Empty game detection notice, holding only the message type byte.
 */
using Electrotank.Electroserver5.Api;

public class EmptyGameDetectedMessage : ServerCustomMessage
{
    public EmptyGameDetectedMessage(EsObject data) : base(data)
    {
    }
}
