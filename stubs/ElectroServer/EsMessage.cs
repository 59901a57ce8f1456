// Stand-in for the ElectroServer 5 client API (Electrotank.Electroserver5.Api): the base classes of requests, responses and events.
namespace Electrotank.Electroserver5.Api
{
	/// <summary>Base of every message that travels between client and server.</summary>
	public abstract class EsMessage
	{
		/// <summary>
		/// A copy that shares no EsObject with this message: the stand-in transport hands copies across,
		/// as a real connection would hand over what it serialised.
		/// </summary>
		internal virtual EsMessage Copy()
		{
			return (EsMessage)MemberwiseClone();
		}

		internal static EsObject CopyOf(EsObject p_object)
		{
			return (p_object == null) ? null : p_object.Copy();
		}
	}

	/// <summary>Base of the messages the client sends (EsEngine.Send).</summary>
	public abstract class EsRequest : EsMessage
	{
	}
}
